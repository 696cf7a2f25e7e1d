/*
 * Code-behind for the playback waveform view; the constructor only loads the XAML, and nothing
 * else is done here.
 */
using System.Windows;
using System.Windows.Controls;
using Aude.CoreApplication.Interface.ViewModels.Playback;

namespace Aude.CoreApplication.Interface.Views.Playback
{
    /// <summary>
    /// Interaction logic for WaveformView.xaml
    /// </summary>
    public partial class WaveformView : UserControl
    {
        public WaveformView()
        {
            InitializeComponent();
        }
    }
}
