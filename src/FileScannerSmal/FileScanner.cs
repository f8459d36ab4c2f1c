using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace FileScannerSmal
{
    /// <summary>
    /// Finds the ready drives, and the files below a folder whose extension is one of those given
    /// to the constructor, compared ignoring case.
    /// </summary>
    public class FileScanner
    {
        // Folders that may not be read are skipped, and so are hidden and system ones, which on
        // a whole drive are also the junctions that would lead the walk in circles.
        private static readonly EnumerationOptions options = new EnumerationOptions { IgnoreInaccessible = true };

        private readonly HashSet<string> extensions;

        public FileScanner(string[] extensions)
        {
            this.extensions = new HashSet<string>(extensions, StringComparer.OrdinalIgnoreCase);
        }

        public FileScanner() : this(new string[0])
        {
        }

        /// <summary>
        /// Returns an already finished task, so callers on the UI thread may block on it.
        /// </summary>
        public Task<List<string>> ScanAllDrivesAsync()
        {
            return Task.FromResult(DriveInfo.GetDrives().Where(drive => drive.IsReady).Select(drive => drive.RootDirectory.FullName).ToList());
        }

        /// <summary>
        /// Walks root and all its sub-folders in parallel on the thread pool.
        /// </summary>
        public Task<List<string>> ScanDriveParallel(string root)
        {
            return Task.Run(() =>
            {
                var found = new ConcurrentBag<string>();
                ScanFolder(root, found);
                return found.ToList();
            });
        }

        private void ScanFolder(string folder, ConcurrentBag<string> found)
        {
            foreach (string file in Directory.EnumerateFiles(folder, "*", options))
            {
                if (extensions.Contains(Path.GetExtension(file)))
                    found.Add(file);
            }

            Parallel.ForEach(Directory.EnumerateDirectories(folder, "*", options), subFolder =>
            {
                try
                {
                    ScanFolder(subFolder, found);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    // A folder that vanished or may not be read is left out.
                }
            });
        }
    }
}
