using Bralera.DataProvider.Api.Requests.Helpers;

namespace Bralera.DataProvider.Api.Requests.Custom
{
    public class PagePatientsRequest<T> : SearchCriteria<T> where T : IPatient
    {
        /// <summary>
        /// Used to filter hse values
        /// </summary>
        public HseFilter? HseFilter { get; set; }
        
        /// <summary>
        /// Used to filter custom attribute values
        /// </summary>
        public CustomAttributeFilter? CustomAttributeFilter { get; set; }
        
        public string? StringifiedPredicate { get; set; }

        /// <summary>
        /// Skip and Take page the matched patients. Take is nullable, unlike Skip.
        /// </summary>
        public int Skip { get; set; }

        public int? Take { get; set; }

        /// <summary>
        /// The default tuple has a null property name and descending set to false.
        /// </summary>
        public (string propertyName, bool descending) Order { get; set; }
    }
}
