/*
 * Window for building or editing a playlist from the categories shared with the main window. A
 * category button calls ShowSublist, which ticks the items already in the edited playlist and
 * shows the category's items in the grid. The add button gathers the ticked items into a new
 * Catagory and hands it to the owning MainWindow through RecivePlaylist. In favourite mode the
 * name is fixed to "Favorit", and the button runs Edit_Click, which also keeps favourites from
 * categories not shown. A category must be shown before the add button is clicked, since both
 * handlers read _selectedCatagory.
 */
using ShadowStream.Obejeckte;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace ShadowStream.Views
{
    public partial class PlaylistEditor : Window
    {
        /// <summary>
        /// The category list shared with the main window; items shown here are the same objects, so
        /// each category shown sets their IsAdded flags afresh from the edited list.
        /// </summary>
        private readonly ObservableCollection<Catagory> _sharedList;
        /// <summary>
        /// Null until a category button finds its category by name.
        /// </summary>
        private Catagory _selectedCatagory;
        private bool Fav;
        private Catagory existingCatagory;

        /// <summary>
        /// edit sets the title and decides whether existingPlaylist is used for ticking; isFaF
        /// decides which single handler add_btn gets, so each click runs only one of them.
        /// </summary>
        public PlaylistEditor(ObservableCollection<Catagory> sharedList, bool isFaF, bool edit, Catagory existingPlaylist = null)
        {
            
            InitializeComponent();
            _sharedList = sharedList;
            if (edit)
            {
              existingCatagory = existingPlaylist;
              Title = "Edit Playlist";
            }
            else
            {
              existingCatagory = null;
               Title = "Create Playlist";
            }
            if (isFaF)
            {
                PlaylistNameBox.Text = "Favorit";
                PlaylistNameBox.IsReadOnly = true;
                add_btn.Click += Edit_Click;
                add_btn.Content = "Edit";
            } 
            else
            {
                add_btn.Click += Add_Click;
            }
        }

        private void ShowSublist(string categoryName)
        {
            // Suche die passende Kategorie in der gemeinsamen Liste
            var selectedCatagory = _sharedList.FirstOrDefault(c => c.name == categoryName);
            // The lookup matches the exact, case-sensitive name; if none matches, the grid is
            // cleared and the panels keep their previous visibility.
            _selectedCatagory = selectedCatagory;

            if (selectedCatagory != null)
            {
                PlaylistNameBox.Visibility = Visibility.Visible;
                btn.Visibility = Visibility.Collapsed;
                ItemDataGrid.Visibility = Visibility.Visible;
                add_btn.Visibility = Visibility.Visible;



                // Ticks exactly the items of the edited playlist, matched by path; a new playlist
                // starts with none ticked.
                foreach (Item item in selectedCatagory.getAllItems()) {
                    item.IsAdded = existingCatagory != null && existingCatagory.getAllItems().Any(existItem => existItem.Path == item.Path);
                }

                // The grid is given the category's own list object, not a copy.
                ItemDataGrid.ItemsSource = selectedCatagory.getAllItems();
            }
            else
            {
                // Keine Kategorie gefunden – Detailansicht leeren
                ItemDataGrid.ItemsSource = null;
            }
        }

        /// <summary>
        /// Each of the four category buttons passes a fixed name that must equal a shared
        /// category's name, or ShowSublist clears the grid.
        /// </summary>
        private void Muvie_Click(object sender, RoutedEventArgs e)
        {
            ShowSublist("Muvie");
        }

        private void Serie_Click(object sender, RoutedEventArgs e)
        {
            ShowSublist("Serie");
        }

        private void Photo_Click(object sender, RoutedEventArgs e)
        {
            ShowSublist("Photos");
        }

        private void Music_Click(object sender, RoutedEventArgs e)
        {
            ShowSublist("Music");
        }

        private void Return_Click(object sender, RoutedEventArgs e)
        {
            // Calls the owner with no argument, which closes this editor.
            if (Owner is ModuleManager.MainWindow mw) { mw.RecivePlaylist(); };
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            
            // The playlist takes its name straight from the text box, which may be empty.
            Catagory newCatagory = new Catagory(PlaylistNameBox.Text);

            // Only the category shown last is read, so ticks left in a category shown earlier are
            // not added.
            foreach (var item in _selectedCatagory.getAllItems()) {
                if (item.IsAdded) { 
                    newCatagory.addItem(item);
                    Console.WriteLine(item.Name);
                }
            };

            // Items are added by reference, so the new playlist holds the same Item objects as the
            // shared category.
            if (Owner is ModuleManager.MainWindow mw) { mw.RecivePlaylist(newCatagory); }
        }
        private void Edit_Click(object sender, RoutedEventArgs e)
        {

            Catagory newCatagory = new Catagory(PlaylistNameBox.Text);

            foreach (var item in _selectedCatagory.getAllItems())
            {
                if (item.IsAdded)
                {
                    newCatagory.addItem(item);
                    Console.WriteLine(item.Name);
                }
            };
            // Favourites of the other categories stay; only the shown category was edited.
            var shownPaths = _selectedCatagory.getLink();
            // For example, with Music shown, a favourite movie whose path is not among Music's
            // links is kept, while a Music favourite now unticked is dropped.
            foreach (var item in existingCatagory.getAllItems())
            {
                if (!shownPaths.Contains(item.Path))
                    newCatagory.addItem(item);
            }

            // Same hand-off as Add_Click, but with true as the second argument.
            if (Owner is ModuleManager.MainWindow mw) { mw.RecivePlaylist(newCatagory,true); }
        }
    }
}
