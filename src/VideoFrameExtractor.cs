using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using LibVLCSharp.Shared;
using System.Windows.Threading;

/// <summary>
/// Produces a small thumbnail of a video by playing it muted, seeking and taking a VLC snapshot
/// into a temp file. Blocks the calling thread for at least 1.5 seconds when the video plays, so
/// call it off the UI thread.
/// </summary>
public static class VideoFrameExtractor
{
    public static BitmapImage GetFrame200(string videoPath)
    {
        try
        {
            Core.Initialize();

            // A random name in the temp folder; only the snapshot itself is written there.
            string tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");

            using (var libVLC = new LibVLC("--no-xlib"))
            using (var media = new Media(libVLC, videoPath, FromType.FromPath))
            using (var mediaPlayer = new MediaPlayer(media))
            {
                mediaPlayer.Play();
                mediaPlayer.Volume = 0;

                // Warte, bis Video wirklich abspielt
                // A file that cannot be played ends in the error state, and any other stall gives
                // up after 10 seconds; both give no thumbnail.
                var giveUpAt = DateTime.Now.AddSeconds(10);
                while (!mediaPlayer.IsPlaying && mediaPlayer.State != VLCState.Error && DateTime.Now < giveUpAt)
                    System.Threading.Thread.Sleep(10);
                if (!mediaPlayer.IsPlaying)
                    return null;

                // Seeks to 6666 ms; a seek only takes effect once playback has started, hence the
                // wait loop above.
                mediaPlayer.Time = 6666;

                System.Threading.Thread.Sleep(500);

                // The seek can pause or stall playback, so playback is restarted before the
                // snapshot.
                if (!mediaPlayer.IsPlaying)
                    mediaPlayer.Play();

                System.Threading.Thread.Sleep(1000);

                // Width and height 0 keep the source size of the video; the image is scaled down
                // when it is decoded.
                bool snapshotOk = mediaPlayer.TakeSnapshot(0, tempPath, 0, 0);

                if (!snapshotOk)
                {
                    return null;
                }

                // Wait for file to exist and be non-zero size
                const int maxAttempts = 10;
                int attempts = maxAttempts;
                // Polls up to 10 times at 100 ms, giving the snapshot file about one second to
                // appear with data.
                while (attempts-- > 0)
                {
                    if (System.IO.File.Exists(tempPath) && new System.IO.FileInfo(tempPath).Length > 0)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(100);
                }

                mediaPlayer.Stop();
            }

            // Not awaited; the file is deleted about one minute later, also when it is empty or
            // cannot be read, and any failure is only logged.
            DeleteFileLaterAsync(tempPath, 60000);

            if (!File.Exists(tempPath))
            {
                Console.WriteLine("[ERROR] Snapshot file not found at " + tempPath + " for video: " + videoPath);
                return null;
            }

            var fileInfo = new FileInfo(tempPath);
            if (fileInfo.Length == 0)
            {
                Console.WriteLine("[ERROR] Snapshot file is empty or corrupted at " + tempPath + " for video: " + videoPath);
                return null;
            }

            // BitmapImage must be created on the UI dispatcher. OnLoad reads the stream fully
            // before it is disposed, and Freeze lets the image be used from other threads.
            return Application.Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    using var stream = new FileStream(tempPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    var image = new BitmapImage();
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    // Setting both decode sizes forces 150x100 whatever the source aspect ratio.
                    image.DecodePixelWidth = 150;
                    image.DecodePixelHeight = 100;
                    image.StreamSource = stream;
                    stream.Position = 0;
                    image.EndInit();
                    image.Freeze();
                    return image;
                }
                catch (Exception ex)
                {
                    foreach (Window window in Application.Current.Windows)
                    {
                        if (window.IsActive && window is ModuleManager.MainWindow mainWindow)
                        {
                            mainWindow.ReciveErrorLog($"Error loading snapshot image from {tempPath}: {ex}");
                            break;
                        }
                    }
                    // Rethrows so the outer catch logs it and passes it on to the caller.
                    throw new Exception("Failed to load snapshot image.", ex);
                }
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            throw;
        }
    }

    /// <summary>
    /// async void, so exceptions must stay inside this method or they would end the process.
    /// </summary>
    private static async void DeleteFileLaterAsync(string path, int delayMs = 60000)
    {
        try
        {
            await Task.Delay(delayMs);
            File.Delete(path);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[WARNING] Failed to delete temp snapshot file {path}: {ex.Message}");
        }
    }
}
