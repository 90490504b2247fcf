/*
 * Holds x and y values set by outside code and raises XChanged or YChanged only when a new value
 * differs from the stored one.
 */
using System;
using System.Windows;

namespace ObdeVex.Common.AudiometryChart.Layers.Pointer
{
    /// <summary>
    /// A pointer that points to provided frequency or db levels instead of following the mouse coordinates
    /// </summary>
    class ExternallyControlledPointerBehaviour : IPointerBehaviour
    {
        private double editedXValue;
        public double EditedXValue
        {
            get => editedXValue;
            set
            {
                // Because the check uses !=, assigning NaN always counts as a change and fires the
                // callback, since NaN never equals itself.
                if(editedXValue != value)
                {
                    editedXValue = value;
                    XChanged?.Invoke();
                }
            }
        }
        private double editedYValue;
        public double EditedYValue
        {
            get => editedYValue;
            set
            {
                if(editedYValue != value)
                {
                    editedYValue = value;
                    YChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// These are plain delegate properties, so assigning one replaces any listener set before
        /// it.
        /// </summary>
        public Action XChanged { get; set; }
        public Action YChanged { get; set; }
    }
}
