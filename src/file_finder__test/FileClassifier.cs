using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace file_finder__test
{
    /// <summary>
    /// Sorts files into music, video and photo by their extension, compared ignoring case; a file
    /// of any other type is left out.
    /// </summary>
    public class FileClassifier
    {
        public Task<(List<string> music, List<string> video, List<string> photo)> ClassifyFilesAsync(
            List<string> files, List<string> musicExtensions, List<string> videoExtensions, List<string> photoExtensions)
        {
            return Task.Run(() => (
                WithExtension(files, musicExtensions),
                WithExtension(files, videoExtensions),
                WithExtension(files, photoExtensions)));
        }

        private static List<string> WithExtension(List<string> files, List<string> extensions)
        {
            return files.Where(file => extensions.Contains(Path.GetExtension(file), StringComparer.OrdinalIgnoreCase)).ToList();
        }
    }
}
