/*
 * SlideElement keeps its properties as strings in Properties, keyed by property name. The strings
 * are written independently of the current culture: under de-DE, 12.5 is stored as "12.5".
 * TryGetPropertyValue converts a stored string back to the requested type, and returns false with
 * a default value for a missing key or a string that does not convert. ImagesDescryptor stores
 * images as base64 strings, one per key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.PropertiesNames;
using Xunit;

namespace ObdeVex.Tests
{
    /// <summary>
    /// The kiosk's application-definition model (006).
    /// </summary>
    public class Part006KioskModelTests
    {
        [Fact]
        public void SlidePropertiesReadBackInAnyCulture()
        {
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            try
            {
                var slide = new SlideElement();
                // de-DE writes a decimal comma, so a culture-sensitive write would show up when
                // the value is read under en-US.
                Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
                slide.SetPropertyValue(PictureSlideProperties.PictureHeight, 12.5);
                slide.SetPropertyValue(PictureSlideProperties.PicturePostitionOption, PicturePositionOptions.Right);
                slide.SetPropertyValue(OrderNames.ForwardId, 3);
                // A second set of the same key replaces the first.
                slide.SetPropertyValue(OrderNames.ForwardId, 4);

                Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
                Assert.Equal("12.5", slide.Properties["PictureHeight"]);
                Assert.True(slide.TryGetPropertyValue(PictureSlideProperties.PictureHeight, out double height));
                Assert.Equal(12.5, height);
                Assert.True(slide.TryGetPropertyValue(PictureSlideProperties.PicturePostitionOption, out PicturePositionOptions position));
                Assert.Equal(PicturePositionOptions.Right, position);
                Assert.True(slide.TryGetPropertyValue(OrderNames.ForwardId, out int forward));
                Assert.Equal(4, forward);

                // BackId was never set, so the read fails and gives 0.
                Assert.False(slide.TryGetPropertyValue(OrderNames.BackId, out int back));
                Assert.Equal(0, back);
                // The stored position value does not convert to int, so the read fails.
                Assert.False(slide.TryGetPropertyValue(PictureSlideProperties.PicturePostitionOption, out int notANumber));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
            }
        }

        [Fact]
        public void ImagesAreKeptAsBase64RecordsOnePerKey()
        {
            // ImageData must be supplied before saving.
            var images = new ImagesDescryptor { ImageData = new Dictionary<string, string>() };

            images.SaveImageData("logo", new byte[] { 1, 2 });
            images.SaveImageData("logo", new byte[] { 3 });
            // The second save replaces the first, and one byte of 3 is "Aw==" in base64.
            Assert.Equal("Aw==", images.ImageData["logo"]);
            Assert.Equal(new byte[] { 3 }, images.LoadImageData("logo"));

            images.RemoveImageRecord("logo");
            // Removing a key that is no longer there does not throw.
            images.RemoveImageRecord("logo");
            Assert.Empty(images.ImageData);
        }
    }
}
