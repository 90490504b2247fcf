/*
 * Backs the speech page of the audiometer settings. It loads four editable norm curves (phone and
 * FF, single- and multi-syllabic) and three display flags from the settings service, and writes
 * them back when a settings save event arrives. Each curve is copied into an observable list of
 * new rows, with one blank row added while the list is under its ten-row cap. Two focus commands,
 * given an element and its list by the view, keep that blank row in place, remove rows left empty
 * and resort filled rows by dB. The closing event unsubscribes both event handlers.
 */
using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;
using ObdeVex.Modules.Audiometer.Models;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Common.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObdeVex.Modules.Audiometer.ViewModels
{
    public class SpeechSettingsViewModel : BindableBase
    {
        #region Fields

        /// <summary>
        /// Kept so SettingsClosing can unsubscribe the same handlers that the constructor
        /// registers.
        /// </summary>
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Maximum rows per norm curve list, counting the trailing blank row. It is set to 10 in
        /// the constructor and stays 0 when no settings service is given.
        /// </summary>
        private readonly int normCurveElementsLimit;
        private readonly SettingsService settings;
        private bool categorisationAvailable;
        private bool multiSyllabicNormsVisible;

        private bool show50PercentDiscriminaitonLine;
        private bool singlesyllabicNormsVisible;

        private string title;
        #endregion



        #region Constructors
        public SpeechSettingsViewModel(SettingsService settings,
                    IEventAggregator eventAggregator)
        {
            Title = Resources.Speech_TabHeader;

            if (eventAggregator != null)
            {
                this.eventAggregator = eventAggregator;
                this.eventAggregator.GetEvent<SettingsSaveEvent>().Subscribe(SaveSettings);
                this.eventAggregator.GetEvent<SettingsClosingEvent>().Subscribe(SettingsClosing);
            }

            // With a null settings service, the four lists and both commands stay null, so the
            // view has nothing to bind to.
            if (settings != null)
            {
                this.settings = settings;

                // Must be set before the lists are built, because CreateNormCurveObsCollection
                // compares against it.
                normCurveElementsLimit = 10;

                PhoneNormSingleSyllabic = CreateNormCurveObsCollection(settings.PhoneNormSingleSyllabic);
                PhoneNormMultiSyllabic = CreateNormCurveObsCollection(settings.PhoneNormMultiSyllabic);
                FFNormSingleSyllabic = CreateNormCurveObsCollection(settings.FFNormSingleSyllabic);
                FFNormMultiSyllabic = CreateNormCurveObsCollection(settings.FFNormMultiSyllabic);

                Show50PercentDiscriminaitonLine = settings.Show50PercentDiscriminaitonLine;
                SinglesyllabicNormsVisible = settings.SingleSyllabicNormsVisible;
                MultiSyllabicNormsVisible = settings.MultiSyllabicNormsVisible;

                InitCommands();
            }
        }
        #endregion



        #region Properties
        public bool CategorisationAvailable
        {
            get
            {
                return categorisationAvailable;
            }
            set
            {
                SetProperty(ref categorisationAvailable, value);
            }
        }

        public ObservableCollection<NormCurvesCollectionElement> FFNormMultiSyllabic { get; set; }

        public ObservableCollection<NormCurvesCollectionElement> FFNormSingleSyllabic { get; set; }

        public DelegateCommand<object[]> GotKeyboardFocusNormCurvElementCommand { get; private set; }

        public DelegateCommand<object[]> LostKeyboardFocusNormCurveElementCommand { get; private set; }

        public bool MultiSyllabicNormsVisible
        {
            get
            {
                return multiSyllabicNormsVisible;
            }
            set
            {
                SetProperty(ref multiSyllabicNormsVisible, value);
            }
        }

        public ObservableCollection<NormCurvesCollectionElement> PhoneNormMultiSyllabic { get; set; }

        public ObservableCollection<NormCurvesCollectionElement> PhoneNormSingleSyllabic { get; set; }

        public bool Show50PercentDiscriminaitonLine
        {
            get
            {
                return show50PercentDiscriminaitonLine;
            }
            set
            {
                SetProperty(ref show50PercentDiscriminaitonLine, value);
            }
        }

        public bool SinglesyllabicNormsVisible
        {
            get
            {
                return singlesyllabicNormsVisible;
            }
            set
            {
                SetProperty(ref singlesyllabicNormsVisible, value);
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                SetProperty(ref title, value);
            }
        }



        #endregion



        #region Methods
        private void AddEmptyElement(ObservableCollection<NormCurvesCollectionElement> collection)
        {
            collection.Add(new NormCurvesCollectionElement());
        }

        /// <summary>
        /// Copies each point into a new element, so edits in the view leave the settings'
        /// collection alone until SaveSettings replaces it. For example, 3 stored points give 4
        /// rows (3 plus a blank), while 10 points give exactly 10 rows with no blank.
        /// </summary>
        private ObservableCollection<NormCurvesCollectionElement> CreateNormCurveObsCollection(NormCurvesCollection collection)
        {
            var retval = new ObservableCollection<NormCurvesCollectionElement>();

            foreach (var element in collection)
            {
                retval.Add(new NormCurvesCollectionElement
                {
                    Db = element.Db,
                    Percent = element.Percent
                });
            }

            if (retval.Count < normCurveElementsLimit)
            {
                AddEmptyElement(retval);
            }

            return retval;
        }

        private void InitCommands()
        {
            // The view passes the element that lost focus as array[0] and its owning list as
            // array[1].
            LostKeyboardFocusNormCurveElementCommand = new DelegateCommand<object[]>(array =>
            {
                var element = (NormCurvesCollectionElement)array[0];
                var collection = (ObservableCollection<NormCurvesCollectionElement>)array[1];
                var index = collection.IndexOf(element);

                // The bound index < Count - 1 excludes the final row, so the trailing blank row is
                // never removed here. Only a row before it with both dB and percent empty is
                // deleted.
                if (index > -1 && index < collection.Count - 1)
                {
                    if (element.Db == null)
                    {
                        if (element.Percent == null)
                        {
                            collection.RemoveAt(index);

                            // After a removal, a blank row is added back if there is room and the
                            // last row is filled. For example, with ten filled rows, clearing and
                            // leaving the fifth one leaves nine rows with the last one filled, so
                            // a blank tenth row appears.
                            if (collection.Count < normCurveElementsLimit)
                            {
                                if (collection.Last().Db != null)
                                {
                                    AddEmptyElement(collection);
                                }
                            }
                        }
                    }
                }

                if (element.Db != null)
                {
                    if (element.Percent != null)
                    {
                        // Rows are compared by dB. A row with a higher dB than another goes after
                        // it, and a row with a null dB compares as greater, so blank rows sort
                        // after filled ones.
                        collection.Sort((a, b) =>
                        {
                            if (a.Db > b.Db && a.Db != null && b.Db != null)
                            {
                                return +1;
                            }
                            else if (a.Db != null)
                            {
                                return -1;
                            }
                            else
                            {
                                return +1;
                            }
                        });
                    }
                }
            });

            // Focusing the last row while under the cap adds a new blank row, so there is always
            // an empty row below the one being filled. For example, 4 rows with focus on the
            // fourth become 5, but at 10 rows nothing is added.
            GotKeyboardFocusNormCurvElementCommand = new DelegateCommand<object[]>(array =>
            {
                var element = (NormCurvesCollectionElement)array[0];
                var collection = (ObservableCollection<NormCurvesCollectionElement>)array[1];

                if (collection.Count < normCurveElementsLimit && collection.Last() == element)
                {
                    AddEmptyElement(collection);
                }
            });
        }

        /// <summary>
        /// Runs on SettingsSaveEvent. Rows missing either dB or percent, including the blank row,
        /// are dropped before each curve is written back, and then settings.Save() is called.
        /// </summary>
        private void SaveSettings()
        {
            settings.PhoneNormSingleSyllabic = new NormCurvesCollection(PhoneNormSingleSyllabic
                    .Where(x => x.Db != null && x.Percent != null).ToList());
            settings.PhoneNormMultiSyllabic = new NormCurvesCollection(PhoneNormMultiSyllabic
                    .Where(x => x.Db != null && x.Percent != null).ToList());
            settings.FFNormSingleSyllabic = new NormCurvesCollection(FFNormSingleSyllabic
                    .Where(x => x.Db != null && x.Percent != null).ToList());
            settings.FFNormMultiSyllabic = new NormCurvesCollection(FFNormMultiSyllabic
                    .Where(x => x.Db != null && x.Percent != null).ToList());
            settings.Show50PercentDiscriminaitonLine = Show50PercentDiscriminaitonLine;
            settings.SingleSyllabicNormsVisible = SinglesyllabicNormsVisible;
            settings.MultiSyllabicNormsVisible = MultiSyllabicNormsVisible;
            settings.Save();
        }

        /// <summary>
        /// Removes both handlers, so later save events no longer reach this instance. The method
        /// also unsubscribes itself, so it handles at most one closing event.
        /// </summary>
        private void SettingsClosing()
        {
            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<SettingsSaveEvent>().Unsubscribe(SaveSettings);
                eventAggregator.GetEvent<SettingsClosingEvent>().Unsubscribe(SettingsClosing);
            }
        }
        #endregion
    }
}
