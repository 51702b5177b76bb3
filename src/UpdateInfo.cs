/*
 * Data contract that carries the MSI file path and the target install folder to Install.
 */
using System.Runtime.Serialization;

namespace ZalneTo
{
    [DataContract]
    public class UpdateInfo
    {
        [DataMember]
        public string PathMSI { get; set; }
        [DataMember]
        public string InstallPath { get; set; }
    }
}
