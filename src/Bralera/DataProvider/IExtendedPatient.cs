using System;

namespace Bralera.DataProvider
{
    /// <summary>
    /// Adds values computed for display on top of the stored patient. For example, a patient
    /// updated on day 3 whose last test changed on day 7 has LastUpdateOfPatientOrTests of day 7.
    /// With no tests, LastUpdateOfTests falls back to the patient's UpdateDate.
    /// </summary>
    public interface IExtendedPatient : IPatient
    {
        /// <summary>
        /// Used to display Company lookup value in the UI. This is only used in the view model.
        /// </summary>
        string? Company { get; set; }

        /// <summary>
        /// Used to display Department lookup value in the UI. This is only used in the view model.
        /// </summary>
        string? Department { get; set; }

        /// <summary>
        /// Used to display HSE value in the UI. This is only used in the view model.
        /// </summary>
        string? HSE { get; set; }

        /// <summary>
        /// Used to display Job Title lookup value in the UI. This is only used in the view model.
        /// </summary>
        string? JobTitle { get; set; }

        /// <summary>
        /// Equals max of patient's update date and tests update date.
        /// </summary>
        DateTime LastUpdateOfPatientOrTests { get; set; }

        /// <summary>
        /// Update date of last added or edited test. If no tests then UpdateDate of the patient.
        /// </summary>
        DateTime? LastUpdateOfTests { get; set; }

        /// <summary>
        /// Number of months patient was employed. This is only used in the view model.
        /// </summary>
        int? LengthOfServiceMonths { get; set; }

        /// <summary>
        /// Used to display Location lookup value in the UI. This is only used in the view model.
        /// </summary>
        string? Location { get; set; }

        /// <summary>
        /// Unique identifier sent by bluetooth audiometer. Used in automatic patient search. This is only used in the view model.
        /// </summary>
        string? PatientIdentifier { get; set; }

        /// <summary>
        /// Pure Hearing Loss value. This is only used in the view model.
        /// </summary>
        double? PHL { get; set; }

        /// <summary>
        /// Order when averaging PTA left and right. This is only used in the view model.
        /// </summary>
        int? PtaOrder { get; set; }

        /// <summary>
        /// Pure Tone Audiometry left dB(HL) average. This is only used in the view model.
        /// </summary>
        double? PTALeft { get; set; }

        /// <summary>
        /// Pure Tone Audiometry right dB(HL) average. This is only used in the view model.
        /// </summary>
        double? PTARight { get; set; }

        /// <summary>
        /// Concatenated all columns values. This is only available in the view model.
        /// </summary>
        public string? CustomAttributes { get; set; }
    }
}
