/*
 * Carries the staging test for a printout plus an employment record that the constructor leaves
 * null for callers to set.
 */
using ObdeVex.Domain;
using ObdeVex.Modules.Common.Model;

namespace ObdeVex.Modules.Common.Printing
{
  public class PrintContext
  {
    public PrintContext(StagingTest stagingTest)
    {
      this.StagingTest = stagingTest;
    }

    public Employment EmploymentAtTest { get; set; }

    public StagingTest StagingTest { get; set; }
  }
}
