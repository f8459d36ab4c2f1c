using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace file_finder__test
{
    /// <summary>
    /// Splits videos into series episodes and movies. MainWindow.setStrings guesses the category
    /// of the playing file by the same rule, so Prev/Next looks in the category the scan chose.
    /// </summary>
    public class VideoSeparator
    {
        // An episode token in the file name: E or EP and a number, not preceded by a letter. So
        // "Show - E05.mkv" and "Show S01E05.mkv" are series, while "Se7en.mkv" is not.
        private const string pattern = @"(?<![a-z])(E|EP|Ep|e|ep)\d+\b";

        public static bool IsSeries(string path)
        {
            return Regex.IsMatch(Path.GetFileName(path), pattern, RegexOptions.IgnoreCase);
        }

        public Task<(List<string> series, List<string> movies)> SeparateVideosAsync(List<string> videos)
        {
            return Task.Run(() =>
            {
                var bySeries = videos.ToLookup(IsSeries);
                return (bySeries[true].ToList(), bySeries[false].ToList());
            });
        }
    }
}
