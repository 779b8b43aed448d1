using System;
using System.IO;
using System.Net;

namespace Obnolin
{
    static class ImageFetcher
    {
        // Downloads the image into fileName; false, logged, on any failure.
        public static bool fetchImageFile(Uri url, string fileName)
        {
            try
            {
                WebRequest req = WebRequest.Create(url);
                req.Proxy = WebRequest.DefaultWebProxy;
                req.Proxy.Credentials = CredentialCache.DefaultCredentials;
                req.Timeout = 30000;
                using (WebResponse resp = req.GetResponse())
                using (Stream input = resp.GetResponseStream())
                using (FileStream output = File.Create(fileName))
                {
                    input.CopyTo(output);
                }
                return true;
            }
            catch (Exception e)
            {
                DTSettings.log("Could not fetch " + url, e.Message);
                return false;
            }
        }
    }
}
