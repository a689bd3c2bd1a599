/*
 * Describes a config file: app, version, and components, each a string-to-string dictionary.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BRADEZO.Model
{
    public class BRIDATIAConfFile
    {
        public string app { get; set; }
        public string version { get; set; }
        public List<Dictionary<string, string>> components { get; set; }
    }
}
