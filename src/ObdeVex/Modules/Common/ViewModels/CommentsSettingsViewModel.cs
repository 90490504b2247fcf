/*
 * Keeps an editable copy of the add-comment setting for the settings page. The copy is filled from
 * the service at construction and again on the cancel event, which throws away unsaved edits, and
 * is written back and persisted on the save event.
 */
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Common.Services;
using Prism.Events;
using Prism.Mvvm;

namespace ObdeVex.Modules.Common.ViewModels
{
    /// <summary>
    /// Whether the session comment is added to printouts; stored when the settings are saved.
    /// </summary>
    public class CommentsSettingsViewModel : BindableBase
    {
        private readonly IPrintoutSettingsService settings;
        private bool addComment;

        public CommentsSettingsViewModel(IPrintoutSettingsService settings, IEventAggregator eventAggregator)
        {
            this.settings = settings;
            // The null-conditional calls let the view model be built without an aggregator, and
            // then only the initial load below happens.
            eventAggregator?.GetEvent<SettingsSaveEvent>().Subscribe(SaveSettings);
            eventAggregator?.GetEvent<SettingsCancelEvent>().Subscribe(LoadSettings);
            LoadSettings();
        }

        public bool AddComment
        {
            get => addComment;
            set => SetProperty(ref addComment, value);
        }

        private void LoadSettings()
        {
            AddComment = settings.AddComment;
        }

        private void SaveSettings()
        {
            settings.AddComment = AddComment;
            settings.Save();
        }
    }
}
