/*
 * One saved media entry with its path, type and image data as a string.
 */
using Newtonsoft.Json;


namespace ShadowStream.ObjecktForJson {
    public class locJson()
    {
        public string path;
        public string imageData;
        public string type;
    }
}
