using Newtonsoft.Json;


namespace ShadowStream.ObjecktForJason
{
    /// <summary>
    /// Entry of a saved playlist; the properties become the JSON keys.
    /// </summary>
    public class locJasonPlaylist
    {
        public string name { get; set; }
        public string type { get; set; }
        public string path { get; set; }

    }
}
