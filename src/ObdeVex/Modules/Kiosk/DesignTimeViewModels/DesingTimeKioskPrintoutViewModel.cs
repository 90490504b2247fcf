/*
 * Builds a full audiometry printout preview. It first creates a test through the audiometry
 * builder, with nine left-ear air readings and one right-ear reading, and wraps each reading set
 * in a chart view model. It then fills patient fields, pass and referral texts, PHL, noise level
 * and device details, with every optional section switched on. The builder runs first because the
 * per-ear collections, and then Tests, are derived from the built test.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;
using ObdeVex.Modules.Kiosk.Enums;
using ObdeVex.Modules.Kiosk.ViewModels;

namespace ObdeVex.Modules.Kiosk.DesignTimeViewModels
{
    public class DesingTimeKioskPrintoutViewModel : KioskPrintoutViewModel
    {
        /// <summary>
        /// Adding to PatientCustomInputs below relies on the base constructor having created that
        /// collection.
        /// </summary>
        public DesingTimeKioskPrintoutViewModel()
        {
            // Uses the current time, so the shown date changes each time the preview loads.
            ConductionDate = DateTime.Now;
            var testData = new AudiometryTestBuilder()
                .HavingToneReadingSet(Ear.Left, ConductionType.Air, c =>
                {
                    // Left ear has nine AC points from 125 to 8000. Values of 20, 30 and 50 change
                    // from point to point, so the plotted line is not flat.
                    c.HavingReading(ToneSpeechReadingType.AC, 125, b => b.WithDecibels(30));
                    c.HavingReading(ToneSpeechReadingType.AC, 250, b => b.WithDecibels(30));
                    c.HavingReading(ToneSpeechReadingType.AC, 500, b => b.WithDecibels(50));
                    c.HavingReading(ToneSpeechReadingType.AC, 750, b => b.WithDecibels(20));
                    c.HavingReading(ToneSpeechReadingType.AC, 1000, b => b.WithDecibels(30));
                    c.HavingReading(ToneSpeechReadingType.AC, 1500, b => b.WithDecibels(20));
                    c.HavingReading(ToneSpeechReadingType.AC, 2000, b => b.WithDecibels(50));
                    c.HavingReading(ToneSpeechReadingType.AC, 4000, b => b.WithDecibels(30));
                    c.HavingReading(ToneSpeechReadingType.AC, 8000, b => b.WithDecibels(30));
                })
                .HavingToneReadingSet(Ear.Right, ConductionType.Air, c =>
                {
                    // Right ear holds a single point, 30 at 1000, so the chart also shows a set
                    // with one point.
                    c.HavingReading(ToneSpeechReadingType.AC, 1000, b => b.WithDecibels(30));
                })
                .Build();

            // FirstOrDefault with no filter takes the first reading set. That set is the left one
            // only while the builder keeps the order in which the sets were added.
            LeftAirTests = new ObservableCollection<BaseReadingSetViewModel>
            {
                new ToneReadingSetViewModel(testData.ReadingSets.FirstOrDefault(), new BasicTestColorProvider())
            };
          
            // The right set is found by ear. If nothing matched, null would be passed to the
            // reading set view model.
            RightAirTests = new ObservableCollection<BaseReadingSetViewModel>
            {
                new ToneReadingSetViewModel(testData.ReadingSets.FirstOrDefault(e => e.Ear == Ear.Right), new BasicTestColorProvider())
            };

            //Bone conduction is intentionally empty
            Tests = new ObservableCollection<BaseReadingSetViewModel>(LeftAirTests);
            // Tests is a new collection seeded from LeftAirTests, with the right entries appended,
            // so it holds the left set followed by the right one. Neither per-ear collection is
            // changed by this.
            Tests.AddRange(RightAirTests);
            // A long name and a long value test how a custom patient field wraps in the printout
            // table.
            PatientCustomInputs.Add(new NameValuePair()
                                    {
                                        Name = "Nazwa atrybutu jest dosyć długa",
                                        Value = "Tarzan i Jane razem na lianie się bujają i konie ganiają, a tekst jest wystarczająco długi by złamać linię w DataGridzie"
                                    });
            PatientCustomInputs.Add(new NameValuePair()
            {
                Name = "Phone",
                Value = "5a55-505-344"
            });

            // Detailed mode is shown, and the simple result is still set to Refer.
            IsSimpleMode = false;
            SimpleTestResult = SimpleTestResult.Refer;
            // Referral and pass texts get the same two-paragraph filler, so either outcome's text
            // has a realistic length.
            ReferralText =
                "Lorem ipsum dolor sit amet, consectetur adipiscing elit. Nunc at tristique odio. Maecenas convallis eros sed facilisis ornare. Phasellus lobortis arcu lectus, id rutrum eros accumsan vitae. Donec eget neque mattis, euismod nulla condimentum, faucibus nulla. Donec aliquet purus et felis bibendum mollis. Suspendisse vitae faucibus ligula. Pellentesque pellentesque nulla sit amet orci ultricies, eu pharetra nisl porttitor. Nam ut tortor vel ex euismod consequat. Quisque eget magna at metus elementum pulvinar.\n" +
                " Vivamus felis elit, tempus at posuere nec, fringilla tincidunt tortor. Nam pretium gravida velit, at venenatis dolor dictum quis. Duis suscipit metus quis finibus iaculis. In metus risus, consequat ut vestibulum id, porttitor rhoncus neque. Suspendisse eget quam non urna aliquet porta.Ut tincidunt, lacus elementum pulvinar gravida, elit metus eleifend ligula, id vulputate lacus libero aliquam sem.Praesent vestibulum vitae diam eu congue. Nulla facilisi. Proin imperdiet dapibus risus, id elementum nibh. Integer viverra sagittis ultricies.";

            PassText =
                "Lorem ipsum dolor sit amet, consectetur adipiscing elit. Nunc at tristique odio. Maecenas convallis eros sed facilisis ornare. Phasellus lobortis arcu lectus, id rutrum eros accumsan vitae. Donec eget neque mattis, euismod nulla condimentum, faucibus nulla. Donec aliquet purus et felis bibendum mollis. Suspendisse vitae faucibus ligula. Pellentesque pellentesque nulla sit amet orci ultricies, eu pharetra nisl porttitor. Nam ut tortor vel ex euismod consequat. Quisque eget magna at metus elementum pulvinar.\n" +
                " Vivamus felis elit, tempus at posuere nec, fringilla tincidunt tortor. Nam pretium gravida velit, at venenatis dolor dictum quis. Duis suscipit metus quis finibus iaculis. In metus risus, consequat ut vestibulum id, porttitor rhoncus neque. Suspendisse eget quam non urna aliquet porta.Ut tincidunt, lacus elementum pulvinar gravida, elit metus eleifend ligula, id vulputate lacus libero aliquam sem.Praesent vestibulum vitae diam eu congue. Nulla facilisi. Proin imperdiet dapibus risus, id elementum nibh. Integer viverra sagittis ultricies.";
            
            // Each value below is paired with its Show flag set to true, so every optional section
            // is visible.
            PHL = 2.00;
            ShowPHL = true;
            
            AverageNoiseLevel = 69;
            ShowNoiseLevel = true;
            
            DisplayTestParameters = true;
            
            // A fixed calibration date and serial number fill the device details section.
            DeviceCallibrationDate = new DateTime(2137, 5, 1);
            DeviceSerialNumber = 213769420;
            ShowDeviceDetails = true;
        }
    }
}
