using System;

namespace ObdeVex.Modules.Common.Services
{
    /// <summary>
    /// A flag set while the print preview is being redrawn; the preview's controls stay disabled
    /// while it is set.
    /// </summary>
    public class PrintPreviewBlockOnRedrawService
    {
        private bool blockRedraw;

        /// <summary>
        /// Raised with the new value when the flag changes.
        /// </summary>
        public event Action<bool> BlockFlagChanged;

        public bool BlockRedraw
        {
            get => blockRedraw;
            set
            {
                if (blockRedraw != value)
                {
                    blockRedraw = value;
                    BlockFlagChanged?.Invoke(value);
                }
            }
        }
    }
}
