using System.Collections.Generic;
using ObdeVex.Model;

namespace ObdeVex.Common
{
    /// <summary>
    /// Lets a module hand over the importers and tests it contributes.
    /// </summary>
    public interface IObdeVexModule
    {
        /// <summary>
        /// Creates new instances of all the data importers available in this module
        /// </summary>
        List<IDataImporter> Importers { get; }

        /// <summary>
        /// Creates new instances of all the tests available in this module
        /// </summary>
        List<ISinglePatientTest> Tests { get; }
    }
}
