/*
 * Downloads a zip catalog from a URL into a local folder, unpacks its entries there, and forwards
 * metadata queries to a parser. DownloadExtractPackage drives the flow: download first, extract
 * only if that worked, and delete the downloaded file when either step fails. Each extracted
 * entry's resolved path is checked against the extraction folder before it is written. The two
 * metadata methods each build a fresh parser and return its result.
 */
namespace Torritix.Services.PHome.AutoUpdate
{
    using Torritix.Services.PHome.AutoUpdateParser;
    using Torritix.Services.PHome.AutoUpdateParser.Model;
    using DownloadManager;
    using System;
    using System.Collections.Generic;
    using System.Net;

    public static class AutoUpdate
    {
        /// <summary>
        /// Returns 0 when both steps succeed, 1 when the download fails and 2 when extraction
        /// fails; on success the downloaded zip is left in downloadLocation.
        /// </summary>
        public static int DownloadExtractPackage(string targetFileUrl, string catalogFileName, string downloadLocation)
        {
            string tmpCatalogFile = System.IO.Path.Combine(downloadLocation, catalogFileName);
            if (DownloadPackage(targetFileUrl, catalogFileName, tmpCatalogFile))
            {
                if (!ExtractPackage(tmpCatalogFile, downloadLocation))
                {
                    if (System.IO.File.Exists(tmpCatalogFile))
                    {
                        System.IO.File.Delete(tmpCatalogFile);
                    }
                    return 2;
                }
            }
            else
            {
                if (System.IO.File.Exists(tmpCatalogFile))
                {
                    System.IO.File.Delete(tmpCatalogFile);
                }
                return 1;
            }
            return 0;
        }

        private static bool DownloadPackage(string targetFileUrl, string catalogFileName, string tmpCatalogFile)
        {
            DownloadManager downloader = new DownloadManager();
            try
            {
                // Any status other than Success, or a WebException, gives false; other exception
                // types propagate to the caller.
                return downloader.DownLoad(targetFileUrl + @"//" + catalogFileName, tmpCatalogFile) == WebExceptionStatus.Success;
            }
            catch (WebException)
            {
                return false;
            }
        }

        private static bool ExtractPackage(string package, string location)
        {
            ZipFileOperator zipOperator = null;
            try
            {
                // An exception while opening, reading or extracting, including the path check
                // below, closes the archive and yields false, but entries already extracted stay
                // on disk.
                zipOperator = ZipFileOperator.Open(package, System.IO.FileAccess.Read);
                List<ZipFileOperator.ZipFileEntry> entryList = zipOperator.ReadCentralDir();
                foreach (ZipFileOperator.ZipFileEntry entry in entryList)
                {
                    zipOperator.ExtractFile(entry, GetEntryPath(location, entry.FilenameInZip));
                }
                zipOperator.Close();
                return true;
            }
            catch (Exception)
            {
                zipOperator?.Close();
                return false;
            }
        }

        private static string GetEntryPath(string location, string entryName)
        {
            // The trailing separator forces a folder-boundary match: for location "C:\out" and
            // entry "..\outx\a", fullTarget is "C:\outx\a", which does not start with "C:\out\",
            // so it throws.
            string basePath = System.IO.Path.GetFullPath(location + "/");
            string target = location + "/" + entryName;
            string fullTarget = System.IO.Path.GetFullPath(target);
            if (!fullTarget.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new System.IO.InvalidDataException("Zip entry lies outside the extraction folder: " + entryName);
            }
            // The unnormalized joined path is returned, not fullTarget.
            return target;
        }

        public static string[] GetDSAforOMEVersion(string filePath, string fileName, string[] installedOmeVersion)
        {
            AutoUpdateMetaDataParser parser = new AutoUpdateMetaDataParser();
            return parser.GetDSAVersion(filePath, fileName, installedOmeVersion);
        }

        public static TorritixSoftware GetSoftwareBundle(string filePath, string fileName, string[] requiredVersion)
        {
            AutoUpdateMetaDataParser parser = new AutoUpdateMetaDataParser();
            return parser.Parse(filePath, fileName, requiredVersion);
        }
    }
}
