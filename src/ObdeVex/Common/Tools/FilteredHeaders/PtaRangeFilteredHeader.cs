namespace ObdeVex.Common.Tools.FilteredHeaders
{
    /// <summary>
    /// Hearing-level filter holding a <see cref="PtaRange"/>.
    /// </summary>
    public class PtaRangeFilteredHeader : FilteredHeader
    {
        private object filteredValue;

        public PtaRangeFilteredHeader(string header) : base(header)
        {
        }

        /// <summary>
        /// A string value is reported as null. CleanFilter stores string.Empty here.
        /// </summary>
        public override object FilteredValue
        {
            get { return filteredValue is string ? null : filteredValue; }
            set { SetProperty(ref filteredValue, value); }
        }
    }
}
