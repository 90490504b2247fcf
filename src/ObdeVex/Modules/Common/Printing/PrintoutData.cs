/*
 * Bundles the block content of a printout with header and footer templates and their data
 * contexts. Equality compares all five properties by reference, so two values holding distinct
 * block lists with equal content are unequal. The hash XORs the members' hashes, using 0 for
 * nulls, so equal values hash alike.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using Nuggets.PrintyMcPrintface;

namespace ObdeVex.Modules.Common.Printing
{
  public struct PrintoutData : IEquatable<PrintoutData>
  {
    public IEnumerable<Block> Blocks { get; set; }

    public IDocumentMetaData FooterDataContext { get; set; }

    public DataTemplate FooterTemplate { get; set; }

    public IDocumentMetaData HeaderDataContext { get; set; }

    public DataTemplate HeaderTemplate { get; set; }

    public static bool operator !=(PrintoutData left, PrintoutData right) => !(left == right);

    public static bool operator ==(PrintoutData left, PrintoutData right) => left.Equals(right);

    public override bool Equals(object obj)
    {
      if (obj is PrintoutData)
      {
        PrintoutData other = (PrintoutData)obj;
        return Equals(other);
      }

      return false;
    }

    public bool Equals(PrintoutData other)
    {
      // The & operators evaluate all five comparisons without short-circuiting; since every
      // operand is already bool, the trailing == true leaves the result unchanged.
      return
        (HeaderTemplate == other.HeaderTemplate &
         HeaderDataContext == other.HeaderDataContext &

         FooterTemplate == other.FooterTemplate &
         FooterDataContext == other.FooterDataContext &

         Blocks == other.Blocks) ==

        true;
    }

    public override int GetHashCode()
    {
      return (HeaderTemplate?.GetHashCode() ?? 0) ^
             (HeaderDataContext?.GetHashCode() ?? 0) ^
             (FooterTemplate?.GetHashCode() ?? 0) ^
             (FooterDataContext?.GetHashCode() ?? 0) ^
             (Blocks?.GetHashCode() ?? 0);
    }
  }
}
