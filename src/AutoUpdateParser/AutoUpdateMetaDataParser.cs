/*
 * Reads the XML package manifest found at a directory and file name and filters its packages in
 * one of two ways. One way returns the version of each package that lists any of the installed OME
 * versions. The other returns the manifest with only the requested versions kept. Each call reads
 * and deserializes the file again.
 */
namespace Torritix.Services.PHome.AutoUpdateParser
{
    using Torritix.Services.PHome.AutoUpdateParser.Model;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;

    public class AutoUpdateMetaDataParser
    {
        public string[] GetDSAVersion(string filePath, string fileName, string[] installedOmeVersion)
        {
            return Read(filePath, fileName).Packages.Where(p => p.OMEVersions.Intersect(installedOmeVersion).Any()).Select(p => p.Version).ToArray();
        }

        public TorritixSoftware Parse(string filePath, string fileName, string[] requiredVersion)
        {
            TorritixSoftware software = Read(filePath, fileName);
            // Removes packages from the list in place when their Version is not in
            // requiredVersion, so an empty array leaves no packages.
            software.Packages.RemoveAll(p => !requiredVersion.Contains(p.Version));
            return software;
        }

        private static TorritixSoftware Read(string filePath, string fileName)
        {
            using (FileStream stream = File.OpenRead(Path.Combine(filePath, fileName)))
            {
                return (TorritixSoftware)new XmlSerializer(typeof(TorritixSoftware)).Deserialize(stream);
            }
        }
    }
}
