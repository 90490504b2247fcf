// Stand-in for Prism's ViewSortHintAttribute (the Prism library is not served here), written from its callers.
using System;

namespace Prism.Regions
{
    /// <summary>
    /// Orders the views of a region: views are sorted by their hints (ordinal string order), views
    /// without a hint come first, and views with equal hints keep the order they were added in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ViewSortHintAttribute : Attribute
    {
        public ViewSortHintAttribute(string hint)
        {
            Hint = hint;
        }

        public string Hint { get; }
    }
}
