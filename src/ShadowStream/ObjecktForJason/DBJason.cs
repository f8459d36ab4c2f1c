using Newtonsoft.Json;
using ShadowStream.ObjecktForJason;

namespace ShadowStream.ObjecktForJason
{
    /// <summary>
    /// Field names are lower case and are used as the JSON property names.
    /// </summary>
    public class DBJason()
    {   
        public string name;
        public string path;
        public string type;
        public string format;
        public double duration;
            
    }
}
