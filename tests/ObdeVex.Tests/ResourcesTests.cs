/*
 * Checks that UI strings and Gender descriptions resolve from the embedded resources to English
 * text, including a format string filled with an argument.
 */
using ObdeVex.Common.Tools;
using Gender = ObdeVex.Domain.Gender;
using ObdeVex.I18nResources.Properties;
using Xunit;

namespace ObdeVex.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void StringsAndEnumDescriptionsComeFromTheEmbeddedResources()
        {
            Assert.Equal("About", Resources.About);
            Assert.Equal("Confirm new PIN", Resources.Confirm_new_PIN);
            // Resources.Items is a format string, and 3 fills its placeholder.
            Assert.Equal("3 Items", string.Format(Resources.Items, 3));
            Assert.Equal("Not specified", Utils.GetEnumDescriptionOrDefault(Gender.NotSpecified));
            Assert.Equal("Female", Utils.GetEnumDescriptionOrDefault(Gender.Female));
        }
    }
}
