using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.Services;
using Prism.Mvvm;
using System;
using System.Collections.Generic;

namespace ObdeVex.Modules.Kiosk.Services
{
	/// <summary>
	/// Репозиторий VM для отображения слайдов
	/// </summary>
	public class SlideViewModelRepository
	{
		private readonly SlideViewModelFactory slideViewModelBuilder;
		private Dictionary<SlideElement, BindableBase> slidesToViewModelRepo = new Dictionary<SlideElement, BindableBase>();
		private Dictionary<BindableBase, SlideElement> viewModelToSlidesRepo = new Dictionary<BindableBase, SlideElement>();

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="slideViewModelBuilder"></param>
		/// <param name="appDescryptorService"></param>
		public SlideViewModelRepository(SlideViewModelFactory slideViewModelBuilder, IAppDescryptorService appDescryptorService)
		{
			this.slideViewModelBuilder = slideViewModelBuilder;

			// The dictionaries start empty and are replaced whenever the descriptor changes, so a
			// descriptor set before this repository was created can be looked up too.
			appDescryptorService.ApplicationDescryptorChanged += this.ResetDictionaries;
		}

		/// <summary>
		/// Получить дескриптор слайда
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public SlideElement GetDescryptor(BindableBase value)
		{
			if (value != null)
			{
				if (this.viewModelToSlidesRepo.ContainsKey(value))
				{
					return this.viewModelToSlidesRepo[value];
				}
			}

			return null;
		}

		/// <summary>
		/// Попытатся получить модель для отображения слайда, если её там нет, то создать
		/// </summary>
		/// <param name="slideDescryptor"></param>
		/// <returns></returns>
		public BindableBase GetOrCreateViewModel(SlideElement slideDescryptor)
		{
			// One model is cached per descriptor, so returning to a slide shows the same instance
			// and keeps its state.
			if (this.slidesToViewModelRepo.ContainsKey(slideDescryptor))
			{
				return this.slidesToViewModelRepo[slideDescryptor];
			}

			BindableBase vm = this.slideViewModelBuilder.CreateViewModel(slideDescryptor);
			this.slidesToViewModelRepo.Add(slideDescryptor, vm);
			// Both maps are filled together so that a model can be traced back to its descriptor.
			// Descriptors are used as dictionary keys, so their equality defines the cache.
			this.viewModelToSlidesRepo.Add(vm, slideDescryptor);
			return vm;
		}

		private void ResetDictionaries(object sender, EventArgs args)
		{
			this.slidesToViewModelRepo = new Dictionary<SlideElement, BindableBase>();
			this.viewModelToSlidesRepo = new Dictionary<BindableBase, SlideElement>();
		}
	}
}
