/*
 * Property-grid model for a patient form slide, exposing its main text, button text and list of
 * input fields. The constructor reads the texts from the slide element. It turns each child
 * element into a typed input object by matching its slide type and copying same-named properties
 * by reflection. Children of other types are dropped. The inputs live in an observable collection
 * whose changes rebuild the slide's children from scratch and refresh the preview. The text
 * setters write straight back to the slide element.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;

using ObdeVex.Kiosk.Model;
using PropertiesNames = ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Kiosk.Model.ApplicationDefinition;
using ObdeVex.Kiosk.Model.PatientFormInputs;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Common.Attributes;
using ObdeVex.Modules.KioskEditor.Services;
using ObdeVex.Modules.KioskEditor.ViewModels.PropertiesViewModels;
using ObdeVex.Modules.KioskEditor.Views.CustomPropertyGridEditors;

using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace ObdeVex.Modules.KioskEditor.ViewModels
{
    public class PatientFormPropertiesViewModel : BasePropertiesViewModel
    {
        private string buttonText;
        private string mainText;
        private IList<BasePatientFormInput> patientInputs;
        private PreviewViewModelUpdater previewViewModelUpdater;
        private readonly SlideElement slideDescryptor;

        public PatientFormPropertiesViewModel(SlideElement slideElement,
            PreviewViewModelUpdater previewViewModelUpdater,
            ImageSourceGallery gallery,
            DynamicThemeColorsService dynamicThemeColorsService)
            : base(slideElement, previewViewModelUpdater, gallery, dynamicThemeColorsService)
        {
            this.slideDescryptor = slideElement;
            this.previewViewModelUpdater = previewViewModelUpdater;
            // Values go straight into the backing fields, so the setters' write-back and preview
            // refresh do not run during construction.
            slideElement.TryGetPropertyValue(PropertiesNames.PatientFormProperties.MainText, out mainText);
            slideElement.TryGetPropertyValue(PropertiesNames.PatientFormProperties.ButtonText, out buttonText);
            List<BasePatientFormInput> listInputs = new List<BasePatientFormInput>();
            // The five type checks are independent; a child whose type matches none leaves pfi
            // null and is skipped.
            foreach (var child in slideElement?.Children)
            {
                BasePatientFormInput? pfi = null;

                if (child.SlideType == CustomInputs.CustomPatientFormInput) pfi = new CustomPatientFormInput();
                if (child.SlideType == CustomInputs.MailPatientFormInput) pfi = new MailPatientFormInput();
                if (child.SlideType == CustomInputs.NamePatientFormInput) pfi = new NamePatientFormInput();
                if (child.SlideType == CustomInputs.PhonePatientFormInput) pfi = new PhonePatientFormInput();
                if (child.SlideType == CustomInputs.SurnamePatientFormInput) pfi = new SurnamePatientFormInput();

                if (pfi != null)
                {
                    // Every public property of the input type is looked up on the child by name;
                    // properties the child lacks keep the new object's defaults.
                    foreach (var property in pfi.GetType().GetProperties())
                    {
                        object value;
                        if (child.TryGetPropertyValue(property.Name, out value))
                        {
                            property.SetValue(pfi, value);
                        }
                    }

                    listInputs.Add(pfi);
                }
            }

            // The handler is attached after the collection is filled, so loading the existing
            // inputs does not rewrite the slide's children.
            var inputs = new System.Collections.ObjectModel.ObservableCollection<BasePatientFormInput>(listInputs);
            inputs.CollectionChanged += PatientInputs_CollectionChanged;
            patientInputs = inputs;
        }

        [LocalizedDisplayName("ButtonTextDisplayName")]
        public string ButtonText
        {
            get
            {
                return buttonText;
            }

            set
            {
                // The slide is written and the preview refreshed only when the text actually
                // changes.
                if (SetProperty(ref buttonText, value))
                {
                    slideDescryptor.SetPropertyValue(PropertiesNames.StartScreenProperties.ButtonText, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideDescryptor);
                }
            }
        }

        [LocalizedDisplayName("MainTextDisplayName")]
        [Editor(typeof(MultilineTextBoxEditor), typeof(MultilineTextBoxEditor))]
        public string MainText
        {
            get
            {
                return mainText;
            }

            set
            {
                if (SetProperty(ref mainText, value))
                {
                    slideDescryptor.SetPropertyValue(PropertiesNames.PatientFormProperties.MainText, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideDescryptor);
                }
            }
        }

        [LocalizedDisplayName("PatientInputsDisplayName")]
        [Editor(typeof(CollectionEditor), typeof(CollectionEditor))]
        [NewItemTypes(typeof(MailPatientFormInput),
            typeof(NamePatientFormInput),
            typeof(SurnamePatientFormInput),
            typeof(PhonePatientFormInput),
            typeof(CustomPatientFormInput))]
        public IList<BasePatientFormInput> PatientInputs
        {
            get
            {
                return patientInputs;
            }

            set
            {
                SetProperty(ref patientInputs, value);
            }
        }

        /// <summary>
        /// ObservableCollection raises this for add, remove, replace, move and reset, but not for
        /// edits to an item's own properties. The whole children list is rebuilt from the current
        /// items, and the event details are not used. For example, removing the second of three
        /// inputs leaves two child elements, each with its type and every property value copied.
        /// </summary>
        private void PatientInputs_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            IList<SlideElement> children = new List<SlideElement>();
            foreach (var child in patientInputs)
            {
                var slide = new SlideElement();
                foreach (var property in child.GetType().GetProperties())
                {
                    if (child is CustomPatientFormInput)
                        slide.SlideType = CustomInputs.CustomPatientFormInput;
                    else if (child is MailPatientFormInput)
                        slide.SlideType = CustomInputs.MailPatientFormInput;
                    else if (child is NamePatientFormInput)
                        slide.SlideType = CustomInputs.NamePatientFormInput;
                    else if (child is SurnamePatientFormInput)
                        slide.SlideType = CustomInputs.SurnamePatientFormInput;
                    else if (child is PhonePatientFormInput)
                        slide.SlideType = CustomInputs.PhonePatientFormInput;

                    // Each public property is stored under its own name, matching the lookup the
                    // constructor uses when reading children back.
                    slide.SetPropertyValue(property.Name, property.GetValue(child));
                }

                children.Add(slide);
            }

            // Children are replaced rather than merged, so their order follows the collection's
            // order.
            slideDescryptor.Children.Clear();
            slideDescryptor.Children.AddRange(children);
            previewViewModelUpdater.OnSlidePropertyChanged(slideDescryptor);
        }
    }
}
