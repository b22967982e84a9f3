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
            public string FilenameInZip;
            internal ZipArchiveEntry Entry;
        }

        public static ZipFileOperator Open(string path, FileAccess access)
        {
            ZipArchiveMode mode = access == FileAccess.Read ? ZipArchiveMode.Read : ZipArchiveMode.Update;
            return new ZipFileOperator { archive = ZipFile.Open(path, mode) };
        }

        public List<ZipFileEntry> ReadCentralDir()
        {
            List<ZipFileEntry> entries = new List<ZipFileEntry>();
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                entries.Add(new ZipFileEntry { FilenameInZip = entry.FullName, Entry = entry });
            }
            return entries;
        }

        public bool ExtractFile(ZipFileEntry entry, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (!entry.FilenameInZip.EndsWith("/"))
            {
                entry.Entry.ExtractToFile(path, true);
            }
            return true;
        }

        public void Close()
        {
            archive.Dispose();
        }
    }
}
