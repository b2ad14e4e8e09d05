using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace EvreVo
{
    /// <summary>
    /// Sends an UploadParameterType as a multipart/form-data POST.
    /// </summary>
    public class HttpUploadClient
    {
        /// <summary>
        /// Returns the reply text, or null when no reply came.
        /// </summary>
        public static string Execute(UploadParameterType parameter)
        {
            string boundary = "----" + DateTime.Now.Ticks.ToString("x");
            MemoryStream body = new MemoryStream();
            foreach (KeyValuePair<string, string> item in parameter.PostParameters)
            {
                WriteText(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + item.Key + "\"\r\n\r\n" + item.Value + "\r\n");
            }
            if (parameter.UploadStream != null)
            {
                WriteText(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\""
                    + Path.GetFileName(parameter.FileNameValue) + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                // From the start on every try: a retried report sends its whole file again.
                parameter.UploadStream.Position = 0;
                parameter.UploadStream.CopyTo(body);
                WriteText(body, "\r\n");
            }
            WriteText(body, "--" + boundary + "--\r\n");
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(parameter.Url);
                request.Method = "POST";
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                request.ContentLength = body.Length;
                request.Timeout = 30000;
                request.ServerCertificateValidationCallback = WebRequestAPP.HttpUtility.CheckValidationResult;
                using (Stream reqStream = request.GetRequestStream())
                {
                    body.WriteTo(reqStream);
                }
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, "HttpUploadClient : " + ex.Message, false, "business");
                return null;
            }
        }

        private static void WriteText(Stream stream, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }
    }
}
