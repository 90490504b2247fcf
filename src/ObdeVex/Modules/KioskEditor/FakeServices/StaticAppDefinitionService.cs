/*
 * Holds an application descriptor in memory, starting from the default that CreateEmptyDefinition
 * builds. That default has two slides, a start screen followed by an end screen, a fixed set of
 * six named colours and an empty image dictionary. Each call to CreateEmptyDefinition builds a new
 * object. Any caller can replace the property, and this class never raises
 * ApplicationDescryptorChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.ApplicationDefinition;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Common.Enums;
using ObdeVex.Modules.Kiosk.ViewModels;
using ObdeVex.Modules.KioskEditor.Services;

namespace ObdeVex.Modules.KioskEditor.FakeServices
{
	class StaticAppDefinitionService : IAppDescryptorService
	{
		public event EventHandler ApplicationDescryptorChanged;

		public ApplicationDescryptor ApplicationDescryptor { get; set; }

		private SlideElementFactory descryptorFacotry;

		public StaticAppDefinitionService(SlideElementFactory slideDescryptorFactory)
		{
			// This must be assigned before CreateEmptyDefinition runs, because that method calls
			// the factory. A null factory would throw there.
			descryptorFacotry = slideDescryptorFactory;
			ApplicationDescryptor = CreateEmptyDefinition();
		}

		public ApplicationDescryptor CreateEmptyDefinition()
		{
			var descryptor = new ColorsDescryptor();

			descryptor.SetColor(ColorsNames.PageBackground, Colors.LightGray);
			descryptor.SetColor(ColorsNames.ButtonsFillColor, Colors.DarkGray);
			descryptor.SetColor(ColorsNames.TextColor, Colors.Black);
			descryptor.SetColor(ColorsNames.ButtonBorder, Colors.White);
			descryptor.SetColor(ColorsNames.DarkContrastingColor, Colors.White);
			descryptor.SetColor(ColorsNames.ContrastingTextColor, Colors.Black);

			return new ApplicationDescryptor()
			{
				ViewsOrder = new List<SlideElement>()
				{
					descryptorFacotry.CreateSlideElement(typeof(StartScreenViewModel), null),
					descryptorFacotry.CreateSlideElement(typeof(EndScreenViewModel), null)
				},
				ColorsDescryptor = descryptor,
				ImageDescryptor = new ImagesDescryptor()
				{
					ImageData = new Dictionary<string, string>()
				}
			};
		}
	}
}
