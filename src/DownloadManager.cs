/*
 * Downloads a URL to a local file and returns Success when the download finishes. A failure
 * reaches the caller as an exception from DownloadFile, not as a status value.
 */
namespace DownloadManager
{
    using System.Net;

    public class DownloadManager
    {
        public WebExceptionStatus DownLoad(string url, string fileName)
        {
            using (WebClient client = new WebClient())
            {
                client.DownloadFile(url, fileName);
            }
            return WebExceptionStatus.Success;
        }
    }
}
