/*
 * Tests AutoUpdate's download-and-extract method and its two manifest queries. Each test builds a
 * zip in a new temporary directory and fetches it back through a file URI. The asserted return
 * codes are 0 for success, 1 for a missing zip, and 2 for an unreadable zip or an entry that
 * points outside the target, and nothing may be left in the target after a failure.
 */
namespace Torritix.Services.PHome.AutoUpdate.Tests
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using Xunit;

    public class AutoUpdateTests
    {
        /// <summary>
        /// The zip is written to the parent of this directory 'o', one level above the extraction
        /// target.
        /// </summary>
        private readonly string target = Directory.CreateTempSubdirectory().CreateSubdirectory("o").FullName;

        private int Extract(params string[] entries)
        {
            string source = Path.GetDirectoryName(target);
            using (ZipArchive zip = ZipFile.Open(source + "/c.zip", ZipArchiveMode.Create))
            {
                foreach (string entry in entries)
                {
                    using (StreamWriter writer = new StreamWriter(zip.CreateEntry(entry).Open()))
                    {
                        // Every entry gets the same manifest: version 1 for OME 5, and version 2
                        // with Path 'p' for OME 6.
                        writer.Write("<TorritixSoftware><Package Version='1'><OMEVersion>5</OMEVersion></Package><Package Version='2' Path='p'><OMEVersion>6</OMEVersion></Package></TorritixSoftware>");
                    }
                }
            }
            return AutoUpdate.DownloadExtractPackage(new Uri(source).AbsoluteUri, "c.zip", target);
        }

        [Fact]
        public void DownloadExtractPackageExtracts()
        {
            Assert.Equal(0, Extract("s/", "s/m.xml"));
            Assert.True(File.Exists(target + "/s/m.xml"));
        }

        [Fact]
        public void DownloadExtractPackageFailures()
        {
            Assert.Equal(2, Extract("../x"));
            Assert.False(File.Exists(target + "/../x"));
            // An empty file named c.zip cannot be opened as an archive.
            File.WriteAllText(target + "/../c.zip", "");
            Assert.Equal(2, AutoUpdate.DownloadExtractPackage(new Uri(target + "/..").AbsoluteUri, "c.zip", target));
            Assert.Equal(1, AutoUpdate.DownloadExtractPackage(new Uri(target + "/..").AbsoluteUri, "none.zip", target));
            Assert.Empty(Directory.GetFileSystemEntries(target));
        }

        [Fact]
        public void GetDSAforOMEVersionFindsPackages()
        {
            Extract("m.xml");
            // Only package 2 lists OME 6, and OME 7 matches no package.
            Assert.Equal(new[] { "2" }, AutoUpdate.GetDSAforOMEVersion(target, "m.xml", new[] { "6", "7" }));
            Assert.Empty(AutoUpdate.GetDSAforOMEVersion(target, "m.xml", new[] { "9" }));
        }

        [Fact]
        public void GetSoftwareBundleFiltersVersions()
        {
            Extract("m.xml");
            Assert.Equal("p", Assert.Single(AutoUpdate.GetSoftwareBundle(target, "m.xml", new[] { "2" }).Packages).Path);
        }
    }
}
