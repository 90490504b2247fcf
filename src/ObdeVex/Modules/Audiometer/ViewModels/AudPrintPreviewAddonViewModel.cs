using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Printing;
using ObdeVex.Modules.Common.Services;
using Prism.Mvvm;
using System;

namespace ObdeVex.Modules.Audiometer.ViewModels
{
    /// <summary>
    /// Prism version for the print preview dialog.
    /// </summary>
    public class AudPrintPreviewAddonViewModel : BindableBase, IPrinterPreviewAddon
    {
        /// <summary>
        /// Blocking the PrintPreview redraw service
        /// </summary>
        private readonly PrintPreviewBlockOnRedrawService printPreviewBlockOnRedrawService;

        /// <summary>
        /// The user settings service for storing and loading the user settings.
        /// </summary>
        private readonly SettingsService settingsService;

        /// <summary>
        /// Allows to execute commands.
        /// </summary>
        private bool allowRunCommands;

        /// <summary>
        /// The audiobands visible
        /// </summary>
        private bool audiobandsVisible;

        /// <summary>
        /// The multi syllabic norms visible
        /// </summary>
        private bool multiSyllabicNormsVisible;

        /// <summary>
        /// The single syllabic norms visible
        /// </summary>
        private bool singleSyllabicNormsVisible;

        /// <summary>
        /// The speech banana visible
        /// </summary>
        private bool speechBananaVisible;

        /// <summary>
        /// Initializes a new instance of the <see cref="AudPrintPreviewAddonViewModel"/> class.
        /// </summary>
        /// <param name="settingsService">The user settings service.</param>
        /// <param name="printPreviewBlockOnRedrawService">The print preview block on redraw service</param>
        public AudPrintPreviewAddonViewModel(SettingsService settingsService, PrintPreviewBlockOnRedrawService printPreviewBlockOnRedrawService)
        {
            this.settingsService = settingsService;

            // This service is stored even when null; the AudiobandsVisible and
            // SpeechBananaVisible setters skip blocking when it is null.
            this.printPreviewBlockOnRedrawService = printPreviewBlockOnRedrawService;
            if (printPreviewBlockOnRedrawService != null)
            {
                this.printPreviewBlockOnRedrawService.BlockFlagChanged += this.PrintPreviewBlockOnRedrawService_BlockFlagChanged;
            }


            // Commands start enabled and are disabled only while the redraw service reports a
            // block.
            this.AllowRunCommands = true;

            this.FillProperties();
        }

        /// <summary>
        /// Occurs when [redraw requested].
        /// </summary>
        public event EventHandler RedrawRequested;

        /// <summary>
        /// Gets or sets a value indicating whether to allows commands running.
        /// </summary>
        public bool AllowRunCommands
        {
            get
            {
                return this.allowRunCommands;
            }

            set
            {
                this.SetProperty(ref this.allowRunCommands, value);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [audioband visible].
        /// </summary>
        public bool AudiobandsVisible
        {
            get
            {
                return audiobandsVisible;
            }

            set
            {
                try
                {
                    // Redraw stays blocked until the finally block runs, even when saving or a
                    // RedrawRequested handler throws, so the flag is always released.
                    if (this.printPreviewBlockOnRedrawService != null)
                    {
                        this.printPreviewBlockOnRedrawService.BlockRedraw = true;
                    }

                    if (this.SetProperty(ref this.audiobandsVisible, value))
                    {
                        this.settingsService.PrintoutAudiobandsVisible = value;
                        this.settingsService.Save();

                        // The redraw is requested while the block is still set; the block is
                        // cleared only in the finally block below.
                        this.RedrawRequested?.Invoke(this, EventArgs.Empty);
                    }    
                }
                finally
                {
                    if (this.printPreviewBlockOnRedrawService != null)
                    {
                        this.printPreviewBlockOnRedrawService.BlockRedraw = false;
                    }
                }
             
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [multi syllabic norms visible].
        /// </summary>
        public bool MultiSyllabicNormsVisible
        {
            get
            {
                return multiSyllabicNormsVisible;
            }

            set
            {
                // Unlike the two blocking setters above, this one does not set BlockRedraw around
                // the save and the redraw request.
                if (this.SetProperty(ref this.multiSyllabicNormsVisible, value))
                {
                    this.settingsService.PrintoutMultiSyllabicNormsVisible = value;
                    this.settingsService.Save();

                    this.RedrawRequested?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [single syllabic norms visible].
        /// </summary>
        public bool SingleSyllabicNormsVisible
        {
            get
            {
                return singleSyllabicNormsVisible;
            }

            set
            {
                if (this.SetProperty(ref this.singleSyllabicNormsVisible, value))
                {
                    this.settingsService.PrintoutSingleSyllabicNormsVisible = value;
                    this.settingsService.Save();

                    this.RedrawRequested?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [speechbanana visible].
        /// </summary>
        public bool SpeechBananaVisible
        {
            get
            {
                return speechBananaVisible;
            }

            set
            {
                try
                {
                    // Same blocking pattern as AudiobandsVisible: the flag is always cleared in
                    // finally.
                    if (this.printPreviewBlockOnRedrawService != null)
                    {
                        this.printPreviewBlockOnRedrawService.BlockRedraw = true;
                    }

                    if (this.SetProperty(ref this.speechBananaVisible, value))
                    {
                        this.settingsService.PrintoutSpeechBananaVisible = value;
                        this.settingsService.Save();

                        this.RedrawRequested?.Invoke(this, EventArgs.Empty);
                    }
                }
                finally
                {
                    if (this.printPreviewBlockOnRedrawService != null)
                    {
                        this.printPreviewBlockOnRedrawService.BlockRedraw = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the staging test.
        /// </summary>
        /// <value>
        /// The staging test.
        /// </value>
        public StagingTest StagingTest { get; set; }

        /// <summary>
        /// Fills the properties.
        /// </summary>
        private void FillProperties()
        {
            // The loaded values go through the setters, so any value that differs from false is
            // saved again and requests a redraw.
            if (this.settingsService != null)
            {
                // The constructor has already stored the redraw service, which the blocking
                // setters use here when it is not null.
                this.SpeechBananaVisible = this.settingsService.PrintoutSpeechBananaVisible;
               
                this.AudiobandsVisible = this.settingsService.PrintoutAudiobandsVisible;
                this.MultiSyllabicNormsVisible = this.settingsService.PrintoutMultiSyllabicNormsVisible;
                this.SingleSyllabicNormsVisible = this.settingsService.PrintoutSingleSyllabicNormsVisible;
            }
        }

        /// <summary>
        /// Handles the BlockFlagChanged event of the PrintPreviewBlockOnRedrawService
        /// </summary>
        /// <param name="blockCommandsFlag">The block commands flag.</param>
        private void PrintPreviewBlockOnRedrawService_BlockFlagChanged(bool blockCommandsFlag)
        {
            // While redraw is blocked, commands are disabled, and they are enabled again when the
            // block is lifted.
            this.AllowRunCommands = !blockCommandsFlag;
        }
    }
}
