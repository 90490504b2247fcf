/*
 * Lets the user manage the patient custom data fields, split into two lists by their Visible flag:
 * shown fields and hidden ones. Every change goes straight to the data provider, as an insert for
 * a new field or an update for a moved one. Refresh then rebuilds both lists from a fresh read, so
 * the lists mirror the store instead of being edited in place. Back presents the popup this one
 * was opened from again.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Bralera.DataProvider;
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.TaldeTec.Model;
using Obdevex.Common.Popup;
using ObdeVex.Modules.Common.Popup.Abstract;
using Prism.Commands;

namespace ObdeVex.Modules.Common.ViewModels
{
    /// <summary>
    /// Edits which custom data fields the patient details show: fields are added, and moved
    /// between the shown and the hidden ones. Back returns to the popup it was opened from.
    /// </summary>
    public class EditPatientCustomDataFieldsViewModel : PopupBindableBase
    {
        private readonly ICustomAttributeCreator customAttributeCreator;
        private readonly ICustomAttributeReader customAttributeReader;
        private readonly ICustomAttributeUpdater customAttributeUpdater;
        private readonly IPopupController popupController;
        private readonly PopupBindableBase sourcePopup;
        private string newItemName;
        private ICustomAttribute selectedExistent;
        private ICustomAttribute selectedVisible;

        public EditPatientCustomDataFieldsViewModel(PopupBindableBase sourcePopup, IPopupController popupController,
            ICustomAttributeCreator customAttributeCreator, ICustomAttributeReader customAttributeReader,
            ICustomAttributeUpdater customAttributeUpdater)
        {
            // The source popup and the controller are required because Back needs both. The
            // attribute services are stored unchecked, and Refresh copes with a missing reader by
            // showing two empty lists.
            this.sourcePopup = sourcePopup ?? throw new ArgumentNullException(nameof(sourcePopup));
            this.popupController = popupController ?? throw new ArgumentNullException(nameof(popupController));
            this.customAttributeCreator = customAttributeCreator;
            this.customAttributeReader = customAttributeReader;
            this.customAttributeUpdater = customAttributeUpdater;

            AddCommand = new DelegateCommand(Add);
            // Each move command acts on the item selected in its own list, and with nothing
            // selected SetVisible returns without a change.
            MoveFromVisibleCommand = new DelegateCommand(() => SetVisible(SelectedVisible, false));
            MoveToVisibleCommand = new DelegateCommand(() => SetVisible(SelectedExistent, true));
            BackCommand = new DelegateCommand(() => popupController.Pop(sourcePopup));
            Refresh();
        }

        public ICommand AddCommand { get; }

        public ICommand BackCommand { get; }

        /// <summary>
        /// The hidden fields.
        /// </summary>
        public ObservableCollection<ICustomAttribute> ExistentAttributes { get; } = new ObservableCollection<ICustomAttribute>();

        public ICommand MoveFromVisibleCommand { get; }

        public ICommand MoveToVisibleCommand { get; }

        public string NewItemName
        {
            get => newItemName;
            set => SetProperty(ref newItemName, value);
        }

        public ICustomAttribute SelectedExistent
        {
            get => selectedExistent;
            set => SetProperty(ref selectedExistent, value);
        }

        public ICustomAttribute SelectedVisible
        {
            get => selectedVisible;
            set => SetProperty(ref selectedVisible, value);
        }

        public ObservableCollection<ICustomAttribute> VisibleAttributes { get; } = new ObservableCollection<ICustomAttribute>();

        /// <summary>
        /// A new field is shown; a name that exists already is not added again.
        /// </summary>
        private void Add()
        {
            // After trimming, "  Weight " and "Weight" count as the same name. The duplicate check
            // uses string ==, so it is case-sensitive and "weight" would still be added.
            string name = NewItemName?.Trim();
            if (string.IsNullOrEmpty(name) || VisibleAttributes.Concat(ExistentAttributes).Any(a => a.Name == name))
            {
                return;
            }

            // New fields start visible, so after the refresh they appear among the shown ones. The
            // input is cleared only after an insert has been made.
            customAttributeCreator.Insert(new TaldeTecPatientCustomAttribute { Name = name, Visible = true });
            NewItemName = string.Empty;
            Refresh();
        }

        private void Refresh()
        {
            // Both lists are cleared and refilled in the order the reader returns, and each
            // attribute goes to exactly one list by its flag.
            VisibleAttributes.Clear();
            ExistentAttributes.Clear();
            foreach (ICustomAttribute attribute in customAttributeReader?.Get() ?? new ICustomAttribute[0])
            {
                (attribute.Visible ? VisibleAttributes : ExistentAttributes).Add(attribute);
            }
        }

        private void SetVisible(ICustomAttribute attribute, bool visible)
        {
            if (attribute == null)
            {
                return;
            }

            // The flag is set on the selected instance itself, and that same instance goes to the
            // updater. The refresh that follows re-reads the store, so the item shows up in the
            // other list.
            attribute.Visible = visible;
            customAttributeUpdater.Update(attribute);
            Refresh();
        }
    }
}
