/*
 * FromCommonDbSession copies a common-database session's scalar fields into a new Session and
 * hands it back behind ISessionBuilderFinalizer, so callers reach it only through Build. Tests are
 * not read yet. TestGetter captures the source and maps source.Tests through TestBuilder only when
 * Session.Tests is first read.
 */
using System.Linq;
using SELDAVEX.Common.DatabaseInterface;

namespace Bralera.DataProvider.CommonDB.Builders
{
    /// <summary>
    /// Exposes only Build, so a caller cannot replace the wrapped session.
    /// </summary>
    interface ISessionBuilderFinalizer
    {
        Bralera.DataProvider.ISession Build();
    }

    /// <summary>
    /// Wraps a mapped session so that Build returns it.
    /// </summary>
    class SessionBuilder : ISessionBuilderFinalizer
    {
        /// <summary>
        /// Set only in FromCommonDbSession. A SessionBuilder made with its default constructor
        /// returns null from Build.
        /// </summary>
        private Bralera.DataProvider.ISession target { get; set; }

        public Bralera.DataProvider.ISession Build()
        {
            return target;
        }

        /// <summary>
        /// The patient argument is not used.
        /// </summary>
        internal static ISessionBuilderFinalizer FromCommonDbSession(SELDAVEX.Common.DatabaseInterface.ISession source, SELDAVEX.Common.DatabaseInterface.IPatient patient)
        {
            SessionBuilder builder = new SessionBuilder();
            var targetSesion =  new Session()
            {
                Name = source.Name,
                Description = source.Description,
                Image = source.Image,
                ModuleId = source.ModuleId,
                CreateDate = source.CreateDate,
                UpdateDate = source.UpdateDate, 
                Source = source,
                TestGetter = () => source.Tests.Select(t => TestBuilder.FromCommonDbTest(t).Build()).ToArray(),
            };

            builder.target = targetSesion;
            return builder;
        }
    }
}
