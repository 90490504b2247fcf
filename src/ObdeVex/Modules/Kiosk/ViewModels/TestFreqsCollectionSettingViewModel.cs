/*
 * Keeps a fixed list of eleven test frequencies, from 125 to 8000, each with its own setting view
 * model, and tracks how many of them are set. The constructor builds the list and subscribes to
 * every item's PropertyChanged, so a change to any item recounts the items whose IsSet is true.
 * GetArrayForSave turns each item into a FrequencySetting record in list order.
 * SetAccordingToSetting does the reverse, copying stored records back onto the items with the same
 * Frequency.
 */
using ObdeVex.AutoTestTools;
using ObdeVex.Modules.Common.Enums;
using ObdeVex.Modules.Common.Tools;
using ObdeVex.Modules.Common.ViewModels;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class TestFreqsCollectionSettingViewModel : BindableBase
    {
        private ObservableCollection<TestFreqSettingViewModel> testFreqSettingViewModelCollecion;
        /// <summary>
        /// Recomputed only when an item raises PropertyChanged, so it stays 0 after construction
        /// until the first item change.
        /// </summary>
        private int setFrequenciesCount;

        public TestFreqsCollectionSettingViewModel()
        {
            TestFreqSettingViewModelCollecion = new ObservableCollection<TestFreqSettingViewModel>
            {
                new TestFreqSettingViewModel
                {
                    Frequency = 125
                },
                new TestFreqSettingViewModel
                {
                    Frequency = 250
                },
                new TestFreqSettingViewModel
                {
                    Frequency = 500
                },
                new TestFreqSettingViewModel
                {
                    Frequency = 750
                },
                new TestFreqSettingViewModel
                {
                    Frequency = 1000
                },
                new TestFreqSettingViewModel
                {
                    Frequency = 1500
                },
                new TestFreqSettingViewModel
                {
                    Frequency = 2000
                },
                new TestFreqSettingViewModel
                {
                    Frequency = 3000
                },
                new TestFreqSettingViewModel
                {
                    Frequency = 4000
                },
                new TestFreqSettingViewModel
                {
                    Frequency = 6000
                },
                new TestFreqSettingViewModel
                {
                    Frequency = 8000
                }
            };

            foreach (var freq in TestFreqSettingViewModelCollecion)
            {
                // Any property change on an item triggers a recount, not only IsSet; with eleven
                // items a full recount is cheap.
                freq.PropertyChanged += FrequencyPropChanged;
            }
        }

        private void FrequencyPropChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Example: if only the 125 and 1000 items have IsSet true, the count becomes 2.
            SetFrequenciesCount = TestFreqSettingViewModelCollecion.Count(freq => freq.IsSet);
        }

        public int SetFrequenciesCount
        {
            get => setFrequenciesCount;
            set => SetProperty(ref setFrequenciesCount, value);
        }

        public ObservableCollection<TestFreqSettingViewModel> TestFreqSettingViewModelCollecion
        {
            get => testFreqSettingViewModelCollecion;
            set => SetProperty(ref testFreqSettingViewModelCollecion, value);
        }

        public FrequencySetting[] GetArrayForSave()
        {
            // The output has one record per item, in collection order. A PassLevel of Off is
            // stored as 0 with IsPassLevelEnabled false; any other level is stored as the resolved
            // number with the flag true.
            return TestFreqSettingViewModelCollecion.Select(tf => new FrequencySetting
            {
                Frequency = tf.Frequency,
                IsPresented = tf.IsSet,
                PassLevel = tf.PassLevel == PassingLevels.Off ? (short)0 : PassLevelResolver.Resolve(tf.PassLevel),
                IsPassLevelEnabled = !(tf.PassLevel == PassingLevels.Off)
            }).ToArray();
        }

        public void SetAccordingToSetting(FrequencySetting[] freqs)
        {
            // A null array leaves every item unchanged.
            if (freqs == null)
            {
                return;
            }

            foreach (var testFrequencySettingVM in TestFreqSettingViewModelCollecion)
            {
                // Items with no matching stored frequency keep their current values, and stored
                // records for frequencies not in the list are ignored. If two records share a
                // frequency, the first one wins.
                if(freqs.Any(e => e.Frequency == testFrequencySettingVM.Frequency))
                { 
                    var stepData = freqs.First(e => e.Frequency == testFrequencySettingVM.Frequency);

                    testFrequencySettingVM.IsSet = stepData.IsPresented;
                    // Resolves the stored number and enabled flag back into a level, the
                    // counterpart of the mapping in GetArrayForSave.
                    testFrequencySettingVM.PassLevel = PassLevelResolver.Resolve(stepData.PassLevel, stepData.IsPassLevelEnabled);
                }
            }
        }
    }
}
