using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Bralera.Common.Services;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.ApplicationDefinition;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Kiosk;
using ObdeVex.Modules.Kiosk.Services;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using ObdeVex.Modules.Kiosk.Services.PresetSettingsServices;
using ObdeVex.Modules.Kiosk.ViewModels;
using ObdeVex.Modules.KioskEditor;
using ObdeVex.Modules.KioskEditor.Services;
using ObdeVex.Modules.KioskEditor.ViewModels;
using Prism.Mvvm;
using Prism.Unity;
using Unity;
using Xunit;

namespace ObdeVex.Tests
{
    /// <summary>
    /// The kiosk editor (012). Its slide view models, property grids, theme colours and whole definition
    /// files carry WPF types (ImageSource, Color), which do not load under Mono; what runs here is the logic
    /// beside them: the slide strip and its rules, the slides' default texts, signing and the preset
    /// settings, the preview resolution.
    /// </summary>
    public class Part012KioskEditorTests
    {
        /// <summary>The kiosk's view model of each slide type, as the editor's strip holds them.</summary>
        private static readonly Dictionary<string, Type> KioskSlides = new Dictionary<string, Type>
        {
            { "Text", typeof(TextViewModel) }, { "Questionnaire", typeof(QuestionnaireViewModel) },
            { "PatientForm", typeof(PatientFormViewModel) }, { "Test", typeof(TestViewModel) },
            { "Pass", typeof(PassViewModel) }, { "Refer", typeof(ReferViewModel) },
            { "Audiogram", typeof(AudiogramViewModel) }, { "EndScreen", typeof(EndScreenViewModel) }
        };

        /// <summary>Stands first in the strip for the kiosk's start screen, whose logo field does not load under Mono.</summary>
        private sealed class StartScreenSlide : BindableBase
        {
        }

        /// <summary>
        /// The strip's view models for the rules, which look at their types only: the kiosk's own classes,
        /// made without their constructors (these build headers that hold images).
        /// </summary>
        private static List<BindableBase> Presented(IEnumerable<SlideElement> slides)
        {
            return slides.Select(s => s.SlideType == "StartScreen"
                ? new StartScreenSlide()
                : (BindableBase)FormatterServices.GetUninitializedObject(KioskSlides[s.SlideType])).ToList();
        }

        /// <summary>
        /// The definition holds the strip's order, and each slide the links the kiosk goes by: from the
        /// slide with Id 0 the kiosk shows the slide whose Id is the shown one's ForwardId, and back by BackId.
        /// </summary>
        private static void AssertKioskRunsThrough(ApplicationDescryptor definition, SlidesOrderManipulator strip, params string[] slideTypes)
        {
            Assert.Equal(strip.SlidesOrdered, definition.ViewsOrder);
            var shown = new List<string>();
            SlideElement slide = definition.ViewsOrder.Single(s => s.Properties["Id"] == "0");
            while (true)
            {
                shown.Add(slide.SlideType);
                if (!slide.Properties.TryGetValue("ForwardId", out string forward))
                {
                    break;
                }
                SlideElement next = definition.ViewsOrder.Single(s => s.Properties["Id"] == forward);
                Assert.Equal(slide.Properties["Id"], next.Properties["BackId"]);
                slide = next;
            }
            Assert.Equal(slideTypes, shown);
        }

        [Fact]
        public void SlidesAddedMovedAndDeletedByTheEditorsRulesKeepTheLinksTheKioskRunsBy()
        {
            var factory = new SlideElementFactory();
            var descryptors = new AppDescryptorService();
            var strip = new SlidesOrderManipulator(descryptors, factory);
            var afterTest = new SlideAfterTestRule();
            var move = new MoveSelectedSlideRules();
            var delete = new DeleteSelectedSlideRules();

            // A new definition's two slides (ApplicationDescryptorFactory's colours need WPF, and the
            // kiosk's start screen type, with its logo field, does not load under Mono).
            descryptors.ApplicationDescryptor = new ApplicationDescryptor
            {
                ViewsOrder = new List<SlideElement> { new SlideElement { SlideType = "StartScreen" }, factory.CreateSlideElement(typeof(EndScreenViewModel)) },
                ImageDescryptor = new ImagesDescryptor { ImageData = new Dictionary<string, string>() }
            };
            ApplicationDescryptor definition = descryptors.ApplicationDescryptor;
            SlideElement start = strip.SlidesOrdered[0], end = strip.SlidesOrdered[1];
            AssertKioskRunsThrough(definition, strip, "StartScreen", "EndScreen");

            // A slide goes after the selected one, before the end screen when that is selected; result
            // slides only after a test, and a pass brings its refer.
            SlideElement text = strip.GetInsertedSlide(typeof(TextViewModel), start);
            List<BindableBase> presented = Presented(strip.SlidesOrdered);
            Assert.False(afterTest.CanAddSlide(presented, presented[1]));
            SlideElement questionnaire = strip.GetInsertedSlide(typeof(QuestionnaireViewModel), end);
            SlideElement test = strip.GetInsertedSlide(typeof(TestViewModel), text);
            presented = Presented(strip.SlidesOrdered);
            Assert.True(afterTest.CanAddSlide(presented, presented[2]));
            SlideElement pass = strip.GetInsertedSlide(typeof(PassViewModel), test);
            SlideElement audiogram = strip.GetInsertedSlide(typeof(AudiogramViewModel), pass);
            SlideElement refer = strip.SlidesOrdered[4];
            AssertKioskRunsThrough(definition, strip, "StartScreen", "Text", "Test", "Pass", "Refer", "Audiogram", "Questionnaire", "EndScreen");

            // The first and last slides stay; a pass or an audiogram does not go before its test, nor the
            // test past them, and the test cannot be deleted while they are there.
            presented = Presented(strip.SlidesOrdered);
            Assert.Equal(new[] { false, false, true, false, false, true, true, false },
                presented.Select(p => move.CanMoveLeft(presented, p)));
            Assert.Equal(new[] { false, true, false, true, true, true, false, false },
                presented.Select(p => move.CanMoveRight(presented, p)));
            Assert.Equal(new[] { false, true, false, true, true, true, true, false },
                presented.Select(p => delete.CanBeSelectedSlideDeleted(presented, p)));

            // A move jumps a pass and its refer as a whole, and they move as one.
            strip.MoveSlideLeft(audiogram);
            strip.MoveSlideRight(pass);
            strip.MoveSlideRight(text);
            AssertKioskRunsThrough(definition, strip, "StartScreen", "Test", "Text", "Audiogram", "Questionnaire", "Pass", "Refer", "EndScreen");
            strip.MoveSlideLeft(refer);
            AssertKioskRunsThrough(definition, strip, "StartScreen", "Test", "Text", "Audiogram", "Pass", "Refer", "Questionnaire", "EndScreen");

            // Deleting the refer deletes its pass; the test goes once no result slide is left.
            strip.DeleteSlide(refer);
            strip.DeleteSlide(audiogram);
            presented = Presented(strip.SlidesOrdered);
            Assert.True(delete.CanBeSelectedSlideDeleted(presented, presented[1]));
            strip.DeleteSlide(test);
            AssertKioskRunsThrough(definition, strip, "StartScreen", "Text", "Questionnaire", "EndScreen");
        }

        [Fact]
        public void TheLogoPreviewHidesWhenTheSelectionIsCleared()
        {
            var selected = new SelectedSlideService();
            var preview = new MainLogoSizePreviewViewModel(new ChangeLogoPreviewSizeNotifier(), selected);

            selected.SelectedSlide = new SlideElement { SlideType = "StartScreen" };
            Assert.True(preview.IsOnStartScreen);
            // A definition with no slides leaves nothing selected.
            selected.SelectedSlide = null;
            Assert.False(preview.IsOnStartScreen);
        }

        [Fact]
        public void NewSlidesHoldTheirTextsUnderTheNamesOfTheKiosksSlideProperties()
        {
            // The kiosk copies a slide's properties into its view model by name (BasicViewModelInitializer).
            var factory = new SlideElementFactory();
            foreach (KeyValuePair<string, Type> kioskSlide in KioskSlides)
            {
                SlideElement slide = factory.CreateSlideElement(kioskSlide.Value);
                Assert.Equal(kioskSlide.Key, slide.SlideType);
                Assert.All(slide.Properties.Keys, key => Assert.True(kioskSlide.Value.GetProperty(key) != null, kioskSlide.Key + " has no " + key));
            }
            Assert.Throws<ArgumentException>(() => factory.CreateSlideElement(typeof(HeaderViewModel)));
        }

        [Fact]
        public void DefinitionsTheEditorSignsAreReadByTheKioskWithTheirPresetSettings()
        {
            var editor = new UnityContainerExtension(new UnityContainer());
            new KioskEditorModule().RegisterTypes(editor);
            var descryptors = (IAppDescryptorService)editor.Resolve(typeof(IAppDescryptorService));
            descryptors.ApplicationDescryptor = new ApplicationDescryptor
            {
                FriendlyName = "Clinic",
                PresetSettingsDescryptor = new SlideElement(),
                ViewsOrder = new List<SlideElement>(),
                ImageDescryptor = new ImagesDescryptor { ImageData = new Dictionary<string, string>() }
            };

            // The editor's preset settings pages write through its services into the definition.
            var autoTest = (IAutoTestSettingService)editor.Resolve(typeof(IAutoTestSettingService));
            autoTest.MaximumTestLevel = 70;
            autoTest.Save();
            var app = (IAppSettingsService)editor.Resolve(typeof(IAppSettingsService));
            app.ResetTime = 120;
            app.Save();

            // Saved and signed by the editor (the WPF-free part of the definition), read by the kiosk.
            var file = new MemoryStream();
            Assert.True(((JsonSerializerQueue)editor.Resolve(typeof(JsonSerializerQueue))).SignAndSerialize<ApplicationDescryptorDetails>(descryptors.ApplicationDescryptor, file));
            file.Position = 0;
            var kiosk = new UnityContainerExtension(new UnityContainer());
            new KioskPrismModule().RegisterTypes(kiosk);
            ApplicationDescryptorDetails read = ((JsonSerializerQueue)kiosk.Resolve(typeof(JsonSerializerQueue))).DeserializeSignedData<ApplicationDescryptorDetails>(file);

            Assert.Equal("Clinic", read.FriendlyName);
            var kioskDescryptors = new AppDescryptorService
            {
                ApplicationDescryptor = new ApplicationDescryptor { PresetSettingsDescryptor = read.PresetSettingsDescryptor }
            };
            Assert.Equal(70, new PresetAutoTestSettingsService(kioskDescryptors).MaximumTestLevel);
            Assert.Equal(120, new PresetAppSettingsService(kioskDescryptors).ResetTime);
        }

        /// <summary>The editor's settings and the preview settings service's constructor are internal: the module builds them.</summary>
        private static ApplicationSettingsBase NewEditorSettings()
        {
            Type settingsType = typeof(SlidePreviewSettingsService).Assembly.GetType("ObdeVex.Modules.KioskEditor.Properties.Settings");
            return (ApplicationSettingsBase)Activator.CreateInstance(settingsType);
        }

        [Fact]
        public void PreviewResolutionIsKeptOnlyWhenSaved()
        {
            ApplicationSettingsBase settings = NewEditorSettings();
            var service = (SlidePreviewSettingsService)Activator.CreateInstance(typeof(SlidePreviewSettingsService),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { settings }, null);
            try
            {
                int changes = 0;
                service.SettingsChanged += (s, e) => changes++;

                var popup = new SlidePreviewSettingsViewModel(service);
                Assert.Equal(new uint[] { 1920, 1080, 100 }, new[] { popup.ResolutionX, popup.ResolutionY, popup.Scale });
                popup.ResolutionX = 800;
                popup.CancelCommand.Execute(null);
                Assert.Equal(1920u, service.ResolutionX);
                Assert.Equal(0, changes);

                popup = new SlidePreviewSettingsViewModel(service);
                bool closed = false;
                popup.PopupClosing += (s, e) => closed = true;
                popup.ResolutionX = 1024;
                popup.ResolutionY = 768;
                popup.Scale = 50;
                popup.SaveCommand.Execute(null);

                Assert.True(closed);
                Assert.Equal(1, changes);
                ApplicationSettingsBase nextStart = NewEditorSettings();
                Assert.Equal(new object[] { 1024u, 768u, 50u },
                    new[] { nextStart["TargetMachineResolutionX"], nextStart["TargetMachineResolutionY"], nextStart["TargetMachineScale"] });
            }
            finally
            {
                settings.Reset();
            }
        }
    }
}
