// Stand-in for the SELDAVEX common database-interface library, written from its callers (parts 021 and 007).

using System;
using System.Collections.Generic;

namespace SELDAVEX.Common.DatabaseInterface
{
    /// <summary>
    /// One session of a patient in the host database, holding its tests.
    /// </summary>
    public interface ISession
    {
        string Name { get; set; }
        string Description { get; set; }
        string Image { get; set; }
        Guid ModuleId { get; set; }
        DateTime CreateDate { get; set; }
        DateTime UpdateDate { get; set; }

        IEnumerable<ITest> Tests { get; }

        /// <summary>
        /// Stores the session and its tests in the host database.
        /// </summary>
        void Save(bool isLogging = true);

        /// <summary>
        /// A new object of the given kind that belongs to this session (an <see cref="ITest"/>).
        /// </summary>
        T GetInstance<T>() where T : class;
    }
}
