using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using ObdeVex.Modules.Kiosk.ViewModels;
using Prism.Mvvm;
using System;
using System.Linq;

namespace ObdeVex.Modules.Kiosk.Services
{
	/// <summary>
	/// Сервис отображения представлений
	/// </summary>
	public class ViewsProcessingService : IViewsProcessingService
	{
		private readonly IAppDescryptorService appDefinitionService;
		private readonly SlideViewModelRepository slideViewModelRepository;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="appDefinitionService">Сервис получения определения приложения</param>
		/// <param name="slideViewModelRepository">Репозиторий моделей</param>
		public ViewsProcessingService(IAppDescryptorService appDefinitionService, SlideViewModelRepository slideViewModelRepository)
		{
			this.appDefinitionService = appDefinitionService;
			this.slideViewModelRepository = slideViewModelRepository;

			this.appDefinitionService.ApplicationDescryptorChanged += this.AppDefinitionService_ApplicationDescryptorChanged;

			// The queue is built right away in case a descriptor is already loaded. Before that,
			// ViewsQueue stays null and GetView throws.
			this.FillViews();
		}

		/// <summary>
		/// Сработало, когда очередь слайдов приложения изменилась
		/// </summary>
		public event EventHandler ViewsQueueChanged;

		/// <summary>
		/// Очередь моделей слайдов приложения
		/// </summary>
		public BaseViewModel[] ViewsQueue { get; set; }

		/// <summary>
		/// Получить представление для отображения слайда по идентификатору
		/// </summary>
		/// <param name="id">Номер слайда</param>
		/// <returns></returns>
		public BaseViewModel GetView(int id)
		{
			// Returns null when no slide has the id, and the first match when several share it.
			return this.ViewsQueue.Where(v => v.Id == id).FirstOrDefault();
		}

		private void AppDefinitionService_ApplicationDescryptorChanged(object sender, EventArgs e)
		{
			this.FillViews();
		}

		private void FillViews()
		{
			if (appDefinitionService.ApplicationDescryptor != null)
			{
				// Models that are not BaseViewModel are dropped from the queue, though they stay
				// cached in the repository.
				ViewsQueue = Enumerable.ToArray(Enumerable.OfType<BaseViewModel>(appDefinitionService.ApplicationDescryptor.ViewsOrder.Select(se => this.slideViewModelRepository.GetOrCreateViewModel(se))));
				// Listeners are told only when a descriptor exists; a null descriptor leaves the
				// old queue in place.
				ViewsQueueChanged?.Invoke(this, EventArgs.Empty);
			}
		}
	}
}
