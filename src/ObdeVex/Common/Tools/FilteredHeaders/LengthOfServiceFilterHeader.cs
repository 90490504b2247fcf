/*
 * A length-of-service filter. The header stores FilteredValue as an untyped object through
 * SetProperty, and LengthOfServicePeriod holds optional year and month bounds.
 */
namespace ObdeVex.Common.Tools.FilteredHeaders
{
     public class LengthOfServiceFilterHeader : FilteredHeader
     {
          public LengthOfServiceFilterHeader(string header) : base(header) { }

          private object filteredValue;
          public override object FilteredValue
          {
               get => filteredValue;
               set => SetProperty(ref filteredValue, value);
          }
     }

     public class LengthOfServicePeriod
     {
          public int? MonthsFrom { get; set; }
          /// <summary>
          /// This is the total in months, or null when both parts are null. YearsFrom 2 with
          /// MonthsFrom null gives 24, and YearsFrom 1 with MonthsFrom 3 gives 15.
          /// </summary>
          public int? MonthsFromOverall => YearsFrom != null || MonthsFrom != null ? (YearsFrom ?? 0) * 12 + (MonthsFrom ?? 0) : (int?)null;
          public int? MonthsTo { get; set; }
          public int? MonthsToOverall => YearsTo != null || MonthsTo != null ? (YearsTo ?? 0) * 12 + (MonthsTo ?? 0) : (int?)null;
          public int? YearsFrom { get; set; }
          public int? YearsTo { get; set; }
          public bool FromPeriodIsEmpty => MonthsFrom == null && YearsFrom == null;
          public bool IsEmpty => FromPeriodIsEmpty && YearsTo == null && MonthsTo == null;
     }
}
