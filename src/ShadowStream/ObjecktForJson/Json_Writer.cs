/*
 * Saves and loads lists of media and playlist entries as indented JSON files named after the list,
 * in a folder under the current working directory that the constructor creates. Each save replaces
 * the whole file. Each load returns an empty list when the file is missing or holds JSON null.
 * GetSavedPlaylistNamesAsync reports every JSON file there except five fixed list names, so a list
 * saved under any other name counts as a playlist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace ShadowStream.ObjecktForJson
{
    public class Json_Writer
    {
        private readonly string _folderPath;
         
        public Json_Writer(string folderName = "Temp Data")
        {
            // Relative to the process's current directory, so the folder moves if that directory
            // differs between runs; the default gives "Temp Data" under it.
            _folderPath = Path.Combine(Environment.CurrentDirectory, folderName);
            if (!Directory.Exists(_folderPath))
                Directory.CreateDirectory(_folderPath);
        }

        /// <summary>
        /// The file takes Newtonsoft's default field names; listName "Music" writes Music.json
        /// holding path, imageData and type for each entry, replacing any earlier file.
        /// </summary>
        public async Task SaveList(string listName, List<locJson> list)
        {
            Console.WriteLine($"Saving JSON list '{listName}' with {list.Count} items.");
            foreach (var item in list)
            {
                // Logs only the length of imageData, or 0 when it is null.
                Console.WriteLine($" - Path: {item.path}, Type: {item.type}, ImageData length: {item.imageData?.Length ?? 0}");
            }

            string filePath = Path.Combine(_folderPath, listName + ".json");
            string jsonString = JsonConvert.SerializeObject(list, Formatting.Indented);
            await File.WriteAllTextAsync(filePath, jsonString);
            Console.WriteLine("Saved JSON to: " + filePath);
        }

        public async Task<List<locJson>> LoadListAsync(string listName)
        {
            string filePath = Path.Combine(_folderPath, listName + ".json");
            if (!File.Exists(filePath))
                return new List<locJson>();

            string jsonString = await File.ReadAllTextAsync(filePath);
            // DeserializeObject returns null for a file holding just "null", so the fallback keeps
            // callers from getting null; malformed JSON throws instead.
            return JsonConvert.DeserializeObject<List<locJson>>(jsonString) ?? new List<locJson>();
        }

        /// <summary>
        /// Checks only that the file exists, not that it holds a valid list.
        /// </summary>
        public bool ListExists(string listName)
        {
            string filePath = Path.Combine(_folderPath, listName + ".json");
            return File.Exists(filePath);
        } 



        /// <summary>
        /// Uses the same file naming as SaveList, so both kinds of list share one namespace of file
        /// names and can replace each other's file.
        /// </summary>
        public async Task SavePlaylistListAsync(string listName, List<locJsonPlaylist> list)
        {
            Console.WriteLine($"Saving playlist list '{listName}' with {list.Count} items.");
            foreach (var item in list)
            {
                Console.WriteLine($" - Name: {item.name}, Path: {item.path}, Type: {item.type}");
            }

            string filePath = Path.Combine(_folderPath, listName + ".json");
            string jsonString = JsonConvert.SerializeObject(list, Formatting.Indented);
            await File.WriteAllTextAsync(filePath, jsonString);
            Console.WriteLine("Saved JSON to: " + filePath);
        }

        public async Task<List<locJsonPlaylist>> LoadPlaylistListAsync(string listName)
        {
            string filePath = Path.Combine(_folderPath, listName + ".json");
            if (!File.Exists(filePath))
            {
                Console.WriteLine($"List file '{filePath}' not found. Returning empty list.");
                return new List<locJsonPlaylist>();
            }

            string jsonString = await File.ReadAllTextAsync(filePath);
            return JsonConvert.DeserializeObject<List<locJsonPlaylist>>(jsonString) ?? new List<locJsonPlaylist>();
        }


        /// <summary>
        /// Declared async but awaits nothing, so it completes synchronously.
        /// </summary>
        public async Task<List<string>> GetSavedPlaylistNamesAsync()
        {
            if (!Directory.Exists(_folderPath))
                return new List<string>();

            var files = Directory.GetFiles(_folderPath, "*.json");

            var playlistNames = new List<string>();

            foreach (var file in files)
            {
                var name = Path.GetFileNameWithoutExtension(file);

                // The bare file name is compared exactly and case-sensitively, so "Favorit.json"
                // is left out but "favorit.json" is reported.
                if (IsPlaylistFile(name)) // Optional: Prüfen, ob es ein Playlist-File ist
                {
                    playlistNames.Add(name);
                }
            }

            return playlistNames;
        }

        /// <summary>
        /// Returns false only for these five names; every other name counts as a playlist.
        /// </summary>
        private bool IsPlaylistFile(string fileName)
        {
            // Optional: Prüfen, ob die Datei wirklich eine Playlist ist,
            // z.B. durch Ausschluss von bekannten Nicht-Playlist-Dateien
            string[] excluded = { "Muvies", "Series", "Photos", "Music", "Favorit" };
            return !excluded.Contains(fileName);
        }
    }
}
