using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ShadowStream.Views
{
    /// <summary>
    /// Lists the log entries as they are each time the window is shown. Closing only hides it, so
    /// it can be shown again; when the application shuts down it closes for real.
    /// </summary>
    public class LogWindow : Window
    {
        private readonly List<string> entries;
        private readonly ListBox list = new ListBox();

        public LogWindow(List<string> entries)
        {
            this.entries = entries;
            Title = "Log";
            Width = 800;
            Height = 450;
            Content = list;
            IsVisibleChanged += (s, e) =>
            {
                if (IsVisible)
                    list.ItemsSource = this.entries.ToList();
            };
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
