/*
 * Holds one test frequency's settings and lets the user step its pass level backwards and forwards
 * through the PassingLevels values in their array order. The enum values are captured once in the
 * constructor. Every real change to PassLevel recomputes whether a previous or next level exists,
 * and the two commands observe those flags, so bound buttons enable and disable on their own.
 */
using System;
using System.Linq;
using System.Windows.Input;
using ObdeVex.Modules.Common.Enums;
using Prism.Commands;
using Prism.Mvvm;

namespace ObdeVex.Modules.Common.ViewModels
{
    public class TestFreqSettingViewModel : BindableBase
    {
        #region Private fields

        /// <summary>
        /// Enum.GetValues returns the values sorted by their underlying numbers; an index in this
        /// array is what previous and next mean.
        /// </summary>
        private readonly Array levels;
        private short frequency;
        private bool isSet;
        private PassingLevels passLevel;
        private bool canGoPrevious;
        private bool canGoNext;
        private bool isMarked;

        #endregion

        #region Constructor

        public TestFreqSettingViewModel()
        {
            // ObservesCanExecute re-queries CanExecute whenever CanGoPrevious or CanGoNext raises
            // PropertyChanged, which is why even these private flags go through SetProperty.
            PreviousLevel = new DelegateCommand(PreviousLevelMethod).ObservesCanExecute(() => CanGoPrevious);
            NextLevel = new DelegateCommand(NextLevelMethod).ObservesCanExecute(() => CanGoNext);
            levels = Enum.GetValues(typeof(PassingLevels));
            // passLevel starts at the enum default without passing through the PassLevel setter,
            // so without this call both buttons would stay disabled.
            EvaluateButtonState();
        }

        #endregion

        #region Private properties

        private bool CanGoPrevious
        {
            get => canGoPrevious;
            set => SetProperty(ref canGoPrevious, value);
        }

        private bool CanGoNext
        {
            get => canGoNext;
            set => SetProperty(ref canGoNext, value);
        }

        private void PreviousLevelMethod()
        {
            // At index 0 the index stays 0 and the same level is reassigned, which changes
            // nothing; otherwise it moves one step down.
            var indexOfFrequency = Array.IndexOf(levels, PassLevel);

            if (indexOfFrequency - 1 >= 0)
            {
                indexOfFrequency--;
            }

            PassLevel = levels.OfType<PassingLevels>().ElementAt(indexOfFrequency);
        }

        private void NextLevelMethod()
        {
            var indexOfFrequency = Array.IndexOf(levels, PassLevel);

            // The index is clamped at the last position, so stepping past the end keeps the
            // current level.
            if (indexOfFrequency + 1 < levels.Length)
            {
                indexOfFrequency++;
            }

            PassLevel = levels.OfType<PassingLevels>().ElementAt(indexOfFrequency);
        }

        #endregion

        #region Public properties

        public ICommand PreviousLevel { get; }

        public ICommand NextLevel { get; }

        /// <summary>
        /// Gets or sets the frequency.
        /// </summary>
        public short Frequency
        {
            get => frequency;
            set => SetProperty(ref frequency, value);
        }

        /// <summary>
        /// Gets or sets the boolean value whether frequency is set.
        /// </summary>
        public bool IsSet
        {
            get => isSet;
            set => SetProperty(ref isSet, value);
        }

        /// <summary>
        /// Gets or sets the pass level.
        /// </summary>
        public PassingLevels PassLevel
        {
            get => passLevel;
            set
            {
                // SetProperty returns false for an unchanged value, so the flags are recomputed
                // only on a real change.
                if (SetProperty(ref passLevel, value))
                {
                    EvaluateButtonState();
                }
            }
        }

        public bool IsMarked
        {
            get => isMarked;
            set => SetProperty(ref isMarked, value);
        }

        #endregion

        #region Private methods

        private void EvaluateButtonState()
        {
            // At index 0 only Next is enabled, at index Length - 1 only Previous is enabled, and
            // in between both are.
            var indexOfFrequency = Array.IndexOf(levels, passLevel);

            if (indexOfFrequency - 1 < 0)
            {
                CanGoPrevious = false;
            }
            else
            {
                CanGoPrevious = true;
            }

            if (indexOfFrequency + 1 < levels.Length)
            {
                CanGoNext = true;
            }
            else
            {
                CanGoNext = false;
            }
        }

        #endregion
    }
}
