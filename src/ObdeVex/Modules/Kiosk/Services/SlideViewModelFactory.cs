/*
 * Builds the view model shown for each slide. The slide type string picks a view model type, the
 * Prism container resolves an instance of it, and a worker fills its properties from the slide
 * descriptor. Property filling works by reflection: each descriptor property is copied to the
 * public property of the same name, with its text converted to the property's type. Patient-form
 * slides also get their input view models rebuilt from the descriptor's children, and a Guid is
 * written back into any child that lacks one, so that later builds reuse it.
 */
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Kiosk.ViewModels;
using Prism.Ioc;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Linq;
using static ObdeVex.Kiosk.Model.ApplicationDefinition.CustomInputs;

namespace ObdeVex.Modules.Kiosk.Services
{
	/// <summary>
	/// Фабрика построения VM для отображения слайдов
	/// </summary>
	public class SlideViewModelFactory
	{
		/// <summary>
		/// Resolves view models by type, since each slide type maps to a concrete view model class.
		/// </summary>
		private IContainerProvider containerProvider;
		/// <summary>
		/// Holds two workers; CreateViewModel picks one of them by type with OfType and First.
		/// </summary>
		private List<IViewModelFactoryWorker> workers = new List<IViewModelFactoryWorker>();

		/// <summary>
		/// конструктор
		/// </summary>
		/// <param name="containerProvider"></param>
		/// <param name="imageSourceGallery"></param>
		public SlideViewModelFactory(IContainerProvider containerProvider, ImageSourceGallery imageSourceGallery)
		{
			this.containerProvider = containerProvider;

			//шаблон стратегия не применен так как развернуть репозиторий прямо здесь нельзя из-за циклической зависимости

			this.workers.Add(new PatientFormViewModelFactoryWorker(new PatientFormViewModelInitializer(imageSourceGallery, containerProvider)));
			// The patient worker is added before the basic worker, so the basic worker comes
			// second in the list.
			this.workers.Add(new BasicViewModelFactoryWorker(new BasicViewModelInitializer(imageSourceGallery)));
		}

		/// <summary>
		/// Создать VM
		/// </summary>
		/// <param name="slideDescryptor"></param>
		/// <returns></returns>
		public BindableBase CreateViewModel(SlideElement slideDescryptor)
		{
			System.Type modelType = null;
			// Matching is exact and case-sensitive; a type not listed here leaves modelType null.
			switch (slideDescryptor.SlideType)
			{
				case "PatientForm":
					modelType = typeof(PatientFormViewModel);
					break;

				case "StartScreen":
					modelType = typeof(StartScreenViewModel);
					break;

				case "Test":
					modelType = typeof(TestViewModel);
					break;

				case "Text":
					modelType = typeof(TextViewModel);
					break;

				case "Picture":
					modelType = typeof(PictureViewModel);
					break;

				case "Questionnaire":
					modelType = typeof(QuestionnaireViewModel);
					break;

				case "Pass":
					modelType = typeof(PassViewModel);
					break;

				case "Refer":
					modelType = typeof(ReferViewModel);
					break;

				case "Audiogram":
					modelType = typeof(AudiogramViewModel);
					break;

				case "EndScreen":
					modelType = typeof(EndScreenViewModel);
					break;
			}

			// Resolution happens before filling, so the container's constructor values are
			// overwritten by the descriptor properties.
			var model = (BindableBase)containerProvider.Resolve(modelType);
			if (modelType == typeof(PatientFormViewModel))
			{
				workers.OfType<PatientFormViewModelFactoryWorker>().First().FillData(slideDescryptor, model);
			}
			else
			{
				// OfType also matches the derived patient worker, which was added first, so that
				// worker is returned; for view models other than the patient form its type check
				// skips the extra step, so only the property copy runs.
				workers.OfType<BasicViewModelFactoryWorker>().First().FillData(slideDescryptor, model);
			}

			return model;
		}
	}

	/// <summary>
	/// Базовый исполнитель заполнения моделей слайдов
	/// </summary>
	public class BasicViewModelFactoryWorker : IViewModelFactoryWorker
	{
		private BasicViewModelInitializer initializer;

		public BasicViewModelFactoryWorker(BasicViewModelInitializer initializer)
		{
			this.initializer = initializer;
		}

		/// <summary>
		/// Virtual so the patient worker can route calls to its own initializer.
		/// </summary>
		public virtual void FillData(SlideElement slideDescryptor, BindableBase target)
		{
			this.initializer.FillData(slideDescryptor, target);
		}
	}

	/// <summary>
	/// Исполнитель заполнения модели PatientFormViewModel
	/// </summary>
	internal class PatientFormViewModelFactoryWorker : BasicViewModelFactoryWorker
	{
		private PatientFormViewModelInitializer initializer;

		public PatientFormViewModelFactoryWorker(PatientFormViewModelInitializer initializer) : base(initializer)
		{
			this.initializer = initializer;
		}

		/// <summary>
		/// Calls the patient initializer, which runs the base property copy first and then builds
		/// the form inputs.
		/// </summary>
		public override void FillData(SlideElement elementDescryptor, BindableBase target)
		{
			this.initializer.FillData(elementDescryptor, target);
		}
	}

	/// <summary>
	/// Базовый инициализатор моделей слайдов
	/// </summary>
	public class BasicViewModelInitializer
	{
		private readonly ImageSourceGallery imageSourceGallery;

		public BasicViewModelInitializer(ImageSourceGallery imageSourceGallery)
		{
			this.imageSourceGallery = imageSourceGallery;
		}

		/// <summary>
		/// Descriptor keys with no matching public property are ignored; properties with no
		/// descriptor entry keep their current values.
		/// </summary>
		public virtual void FillData(SlideElement slideDescryptor, BindableBase target)
		{
			var propInfos = target.GetType().GetProperties();
			foreach (var prop in slideDescryptor.Properties)
			{
				// Names are compared with ordinal equality, so "title" does not match a property
				// named "Title".
				var modelProp = propInfos.FirstOrDefault(p => p.Name == prop.Key);
				if (modelProp != null)
				{
					if (prop.Value != null)
					{
						// Image properties are loaded through the gallery, with the descriptor
						// value passed as its argument.
						if (modelProp.PropertyType == typeof(System.Windows.Media.ImageSource))
						{
							modelProp.SetValue(target, imageSourceGallery.LoadImage(prop.Value));
						}
						else if (modelProp.PropertyType.IsEnum)
						{
							// Enum.Parse is case-sensitive here and throws for a name that is not
							// defined in the enum.
							modelProp.SetValue(target, System.Enum.Parse(modelProp.PropertyType, prop.Value));
						}
						else
						{
							// The invariant culture makes "1.5" convert to 1.5 whatever the
							// machine's regional settings are.
							modelProp.SetValue(target, System.Convert.ChangeType(prop.Value, modelProp.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
						}
					}
					else
					{
						// A null value is passed on as null rather than skipped.
						modelProp.SetValue(target, null);
					}
				}
			}
		}
	}

	/// <summary>
	/// Инициализатор модели PatientFormViewModel
	/// </summary>
	public class PatientFormViewModelInitializer : BasicViewModelInitializer
	{
		private readonly IContainerProvider containerProvider;

		public PatientFormViewModelInitializer(ImageSourceGallery imageSourceGallery, IContainerProvider containerProvider) : base(imageSourceGallery)
		{
			this.containerProvider = containerProvider;
		}

		public override void FillData(SlideElement elementDescryptor, BindableBase target)
		{
			// Plain properties are copied first, so the input list built below is not overwritten
			// by them.
			base.FillData(elementDescryptor, target);

			if (target is PatientFormViewModel inputsVm)
			{
				var inputs = elementDescryptor.Children;
				// Clearing first means every call rebuilds the inputs, and a descriptor with no
				// children leaves an empty list.
				inputsVm.Inputs.Clear();
				if (inputs != null)
				{
					foreach (var input in inputs)
					{
						TextInputViewModel inputVm = null;
						// Custom, name and surname inputs share the plain text input view model;
						// phone and mail inputs get their own types.
						if (input.SlideType == CustomPatientFormInput || input.SlideType == NamePatientFormInput || input.SlideType == SurnamePatientFormInput)
						{
							inputVm = containerProvider.Resolve<TextInputViewModel>();
						}
						else if (input.SlideType == PhonePatientFormInput)
						{
							inputVm = containerProvider.Resolve<NumberInputViewModel>();
						}
						else if (input.SlideType == MailPatientFormInput)
						{
							inputVm = containerProvider.Resolve<EmailTextInputViewModel>();
							// Help message and confirm text are optional properties that apply
							// only to mail inputs.
							if (input.TryGetPropertyValue("HelpMessage", out string helpAttr))
							{
								((EmailTextInputViewModel)inputVm).HelpMessage = helpAttr;
							}
							if (input.TryGetPropertyValue("ConfirmText", out string confirmText))
							{
								((EmailTextInputViewModel)inputVm).ConfirmText = confirmText;
							}

							inputVm.InputName = input.SlideType;
						}

						if (input.TryGetPropertyValue("DisplayName", out string label))
						{
							inputVm.Label = label;
						}

						// Each input is named after its slide type, so two custom inputs share a
						// name and are told apart by their Guid.
						inputVm.InputName = input.SlideType;

						// A stored Guid is parsed with Guid.Parse, which throws if the stored text
						// is not a valid Guid.
						if (input.TryGetPropertyValue("Guid", out string guid))
						{
							inputVm.InputGuid = System.Guid.Parse(guid);
						}
						else
						{
							// The new Guid is written back into the descriptor, so the next build
							// of this form reuses it and the input keeps the same identity.
							inputVm.InputGuid = System.Guid.NewGuid();
							input.SetPropertyValue("Guid", inputVm.InputGuid.ToString());
						}

						inputsVm.Inputs.Add(inputVm);
					}
				}
			}
		}
	}
}
