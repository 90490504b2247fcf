/*
 * Event data for a change of patient selection: the previous patient, the newly selected patient,
 * and whether the new patient was just created. All three values are set once in the constructor,
 * and the flag defaults to false.
 */
using System;

namespace Bralera.DataProvider.Model.EventArgs
{
    public class PatientChangedEventArgs : System.EventArgs
    {
        public IPatient PreviousPatient { get; }

        public IPatient SelectedPatient { get; }

        public bool PatientNewlyCreated { get; }

        public PatientChangedEventArgs(IPatient previousPatient, IPatient selectedPatient, bool patientNewlyCreated = false)
        {
            PreviousPatient = previousPatient;
            SelectedPatient = selectedPatient;
            PatientNewlyCreated = patientNewlyCreated;
        }
    }
}
