/*
 * Keeps an in-memory list of timestamped log lines. Log, Warn and Error each prefix the entry with
 * the time as HH:mm:ss and a five-character level tag, then append it through AddEntry.
 */
using System;
using System.Collections.Generic;

namespace ShadowStream.LogHelper
{
    public class LogHelper
    {
        private List<string> logEntries;

        public LogHelper()
        {
            logEntries = new List<string>();
        }

        public void Log(string entry)
        {
            AddEntry($"[{DateTime.Now:HH:mm:ss}] [INFO ] {entry}");
        }

        public void Warn(string entry)
        {
            AddEntry($"[{DateTime.Now:HH:mm:ss}] [WARN ] {entry}");
        }

        public void Error(string entry)
        {
            AddEntry($"[{DateTime.Now:HH:mm:ss}] [ERROR] {entry}");
        }

        private void AddEntry(string entry)
        {
            logEntries.Add(entry);
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers see later entries and can change
        /// the list.
        /// </summary>
        public List<string> GetEntries()
        {
            return logEntries;
        }
    }
}
