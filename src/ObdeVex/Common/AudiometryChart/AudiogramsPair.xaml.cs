using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ObdeVex.Common.AudiometryChart.ViewModels;

namespace ObdeVex.Common.AudiometryChart
{
    /// <summary>
    /// The right and left ear audiograms of a test side by side, at a fixed size, for the kiosk's
    /// printout image.
    /// </summary>
    public partial class AudiogramsPair : UserControl
    {
        public static readonly DependencyProperty IsPassLevelsVisibleProperty =
            DependencyProperty.Register(nameof(IsPassLevelsVisible), typeof(bool), typeof(AudiogramsPair));

        public static readonly DependencyProperty PassLevelsProperty =
            DependencyProperty.Register(nameof(PassLevels), typeof(Dictionary<ushort, short>), typeof(AudiogramsPair));

        public static readonly DependencyProperty TestsProperty =
            DependencyProperty.Register(nameof(Tests), typeof(ObservableCollection<BaseReadingSetViewModel>), typeof(AudiogramsPair));

        public AudiogramsPair()
        {
            InitializeComponent();
        }

        public bool IsPassLevelsVisible
        {
            get => (bool)GetValue(IsPassLevelsVisibleProperty);
            set => SetValue(IsPassLevelsVisibleProperty, value);
        }

        /// <summary>
        /// The pass level per frequency, drawn on both audiograms while IsPassLevelsVisible is set.
        /// </summary>
        public Dictionary<ushort, short> PassLevels
        {
            get => (Dictionary<ushort, short>)GetValue(PassLevelsProperty);
            set => SetValue(PassLevelsProperty, value);
        }

        /// <summary>
        /// The reading sets of the test; each audiogram draws those of its ear.
        /// </summary>
        public ObservableCollection<BaseReadingSetViewModel> Tests
        {
            get => (ObservableCollection<BaseReadingSetViewModel>)GetValue(TestsProperty);
            set => SetValue(TestsProperty, value);
        }
    }
}
