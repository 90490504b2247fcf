/*
 * EnumBindingSourceExtension gives an enum's values as an array, puts a default slot first for a
 * nullable enum, and throws ArgumentException in its constructor for a type that is no enum.
 */
using System;
using System.Linq;
using ObdeVex.Common.Tools.WPF;
using Xunit;

namespace ObdeVex.Tests
{
    public class Part005MarkupTests
    {
        private enum Level { Low = 1, High = 2 }

        [Fact]
        public void EnumBindingSourceGivesTheValuesWithADefaultSlotFirstForANullableEnum()
        {
            Assert.Equal(new[] { Level.Low, Level.High }, ((Array)new EnumBindingSourceExtension(typeof(Level)).ProvideValue(null)).Cast<Level>());
            // default(Level) is 0, which names no member, yet it still fills the first slot.
            Assert.Equal(new[] { default(Level), Level.Low, Level.High }, ((Array)new EnumBindingSourceExtension(typeof(Level?)).ProvideValue(null)).Cast<Level>());
            Assert.Throws<ArgumentException>(() => new EnumBindingSourceExtension(typeof(string)));
        }
    }
}
