/*
 * Scans drives or one folder for video, music and photo files, sorts them into movie, series,
 * music and photo categories, gives each a thumbnail, and saves each category to JSON with the
 * thumbnail as base64. On load the same JSON is read back into the categories, and favorites and
 * playlists are rebuilt by matching their paths against those saved lists. One LibVLC player
 * serves every way of playing: item buttons, the next and prior arrows, the keyboard and Bluetooth
 * messages. A one-second DispatcherTimer copies the play position into two sliders. Each view is
 * shown by making one ScrollViewer visible and refilling its panels. setStrings must run before
 * videoArrows, because it fills _path and _category, and progressScann must exist before
 * ItemCreater or CreateItemsFromJson report progress to it.
 */
using ShadowStream;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using LibVLCSharp.Shared;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using ShadowStream.Views;
using System.Threading;
using file_finder__test;
using FileScannerSmal;
using ModuleManager.Modules;
using Obj = ShadowStream.Obejeckte;
using NotNORREVIA_SideProjecktForNorrevia_FreeTime;
using System.Windows.Media.Effects;
using ShadowStream.Modules;
using System.ComponentModel;
using ShadowStream.ObjecktForJson;
using YourNamespace;

namespace ModuleManager;

public partial class MainWindow : Window
{
    /// <summary>
    /// Built as the window is created, from the entries of the static log declared at the end of
    /// the class; static fields are set before any instance field initializer runs, so log is ready
    /// here.
    /// </summary>
    private LogWindow logWin = new LogWindow(log.GetEntries());

    /// <summary>
    /// Holds the most recently opened PlaylistEditor; RecivePlaylist() closes this reference, so
    /// that call relies on an editor having been shown first.
    /// </summary>
    private PlaylistEditor popupWindow;

    /// <summary>
    /// SharedRefs is the list of user playlists: filled from saved data in LoadSavedData, extended
    /// by RecivePlaylist(items) and drawn by the playlist view.
    /// </summary>
    private Obj.ObjListBP _playlists = new Obj.ObjListBP();
    /// <summary>
    /// The four fixed media categories; the lower-case forms of these names are the keys setStrings
    /// puts in _category and the arrow handlers switch on, so renaming one breaks next and prior
    /// for that category.
    /// </summary>
    private Obj.Catagory Muvie = new Obj.Catagory("Muvie");
    private Obj.Catagory Serie = new Obj.Catagory("Serie");
    private Obj.Catagory Music = new Obj.Catagory("Music");
    private Obj.Catagory Photo = new Obj.Catagory("Photos");

    /// <summary>
    /// Created in the constructor instead of here because it takes Favorites_Home, a XAML element
    /// that only exists after InitializeComponent.
    /// </summary>
    private Obj.Catagory Favorites;
    private FileScanner fileScanner;
    private ScanSettingsViewModel vm;
    
    /// <summary>
    /// Extensions are stored with a leading dot in lower case; PlayVideo compares them exactly
    /// against Path.GetExtension, while setStrings tests them as substrings ignoring case.
    /// </summary>
    private List<string> suportedVidioFiles = new List<string>();
    private List<string> suportedMusicFiles = new List<string>();
    private List<string> suportedPhotoFiles = new List<string>();

    /// <summary>
    /// Local path of the current media and its category key, both written by setStrings and read by
    /// videoArrows to find the neighbouring item.
    /// </summary>
    public string _path;
    public string _category;

    private DispatcherTimer _progressTimer;

    /// <summary>
    /// Roots returned by the drive scan in the constructor; scan option 1 picks one of them by
    /// specificOption.
    /// </summary>
    private List<string> dirs = new();

    /// <summary>
    /// Scan source: 0 scans every root in dirs, 1 scans dirs[specificOption], 2 scans rootPath, and
    /// any other value scans nothing. Vm_StateChanged overwrites all three values.
    /// </summary>
    private int option = 2;
    private int specificOption = 0;
    private string rootPath = @"M:/Media";

    private LibVLC _libVLC;
    private LibVLCSharp.Shared.MediaPlayer _mediaPlayer;

    /// <summary>
    /// Replaced at each scan and each load; ItemCreater and CreateItemsFromJson step it once per
    /// item, so it has to be created before they run.
    /// </summary>
    private ProgressBar progressScann;
    /// <summary>
    /// Stays null when no Bluetooth device is found, which is why every use goes through ?. or a
    /// null check.
    /// </summary>
    private NotNORREVIA_SideProjecktForNorrevia_FreeTime.BluetoothServer bluetoothServer;
    ModuleManager.Modules.StringConversions stringConversions = new ModuleManager.Modules.StringConversions();

    /// <summary>
    /// The await on Task.Yield returns control to the dispatcher before loading, and LoadSavedData
    /// catches its own errors because it is async void and nothing awaits it.
    /// </summary>
    private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
    {
        this.FirstCat?.Focus();
        
        await Task.Yield(); // gives UI thread time to finish layout/render

        LoadSavedData();
    }


    public MainWindow()
    {
        InitializeComponent();
        
        // Must come after InitializeComponent, since Favorites_Home is created there.
        Favorites = new Obj.Catagory("Favorites", Favorites_Home);
        
        // Initialize LibVLC
        LibVLCSharp.Shared.Core.Initialize();
        _libVLC = new LibVLC();

        // The player is attached to VideoView and starts at the volume slider's current value, so
        // slider and player agree from the first play.
        _mediaPlayer = new LibVLCSharp.Shared.MediaPlayer(_libVLC);
        VideoView.MediaPlayer = _mediaPlayer;
        _mediaPlayer.Volume = Convert.ToInt32(vol.Value);
        _progressTimer = new DispatcherTimer
        {
            Interval = TimeSpan.FromSeconds(1)
        };
        _progressTimer.Tick += ProgressTimer_Tick;
        // The tick stops the timer on a pause, so every start or resume starts it again. LibVLC
        // raises Playing on its own thread.
        _mediaPlayer.Playing += (s, e) => Dispatcher.BeginInvoke(new Action(StartProgressTimer));


        bool foundBluetooth = false;
        // Asks WMI for Plug and Play devices whose caption contains Bluetooth; any match at all is
        // taken as a usable adapter.
        string query = "SELECT * FROM Win32_PnPEntity WHERE Caption LIKE '%Bluetooth%'";

        using (System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(query))
        {
            System.Management.ManagementObjectCollection devices = searcher.Get();
            foundBluetooth = devices.Count > 0; // If at least one Bluetooth device is found, it's considered true
        }



        // The Bluetooth server is only started when a device was found; otherwise bluetoothServer
        // stays null.
        if (foundBluetooth)
            InitBluetoothServer();

        // These lists must be filled before Createscan, which sizes its extension array from their
        // counts.
        suportedVidioFiles.Add(".mp4");
        suportedVidioFiles.Add(".mkv");

        suportedMusicFiles.Add(".wav");
        suportedMusicFiles.Add(".mp3");

        suportedPhotoFiles.Add(".jpg");
        
        
        Createscan();
        Task<List<string>> findAllRoots = fileScanner.ScanAllDrivesAsync();
        // Wait blocks the constructor until the drive list is ready, so dirs is complete before
        // the settings view and scans use it.
        findAllRoots.Wait();
        foreach (string root in findAllRoots.Result)
        {
            dirs.Add(root);
        }

        // The view model becomes the DataContext, and its StateChanged keeps option,
        // specificOption and rootPath in sync with the settings controls.
        vm = new ScanSettingsViewModel();
        vm.StateChanged += Vm_StateChanged;
        DataContext = vm;
        AddRadioButtons();

        // The log and progress windows stay open hidden, so closing this window ends the program.
        Closed += (s, e) => Application.Current.Shutdown();
    }

    /// <summary>
    /// Joins the three extension lists into one array in the order video, music, photo; with the
    /// lists filled in the constructor that is 2 + 2 + 1 = 5 entries, and the scanner is built to
    /// look for exactly these.
    /// </summary>
    private void Createscan()
    {
        int i = 0;
        string[] allExtensions = new string[suportedMusicFiles.Count + suportedVidioFiles.Count + suportedPhotoFiles.Count];
        foreach (string extension in suportedVidioFiles)
        {
            allExtensions[i] = extension;
            i++;
        }

        foreach (string extension in suportedMusicFiles )
        {
            allExtensions[i] = extension;
            i++;
        }

        foreach (string extension in suportedPhotoFiles)
        {
            allExtensions[i] = extension;
            i++;
        }

        fileScanner = new FileScanner(allExtensions);
    }
    

    /// <summary>
    /// The button Tag holds the file path followed by "||" and further data; only the part before
    /// the first "||" is played, and a tag without "||" is played whole, for example "a.mp4||Muvie"
    /// plays "a.mp4".
    /// </summary>
    private void OnItemPlayButtonClick(object sender, RoutedEventArgs e)
    {
        if (sender is Button btn && btn.Tag is string tag)
        {
            string[] tagParts = tag.Split("||");
            string filePath = tagParts[0];
            PlayVideo(filePath);
        }
    }

    /// <summary>
    /// setStrings first stops playback and picks the category from the current file; the switch
    /// then steps forward in that category. If nothing was ever played, _category keeps its earlier
    /// value or null, and null matches no case.
    /// </summary>
    private void OnItemNextButtonClick(object sender, RoutedEventArgs e)
    {
        setStrings();
        switch (_category?.ToLower())
        {
            case "muvie":
                videoArrows(ref Muvie,true);
                break;
            case "serie":
                videoArrows(ref Serie,true);
                break;
            case "music":
                videoArrows(ref Music, true);
                break;
            case "photos":
                videoArrows(ref Photo, true);
                break;
        }
    }

    /// <summary>
    /// Same flow as the next button, but videoArrows is asked for the previous item, which wraps
    /// from the first to the last.
    /// </summary>
    private void OnItemPriorButtonClick(object sender, RoutedEventArgs e)
    {
        setStrings();
        switch (_category?.ToLower())
        {
            case "muvie":
                videoArrows(ref Muvie, false);
                break;
            case "serie":
                videoArrows(ref Serie, false);
                break;
            case "music":
                videoArrows(ref Music, false);
                break;
            case "photos":
                videoArrows(ref Photo, false);
                break;
        }
    }

    /// <summary>
    /// Pause is used while playing; otherwise SetPause(false) resumes a paused player.
    /// </summary>
    private void OnItemPauseBtn_Click(object sender, RoutedEventArgs e)
    {
        if (_mediaPlayer.IsPlaying)
        {
            _mediaPlayer.Pause();
        }
        else
        {
            _mediaPlayer.SetPause(false);
        }
    }

    /// <summary>
    /// Click handler that stops playback and hides the video surface; the parameterless
    /// Close_Player below does the same for the view switches.
    /// </summary>
    private void Close_Player(object sender, RoutedEventArgs e)
    {
        _mediaPlayer.Stop();
        VideoView.Visibility = Visibility.Hidden;
    }

    private void Log_Click(object sender, RoutedEventArgs e)
    {
        logWin.Show();
        logWin.Activate();
    }

    /// <summary>
    /// Shows the settings view; the home panels are refilled even though hidden, and focus is
    /// placed once the view is visible.
    /// </summary>
    private void OnSettingsBtnClick(object sender, RoutedEventArgs e)
    {
        Close_Player();
        this.ScrollContentPlaylist.Visibility = Visibility.Hidden;
        this.ScrollContentCat.Visibility = Visibility.Hidden;
        this.ScrollContentHome.Visibility = Visibility.Hidden;
        this.scrowlsettings.Visibility = Visibility.Visible;
        MenueItems();
        SetInitialFocusForCurrentView();
    }

    /// <summary>
    /// Full scan flow: ask whether to replace items, collect paths for the chosen option, classify
    /// by extension, split videos into series and movies, build thumbnail items, add them to the
    /// categories and save all four JSON lists. Any exception ends up in the catch at the bottom.
    /// </summary>
    private async void scanButton_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Yes empties all four categories, No keeps them and later removes already known paths
            // from the scan, Cancel ends the handler before anything changes.
            var result = MessageBox.Show(
                "Do you want to replace existing items\nyes will delite existing items/no keeps them",
                "replace items",
                MessageBoxButton.YesNoCancel
            );

            if (result == MessageBoxResult.Cancel) return;

            if (result == MessageBoxResult.Yes)
            {
                Muvie.clear();
                Serie.clear();
                Music.clear();
                Photo.clear();
            }

            log.Log("Scanning files...");

            // Collect files
            var files = new List<string>();

            // Roots in dirs are scanned one after another, and all paths are gathered in one list.
            switch (option)
            {
                case 0:
                    foreach (var dir in dirs)
                    {
                        files.AddRange(await fileScanner.ScanDriveParallel(dir));
                    }

                    break;
                case 1:
                    // An index outside dirs throws here and reaches the catch below, which shows
                    // the error.
                    files.AddRange(await fileScanner.ScanDriveParallel(dirs[specificOption]));
                    break;
                case 2:
                    files.AddRange(await fileScanner.ScanDriveParallel(rootPath));
                    break;
                default: break;
            }

            log.Log($"Total scanned files: {files.Count}");

            // Classify files
            var classifier = new FileClassifier();
            // Each file is sorted by the three extension lists; only videoFiles goes on to the
            // series and movie split.
            var (musicFiles, videoFiles, photoFiles) =
                await classifier.ClassifyFilesAsync(files, suportedMusicFiles, suportedVidioFiles, suportedPhotoFiles);

            // Separate series and movies
            var separator = new VideoSeparator();
            var (series, movies) = await separator.SeparateVideosAsync(videoFiles);

            log.Log($"musicFiles count: {musicFiles.Count}");
            log.Log($"videoFiles count: {videoFiles.Count}");
            log.Log($"photoFiles count: {photoFiles.Count}");
            log.Log($"series count: {series.Count}");
            log.Log($"movies count: {movies.Count}");
            // Output
            Console.WriteLine($"Total scanned files: {files.Count}");
            Console.WriteLine($"Total video files: {videoFiles.Count}");
            Console.WriteLine($"Total musicFiles count: {musicFiles.Count}");
            Console.WriteLine($"Total photo files: {photoFiles.Count}");
            Console.WriteLine($"Total series count: {series.Count}");
            Console.WriteLine($"Total muvies count: {movies.Count}");
            // keep only files that are not already in the categories
            if (result == MessageBoxResult.No)
            {
                // With No, each category is cut down to paths it does not already hold, so a
                // rescan adds only new files; tmpItems is emptied after each category so it can be
                // reused.
                var tmpItems = new List<string>();
                foreach (var file in musicFiles)
                {
                    if (!Music.getLink().Contains(file))
                        tmpItems.Add(file);
                }

                musicFiles.Clear();
                musicFiles.AddRange(tmpItems);
                tmpItems.Clear();

                foreach (var file in series)
                {
                    if (!Serie.getLink().Contains(file))
                        tmpItems.Add(file);
                }

                series.Clear();
                series.AddRange(tmpItems);
                tmpItems.Clear();

                foreach (var file in movies)
                {
                    if (!Muvie.getLink().Contains(file))
                        tmpItems.Add(file);
                }

                movies.Clear();
                movies.AddRange(tmpItems);
                tmpItems.Clear();

                foreach (var file in photoFiles)
                {
                    if (!Photo.getLink().Contains(file))
                        tmpItems.Add(file);
                }

                photoFiles.Clear();
                photoFiles.AddRange(tmpItems);
                tmpItems.Clear();
            }


            // The total counts every file left to load, and each ItemCreater task adds one step to
            // it.
            progressScann =
                new ProgressBar("ImageGen", musicFiles.Count + movies.Count + series.Count + photoFiles.Count);
            progressScann.Show();
            // The video paths now live in series and movies, so this list is no longer needed.
            videoFiles = null;
            log.Log("files sorted");

            var muviesJS = new List<locJson>();
            var seriesJS = new List<locJson>();
            var photosJS = new List<locJson>();
            var musicJS = new List<locJson>();

            // One converter is shared by all four categories to turn each thumbnail into base64
            // for the JSON files.
            var jsonToString = new ShadowStream.Modules.JsonToString();

            // Create items
            var movieItems = await ItemCreater(movies, "Muvie", false);
            foreach (var item in movieItems)
            {
                // An item is added to its category only after the thumbnail converts, so a failed
                // conversion or a null image leaves the item out of both the category and the
                // saved JSON.
                var image = item.getImage();
                if (image != null)
                {
                    try
                    {
                        string base64Image = jsonToString.BitmapToBase64String(ShadowStream.Modules.BitmapConversions.BitmapImageToBitmap(image));
                        Muvie.addItem(item);
                        muviesJS.Add(new locJson
                        {
                            path = item.getLink(), imageData = base64Image, type = item.getType()
                        });
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error processing movie item " + item.getLink() + ": " + ex.Message);
                        log.Error($"Error processing movie item {item.getLink()}: {ex}");
                    }
                }
                else
                {
                    Console.WriteLine("Warning: Movie item " + item.getLink() + " has no image data.");
                    log.Log("Warning: Movie item " + item.getLink() + " has no image data.");
                }
            }

            var seriesItems = await ItemCreater(series, "Serie", false);
            foreach (var item in seriesItems)
            {
                var image = item.getImage();
                if (image != null)
                {
                    try
                    {
                        string base64Image = jsonToString.BitmapToBase64String(ShadowStream.Modules.BitmapConversions.BitmapImageToBitmap(image));
                        Serie.addItem(item);
                        seriesJS.Add(new locJson
                        {
                            path = item.getLink(), imageData = base64Image, type = item.getType()
                        });
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error processing series item " + item.getLink() + ": " + ex.Message);
                        log.Error($"Error processing series item {item.getLink()}: {ex}");
                    }
                }
                else
                {
                    Console.WriteLine("Warning: Series item " + item.getLink() + " has no image data.");
                    log.Log("Warning: Series item " + item.getLink() + " has no image data.");
                }
            }

            // The photo flag makes ItemCreater decode the file itself as the thumbnail.
            var photoItems = await ItemCreater(photoFiles, "Photo", true);
            foreach (var item in photoItems)
            {
                var image = item.getImage();
                if (image != null)
                {
                    try
                    {
                        string base64Image = jsonToString.BitmapToBase64String(ShadowStream.Modules.BitmapConversions.BitmapImageToBitmap(image));
                        Photo.addItem(item);
                        photosJS.Add(new locJson
                        {
                            path = item.getLink(), imageData = base64Image, type = item.getType()
                        });
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error processing photo item " + item.getLink() + ": " + ex.Message);
                        log.Error($"Error processing photo item {item.getLink()}: {ex}");
                    }
                }
                else
                {
                    Console.WriteLine("Warning: Photo item " + item.getLink() + " has no image data.");
                    log.Log("Warning: Photo item " + item.getLink() + " has no image data.");
                }
            }

            // Music items start from the default cover, so a null image here only happens when
            // that picture could not be loaded and the file has no embedded art.
            var musicItems = await ItemCreater(musicFiles, "Music", false);
            foreach (var item in musicItems)
            {
                var image = item.getImage();
                if (image != null)
                {
                    try
                    {
                        string base64Image = jsonToString.BitmapToBase64String(ShadowStream.Modules.BitmapConversions.BitmapImageToBitmap(image));
                        Music.addItem(item);
                        musicJS.Add(new locJson
                        {
                            path = item.getLink(), imageData = base64Image, type = item.getType()
                        });
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error processing music item " + item.getLink() + ": " + ex.Message);
                        log.Error($"Error processing music item {item.getLink()}: {ex}");
                    }
                }
                else
                {
                    Console.WriteLine("Info: Music item " + item.getLink() + " has no image data.");
                    log.Log("Info: Music item " + item.getLink() + " has no image data.");
                }
            }

            log.Log("scan finished");

            // Every list is read from and written to the "Temp Data" store under the names Muvies,
            // Series, Photos and Music, the same names LoadSavedData reads.
            var jsonWriter = new Json_Writer("Temp Data");
            // "No" keeps the existing items, so each file keeps its saved entries before the new
            // ones.
            if (result == MessageBoxResult.No)
            {
                muviesJS.InsertRange(0, await jsonWriter.LoadListAsync("Muvies"));
                seriesJS.InsertRange(0, await jsonWriter.LoadListAsync("Series"));
                photosJS.InsertRange(0, await jsonWriter.LoadListAsync("Photos"));
                musicJS.InsertRange(0, await jsonWriter.LoadListAsync("Music"));
            }
            // The four saves run at the same time; WhenAll rethrows a failure, which the outer
            // catch reports.
            var tasks = new List<Task>()
            {
                jsonWriter.SaveList("Muvies", muviesJS),
                jsonWriter.SaveList("Series", seriesJS),
                jsonWriter.SaveList("Photos", photosJS),
                jsonWriter.SaveList("Music", musicJS)
            };

            await Task.WhenAll(tasks);
            musicJS = null;
            seriesJS = null;
            photosJS = null;
            // The home panels are refilled from the updated categories before the progress window
            // is hidden.
            MenueItems();
            progressScann.Hide();
            MessageBox.Show("Scan finished");
        }
        catch (Exception ex)
        {
            MessageBox.Show("An error occurred during scanning:\n\n" + ex.Message, "Error", MessageBoxButton.OK,
                MessageBoxImage.Error);
            log.Error($"An error occurred during scanning:\n\n{ex}");
        }
    }

    /// <summary>
    /// Opens a PlaylistEditor over the four categories as a child of this window; the editor is
    /// kept in popupWindow so RecivePlaylist() can close it.
    /// </summary>
    private void PlayListButton_Click(object sender, RoutedEventArgs e)
    {
        var catalogs = new ObservableCollection<Obj.Catagory> { Muvie, Serie, Photo, Music };

        popupWindow = new PlaylistEditor(catalogs, false, false, null);
        popupWindow.Owner = this;
        popupWindow.ShowInTaskbar = false;
        popupWindow.Show();
    }

    /// <summary>
    /// Opens the editor with both flags set and the Favorites category passed in, for editing the
    /// favorites.
    /// </summary>
    private void EdditFav_Click(object sender, RoutedEventArgs e)
    {
        var catalogs = new ObservableCollection<Obj.Catagory> { Muvie, Serie, Photo, Music };

        popupWindow = new PlaylistEditor(catalogs, true, true, Favorites);
        popupWindow.Owner = this;
        popupWindow.ShowInTaskbar = false;
        popupWindow.Show();
    }


    /// <summary>
    /// Shows the home view; Close_Player stops anything playing before the panels are refilled and
    /// focus is set.
    /// </summary>
    private void Home_OnClick(object sender, RoutedEventArgs e)
    {
        Close_Player();
        this.ScrollContentCat.Visibility = Visibility.Hidden;
        this.scrowlsettings.Visibility = Visibility.Hidden;
        this.ScrollContentPlaylist.Visibility = Visibility.Hidden;
        this.ScrollContentHome.Visibility = Visibility.Visible;
        MenueItems();
        SetInitialFocusForCurrentView();
    }

    /// <summary>
    /// The music view uses only the first category panel, so the second header and panel are
    /// hidden.
    /// </summary>
    private void Musik_OnClick(object sender, RoutedEventArgs e)
    {
        Close_Player();
        this.Name_of_Catagory_Text1.Visibility = Visibility.Hidden;
        this.ScrollContentCat.Visibility = Visibility.Visible;
        this.scrowlsettings.Visibility = Visibility.Hidden;
        this.ScrollContentHome.Visibility = Visibility.Hidden;
        this.ScrollContentPlaylist.Visibility = Visibility.Hidden;
        this.Name_of_Catagory1.Visibility = Visibility.Hidden;
        MenueItems(ref Music);
        SetInitialFocusForCurrentView();
    }

    /// <summary>
    /// Same layout as the music view, filled from the photo category.
    /// </summary>
    private void Photo_OnClick(object sender, RoutedEventArgs e)
    {
        Close_Player();
        this.Name_of_Catagory_Text1.Visibility = Visibility.Hidden;
        this.ScrollContentCat.Visibility = Visibility.Visible;
        this.scrowlsettings.Visibility = Visibility.Hidden;
        this.ScrollContentHome.Visibility = Visibility.Hidden;
        this.ScrollContentPlaylist.Visibility = Visibility.Hidden;
        this.Name_of_Catagory1.Visibility = Visibility.Hidden;
        MenueItems(ref Photo);
        SetInitialFocusForCurrentView();
    }

    /// <summary>
    /// The video view shows movies in the first panel and series in the second, so both headers are
    /// visible.
    /// </summary>
    private void Video_OnClick(object sender, RoutedEventArgs e)
    {
        Close_Player();
        this.Name_of_Catagory_Text1.Visibility = Visibility.Visible;
        this.ScrollContentCat.Visibility = Visibility.Visible;
        this.scrowlsettings.Visibility = Visibility.Hidden;
        this.ScrollContentHome.Visibility = Visibility.Hidden;
        this.ScrollContentPlaylist.Visibility = Visibility.Hidden;
        this.Name_of_Catagory1.Visibility = Visibility.Visible;
        MenueItems(ref Muvie, ref Serie);
        SetInitialFocusForCurrentView();
    }

    /// <summary>
    /// Hides the other views and builds the playlist view, then focuses its first item.
    /// </summary>
    private void PlayListButton_OnClick(object sender, RoutedEventArgs e)
    {
        Close_Player();
        this.Name_of_Catagory_Text1.Visibility = Visibility.Hidden;
        this.scrowlsettings.Visibility = Visibility.Hidden;
        this.ScrollContentHome.Visibility = Visibility.Hidden;
        this.ScrollContentCat.Visibility = Visibility.Hidden;
        this.Name_of_Catagory1.Visibility = Visibility.Hidden;
        PopulateAllCategoriesFromPlaylists();
        SetInitialFocusForCurrentView();
    }

    /// <summary>
    /// Builds one item per path, with a thumbnail chosen by type: album art or a default cover for
    /// music, the file itself for photos, and a captured frame for videos. Every BitmapImage is
    /// made and frozen on the UI thread, so it can be handed between tasks. The result comes from a
    /// ConcurrentBag, so it is not in the order of paths.
    /// </summary>
    public async Task<List<Obj.Item>> ItemCreater(List<string> paths, string type, bool isFoto)
    {
        bool isMusic = type == "Music";
        // At most half the processor count run at once, with a minimum of one: 8 processors give 4
        // parallel files, and 1 processor gives 1.
        var semaphore = new SemaphoreSlim(Math.Max(1, Environment.ProcessorCount / 2));
        var itemsBag = new ConcurrentBag<Obj.Item>();

        // The default cover is decoded once at 150 by 100 and frozen, so every music task can
        // share the same instance.
        BitmapImage? defaultMusicImage = null;
        if (isMusic)
        {
            // Define the path to the image in your application's directory structure
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string imagePath = Path.Combine(baseDir, "Resources", "Pics", "MusicD.jpeg");

            if (File.Exists(imagePath))
            {
                try
                {
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        defaultMusicImage = new BitmapImage(new Uri(imagePath));
                        defaultMusicImage.DecodePixelWidth = 150;
                        defaultMusicImage.DecodePixelHeight = 100;
                        defaultMusicImage.Freeze();
                    });
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Error loading default music image {imagePath}: {ex.Message}");
                    defaultMusicImage = null;
                }
            }
            else
            {
                // When the picture is missing, a message is shown and music items rely only on
                // embedded art.
                MessageBox.Show("Default music image not found at: " + imagePath);
            }
        }

        // Select is lazy, but ToList starts every task at once; the semaphore is what limits how
        // many do work together.
        var tasks = paths.Select(async path =>
        {
            await semaphore.WaitAsync();
            BitmapImage? bitmapImage = null;
            Obj.Item newItem = null;

            try
            {
                // Starts from the default cover, then replaces it with the first picture embedded
                // in the file if there is one.
                if (isMusic)
                {
                    bitmapImage = defaultMusicImage;

                    TagLib.File file = null;
                    try
                    {
                        file = TagLib.File.Create(path);

                        if (file.Tag.Pictures.Length > 0)
                        {
                            var pic = file.Tag.Pictures[0];
                            // With BitmapCacheOption.OnLoad the whole picture is decoded during
                            // EndInit, so the stream can be disposed once the dispatcher call has
                            // finished.
                            MemoryStream ms = new MemoryStream(pic.Data.Data);
                            await Application.Current.Dispatcher.InvokeAsync(() =>
                            {
                                BitmapImage bmp = new BitmapImage();
                                bmp.BeginInit();
                                bmp.CacheOption = BitmapCacheOption.OnLoad;
                                ms.Position = 0;
                                bmp.StreamSource = ms;
                                bmp.DecodePixelWidth = 150;
                                bmp.DecodePixelHeight = 100;
                                bmp.EndInit();
                                bmp.Freeze();
                                bitmapImage = bmp;
                            });

                            ms.Dispose();
                        }
                    }
                    catch (Exception tagLibEx)
                    {
                        // A file whose tags cannot be read keeps the default cover instead of
                        // failing the whole item.
                        Console.WriteLine($"Error extracting album art for {path}: {tagLibEx.Message}");
                    }
                    finally
                    {
                        file?.Dispose();
                    }
                }
                else if (isFoto)
                {
                    // Photos are decoded straight from disk at thumbnail size; a relative path
                    // makes the Uri throw, and the item then gets no image.
                    try
                    {
                        await Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            bitmapImage = new BitmapImage();
                            bitmapImage.BeginInit();
                            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                            bitmapImage.UriSource = new Uri(path, UriKind.Absolute);
                            bitmapImage.DecodePixelWidth = 150;
                            bitmapImage.DecodePixelHeight = 100;
                            bitmapImage.EndInit();
                            bitmapImage.Freeze();
                        });
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"Error loading photo image {path}: {ex.Message}");
                        bitmapImage = null;
                    }
                }
                else
                {
                    // Frame capture runs on the thread pool, so the UI thread is free while video
                    // frames are read.
                    bitmapImage = await Task.Run(() => VideoFrameExtractor.GetFrame200(path));
                }

                // The item is built on the UI thread and gets OnItemPlayButtonClick as its click
                // handler.
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    newItem = new Obj.Item(path, type, bitmapImage, isFoto, OnItemPlayButtonClick);
                });

                itemsBag.Add(newItem);
                // Invoke waits until the progress window has been stepped, so each finished file
                // counts exactly once.
                Application.Current.Dispatcher.Invoke(() => progressScann.UpdateProgress(1));
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Unexpected error processing item {path}: {ex.Message}");

                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    newItem = new Obj.Item(path, type, null, isFoto, OnItemPlayButtonClick);
                });

                itemsBag.Add(newItem);
                Application.Current.Dispatcher.Invoke(() => progressScann.UpdateProgress(1));
            }
            finally
            {
                // Released in finally, so a failed file still frees its slot for the next waiting
                // task.
                semaphore.Release();
            }

            return newItem;
        }).ToList();

        await Task.WhenAll(tasks);

        // Only the bag is returned; what each task itself returns is not used.
        return itemsBag.ToList();
    }

    /// <summary>
    /// Lets other code send error text to the shared log.
    /// </summary>
    public void ReciveErrorLog(string logMessage)
    {
        log.Error(logMessage);
    }

    /// <summary>
    /// Starts any file in the shared player. The video surface is shown only when the extension
    /// exactly matches a video or photo entry, so music plays with it hidden, and so does a name
    /// like ".MP4" that differs only in case.
    /// </summary>
    public void PlayVideo(string filePath)
    {
        if (suportedVidioFiles.Contains(Path.GetExtension(filePath)) ||
            suportedPhotoFiles.Contains(Path.GetExtension(filePath)))
            this.VideoView.Visibility = Visibility.Visible;

        var media = new Media(_libVLC, filePath);

        Console.WriteLine(filePath);
        // Subscribe to MediaParsed event to get metadata
        media.ParsedChanged += (sender, args) =>
        {
            if (args.ParsedStatus == MediaParsedStatus.Done)
            {
                // Get duration once metadata is parsed
                Dispatcher.Invoke(() =>
                {
                    long durationMs = media.Duration;
                    Console.WriteLine(durationMs);
                    videoSliderInit(durationMs / 1000); // convert to seconds
                    title.Text = Path.GetFileNameWithoutExtension(filePath);
                });
            }
        };

        // Parsing is started here and finishes in the ParsedChanged handler, while Play starts at
        // once; the Playing event set up in the constructor starts the progress timer.
        media.Parse();

        _mediaPlayer.Play(media);
    }

    /// <summary>
    /// Reads the current media back into _path and derives _category from it, and stops playback if
    /// it is running. The Mrl is a file URI, and Uri.LocalPath decodes it, so for example "%20" in
    /// the URI becomes a space.
    /// </summary>
    public void setStrings()
    {
        var media = _mediaPlayer?.Media;
        // Without current media, _path keeps the value from the last call.
        if (media != null)
        {
            _path = new Uri(media.Mrl).LocalPath; // This will handle decoding and also local paths
            _path = stringConversions.ReplaceFirst(_path, '/', '\\');
            // Optional: log for debug
            Console.WriteLine("Now Playing Path: " + _path);
        }

        // Nothing has been played yet, so there is no item to move on from.
        if (_path == null)
            return;

        if (_mediaPlayer.IsPlaying)
        {
            _mediaPlayer.Stop();
        }

        // Music is tested first, then photos, then the series rule, and anything left counts as a
        // movie. The test is a substring match that ignores case, so "song.MP3" counts as music.
        if (suportedMusicFiles.Any(keyword => _path.Contains(keyword, StringComparison.OrdinalIgnoreCase)))
        {
            _category="music";
        }

        else if (suportedPhotoFiles.Any(keyword => _path.Contains(keyword, StringComparison.OrdinalIgnoreCase)))
        {
            _category="photos";
        }

        else {

            // Marks a path as a series by the scan's own rule, so "Show - E05.mkv" and "Show S01E05.mkv"
            // are both looked up among the series.
            if (VideoSeparator.IsSeries(_path))
            {
                _category = "serie";
            }

            else
            {
                _category = "muvie";
            }

        }

            log.Log("replacing: " + _path + " from " + _category);
    }

    /// <summary>
    /// Finds _path in the category and plays the next or previous item. The ref parameter is only
    /// read. A path that is not found, or an index past the item list, shows a message and plays
    /// nothing.
    /// </summary>
    public void videoArrows(ref Obj.Catagory catagory, bool next)
    {
        // Check if catagory is valid
        var items = catagory?.getAllItems();
        if (catagory == null || items == null)
        {
            MessageBox.Show("Category or items are null");
            return;
        }

        // The code treats -1 as meaning the current file is not in this category.
        int index = catagory.contains(_path);
        if (index == -1 || index >= items.Count)
        {
            MessageBox.Show("Current item not found in category");
            return;
        }

        string mediaLink = null;

        int finalIndex = 0;
        if (next)
        {
            // At the last item this branch does nothing, so mediaLink stays null.
            if (index + 1 < items.Count)
            {
                finalIndex = index + 1;
                var link = items[index + 1]?.getLink();
                if (!String.IsNullOrEmpty(link))
                    mediaLink = link;
            }
        }

        if (!next)
        {
            // Prev wraps from the first item to the last one. Next has no such wrap, so at the
            // last item mediaLink stays null and the message box below is shown.
            var itemIndex = (index - 1 >= 0) ? index - 1 : items.Count - 1;
            finalIndex = itemIndex;
            var link = items[itemIndex]?.getLink();
            Console.WriteLine(link);
            if (!String.IsNullOrEmpty(link))
                mediaLink = link;
        }

        if (mediaLink != null)
        {
            // PlayVideo parses the neighbour, so the slider gets its length.
            PlayVideo(mediaLink);
            // The item's Name is shown at once; PlayVideo's parse handler also writes title.Text
            // with the file name, so whichever runs last is what stays.
            title.Text = items[finalIndex].Name;
        }
        else
        {
            MessageBox.Show("Could not load media. Media or link is null.");
        }
    }

    /// <summary>
    /// Used by the view switches: stops playback and hides the surface, the same as the click
    /// handler above.
    /// </summary>
    private void Close_Player()
    {
        _mediaPlayer.Stop();
        VideoView.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// Adds the new playlist, closes the editor, and saves name, path and type for each item under
    /// the playlist's name. Entries are added in order, so locPlaylist[i] is always the entry just
    /// added.
    /// </summary>
    public async void RecivePlaylist(Obj.Catagory items)
    {
        _playlists.SharedRefs.Add(items);
        RecivePlaylist();
        var jsonWriter = new Json_Writer("Temp Data");
        List<locJsonPlaylist> locPlaylist = new List<locJsonPlaylist>();
        int i = 0;
        foreach (var item in items.getAllItems())
        {
            locPlaylist.Add(new locJsonPlaylist());

            locPlaylist[i].name = item.Name;
            locPlaylist[i].path = item.Path;
            locPlaylist[i].type = item.Type;
            i++;
        }

        await SavePlaylist(jsonWriter, items.name, locPlaylist);
        Console.WriteLine("wrote" + items.name);
    }

    /// <summary>
    /// With favorite set, Favorites is emptied and refilled from items; otherwise the first
    /// playlist with the same name gets its items replaced, and no match changes nothing in memory.
    /// In both cases the editor is closed and items is saved under its name.
    /// </summary>
    public async void RecivePlaylist(Obj.Catagory items, bool favorite)
    {
        if (favorite)
        {
            Favorites.clear();
            foreach (var item in items.getAllItems())
            {
                Favorites.addItem(item);
            }
        }
        else
        {
            foreach (var playlist in _playlists.SharedRefs)
            {
                if (playlist.name == items.name)
                {
                    playlist.clear();
                    foreach (var item in items.getAllItems())
                    {
                        playlist.addItem(item);
                    }

                    break;
                }
            }
        }

        RecivePlaylist();
        var jsonWriter = new Json_Writer("Temp Data");
        List<locJsonPlaylist> locPlaylist = new List<locJsonPlaylist>();
        int i = 0;
        foreach (var item in items.getAllItems())
        {
            locPlaylist.Add(new locJsonPlaylist());

            locPlaylist[i].name = item.Name;
            locPlaylist[i].path = item.Path;
            locPlaylist[i].type = item.Type;
            i++;
        }

        await SavePlaylist(jsonWriter, items.name, locPlaylist);
        Console.WriteLine("faf updated");
        // Only the favorites are shown on the home view, so only that case refreshes the home
        // panels.
        if (favorite)
            Application.Current.Dispatcher.Invoke(() => { MenueItems(); });

        foreach (Obj.Item item in items.getAllItems())
        {
            Console.WriteLine(item.Name);
        }
    }

    /// <summary>
    /// Writes the playlist under its name; a failure is shown and logged.
    /// </summary>
    private async Task SavePlaylist(Json_Writer jsonWriter, string name, List<locJsonPlaylist> locPlaylist)
    {
        try
        {
            await jsonWriter.SavePlaylistListAsync(name, locPlaylist);
        }
        catch (Exception ex)
        {
            MessageBox.Show("Failed to save the playlist:\n" + ex.Message, "Error", MessageBoxButton.OK,
                MessageBoxImage.Error);
            log.Error($"Saving playlist {name} failed: {ex}");
        }
    }

    /// <summary>
    /// Closes the editor held in popupWindow.
    /// </summary>
    public void RecivePlaylist()
    {
        popupWindow.Close();
    }

    /// <summary>
    /// Builds a header and item panel for each playlist, shows the playlist view, and then calls
    /// PopulatePlaylistsWithButtons, which clears PlaylistContentPanel and rebuilds it. What stays
    /// visible is that button list.
    /// </summary>
    private void PopulateAllCategoriesFromPlaylists()
    {
        PlaylistContentPanel.Children.Clear();

        foreach (var playlistCategory in _playlists.SharedRefs)
        {
            var header = new TextBlock
            {
                Text = playlistCategory.name,
                FontSize = 18,
                Foreground = Brushes.White,
                Margin = new Thickness(0, 10, 0, 5)
            };

            var wrapPanel = new WrapPanel { Margin = new Thickness(0, 0, 0, 10) };

            PopulatePanelWithItems(playlistCategory.getAllItems(), wrapPanel);

            PlaylistContentPanel.Children.Add(header);
            PlaylistContentPanel.Children.Add(wrapPanel);
        }

        ScrollContentPlaylist.Visibility = Visibility.Visible;
        PopulatePlaylistsWithButtons();
    }

    /// <summary>
    /// Connects the Bluetooth server's events to the window and starts it on a background thread,
    /// so it does not keep the process alive when the program exits. Server events come from
    /// outside the UI thread, which is why every handler goes through the Dispatcher.
    /// </summary>
    private void InitBluetoothServer()
    {
        bluetoothServer = new NotNORREVIA_SideProjecktForNorrevia_FreeTime.BluetoothServer();
        bluetoothServer.ClientConnected += () =>
        {
            Dispatcher.Invoke(() => MessageBox.Show("🔗 Client connected!"));
        };

        bluetoothServer.MessageReceived += msg =>
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                switch (msg.Trim())
                {
                    // Arrow messages are raised as PreviewKeyDown on this window with the matching
                    // Key, so the key navigation handlers treat them like a real key press.
                    case "↑":
                        var upArg = new KeyEventArgs(
                            Keyboard.PrimaryDevice,
                            PresentationSource.FromVisual(this),
                            0,
                            System.Windows.Input.Key.Up)
                        {
                            RoutedEvent = Keyboard.PreviewKeyDownEvent
                        };
                        this.RaiseEvent(upArg);
                        break;
                    case "↓":
                        var downArg = new KeyEventArgs(
                            Keyboard.PrimaryDevice,
                            PresentationSource.FromVisual(this),
                            0,
                            System.Windows.Input.Key.Down)
                        {
                            RoutedEvent = Keyboard.PreviewKeyDownEvent
                        };
                        this.RaiseEvent(downArg);
                        break;

                    case "←":
                        var leftArg = new KeyEventArgs(
                            Keyboard.PrimaryDevice,
                            PresentationSource.FromVisual(this),
                            0,
                            System.Windows.Input.Key.Left)
                        {
                            RoutedEvent = Keyboard.PreviewKeyDownEvent
                        };
                        this.RaiseEvent(leftArg);
                        break;

                    case "→":
                        var rightArg = new KeyEventArgs(
                            Keyboard.PrimaryDevice,
                            PresentationSource.FromVisual(this),
                            0,
                            System.Windows.Input.Key.Right)
                        {
                            RoutedEvent = Keyboard.PreviewKeyDownEvent
                        };
                        this.RaiseEvent(rightArg);
                        break;

                    // The double arrows click the prior and next buttons, which runs the same
                    // handlers as a mouse click.
                    case "⇚":
                        this.prior.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                        break;

                    case "⇛":
                        this.next.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                        break;
                    // The dot pauses while something is playing; otherwise it clicks whatever
                    // button has keyboard focus, for example to start the focused item.
                    case "●":
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (_mediaPlayer.IsPlaying)
                            {
                                OnItemPauseBtn_Click(null, null);
                            }
                            else
                            {
                                var focused = Keyboard.FocusedElement as Button;
                                focused?.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                            }
                        }));
                        break;
                    // Steps of 10 with a floor of 10: 25 becomes 15, and 15 or less becomes 10.
                    // The slider is set to the result so both agree.
                    case "Vol -":
                        if (_mediaPlayer.Volume > 20)
                            _mediaPlayer.Volume -=10;

                        else
                            _mediaPlayer.Volume = 10;
                        vol.Value = _mediaPlayer.Volume;
                        break;
                    // Steps of 10 with a cap of 100: 85 becomes 95, and anything from 90 upward
                    // becomes 100.
                    case "Vol +":
                        if (_mediaPlayer.Volume <90)
                            _mediaPlayer.Volume +=10;
                        else
                            _mediaPlayer.Volume = 100;
                        vol.Value = _mediaPlayer.Volume;
                        break;


                    default:
                        // "Time:" followed by seconds seeks to that point, for example "Time:12.5"
                        // sets 12500 ms; the number is parsed with the current culture.
                        if (msg.StartsWith("Time:"))
                        {
                            string timeStr = msg.Substring("Time:".Length);
                            if (double.TryParse(timeStr, out double positionSeconds))
                            {
                                _mediaPlayer.Time = (long)(positionSeconds * 1000);
                            }
                            else
                            {
                                MessageBox.Show("Invalid time format.");
                            }
                        }
                        else
                        {
                            MessageBox.Show("Unrecognized input: '" + msg + "'");
                        }
                        break;
                }

                Console.WriteLine(msg + ":recived");
            }));
            // The echo is sent from the server's event right away, before the queued UI action has
            // handled the message.
            bluetoothServer.SendMessage("Echo: " + msg.Trim());
        };

        bluetoothServer.ErrorOccurred += err =>
        {
            Dispatcher.Invoke(() => MessageBox.Show("⚠️ Error: " + err));
        };

        Thread serverThread = new Thread(() => bluetoothServer.Init())
        {
            IsBackground = true
        };
        serverThread.Start();
    }

    /// <summary>
    /// Fills the first category panel from one category.
    /// </summary>
    private void MenueItems(ref Obj.Catagory catagory)
    {
        PopulatePanelWithItemsCatagorised(this.Name_of_Catagory, ref catagory);
    }

    /// <summary>
    /// Fills the first panel from the first category and the second panel from the second, as the
    /// video view does with movies and series.
    /// </summary>
    private void MenueItems(ref Obj.Catagory catagory, ref Obj.Catagory catagory1)
    {
        PopulatePanelWithItemsCatagorised(this.Name_of_Catagory, ref catagory);
        PopulatePanelWithItemsCatagorised(this.Name_of_Catagory1, ref catagory1);
    }

    /// <summary>
    /// Refills all five home rows from favorites and the four categories.
    /// </summary>
    private void MenueItems()
    {
        PopulatePanelWithItems(Favorites.getAllItems(), this.Favorites_Home);
        PopulatePanelWithItems(Muvie.getAllItems(), this.Muvies_Home);
        PopulatePanelWithItems(Serie.getAllItems(), this.Series_Home);
        PopulatePanelWithItems(Photo.getAllItems(), this.Photos_Home);
        PopulatePanelWithItems(Music.getAllItems(), this.Music_Home);
    }

    /// <summary>
    /// A category named "Serie" writes the second header text and the others write the first; the
    /// panel to fill comes from the caller.
    /// </summary>
    private void PopulatePanelWithItemsCatagorised(Panel targetPanel, ref Obj.Catagory catagory)
    {
        if (catagory.name == "Serie")
        {
            Name_of_Catagory_Text1.Text = catagory.name;
        }
        else
        {
            Name_of_Catagory_Text.Text = catagory.name;
        }

        PopulatePanelWithItems(catagory.getAllItems(), targetPanel);
    }


    /// <summary>
    /// Rebuilds targetPanel with a tile per item: a 150 by 120 grid with the thumbnail, the name
    /// laid over it, and a button that plays the path. Items without an image are skipped. While
    /// the home view is visible the counter goes up before the check, so at most 9 items are
    /// considered, for example the tenth raises it to 10 and is skipped. In other views the counter
    /// stays 0, so every item is used.
    /// </summary>
    private void PopulatePanelWithItems(List<Obj.Item> items, Panel targetPanel)
    {
        targetPanel.Children.Clear();
        byte itemCounter = 0;
        foreach (var item in items)
        {
            if (itemCounter >= 10)
            {
                break;
            }

            if (this.ScrollContentHome.Visibility == Visibility.Visible)
                itemCounter++;

            if (itemCounter < 10)
            {
                string name = item.getName();
                BitmapImage? frame = item.getImage();
                // Photo items get a "Show" button instead of "Play"; both call PlayVideo.
                bool isFoto = item.getType() == "Photo";
                string path = item.getLink();
                string buttonContent = isFoto ? "Show" : "Play";

                if (frame == null)
                {
                    continue;
                }

                // Root grid for the item
                var itemGrid = new Grid();
                itemGrid.Width = 150;
                itemGrid.Height = 120;
                itemGrid.Margin = new Thickness(5);

                // Define two rows:
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });

                // Image
                var image = new Image
                {
                    Source = frame,
                    Width = 150,
                    Height = 90,
                    Stretch = Stretch.UniformToFill
                };
                Grid.SetRow(image, 0);
                itemGrid.Children.Add(image);

                // Label on top of the image, top left
                var label = new Label
                {
                    Content = name,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Background = new SolidColorBrush(Color.FromArgb(180, 0, 0, 0)),
                    Foreground = Brushes.White,
                    Padding = new Thickness(4),
                    FontSize = 12
                };
                Grid.SetRow(label, 0); // overlay on same row as image
                itemGrid.Children.Add(label);

                // Button inside second row
                var playButton = new Button
                {
                    Content = buttonContent,
                    Height = 25,
                    Width = 140,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(0, 0, 0, 5)
                };
                // The tile button calls PlayVideo with the path directly; it does not go through
                // OnItemPlayButtonClick.
                playButton.Click += (s, e) => PlayVideo(path);
                Grid.SetRow(playButton, 1);
                itemGrid.Children.Add(playButton);

                // Add to target panel
                targetPanel.Children.Add(itemGrid);
            }
        }
    }

    /// <summary>
    /// Rebuilds the playlist view as a "New Playlist" button followed by a block per playlist: its
    /// name, a "&gt;&gt;" button for the full list, and a preview of at most its first 9 items.
    /// With no playlists a notice is shown instead.
    /// </summary>
    private void PopulatePlaylistsWithButtons()
    {
        this.ScrollContentHome.Visibility = Visibility.Hidden;
        this.ScrollContentCat.Visibility = Visibility.Hidden;
        ScrollContentPlaylist.Visibility = Visibility.Visible;
        PlaylistContentPanel.Children.Clear();

        // "New Playlist" button
        var createButton = new Button
        {
            Content = "New Playlist",
            Background = Brushes.Black,
            Foreground = Brushes.White,
            Margin = new Thickness(5)
        };
        createButton.Click += PlayListButton_Click;
        PlaylistContentPanel.Children.Add(createButton);

        if (_playlists?.SharedRefs == null || !_playlists.SharedRefs.Any())
        {
            PlaylistContentPanel.Children.Add(new TextBlock
            {
                Text = "No playlists available.",
                Foreground = Brushes.White,
                Margin = new Thickness(10)
            });
            return;
        }

        // Create a block for each playlist with name left-aligned and ">>" button right beside it
        foreach (var playlistCategory in _playlists.SharedRefs)
        {
            var categoryPanel = new StackPanel
            {
                Margin = new Thickness(10),
                Orientation = Orientation.Vertical,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };

            // Header panel (horizontal) to hold name (left) and button (right)
            var headerPanel = new DockPanel
            {
                LastChildFill = true,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };

            // Button with ">>" aligned to right
            var detailsButton = new Button
            {
                Content = ">>",
                Width = 30,
                Height = 25,
                Margin = new Thickness(10, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            DockPanel.SetDock(detailsButton, Dock.Right);
            // The foreach variable is a fresh variable on each pass, so each ">>" button opens its
            // own playlist.
            detailsButton.Click += (s, e) => ShowFullCategoryView(playlistCategory);
            headerPanel.Children.Add(detailsButton);

            // TextBlock with playlist name, fill remaining space and align left
            var nameText = new TextBlock
            {
                Text = playlistCategory.name,
                FontSize = 18,
                FontWeight = FontWeights.Bold,
                Foreground = Brushes.White,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(5)
            };
            headerPanel.Children.Add(nameText);

            // Add header to category panel
            categoryPanel.Children.Add(headerPanel);

            // WrapPanel below for first 9 items
            var itemsWrapPanel = new WrapPanel();
            // The home view is hidden by now, so PopulatePanelWithItems applies no limit of its
            // own; Take(9) is what caps the preview.
            PopulatePanelWithItems(playlistCategory.getAllItems().Take(9).ToList(), itemsWrapPanel);
            categoryPanel.Children.Add(itemsWrapPanel);

            // Add the category panel to the main panel container
            PlaylistContentPanel.Children.Add(categoryPanel);
        }
    }

    /// <summary>
    /// Reuses the first panel of the category view to show every item of one playlist, with the
    /// second panel hidden.
    /// </summary>
    private void ShowFullCategoryView(Obj.Catagory category)
    {
        ScrollContentHome.Visibility = Visibility.Hidden;
        ScrollContentPlaylist.Visibility = Visibility.Hidden;
        ScrollContentCat.Visibility = Visibility.Visible;

        Name_of_Catagory_Text.Text = category.name;
        Name_of_Catagory1.Visibility = Visibility.Hidden;

        // Populate with all items of the category
        PopulatePanelWithItems(category.getAllItems(), Name_of_Catagory);
    }

    /// <summary>
    /// Reads the four category lists and the favorites list, turns them into items with their saved
    /// thumbnails, and fills the categories. Favorites and playlist entries are then matched by
    /// path, ignoring case, against the category entries so they get the same image data. An error
    /// at any step shows a message and stops the rest of the load.
    /// </summary>
    private async void LoadSavedData()
    {
        try
        {
            var jsonWriter = new Json_Writer("Temp Data");

            var muvies = await jsonWriter.LoadListAsync("Muvies");
            var series = await jsonWriter.LoadListAsync("Series");
            var photos = await jsonWriter.LoadListAsync("Photos");
            var music = await jsonWriter.LoadListAsync("Music");
            var favorites = await jsonWriter.LoadListAsync("Favorit");
            // The progress total counts the four lists plus favorites, one step for each entry
            // that CreateItemsFromJson turns into an item.
            progressScann = new ProgressBar("Reading saved data", muvies.Count + series.Count+photos.Count+music.Count+favorites.Count);
            progressScann.Show();
            // Convert to items and add to corresponding categories
            var MuvieItems = CreateItemsFromJson(muvies);
            var SerieItems = CreateItemsFromJson(series);
            var PhotoItems = CreateItemsFromJson(photos, true); // isPhoto = true
            var MusicItems = CreateItemsFromJson(music, false, true); // isMusic = true

            Muvie.addItems(MuvieItems);
            Serie.addItems(SerieItems);
            Photo.addItems(PhotoItems);
            Music.addItems(MusicItems);

            // Combine all saved items for lookup
            var allLocs = muvies.Concat(series).Concat(photos).Concat(music).ToList();

            // When adding favorites:
            var enrichedFavorites = new List<locJson>();

            // A favorite found in the category lists uses that entry, with its image and type; one
            // not found is kept as saved and only a warning is written.
            foreach (var fav in favorites)
            {
                var match = allLocs.FirstOrDefault(item =>
                    string.Equals(item.path, fav.path, StringComparison.OrdinalIgnoreCase));

                if (match != null)
                {
                    enrichedFavorites.Add(match); // includes imageData, type, etc.
                }
                else
                {
                    enrichedFavorites.Add(fav);
                    Console.WriteLine("[Warning] Favorite not found in main lists: " + fav.path);
                }
            }

            var FavoriteItems = CreateItemsFromJson(enrichedFavorites);
            Favorites.addItems(FavoriteItems);


            var playlistNames = await jsonWriter.GetSavedPlaylistNamesAsync();

            // Unlike favorites, playlist entries that match no saved category entry are left out
            // of the rebuilt playlist.
            foreach (var playlistName in playlistNames)
            {
                var playlistEntries = await jsonWriter.LoadPlaylistListAsync(playlistName);
                var matchedLocs = new List<locJson>();

                foreach (var entry in playlistEntries)
                {
                    var match = allLocs.FirstOrDefault(item =>
                        string.Equals(item.path, entry.path, StringComparison.OrdinalIgnoreCase));

                    if (match != null)
                    {
                        matchedLocs.Add(match);
                    }
                    else
                    {
                        Console.WriteLine($"[Warning] Playlist '{playlistName}' contains unknown path: {entry.path}");
                    }
                }

                var PlaylistItems = CreateItemsFromJson(matchedLocs);

                var playlistCategory = new Obj.Catagory(playlistName);
                playlistCategory.addItems(PlaylistItems);

                _playlists.SharedRefs.Add(playlistCategory);
            }

            MenueItems();
            progressScann.Hide();
            log.Log("Loaded saved data from JSON.");
        }
        catch (Exception ex)
        {
            MessageBox.Show("Failed to load saved data:\n" + ex.Message, "Error", MessageBoxButton.OK,
                MessageBoxImage.Error);
            log.Error($"LoadSavedData error: {ex}");
        }
    }
    
    /// <summary>
    /// Plain items, with neither the photo nor the music fallback.
    /// </summary>
    private List<Obj.Item> CreateItemsFromJson(List<locJson> jsonItems) =>
    CreateItemsFromJson(jsonItems, false, false);

    private List<Obj.Item> CreateItemsFromJson(List<locJson> jsonItems, bool isPhoto) =>
        CreateItemsFromJson(jsonItems, isPhoto, false);

    /// <summary>
    /// Picks each item's thumbnail in this order: the saved base64 image, then the default cover
    /// for music, then the photo file on disk. Any exception is swallowed, and the item is still
    /// made with no image, which PopulatePanelWithItems later skips. Each entry steps progressScann
    /// once.
    /// </summary>
    private List<Obj.Item> CreateItemsFromJson(List<locJson> jsonItems, bool isPhoto, bool isMusic)
    {
        var items = new List<Obj.Item>();
        var jsonConvert = new ShadowStream.Modules.JsonToString();
        foreach (var json in jsonItems)
        {
            BitmapImage? image = null;
            
            try
            {
                if (!string.IsNullOrEmpty(json.imageData))
                {
                    image = ShadowStream.Modules.BitmapConversions.BitmapToBitmapImage(
                        jsonConvert.Base64StringToBitmap(json.imageData));
                }
                else if (isMusic)
                {
                    string imgPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Pics",
                        "MusicD.jpeg");
                    if (File.Exists(imgPath))
                    {
                        image = new BitmapImage(new Uri(imgPath));
                        image.Freeze();
                    }
                }
                else if (isPhoto && File.Exists(json.path))
                {
                    image = new BitmapImage(new Uri(json.path));
                    image.Freeze();
                }
            }
            catch
            {
            }

            items.Add(new Obj.Item(json.path, json.type, image, isPhoto, OnItemPlayButtonClick));
            Application.Current.Dispatcher.Invoke(() => progressScann.UpdateProgress(1));
        }

        return items;
    }
    
    /// <summary>
    /// Applies the slider value to the player and reports it to the Bluetooth client as "Vol=" plus
    /// the number.
    /// </summary>
    private void RangeBase_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        if (sender is Slider slider && _mediaPlayer != null)
        {
            int volume =  Convert.ToInt32(slider.Value);
            _mediaPlayer.Volume =volume;
            bluetoothServer?.SendMessage("Vol=" + volume.ToString());
            log.Log("VolumeChanged");
        }
    }

    /// <summary>
    /// Seeks only for changes made with the mouse over the slider that differ from the player by
    /// more than 2 seconds: at 100 s, a value of 101 is ignored, while 150 seeks.
    /// </summary>
    private void ItemProgress_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        if (itemProgress.IsMouseOver 
            &&(itemProgress.Value > _mediaPlayer.Time / 1000 + 2 ||
                itemProgress.Value < _mediaPlayer.Time / 1000 - 2))
        {
            ProgressBarValueChange();
        }
    }

    /// <summary>
    /// Milliseconds become whole seconds by integer division, so 65999 ms shows as 65. The position
    /// is also sent to the Bluetooth client.
    /// </summary>
    private void ItemProgress_OnValueChangedMil(long timeStap)
    {
        itemProgress.Value = timeStap/1000;
        itemProgressVisual.Value = itemProgress.Value;
        if (bluetoothServer != null)
            bluetoothServer.SendMessage("Progress=" + itemProgress.Value.ToString());
    }

    /// <summary>
    /// The visual slider always follows the input slider; the player is only moved while the mouse
    /// is over it.
    /// </summary>
    private void ProgressBarValueChange()
    {
       itemProgressVisual.Value = itemProgress.Value;
        if (itemProgress.IsMouseOver)
        _mediaPlayer.Time = Convert.ToInt64(itemProgress.Value)*1000;
    }
    
    /// <summary>
    /// Both sliders run from 0 to the length in seconds, and the timer starts so they follow
    /// playback.
    /// </summary>
    private void videoSliderInit(long timeStap)
    {
        itemProgress.Maximum = timeStap;
        itemProgressVisual.Maximum = timeStap;
        itemProgress.Minimum = 0;
        itemProgressVisual.Minimum = 0;
        StartProgressTimer();
        Console.WriteLine(timeStap);
    }
    
    /// <summary>
    /// Jumps to the clicked spot instead of stepping toward it: on a 300-pixel slider with maximum
    /// 600, a click at x = 150 gives ratio 0.5 and value 300 seconds.
    /// </summary>
    private void ItemProgress_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is not Slider slider)
            return;

        Point p = e.GetPosition(slider);

        // Calculate ratio (0 to 1) of click position relative to slider width
        double ratio = p.X / slider.ActualWidth;
        ratio = Math.Max(0, Math.Min(1, ratio)); // clamp between 0 and 1

        // Calculate value based on slider Minimum and Maximum
        double value = slider.Minimum + ratio * (slider.Maximum - slider.Minimum);

        // Set the slider’s value immediately
        slider.Value = value;

        // Call your existing method to sync progress bar & media player
        ProgressBarValueChange();
    }

    /// <summary>
    /// When playback has stopped or paused the timer is turned off, but this tick still copies the
    /// last position once.
    /// </summary>
    private void ProgressTimer_Tick(object sender, EventArgs e)
    {
        if (!_mediaPlayer.IsPlaying)
        {
            StopProgressTimer();
        }

        ItemProgress_OnValueChangedMil(_mediaPlayer.Time);
    }

    /// <summary>
    /// The IsEnabled check makes repeated starts from Playing and videoSliderInit harmless.
    /// </summary>
    private void StartProgressTimer()
    {
        if (!_progressTimer.IsEnabled)
            _progressTimer.Start();
    }

    private void StopProgressTimer()
    {
        if (_progressTimer.IsEnabled)
            _progressTimer.Stop();
    }

    /// <summary>
    /// Escape asks to quit the whole application. While the video surface is visible, Left and
    /// Right seek 10 seconds back or forward and Space toggles play and pause.
    /// </summary>
    private void Key_Up(object sender, KeyEventArgs e)
    {
        switch (e.Key)
        {
            case Key.Escape:
                MessageBoxResult result = System.Windows.MessageBox.Show(
                    "Do you want to quit?",
                    "Exit",
                    System.Windows.MessageBoxButton.YesNo,
                    System.Windows.MessageBoxImage.Question);
                if (result == System.Windows.MessageBoxResult.Yes)
                {
                    System.Windows.Application.Current.Shutdown();
                }

                break;
        }


        if (VideoView.IsVisible)
        {
            switch (e.Key)
            {
                case Key.Left:
                    _mediaPlayer.Time -= 10000L; // Back
                    break;
                case Key.Right:
                    _mediaPlayer.Time += 10000L; // Forward
                    break;
                case Key.Space:
                    if (_mediaPlayer.IsPlaying) _mediaPlayer.Pause();
                    else _mediaPlayer.Play();
                    break;
            }
        }
    }


    /// <summary>
    /// Moves keyboard focus in a grid over the tiles of the WrapPanel that holds the focused
    /// element, using the column count from its current width. Left from the first column goes to
    /// FirstCat; Up from the top row and Down from the bottom row go to the nearest non-empty
    /// WrapPanel in the same StackPanel. FirstCat with Right enters the visible view, and Up and
    /// Down inside catPan step through its buttons.
    /// </summary>
    private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        var focusedElement = Keyboard.FocusedElement as DependencyObject;
        if (focusedElement == null) return;

        var panel = FindAncestor<WrapPanel>(focusedElement);
        var stackPanel = FindAncestor<StackPanel>(focusedElement); // To get the overall playlist container

        if (panel != null && panel.Children.Count > 0)
        {
            // A focused element that sits in the panel but in none of its children ends the
            // handling, and the key is left for other handlers.
            int currentIndex = FindFocusedIndexInWrapPanel(panel, focusedElement);
            if (currentIndex == -1) return;

            int columns = CalculateColumns(panel);

            switch (e.Key)
            {
                case Key.Left:
                    e.Handled = true;

                    if (IsLeftmostInRow(currentIndex, columns))
                    {
                        this.FirstCat?.Focus();
                    }
                    else
                    {
                        MoveFocusInWrapPanel(panel, currentIndex - 1);
                    }

                    break;


                case Key.Right:
                    e.Handled = true;
                    MoveFocusInWrapPanel(panel, currentIndex + 1);
                    break;

                case Key.Up:
                    e.Handled = true;
                    if (currentIndex < columns)
                    {
                        // Try move to previous WrapPanel if exists
                        if (stackPanel != null)
                        {
                            int wrapIndex = stackPanel.Children.IndexOf(panel);
                            if (wrapIndex > 0)
                            {
                                for (int i = wrapIndex - 1; i >= 0; i--)
                                {
                                    if (stackPanel.Children[i] is WrapPanel prevPanel && prevPanel.Children.Count > 0)
                                    {
                                        // Lands in the last full row of the previous panel at the
                                        // same column, clamped to its last item: with 8 items, 3
                                        // columns and column 1, that is 6 + 1 = 7; with 7 items it
                                        // is clamped to 6.
                                        int newIndex = Math.Min(prevPanel.Children.Count - 1, currentIndex + prevPanel.Children.Count / columns * columns);
                                        MoveFocusInWrapPanel(prevPanel, newIndex);
                                        return;
                                    }
                                }
                            }
                        }
                    }

                    MoveFocusInWrapPanel(panel, currentIndex - columns);
                    break;


                case Key.Down:
                  
                    e.Handled = true;
                    if (currentIndex >= panel.Children.Count - columns)
                    {
                        if (stackPanel != null)
                        {
                            int wrapIndex = stackPanel.Children.IndexOf(panel);
                            if (wrapIndex != -1 && wrapIndex < stackPanel.Children.Count - 1)
                            {
                                for (int i = wrapIndex + 1; i < stackPanel.Children.Count; i++)
                                {
                                    if (stackPanel.Children[i] is WrapPanel nextPanel && nextPanel.Children.Count > 0)
                                    {
                                        // Down into the next panel goes to the last column of its
                                        // first row, or to its last item if that row is shorter.
                                        int newIndex = Math.Min(columns - 1, nextPanel.Children.Count - 1);
                                        MoveFocusInWrapPanel(nextPanel, newIndex);
                                        return;
                                    }
                                }
                            }
                        }
                    }

                    // Inside the panel Up and Down move by one row; MoveFocusInWrapPanel clamps
                    // the index to the panel.
                    MoveFocusInWrapPanel(panel, currentIndex + columns);
                    break;
            }
        }
        else if (FirstCat.IsFocused && e.Key == Key.Right)
        {
            e.Handled = true;

            var firstFocusable = FindFirstFocusableInVisibleWrapPanel();
            if (firstFocusable != null)
            {
                firstFocusable.Focus();
            }
            else
            {
                // fallback: focus visible ScrollViewer itself
                if (this.ScrollContentHome.Visibility == Visibility.Visible)
                    this.ScrollContentHome.Focus();
                else if (this.ScrollContentCat.Visibility == Visibility.Visible)
                    this.ScrollContentCat.Focus();
                else if (this.ScrollContentPlaylist.Visibility == Visibility.Visible)
                    this.ScrollContentPlaylist.Focus();
            }
        }
        else if (catPan.IsAncestorOf(Keyboard.FocusedElement as DependencyObject) && e.Key == Key.Down)
        {
            // The move is queued through the Dispatcher, and the key is marked handled even at the
            // last button, so the default navigation does not also run.
            e.Handled = true;

            var buttons = catPan.Children.OfType<Button>().ToList();
            var currentButton = Keyboard.FocusedElement as Button;
            int index = buttons.IndexOf(currentButton);

            if (index != -1 && index < buttons.Count - 1)
            {
                Dispatcher.BeginInvoke(new Action(() => 
                {
                    buttons[index + 1].Focus();
                }));
            }
        }
        else if (catPan.IsAncestorOf(Keyboard.FocusedElement as DependencyObject) && e.Key == Key.Up)
        {
            e.Handled = true;

            var buttons = catPan.Children.OfType<Button>().ToList();
            var currentButton = Keyboard.FocusedElement as Button;
            int index = buttons.IndexOf(currentButton);

            if (index > 0)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    buttons[index - 1].Focus();
                }));
            }
        }




    }

    /// <summary>
    /// Looks at the visible view in the order home, category, playlist, and returns the first
    /// focusable control in the first non-empty WrapPanel that is a direct child of its content
    /// panel. If there is none, the first focusable control anywhere in the content is returned.
    /// </summary>
    private Control FindFirstFocusableInVisibleWrapPanel()
    {
        ScrollViewer visibleScrollViewer = null;

        if (ScrollContentHome.Visibility == Visibility.Visible)
            visibleScrollViewer = ScrollContentHome;
        else if (ScrollContentCat.Visibility == Visibility.Visible)
            visibleScrollViewer = ScrollContentCat;
        else if (ScrollContentPlaylist.Visibility == Visibility.Visible)
            visibleScrollViewer = ScrollContentPlaylist;
        else
        {
            Console.WriteLine("No visible ScrollViewer found");
            return null;
        }

        var contentPanel = visibleScrollViewer.Content as Panel;
        if (contentPanel != null)
        {
            foreach (var child in contentPanel.Children)
            {
                if (child is WrapPanel wrapPanel &&
                    wrapPanel.Visibility == Visibility.Visible &&
                    wrapPanel.Children.Count > 0)
                {
                    var deepFocusable = FindFirstFocusableChild(wrapPanel);
                    if (deepFocusable != null)
                    {
                        return deepFocusable;
                    }
                }
            }
        }
        else
        {
            Console.WriteLine("ScrollViewer content is not a Panel");
        }

        // fallback
        return FindFirstFocusableChild(visibleScrollViewer.Content as DependencyObject);
    }






    /// <summary>
    /// Columns are the panel width divided by the first tile's width plus its side margins, rounded
    /// down and at least 1: an 800-wide panel with 150-wide tiles and 5 + 5 margin gives 800 / 160
    /// = 5.
    /// </summary>
    private int CalculateColumns(WrapPanel panel)
    {
        if (panel.Children.Count == 0) return 1;

        var firstChild = panel.Children[0] as FrameworkElement;
        if (firstChild == null) return 1;

        double childWidth = firstChild.ActualWidth + firstChild.Margin.Left + firstChild.Margin.Right;

        // If ActualWidth is not available (e.g. panel hidden), fallback to default width
        if (childWidth <= 1)
            childWidth = 150; // match your item Width

        double panelWidth = panel.ActualWidth;

        return Math.Max(1, (int)(panelWidth / childWidth));
    }

    private static T FindAncestor<T>(DependencyObject current) where T : DependencyObject
    {
        // Walks up the visual tree from the parent of current; null when no ancestor is a T.
        current = VisualTreeHelper.GetParent(current);
        while (current != null && current is not T)
            current = VisualTreeHelper.GetParent(current);
        return current as T;
    }

    /// <summary>
    /// With 4 columns, indexes 0, 4 and 8 are at the start of a row.
    /// </summary>
    private bool IsLeftmostInRow(int index, int columns)
    {
        return index % columns == 0;
    }

    /// <summary>
    /// The index is clamped to the panel, so this needs a non-empty panel; an empty one would give
    /// index -1, and every caller checks for children first.
    /// </summary>
    private void MoveFocusInWrapPanel(WrapPanel panel, int index)
    {
        if (index < 0) index = 0;
        if (index >= panel.Children.Count) index = panel.Children.Count - 1;

        // Try to focus the first focusable child inside the panel at the given index
        if (panel.Children[index] is Control ctrl && ctrl.Focusable)
        {
            ctrl.Focus();
            ctrl.BringIntoView();
        }
        else
        {
            // If the direct child is not focusable, search inside the child (maybe it's a Panel)
            if (panel.Children[index] is Panel innerPanel)
            {
                var focusable = FindFirstFocusableChild(innerPanel);
                if (focusable != null)
                {
                    focusable.Focus();
                    focusable.BringIntoView();
                }
            }
        }
    }



    /// <summary>
    /// Returns the index of the child that is the focused element or holds it anywhere in its
    /// visual tree, or -1.
    /// </summary>
    private int FindFocusedIndexInWrapPanel(WrapPanel panel, DependencyObject focusedElement)
    {
        for (int i = 0; i < panel.Children.Count; i++)
        {
            var child = panel.Children[i];
            if (IsOrContains(child, focusedElement))
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Depth-first search over the whole visual subtree of parent.
    /// </summary>
    private bool IsOrContains(DependencyObject parent, DependencyObject child)
    {
        if (ReferenceEquals(parent, child)) return true;

        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
        {
            var subChild = VisualTreeHelper.GetChild(parent, i);
            if (IsOrContains(subChild, child))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Pre-order depth-first search, so the first focusable control in visual tree order is
    /// returned, or null.
    /// </summary>
    private Control FindFirstFocusableChild(DependencyObject parent)
    {
        if (parent is Control c && c.Focusable)
            return c;

        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);
            var focusable = FindFirstFocusableChild(child);
            if (focusable != null)
                return focusable;
        }

        return null;
    }

    /// <summary>
    /// Queued at Input priority, which runs after pending layout and render work, so the panels
    /// just rebuilt by the view switch are in the visual tree before a control is looked for.
    /// </summary>
    public void SetInitialFocusForCurrentView()
    {
        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new Action(() =>
        {
            var focusable = FindFirstFocusableInVisibleWrapPanel();
            if (focusable != null)
            {
                focusable.Focus();
            }
            else
            {
                if (this.ScrollContentHome.Visibility == Visibility.Visible)
                    this.ScrollContentHome.Focus();
                else if (this.ScrollContentCat.Visibility == Visibility.Visible)
                    this.ScrollContentCat.Focus();
                else if (this.ScrollContentPlaylist.Visibility == Visibility.Visible)
                    this.ScrollContentPlaylist.Focus();
            }
        }));
    }
    

    /// <summary>
    /// Copies the settings view model into the fields the scan reads.
    /// </summary>
    private void Vm_StateChanged(object sender, EventArgs e)
    {
        option = vm.Option;
        specificOption = vm.SpecificOption;
        rootPath = vm.RootPath;
    }

    /// <summary>
    /// Adds one radio button per entry in vm.Dirs, all in one group; checking one stores its label
    /// as the view model's selected option.
    /// </summary>
    private void AddRadioButtons()
    {
        foreach (var optionName in vm.Dirs)
        {
            var rb = new RadioButton
            {
                Content = optionName,
                GroupName = "DirsGroup",
                Margin = new Thickness(5),
                Foreground = Brushes.White
            };
            rb.Checked += (s, e) => { vm.SelectedOption = optionName; };

            dirsStack.Children.Add(rb);
        }
    }

    /// <summary>
    /// Same as the generated radio buttons, for those declared in XAML.
    /// </summary>
    private void StaticRadioButton_Checked(object sender, RoutedEventArgs e)
    {
        if (sender is RadioButton rb)
        {
            vm.SelectedOption = rb.Content.ToString();
        }
    }

    private void SelectPathButton_Click(object sender, RoutedEventArgs e)
    {
        OpenFileDialog dialog = new OpenFileDialog();

        // Trick: Disable file checks to allow selecting folders
        dialog.CheckFileExists = false;
        dialog.CheckPathExists = true;
        dialog.FileName = "Select folder"; // fake file name to satisfy dialog
        dialog.ValidateNames = false;

        if (dialog.ShowDialog() == true)
        {
            // The dialog returns the made-up file name inside the chosen folder, so its directory
            // is the folder: choosing a folder named Films returns "...\Films\Select folder" and
            // gives "...\Films".
            string selectedFolder = System.IO.Path.GetDirectoryName(dialog.FileName);
            vm.RootPath = selectedFolder;
            DirectPathTextBox.Text = selectedFolder;
        }
    }

    /// <summary>
    /// Shared by every instance and by the field initializer of logWin.
    /// </summary>
    private static ShadowStream.LogHelper.LogHelper log = new ShadowStream.LogHelper.LogHelper();
}
