using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ShadowStream.Obejeckte
{
    /// <summary>
    /// A named group of items, such as a media category or a playlist, optionally bound to a
    /// WrapPanel.
    /// </summary>
    public class Catagory
    {
        public readonly string name;
        // Wenn benötigt, fester Container
        private WrapPanel wrapPanel;
        private List<Item> items = new List<Item>();
        
        public Catagory(string name)
        {
            this.name = name;
        }

        public Catagory(string name, WrapPanel wrapPanel)
        {
            this.name = name;
            this.wrapPanel = wrapPanel;
        }

        public void addItem(Item item)
        {
            items.Add(item);
        }

        public void removeAllItems()
        {
            items.Clear();
        }

        public List<Item> getAllItems()
        {
            return items;
        }

        /// <summary>
        /// Same effect as removeAllItems.
        /// </summary>
        public void clear()
        {
            items.Clear();
        }

        public void addItems(List<Item> items)
        {
            this.items.AddRange(items);
        }



        /// <summary>
        /// Returns the index of the first item whose path is the given URI's local path, ignoring
        /// case and the kind of slash, or -1. path must be an absolute URI or file path, or the
        /// Uri constructor throws.
        /// </summary>
        public int contains(string path) {
        int index = 0;

            foreach (Item item in items) {

                string link = item?.getLink();          
                string preFilePath = new Uri(path).LocalPath;

                // Both paths are compared with every backslash as a slash, so "M:/Media\a.mp4",
                // "C:\Videos\a.mp4" and the player's local paths of the same files are equal.
                preFilePath = preFilePath.Replace('\\', '/');
                Console.WriteLine($"Comparing link: '{link}' with path: '{preFilePath}'");
                if (!string.IsNullOrEmpty(link) && string.Equals(link.Replace('\\', '/'), preFilePath, StringComparison.OrdinalIgnoreCase))
                    return index;
                index += 1;
            }
            return -1;
        }

        public WrapPanel getWrapPanel()
        {
            return wrapPanel;
        }

        public List<string> getLink()
        {
            return items.Select(item => item.getLink()).ToList();
        }
    }
}
