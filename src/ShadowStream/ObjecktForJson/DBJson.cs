/*
 * Plain public fields for one media record with name, path, type, format and duration, for JSON
 * use.
 */
using Newtonsoft.Json;
using ShadowStream.ObjecktForJson;

namespace ShadowStream.ObjecktForJson
{
    public class DBJson()
    {   
        public string name;
        public string path;
        public string type;
        public string format;
        public double duration;
            
    }
}
