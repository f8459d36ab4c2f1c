// Stand-in for LibVLCSharp.WPF's VideoView (that package is not served here). It is no renderer:
// it draws no video, only a black surface where the video would be, and holds the MediaPlayer
// that the program hands it. Sound and playback control still go through LibVLC itself.
using System.Windows.Controls;
using System.Windows.Media;

namespace LibVLCSharp.WPF
{
    public class VideoView : Border
    {
        public VideoView()
        {
            Background = Brushes.Black;
        }

        public LibVLCSharp.Shared.MediaPlayer MediaPlayer { get; set; }
    }
}
