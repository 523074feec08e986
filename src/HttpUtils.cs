/*
 * Posts a string as a UTF-8 text/xml body to a URL and reads the whole reply back as text. The
 * boolean result says whether the reply's content type is XML, not whether the server reported
 * success. Any exception, including connection failures, is logged and yields false with an empty
 * response text.
 */
using System;
using System.Net;
using System.IO;
using com.FourCherries.CoreToolkit.Logging;
using System.Text;

namespace BelteNia
{
    internal class HttpUtils
    {
        internal static bool SendRequest(string url, string parameter, out string responseText)
        {
            try
            {
                WebRequest req = WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "text/xml";

                // A null or empty parameter sends no body; the request stream is never opened and
                // ContentLength is set to 0.
                if(!string.IsNullOrEmpty(parameter))
                {
                    byte[] data = System.Text.Encoding.UTF8.GetBytes(parameter);
                    // ContentLength is the byte count, not the character count: "é" is one
                    // character but two UTF-8 bytes.
                    req.ContentLength = data.Length;

                    using(Stream reqStream = req.GetRequestStream())
                    {   
                        reqStream.Write(data, 0, data.Length);
                        reqStream.Close();
                    }
                }
                else
                {
                    req.ContentLength = 0;
                }
                
                //Send the request and get the response as a string.
                bool success;
                // For HTTP URLs, GetResponse throws WebException on error status codes as well as
                // connection failures, so both reach the first catch.
                using(WebResponse resp = req.GetResponse())
                {
                    //We try to determine through the response our operation status...
                    success = HttpResponseIsXml(resp);

                    using(Stream stream = resp.GetResponseStream())
                    {
                        using (StreamReader sr = new StreamReader(stream))
                        {
                            // The body is read whatever the content type, so callers get the text
                            // even when the result is false.
                            responseText = sr.ReadToEnd();
                        }
                    }
                }
                return success;
            }
            catch (WebException e)
            {
                Logger.Error("Couldn't connect to server", e, "HttpUtils.SendRequest", false);
                // The out parameter must be assigned on every path, so failures hand back an empty
                // string.
                responseText = string.Empty;
                return false;
            }
            catch (Exception e)
            {
                Logger.Error("Unhandled Exception sending HTTP", e, "HttpUtils.SendRequest", false);
                responseText = string.Empty;
                return false;
            }
        }

        private static bool HttpResponseIsXml(WebResponse response)
        {
            // Matches "text/xml" exactly or followed by parameters such as "text/xml;
            // charset=utf-8". The comparison is case-sensitive, so "Text/XML" gives false.
            return response.ContentType == "text/xml" ||
                response.ContentType.StartsWith("text/xml;");
        }
    }
}
