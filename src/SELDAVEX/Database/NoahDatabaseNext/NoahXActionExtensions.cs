using System;

using SELDAVEX.Common.DatabaseInterface;

namespace SELDAVEX.Database.NoahDatabaseNext
{
    public static class NoahXActionExtensions
    {
        /// <summary>
        /// The date a session made from the action shows: its action group, which holds the date
        /// the session was saved under, or the action's create date when it has no group.
        /// </summary>
        public static DateTime DisplayDateTime(this INoahXAction action, ModuleId moduleId)
        {
            return action.ActionGroup != default(DateTime) ? action.ActionGroup : action.CreateDate;
        }
    }
}
