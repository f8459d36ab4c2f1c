using System.Windows;

namespace ModuleManager
{
    /// <summary>
    /// Small window with a bar for a long job of a known number of steps.
    /// </summary>
    public class ProgressBar : Window
    {
        private readonly System.Windows.Controls.ProgressBar bar;

        public ProgressBar(string title, int total)
        {
            Title = title;
            Width = 320;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            bar = new System.Windows.Controls.ProgressBar { Maximum = total, Height = 20, Margin = new Thickness(10) };
            Content = bar;
        }

        /// <summary>
        /// Moves the bar on by step.
        /// </summary>
        public void UpdateProgress(int step)
        {
            bar.Value += step;
        }
    }
}
