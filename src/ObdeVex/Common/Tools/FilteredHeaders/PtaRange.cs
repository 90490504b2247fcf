/*
 * Four optional numeric bounds in left and right from/to pairs. IsEmpty is true only when all four
 * are null.
 */
namespace ObdeVex.Common.Tools.FilteredHeaders
{
     public class PtaRange
     {
          public bool IsEmpty => LeftFrom == null && RightFrom == null && LeftTo == null && RightTo == null;
          public double? LeftFrom { get; set; }
          public double? LeftTo { get; set; }
          public double? RightFrom { get; set; }
          public double? RightTo { get; set; }
     }
}
