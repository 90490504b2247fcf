/*
 * Holds patient and operator details for a tympanometer record, serializable by data contract; its
 * text fields start empty, not null.
 */
using System;
using System.Runtime.Serialization;

using System.Xml.Serialization;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [Serializable]
    [DataContract(Namespace = "https://www.devicevendor.example/", Name = "RecordSummary")]
    public class RecordSummary
    {
        #region Initalisations
        [DataMember()]
        public string PatientReferenceNumber { get; set; } = string.Empty;

        [DataMember()]
        public string PatientName { get; set; } = string.Empty;

        [DataMember()]
        public DateTime DOB { get; set; }

        /// <summary>
        /// DOB cannot be null, so HasDOB tells whether it holds a real date.
        /// </summary>
        [DataMember()]
        public bool HasDOB { get; set; }

        [DataMember()]
        public string TestPerformedBy { get; set; } = string.Empty;
        #endregion
    }
}
