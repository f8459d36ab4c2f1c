/*
 * One playlist entry with its name, type and path, kept as JSON properties.
 */
using Newtonsoft.Json;


namespace ShadowStream.ObjecktForJson
{
    public class locJsonPlaylist
    {
        public string name { get; set; }
        public string type { get; set; }
        public string path { get; set; }

    }
}
