/*
 * Posts a message as a status update to a remote HTTP endpoint, using a form-encoded POST with
 * basic authentication built from the stored credentials. It returns true without sending when
 * posting is switched off or the internet is unavailable. The text is cut to MAX_SIZE characters
 * before it is encoded. It returns false only when an exception was caught; a server error status
 * is logged and still reported as true.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Web;
using Obnolin.Properties;

namespace Obnolin
{
    class Twitterer
    {
        private const string UPDATE_URL = "http://twitter.com/statuses/update.xml";
        private const int MAX_SIZE = 160;

        public static bool update(string message)
        {
            if (Program.def.twf == false)
            {
                return true;
            }

            // The message is cut before it is encoded, so the limit counts characters of the
            // message; encoding can make the body longer, since "&" becomes "%26".
            string post = "status=" + HttpUtility.UrlEncode(message.Substring(0, Math.Min(message.Length, Twitterer.MAX_SIZE)));

            if (DTSettings.internetAvailable)
            {
                WebRequest req = WebRequest.Create(UPDATE_URL);

                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                // UrlEncode output is ASCII, so post.Length equals the byte count the ASCII
                // StreamWriter writes below.
                req.ContentLength = post.Length;

                string username = Program.def.twu;
                string password = Program.def.twp;
                string header = username + ":" + password;

                // Credentials are given twice: the CredentialCache answers an authentication
                // challenge, and the preset Authorization header sends basic auth on the first
                // request; "user:pw" is sent as "dXNlcjpwdw==".
                CredentialCache credCache = new CredentialCache();
                credCache.Add(new Uri(UPDATE_URL), "Basic", new NetworkCredential(username, password));
                req.Credentials = credCache;

                req.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(new System.Text.ASCIIEncoding().GetBytes(header)));

                IWebProxy proxy = WebRequest.DefaultWebProxy;
                req.Proxy = proxy;
                req.Proxy.Credentials = CredentialCache.DefaultCredentials;
                req.Timeout = 30000;

                StreamWriter writer = null;
                StreamReader responseReader = null;
                WebResponse resp = null;

                try
                {
                    writer = new StreamWriter(req.GetRequestStream(), System.Text.Encoding.ASCII);
                    writer.Write(post);
                    writer.Close();

                    resp = req.GetResponse();

                    HttpWebResponse hwrespnse = (HttpWebResponse)resp;

                    // Only a 500 status returns early, after logging; any other non-OK status
                    // falls through to the read below.
                    if (hwrespnse.StatusCode != HttpStatusCode.OK)
                    {
                        if (hwrespnse.StatusCode == HttpStatusCode.InternalServerError)
                        {
                            DTSettings.log("Could not post tweet", "Internal server error");
                            if (resp != null)
                            {
                                resp.Close();
                            }
                            return true;
                        }
                    }

                    responseReader = new StreamReader(resp.GetResponseStream());
                    // The response body is read to the end and thrown away, and the finally block
                    // closes the response on every path.
                    responseReader.ReadToEnd();
                    responseReader.Close();
                }
                catch (Exception ex)
                {
                    DTSettings.log(ex.Message, ex.GetType().ToString());
                    if (resp != null)
                    {
                        resp.Close();
                    }

                    return false;
                }
                finally
                {
                    if (resp != null)
                    {
                        resp.Close();
                    }
                }
            }

            return true;
        }
    }
}
