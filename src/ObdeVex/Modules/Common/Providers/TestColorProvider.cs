/*
 * Hands out chart brushes: a fixed brush per ear for main curves, and, for other tests, a color
 * drawn from a pool of ten. A test keeps its color until the presented-test service reports it
 * removed from view. The color then goes back on top of the pool and is the next one given out.
 * Without a service, colors are never returned.
 */
using System.Collections.Generic;
using System.Windows.Media;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.Services;
using ObdeVex.Domain;
using ObdeVex.Modules.Common.Model;

namespace ObdeVex.Modules.Common.Providers
{
  public class TestColorProvider : ITestColorProvider
  {
    /// <summary>
    /// Building the stack pushes the array in order, so the last entry (125, 170, 146) is popped
    /// first.
    /// </summary>
    private readonly Stack<Brush> availableColors = new Stack<Brush>(new []
    {
      new SolidColorBrush(Color.FromRgb(183, 109, 104)),
      new SolidColorBrush(Color.FromRgb(123, 67, 91)),
      new SolidColorBrush(Color.FromRgb(159, 160, 195)),
      new SolidColorBrush(Color.FromRgb(138, 205, 234)),
      new SolidColorBrush(Color.FromRgb(211, 165, 136)),
      new SolidColorBrush(Color.FromRgb(242, 143, 59)),
      new SolidColorBrush(Color.FromRgb(246, 189, 209)),
      new SolidColorBrush(Color.FromRgb(247, 197, 72)),
      new SolidColorBrush(Color.FromRgb(105, 122, 33)),
      new SolidColorBrush(Color.FromRgb(125, 170, 146))
    });

    private readonly Brush ampliBinauralColor = new SolidColorBrush(Color.FromRgb(0, 0, 0));

    private readonly Brush ampliLeftEarColor = new SolidColorBrush(Color.FromRgb(54, 65, 180));
    private readonly Brush ampliRightEarColor = new SolidColorBrush(Color.FromRgb(233, 79, 55));

    private readonly Dictionary<StagingTest, Brush> testsToColors = new Dictionary<StagingTest, Brush>();

    private PresentedTestService presentedTestService;

    public TestColorProvider(PresentedTestService presentedTestService)
    {
      if (presentedTestService != null)
      {
        this.presentedTestService = presentedTestService;
        this.presentedTestService.VisibleTestRemoved += PresentedTestService_VisibleTestRemoved;
      }
    }

    public Brush GetMainBrush(Ear ear)
    {
      switch (ear)
      {
        case Ear.Left:
          return this.ampliLeftEarColor;
        case Ear.Right:
          return this.ampliRightEarColor;
        case Ear.Both:
          return this.ampliBinauralColor;
        default:
          return Brushes.Black;
      }
    }

    public Brush GetNonMainColor(StagingTest test)
    {
      if (!this.testsToColors.ContainsKey(test))
      {
        // Once all ten are taken, a new black brush is pushed and popped at once, so the eleventh
        // test shown at the same time is drawn in black; that brush joins the pool when its test
        // is removed.
        if (this.availableColors.Count == 0)
          this.availableColors.Push(new SolidColorBrush(Colors.Black));

        this.testsToColors.Add(test, this.availableColors.Pop());
      }

      return this.testsToColors[test];
    }

    private void PresentedTestService_VisibleTestRemoved(object sender, StagingTest test)
    {
      // Unknown tests are ignored, so a removal event for a test that never asked for a color
      // changes nothing.
      if (this.testsToColors.ContainsKey(test))
      {
        this.availableColors.Push(this.testsToColors[test]);
        this.testsToColors.Remove(test);
      }
    }
  }
}
