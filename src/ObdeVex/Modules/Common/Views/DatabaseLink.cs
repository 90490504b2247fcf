/*
 * An IParent node whose text is "Database" and whose Parent is set at construction and can be
 * reassigned.
 */
using ObdeVex.Modules.Common.Controls;

namespace ObdeVex.Modules.Common.Views
{
    public class DatabaseLink : IParent
    {
        public DatabaseLink(IParent p)
        {
            Parent = p;
        }

        public IParent Parent { get; set; }

        public override string ToString()
        {
            return "Database";
        }
    }
}
