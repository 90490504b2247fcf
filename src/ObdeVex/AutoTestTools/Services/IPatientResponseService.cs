/*
 * Lets callers raise a patient button state change, which subscribers receive through
 * IsPatientButtonPressedChanged.
 */
using System;

namespace ObdeVex.AutoTestTools.Services
{
    public interface IPatientResponseService
    {
        void RaiseButtonPressedChangedEvent(bool pressed);

        event EventHandler<PatientButtonChangedArgs> IsPatientButtonPressedChanged;
    }
}
