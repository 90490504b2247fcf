using System;
using System.Windows.Controls;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Modules.Audiometer.ViewModels;

namespace ObdeVex.Modules.Audiometer.Views
{
    /// <summary>
    /// The settings shared by the tone and speech pages: layout, icon set, audiobands, OSHA, bands and the NIHL, PHL and HSE indicators.
    /// </summary>
    public partial class CommonAudiometrySettingsView : UserControl
    {
        public CommonAudiometrySettingsView()
        {
            InitializeComponent();
            Layouts.ItemsSource = Enum.GetValues(typeof(AudiogramLayout));
            IconSetsList.ItemsSource = Enum.GetValues(typeof(IconSets));
            AudiobandsList.ItemsSource = Enum.GetValues(typeof(Audiobands));
        }
    }
}
