/*
 * Maps two ear check boxes to and from a single Ear value.
 */
namespace ObdeVex.Modules.Kiosk.ViewModels
{
    using ObdeVex.Domain;
    using Prism.Mvvm;

    public class SelectedEarsSettingViewModel : BindableBase
    {
        private bool isRightEarSelected;

        private bool isLeftEarSelected;

        public bool IsRightEarSelected
        {
            get => this.isRightEarSelected;

            set => this.SetProperty(ref this.isRightEarSelected, value);
        }

        public bool IsLeftEarSelected
        {
            get => this.isLeftEarSelected;

            set => this.SetProperty(ref this.isLeftEarSelected, value);
        }

        /// <summary>
        /// Both flags together give Both, one flag gives that ear, and neither gives None.
        /// </summary>
        public Ear GetSelectedEars()
        {
            if (this.IsRightEarSelected && this.IsLeftEarSelected)
            {
                return Ear.Both;
            }

            if (this.IsLeftEarSelected)
            {
                return Ear.Left;
            }

            if (this.IsRightEarSelected)
            {
                return Ear.Right;
            }

            return Ear.None;
        }

        /// <summary>
        /// Both sets both flags. Any other value sets each flag only if it names that ear, so Right
        /// gives right true and left false, and None clears both.
        /// </summary>
        public void SetAccordingToSetting(Ear selectedEar)
        {
            if (selectedEar == Ear.Both)
            {
                this.IsRightEarSelected = true;
                this.IsLeftEarSelected = true;

                return;
            }

            this.IsRightEarSelected = selectedEar == Ear.Right;
            this.IsLeftEarSelected = selectedEar == Ear.Left;
        }
    }
}
