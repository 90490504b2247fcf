/*
 * Event data carrying whether the patient button is now pressed.
 */
using System;

namespace ObdeVex.AutoTestTools.Services
{
    public class PatientButtonChangedArgs : EventArgs
    {
        public bool IsPressed { get; set; }
    }
}
