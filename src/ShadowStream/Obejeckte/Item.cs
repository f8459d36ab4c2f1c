/*
 * Holds one media entry: its path, type and thumbnail, a white label with the file name, and a
 * Show or Play button whose Tag carries the path and type. It also has an IsAdded flag that raises
 * PropertyChanged so a bound view can show it ticked. The get methods and the read-only properties
 * return the same fields; the properties serve data binding.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ShadowStream.Obejeckte
{
    public class Item : INotifyPropertyChanged
    {
        private bool _isAdded;
        public bool IsAdded
        {
            get => _isAdded;
            set
            {
                // Notifies only on a real change, so setting the same value twice raises the event
                // once.
                if (_isAdded != value)
                {
                    _isAdded = value;
                    OnPropertyChanged(nameof(IsAdded));
                }
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }






        private Label name;
        private string path;
        private string type;
        private BitmapImage image;

        private Button playButton;
        private bool isFoto;

        public Item(string path, string type, BitmapImage image, bool isFoto, RoutedEventHandler clickHandler = null)
        {
            this.path = path;
            this.type = type;
            // The label shows only the file name part of path, so "C:/Videos/a.mp4" shows "a.mp4";
            // Name and getName read the text back from this label.
            this.name = new Label { Name = "name", Content = System.IO.Path.GetFileName(path), HorizontalAlignment = HorizontalAlignment.Center,Foreground = Brushes.White };
            this.image = image;
            // Tag joins path and type with "||", so path "x.mp4" with type "video" gives
            // "x.mp4||video".
            this.playButton = new Button
            {
                Content = isFoto ? "Show" : "Play",
                HorizontalAlignment = HorizontalAlignment.Center,
                Tag = path + "||" + type,
                Focusable = true
            };
            // Without a handler the button is still created but does nothing when clicked.
            if (clickHandler != null) playButton.Click += clickHandler;

            this.isFoto = isFoto;
            Console.WriteLine(path);
            Console.WriteLine(playButton.Tag);
        }

        public string getLink() => path;
        public string getFormat() => type;
        public string getName() => name.Content.ToString();
        public BitmapImage getImage() => image;
        public string getType() => type;
        public Button getPlayButton() => playButton;


        // Neue Properties für Data Binding

        public string Path => path;
        public string Type => type;
        public string Name => name.Content.ToString();
        public BitmapImage Image => image;
        public bool IsFoto => isFoto;
    }
}
