/*
 * XmlSerializer maps the update manifest onto this model. Package elements sit directly under the
 * root, and each has Version and Path attributes and any number of OMEVersion child elements.
 */
namespace Torritix.Services.PHome.AutoUpdateParser.Model
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    public class TorritixSoftware
    {
        [XmlElement("Package")]
        public List<Package> Packages { get; set; }
    }

    public class Package
    {
        [XmlAttribute]
        public string Version { get; set; }

        [XmlAttribute]
        public string Path { get; set; }

        [XmlElement("OMEVersion")]
        public List<string> OMEVersions { get; set; }
    }
}
