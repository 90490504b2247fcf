/*
 * Preview view model that mirrors the main logo's height and width from the shared
 * ChangeLogoPreviewSizeNotifier and tracks whether the selected slide is the start screen. The
 * constructor only subscribes to both sources and reads nothing, so the values stay at their
 * defaults until a change is raised.
 */
using Prism.Mvvm;
using ObdeVex.Modules.KioskEditor.Services;
using System;
using System.ComponentModel;

namespace ObdeVex.Modules.KioskEditor.ViewModels
{
	public class MainLogoSizePreviewViewModel : BindableBase
	{
		private double mainLogoHeight;
		private double mainLogoWidth;
		private readonly ChangeLogoPreviewSizeNotifier changeLogoPreviewSizeNotifier;
		private bool isOnStartScreen;

		public MainLogoSizePreviewViewModel(ChangeLogoPreviewSizeNotifier changeLogoPreviewSizeNotifier, SelectedSlideService selectedSlideService)
		{
			this.changeLogoPreviewSizeNotifier = changeLogoPreviewSizeNotifier;
			changeLogoPreviewSizeNotifier.SizeChanged += ChangeLogoPreviewSizeNotifier_SizeChanged;
			selectedSlideService.SelectedChanged += SelectedSlideService_SelectedChanged;
		}

		private void SelectedSlideService_SelectedChanged(object sender, EventArgs e)
		{
			// The sender is cast, so this handler expects the event to come from
			// SelectedSlideService. When no slide is selected, the result is false.
			IsOnStartScreen = ((SelectedSlideService)sender).SelectedSlide?.SlideType == "StartScreen";
		}

		private void ChangeLogoPreviewSizeNotifier_SizeChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the two size property names are handled; any other name, including an empty
			// one, is ignored.
			if(e.PropertyName == nameof(ChangeLogoPreviewSizeNotifier.MainLogoHeight))
			{
				MainLogoHeight = changeLogoPreviewSizeNotifier.MainLogoHeight;
			}
			else if(e.PropertyName == nameof(ChangeLogoPreviewSizeNotifier.MainLogoWidth))
			{
				MainLogoWidth = changeLogoPreviewSizeNotifier.MainLogoWidth;
			}
		}

		public bool IsOnStartScreen
		{
			get => isOnStartScreen;
			set => SetProperty(ref isOnStartScreen, value);
		}

		public double MainLogoHeight
		{
			get => mainLogoHeight;
			set => SetProperty(ref mainLogoHeight, value);
		}

		public double MainLogoWidth
		{
			get => mainLogoWidth;
			set => SetProperty(ref mainLogoWidth, value);
		}
	}
}
