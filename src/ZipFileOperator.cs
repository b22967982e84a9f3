/*
 * Wraps a zip archive opened for reading. Open creates it, ReadCentralDir wraps each entry,
 * ExtractFile writes one entry to a given path, and Close disposes the archive, so extraction has
 * to finish before Close is called.
 */
namespace Torritix.Services.PHome.AutoUpdate
{
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;

    public class ZipFileOperator
    {
        private ZipArchive archive;

        public class ZipFileEntry
        {
            internal ZipArchiveEntry Entry;

            public string FilenameInZip => Entry.FullName;
        }

        public static ZipFileOperator Open(string path, FileAccess access)
        {
            return new ZipFileOperator { archive = ZipFile.OpenRead(path) };
        }

        public List<ZipFileEntry> ReadCentralDir()
        {
            List<ZipFileEntry> entries = new List<ZipFileEntry>();
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                entries.Add(new ZipFileEntry { Entry = entry });
            }
            return entries;
        }

        public void ExtractFile(ZipFileEntry entry, string path)
        {
            // The parent directory is created first so that nested entries can be written. An
            // entry whose name ends in '/' stops after this step, so an entry named 's/' only
            // creates its directory.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (!entry.FilenameInZip.EndsWith("/"))
            {
                // Replaces any file that already exists at the path.
                entry.Entry.ExtractToFile(path, true);
            }
        }

        public void Close()
        {
            archive.Dispose();
        }
    }
}
