/*
 * Runs a scan over a temporary tree: FileScanner finds files by the joined extensions,
 * FileClassifier sorts them by kind and VideoSeparator splits the videos. A missing root must fail
 * the awaited task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using file_finder__test;
using FileScannerSmal;
using Xunit;

namespace ShadowStream.Tests
{
    public class ScanJobTests : IDisposable
    {
        /// <summary>
        /// CreateTempSubdirectory gives each test instance a new uniquely named folder, which
        /// Dispose removes with everything in it.
        /// </summary>
        private readonly string root = Directory.CreateTempSubdirectory("scan-").FullName;

        public void Dispose() => Directory.Delete(root, true);

        private string MakeFile(string relativePath)
        {
            string path = Path.Combine(root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "x");
            return path;
        }

        // The lists and the joins of MainWindow.Createscan and scanButton_Click.
        [Fact]
        public async Task ScanClassifiesAndSeparatesTheFilesBelowTheRoot()
        {
            var videoExtensions = new List<string> { ".mp4", ".mkv" };
            var musicExtensions = new List<string> { ".wav", ".mp3" };
            var photoExtensions = new List<string> { ".jpg" };
            string movie = MakeFile("Movie.mp4");
            string upperCaseMovie = MakeFile("LOUD.MP4");
            string numberInTitle = MakeFile(Path.Combine("Films", "Se7en.mkv"));
            string seasonEpisode = MakeFile(Path.Combine("Shows", "Show S01E05.mkv"));
            string episode = MakeFile(Path.Combine("Shows", "Deep", "Other - E05.mp4"));
            string song = MakeFile(Path.Combine("Music", "song.mp3"));
            string sound = MakeFile("sound.wav");
            string photo = MakeFile(Path.Combine("Pics", "Nested", "photo.jpg"));
            MakeFile("notes.txt");
            MakeFile(Path.Combine("Music", "cover.png"));

            // The scanner gets the union of the three lists, so notes.txt and cover.png are never
            // returned.
            var scanner = new FileScanner(videoExtensions.Concat(musicExtensions).Concat(photoExtensions).ToArray());
            var files = await scanner.ScanDriveParallel(root);
            var (musicFiles, videoFiles, photoFiles) =
                await new FileClassifier().ClassifyFilesAsync(files, musicExtensions, videoExtensions, photoExtensions);
            var (series, movies) = await new VideoSeparator().SeparateVideosAsync(videoFiles);

            // Eight of the ten files match: .txt and .png are dropped, and LOUD.MP4 counts because
            // extensions are compared ignoring case.
            Assert.Equal(8, files.Count);
            // The parallel walk fixes no order, so the lists are compared sorted.
            Assert.Equal(new[] { song, sound }.OrderBy(p => p), musicFiles.OrderBy(p => p));
            Assert.Equal(new[] { photo }, photoFiles);
            Assert.Equal(new[] { episode, seasonEpisode }.OrderBy(p => p), series.OrderBy(p => p));
            // Se7en.mkv is a movie: its e before the 7 follows a letter, which the episode pattern
            // rejects.
            Assert.Equal(new[] { upperCaseMovie, movie, numberInTitle }.OrderBy(p => p), movies.OrderBy(p => p));
        }

        [Fact]
        public async Task ScanOfAMissingFolderFails()
        {
            var scanner = new FileScanner(new[] { ".mp4" });

            // The root's own enumeration sits outside the try that guards sub-folders, so its
            // error reaches the awaited task.
            await Assert.ThrowsAsync<DirectoryNotFoundException>(() => scanner.ScanDriveParallel(Path.Combine(root, "missing")));
        }
    }
}
