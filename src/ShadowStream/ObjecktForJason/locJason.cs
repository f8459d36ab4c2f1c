using Newtonsoft.Json;


namespace ShadowStream.ObjecktForJason {
    /// <summary>
    /// Entry of a saved category list; imageData holds the thumbnail as a Base64 PNG.
    /// </summary>
    public class locJason()
    {
        public string path;
        public string imageData;
        public string type;
    }
}
