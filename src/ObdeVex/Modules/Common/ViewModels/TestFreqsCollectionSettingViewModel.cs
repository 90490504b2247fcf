/*
 * Manages a fixed list of eleven test frequencies, from 125 to 8000, each held in its own
 * TestFreqSettingViewModel, and converts that list to and from FrequencySetting arrays. The class
 * subscribes to every item's PropertyChanged and keeps SetFrequenciesCount equal to the number of
 * items whose IsSet is true. SetAccordingToSetting loads stored settings onto the items with
 * matching frequencies. GetArrayForSave turns each item back into a setting, mapping the NoLimit
 * pass level to a disabled level of zero.
 */
using System.Collections.ObjectModel;
using System.Linq;
using ObdeVex.AutoTestTools;
using ObdeVex.Modules.Common.Tools;
using Prism.Mvvm;

namespace ObdeVex.Modules.Common.ViewModels
{
    public class TestFreqsCollectionSettingViewModel : BindableBase
    {
        #region Fields and constructor

        /// <summary>
        /// Handlers are attached only in the constructor, so items in a collection assigned later
        /// through the setter are not watched by FrequencyPropChanged.
        /// </summary>
        private ObservableCollection<TestFreqSettingViewModel> testFreqSettingViewModelCollecion;
        private int setFrequenciesCount;

        public TestFreqsCollectionSettingViewModel()
        {
            TestFreqSettingViewModelCollecion = new ObservableCollection<TestFreqSettingViewModel>(
                new[]
                {
                    new TestFreqSettingViewModel {Frequency = 125},
                    new TestFreqSettingViewModel {Frequency = 250},
                    new TestFreqSettingViewModel {Frequency = 500},
                    new TestFreqSettingViewModel {Frequency = 750},
                    new TestFreqSettingViewModel {Frequency = 1000},
                    new TestFreqSettingViewModel {Frequency = 1500},
                    new TestFreqSettingViewModel {Frequency = 2000},
                    new TestFreqSettingViewModel {Frequency = 3000},
                    new TestFreqSettingViewModel {Frequency = 4000},
                    new TestFreqSettingViewModel {Frequency = 6000},
                    new TestFreqSettingViewModel {Frequency = 8000}
                });

            // An item raises this for any of its properties, including PassLevel and its button
            // flags, and each raise triggers a recount.
            foreach (var element in TestFreqSettingViewModelCollecion)
            {
                element.PropertyChanged += FrequencyPropChanged;
            }
        }

        #endregion

        #region Private methods

        private void FrequencyPropChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Recounts the whole list instead of adjusting by one, so the result stays right
            // whatever changed; for example, three items with IsSet true give 3.
            SetFrequenciesCount = TestFreqSettingViewModelCollecion.Count(freq => freq.IsSet);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the number of the sets frequencies.
        /// </summary>
        public int SetFrequenciesCount
        {
            get => setFrequenciesCount;
            set => SetProperty(ref setFrequenciesCount, value);
        }

        /// <summary>
        /// Gets or sets the test freq setting view model collecion.
        /// </summary>
        public ObservableCollection<TestFreqSettingViewModel> TestFreqSettingViewModelCollecion
        {
            get => testFreqSettingViewModelCollecion;
            set => SetProperty(ref testFreqSettingViewModelCollecion, value);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the array for save.
        /// </summary>
        /// <returns>test freq setting view model as array</returns>
        public FrequencySetting[] GetArrayForSave()
        {
            // Produces one entry per item, in collection order. For example, an item at 1000 with
            // IsSet true and PassLevel NoLimit becomes Frequency 1000, IsPresented true, PassLevel
            // 0 and IsPassLevelEnabled false; any other level is converted to a short by
            // PassLevelResolver.
            return TestFreqSettingViewModelCollecion.Select(tf => new FrequencySetting
            {
                Frequency = tf.Frequency, IsPresented = tf.IsSet,
                PassLevel = tf.PassLevel != Enums.PassingLevels.NoLimit
                    ? PassLevelResolver.Resolve(tf.PassLevel)
                    : (short)0,
                IsPassLevelEnabled = tf.PassLevel != Enums.PassingLevels.NoLimit
            }).ToArray();
        }

        /// <summary>
        /// Sets the collection according to setting.
        /// </summary>
        /// <param name="freqs">The freqs.</param>
        public void SetAccordingToSetting(FrequencySetting[] freqs)
        {
            // A null array leaves every item unchanged.
            if (freqs == null)
            {
                return;
            }

            foreach (var testFrequencySettingVM in TestFreqSettingViewModelCollecion)
            {
                // Items without a matching entry keep their current values, and entries for
                // frequencies not in the list are ignored; if several entries share a frequency,
                // only the first is used.
                if (freqs.Any(e => e.Frequency == testFrequencySettingVM.Frequency))
                {
                    var setting = freqs.First(e => e.Frequency == testFrequencySettingVM.Frequency);
                    testFrequencySettingVM.IsSet = setting.IsPresented;
                    // Setting IsSet raises PropertyChanged, so SetFrequenciesCount updates as
                    // settings load; the stored short and its enabled flag are turned into a
                    // PassingLevels value by the two-argument Resolve.
                    testFrequencySettingVM.PassLevel = PassLevelResolver.Resolve(setting.PassLevel, setting.IsPassLevelEnabled);
                }
            }
        }

        #endregion
    }
}
