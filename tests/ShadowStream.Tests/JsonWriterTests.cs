/*
 * Saves library lists and playlists through Json_Writer in a fresh temporary folder and expects
 * them back field for field, with the playlist names leaving out the library lists and the
 * favourites.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ShadowStream.ObjecktForJson;
using Xunit;

namespace ShadowStream.Tests
{
    // Json_Writer writes under the current folder, which these tests move to a folder of their
    // own, away from the program's folder.
    public class JsonWriterTests : IDisposable
    {
        /// <summary>
        /// Restored in Dispose before the folder is deleted, because the current folder is shared
        /// by the whole process and later tests would otherwise run in it.
        /// </summary>
        private readonly string previousFolder = Environment.CurrentDirectory;
        /// <summary>
        /// The GUID gives each test instance, which xUnit creates per test, a folder of its own.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "json-" + Guid.NewGuid().ToString("N"));

        public JsonWriterTests()
        {
            Directory.CreateDirectory(folder);
            Environment.CurrentDirectory = folder;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousFolder;
            Directory.Delete(folder, true);
        }

        [Fact]
        public async Task SavedListComesBackAndAListNeverSavedIsEmpty()
        {
            var writer = new Json_Writer("Temp Data");
            var muvies = new List<locJson>
            {
                new locJson { path = @"C:\Videos\a.mp4", imageData = "iVBORw0KGgo=", type = "Muvie" },
                new locJson { path = @"M:/Media\b.mkv", imageData = null, type = "Muvie" }
            };

            await writer.SaveList("Muvies", muvies);
            // Reading through a new Json_Writer means no state kept in the saving instance's
            // fields can satisfy the check.
            var loaded = await new Json_Writer("Temp Data").LoadListAsync("Muvies");

            Assert.Equal(muvies.Select(j => (j.path, j.imageData, j.type)), loaded.Select(j => (j.path, j.imageData, j.type)));
            Assert.Empty(await writer.LoadListAsync("Series"));
        }

        [Fact]
        public async Task SavedPlaylistIsNamedAndReadBackButTheLibraryListsAreNot()
        {
            // Guards the setup: were the current folder still the program's folder, these writes
            // would land beside the program.
            Assert.NotEqual(Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory).TrimEnd('/', '\\'), folder);
            var writer = new Json_Writer("Temp Data");
            var playlist = new List<locJsonPlaylist>
            {
                new locJsonPlaylist { name = "a.mp4", type = "Muvie", path = @"C:\Videos\a.mp4" }
            };
            foreach (string list in new[] { "Muvies", "Series", "Photos", "Music" })
                await writer.SaveList(list, new List<locJson>());
            await writer.SavePlaylistListAsync("Favorit", playlist);

            await writer.SavePlaylistListAsync("Evening", playlist);

            var names = await new Json_Writer("Temp Data").GetSavedPlaylistNamesAsync();
            // Single throws unless exactly one name came back, so Favorit and the four library
            // lists written above must all be left out.
            var loaded = await writer.LoadPlaylistListAsync(names.Single());
            Assert.Equal("Evening", names.Single());
            Assert.Equal(playlist.Select(p => (p.name, p.type, p.path)), loaded.Select(p => (p.name, p.type, p.path)));
            // The favourites are saved as a playlist and read back as a library list, as
            // MainWindow.LoadSavedData reads them.
            Assert.Equal(@"C:\Videos\a.mp4", (await writer.LoadListAsync("Favorit")).Single().path);
        }
    }
}
