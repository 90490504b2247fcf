/*
 * Keeps the currently selected ear and calls SelectedEarChanged only when an assignment changes
 * it, so assigning the same ear again notifies no one.
 */
using ObdeVex.Domain;
using System;

namespace Bralera.Common.Services
{
    public class UserChangedEarNotifier
    {
        private Ear selectedEar;

        public Ear SelectedEar 
        {
            get => selectedEar; 
        
            set
            {
                if(selectedEar != value)
                {
                    selectedEar = value;
                    SelectedEarChanged?.Invoke(value);
                }
            }
        }

        /// <summary>
        /// A plain public delegate field, so assigning it replaces any handler that was set before.
        /// </summary>
        public Action<Ear> SelectedEarChanged;
    }
}
