/*
 * Data-contract record of a permission result: success flag, name, path and FileSystemRights, all
 * serialized members.
 */
using System.Security.AccessControl;
using System.Runtime.Serialization;

namespace BRADEZO.Model
{
    [DataContract]
    public class PermissionData
    {
        [DataMember]
        public bool success { get; set; }
        [DataMember]
        public string name { get; set; }
        [DataMember]
        public string path { get; set; }
        [DataMember]
        public FileSystemRights rights { get; set; }
    }
}
