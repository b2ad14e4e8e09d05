/*
 * Wraps HttpWebRequest to talk to one configured service. InitServer stores the host and its HTTPS
 * and HTTP ports and chooses TLS settings, and the URL-building methods put host, port and scheme
 * in front of relative paths, with UrlCheck adding the scheme. Post, Get and their Stream variants
 * create a request, install CheckValidationResult as the process-wide certificate check, and hand
 * the request to HttpRequest or HttpStream, which send it, log it and turn failures into null. The
 * service calls below (status, version, storage path, reboot, exit, update progress) reuse the
 * shared m_httpRequest through RequestMaker, time each round trip into m_nHttpDelayMs and parse
 * key values from the reply. Failed sends made while logged in are counted, so GetHttpException
 * can latch an error state that stays set until ClearHttpException.
 */
using EvreVo;
using ParseManage;
using System;
using System.Net;
using System.Net.Security;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Text.RegularExpressions;
using System.Security.Cryptography;

namespace WebRequestAPP
{
    

    /// <summary>
    /// All state lives in static fields, so every caller in the process shares one server address,
    /// one timeout, one reused request slot and one failure count.
    /// </summary>
    public class HttpUtility
    {
        /// <summary>
        /// Host part of every built URL, as given to InitServer. RequestGet and RequestMaker treat
        /// an empty value as no server and return null or false. ClearServer empties it again.
        /// </summary>
        static string m_strServerIP = "";
        /// <summary>
        /// Port placed after the host when a URL is built for HTTPS.
        /// </summary>
        static int m_nHttpsPort = 0;
        /// <summary>
        /// Port placed after the host when a URL is built for plain HTTP.
        /// </summary>
        static int m_nHttpPort = 0;
        /// <summary>
        /// Timeout in ms for RequestGet, Post, PostStream, Get and GetStream; 100000 is 100 s. The
        /// service calls below set their own 3 to 7 s values, and PostServer uses 30 s.
        /// </summary>
        static int m_nTimeOut = 100000;
        /// <summary>
        /// Request slot reused by the service calls. Each call lets RequestMaker replace it, so it
        /// only ever holds the most recent of them.
        /// </summary>
        static HttpWebRequest m_httpRequest;
        /// <summary>
        /// Count of consecutive failed sends in HttpRequest made while the account status is LOGIN.
        /// Any response resets it to 0, and a value above 3 makes GetHttpException latch.
        /// </summary>
        static long m_nHttpRequest = 0;


        /// <summary>
        /// GetHttpException treats -1 here as a failed ping; ClearHttpException sets it back to 0.
        /// </summary>
        static long m_nPingReplyMs = 0;
        static long m_nLastPingTick = 0;

        /// <summary>
        /// Last measured round trip of a service call in ms, or -1 when that call got no reply.
        /// </summary>
        static long m_nHttpDelayMs = 0;
        /// <summary>
        /// Value of WinApi.GetTimeStamp() parsed as a number, taken at the end of each timed
        /// service call.
        /// </summary>
        static long m_nLastHttpTick = 0;

        /// <summary>
        /// Latched error flag: GetHttpException sets it, and only ClearHttpException clears it.
        /// </summary>
        static bool httpException = false;

        static int pingtimes = 0;

        /// <summary>
        /// Requests prepared by RequestAlive, keyed by the caller's ID and held until ColseAlive
        /// removes them; a plain Dictionary with no lock.
        /// </summary>
        static Dictionary<int, HttpWebRequest> m_liveRequest = new Dictionary<int, HttpWebRequest>();

        static public string GetServerIP()
        {
            return m_strServerIP;
        }

        /// <summary>
        /// Affects only requests created after the call. The value goes straight to
        /// HttpWebRequest.Timeout, which takes milliseconds or Timeout.Infinite (-1).
        /// </summary>
        public static void SetHttpTimeOut(int nTimeOut)
        {
            m_nTimeOut = nTimeOut;
        }

        public static int GetHttpTimeOUt()
        {
            return m_nTimeOut;
        }

        /// <summary>
        /// Stores the server address and ports, then reads the OS version text to decide whether to
        /// widen the allowed TLS protocols. Call it before any URL-building method.
        /// </summary>
        public static void InitServer(string strIP, int nPort, int nHttpPort)
        {
            m_strServerIP = strIP;
            m_nHttpsPort = nPort;
            m_nHttpPort = nHttpPort;

            string osVer = System.Environment.OSVersion.ToString();
            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, ".net版本号：" + osVer);

            if (!string.IsNullOrEmpty(osVer))
            {
                // Keeps only digits and dots. For example, 'Microsoft Windows NT 6.1.7601 Service
                // Pack 1' becomes '6.1.76011', because the trailing service pack digit joins the
                // last group.
                string numStrVer = Regex.Replace(osVer, @"[^\d.\d]", "");
                if (!string.IsNullOrEmpty(numStrVer))
                {
                    string[] numStr = numStrVer.Split('.');
                    // At least two groups are needed, and the first group is the major version.
                    // Text that starts with a dot gives an empty first group, which is skipped.
                    if (numStr.Length >= 2)
                    {
                        if (numStr[0] != "")
                        {
                            // Major 6 from the example above is greater than 4, so TLSAction is
                            // set. This method only ever sets it to true.
                            if (Int32.Parse(numStr[0]) > 4)
                            {
                                DataInfoManager.TLSAction = true;
                            }
                            else if (Int32.Parse(numStr[0]) == 4)
                            {
                                if (Int32.Parse(numStr[0]) >= 5)
                                {
                                    DataInfoManager.TLSAction = true;
                                }
                            }
                        }
                    }
                }
            }

            if (DataInfoManager.TLSAction)
            {
                // Changes ServicePointManager.SecurityProtocol for the whole process, so it
                // applies to every later connection, not only to this server.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            }
        }

        /// <summary>
        /// Leaves the TLS settings, the timeout and the failure counters as they are. Until
        /// InitServer runs again, RequestGet returns null and RequestMaker returns false.
        /// </summary>
        public static void ClearServer()
        {
            m_strServerIP = string.Empty;
            m_nHttpsPort = 0;
            m_nHttpPort = 0;
        }

        /// <summary>
        /// Returns only the first line of the stream, or null if the stream is already at its end
        /// or reading fails. The reader is not disposed, so the stream stays open for the caller.
        /// </summary>
        public static string ReadStream(Stream httpStream, int nLen)
        {

            string strData = string.Empty;
            try
            {
                // A null httpStream makes this constructor throw ArgumentNullException, and the
                // catch then returns null.
                StreamReader reader = new StreamReader(httpStream);
                if (httpStream != null)
                {
                    strData = reader.ReadLine();
                }
            }
            catch (Exception e)
            {
                strData = null;
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, "class [" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "] -- Funcation : [" + System.Reflection.MethodBase.GetCurrentMethod().Name + " Line:" + new System.Diagnostics.StackTrace(new System.Diagnostics.StackFrame(true)).GetFrame(0).GetFileLineNumber() + "] : " + e.Message);
            }

            return strData;
        }

        public static string Request(string method, string url, string param, Action<HttpStatusCode, string> onComplete = null)
        {
            if (string.IsNullOrEmpty(url))
                throw new ArgumentNullException("URL");

            url = m_strServerIP + ":" + m_nHttpsPort + "/" + url;

            switch (method.ToUpper())
            {
                case "POST":
                    return Post(url, param, onComplete);
                case "GET":
                    return Get(url, param, onComplete);
                default:
                    throw new EntryPointNotFoundException("method:" + method);
            }
        }

        /// <summary>
        /// Like Request, but returns the open response stream, and bHttps picks both the port and
        /// the scheme that UrlCheck adds. The caller owns the returned stream and must close it to
        /// free the connection; null means no response arrived.
        /// </summary>
        public static Stream RequestStream(string method, string url, string param, bool bHttps = true)
        {
            if (string.IsNullOrEmpty(url))
                throw new ArgumentNullException("URL");

            if (bHttps)
            {
                url = m_strServerIP + ":" + m_nHttpsPort + "/" + url;
            }
            else
            {
                url = m_strServerIP + ":" + m_nHttpPort + "/" + url;
            }


            switch (method.ToUpper())
            {
                case "POST":
                    return PostStream(url, param, bHttps);
                case "GET":
                    return GetStream(url, param, bHttps);
                default:
                    throw new EntryPointNotFoundException("method:" + method);
            }
        }

        /// <summary>
        /// Builds and sends a GET to a path on the configured server and returns the body text,
        /// using the plain HTTP port and scheme by default. It returns null without sending when
        /// the path or the host is empty, and HttpRequest returns null when no response arrives.
        /// </summary>
        public static string RequestGet(string strUrl, bool bHttps = false)
        {
            if (String.IsNullOrEmpty(strUrl) || String.IsNullOrEmpty(m_strServerIP))
                return null;

            if (bHttps)
            {
                strUrl = m_strServerIP + ":" + m_nHttpsPort + "/" + strUrl;
            }
            else
            {
                strUrl = m_strServerIP + ":" + m_nHttpPort + "/" + strUrl;
            }

            UrlCheck(ref strUrl, bHttps);

            HttpWebRequest httpRequest = WebRequest.Create(strUrl) as HttpWebRequest;
            httpRequest.Method = "GET";
            httpRequest.ContentType = "application/x-www-form-urlencoded";
            httpRequest.Timeout = m_nTimeOut;

            return HttpRequest(httpRequest);
        }

        /// <summary>
        /// Creates a request for a server path and stores it in request, but does not configure or
        /// send it; the caller sets method and timeout. Returns false and leaves request untouched
        /// when the path or host is empty, so a caller that ignores the result keeps the previous
        /// object or null.
        /// </summary>
        public static bool RequestMaker(ref HttpWebRequest request, string strUrl, bool bHttps = false)
        {
            bool bRet = true;
            if (String.IsNullOrEmpty(strUrl) || String.IsNullOrEmpty(m_strServerIP))
                return false;

            if (bHttps)
            {
                strUrl = m_strServerIP + ":" + m_nHttpsPort + "/" + strUrl;
            }
            else
            {
                strUrl = m_strServerIP + ":" + m_nHttpPort + "/" + strUrl;
            }

            UrlCheck(ref strUrl, bHttps);

            // Installs the process-wide certificate check before the request exists, so it is in
            // place for the TLS handshake of this request and every later one.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);

            request = WebRequest.Create(strUrl) as HttpWebRequest;

            return bRet;
        }

        public static bool RequestAlive(int nID, string url, string param, long nLen)
        {
            bool bRet = false;

            if (string.IsNullOrEmpty(url)) return false;

            if (!m_liveRequest.ContainsKey(nID))
            {
                UrlCheck(ref url);
                byte[] data = Encoding.UTF8.GetBytes(param);

                GC.Collect();

                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(url);
                httpRequest.Method = "POST";
                // ContentLength comes from nLen, not from param's byte count, so any body written
                // to this request must be exactly nLen bytes.
                httpRequest.ContentLength = nLen;
                httpRequest.ContentType = "multipart/form-data;";
                httpRequest.Timeout = 1500;

                try
                {
                    m_liveRequest.Add(nID, httpRequest);
                    bRet = true;

                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "RequestAlive Connect : " + nID);
                }
                catch (System.Exception e)
                {
                    bRet = false;
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, "RequestAlive Filed : " + e.Message);
                    return bRet;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Returns the request stored for nID without removing it, or null when none is stored.
        /// </summary>
        public static HttpWebRequest GetRequest(int nID)
        {
            if (m_liveRequest.ContainsKey(nID))
            {
                return m_liveRequest[nID];

            }
            return null;
        }

        /// <summary>
        /// Sends the stored request through HttpRequest and returns its body. An unknown ID gives
        /// an empty string, and a send that gets no response gives null. The entry stays in the
        /// table after sending.
        /// </summary>
        public static string GetHttpRequest(int nID)
        {

            string result = "";

            if (m_liveRequest.ContainsKey(nID))
            {
                result = HttpRequest(m_liveRequest[nID]);
            }
            return result;
        }

        /// <summary>
        /// Removes the entry for nID and reports whether one was there. The request object itself
        /// is neither aborted nor closed.
        /// </summary>
        public static bool ColseAlive(int nID)
        {
            bool bRet = false;

            if (m_liveRequest.ContainsKey(nID))
            {
                m_liveRequest.Remove(nID);
                bRet = true;
            }
            return bRet;
        }



        /// <summary>
        /// The local service on the loopback address answers with its own self-signed certificate;
        /// any other server must show a valid one.
        /// </summary>
        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            HttpWebRequest request = sender as HttpWebRequest;
            return errors == SslPolicyErrors.None || (request != null && request.Address.IsLoopback);
        }

        public static string Post(string url, string param, Action<HttpStatusCode, string> onComplete = null)
        {

            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "####url=" + url + "####param=" + param);

            if (string.IsNullOrEmpty(url)) return null;

            UrlCheck(ref url);

            // ContentLength must count bytes, not characters. 'a=é' is 3 characters but 4 UTF-8
            // bytes, and a mismatch between the declared length and the written bytes makes the
            // write or the send fail.
            byte[] data = Encoding.UTF8.GetBytes(param);

            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);

            GC.Collect();
            HttpWebRequest httpRequest = WebRequest.Create(url) as HttpWebRequest;
            httpRequest.Method = "POST";
            httpRequest.ContentLength = data.Length;
            httpRequest.ContentType = "application/x-www-form-urlencoded";
            httpRequest.Timeout = m_nTimeOut;
            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "Psstcontenlength" + httpRequest.ContentLength.ToString() + "byte=" + param.ToString());
            // A failed write is only logged; HttpRequest still runs, and its outcome becomes the
            // result.
            try
            {
                using (Stream reqStream = httpRequest.GetRequestStream())
                {
                    reqStream.Write(data, 0, data.Length);
                }
                
            }
            catch (Exception e)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, "class [" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "] -- Funcation : [" + System.Reflection.MethodBase.GetCurrentMethod().Name + " Line:" + new System.Diagnostics.StackTrace(new System.Diagnostics.StackFrame(true)).GetFrame(0).GetFileLineNumber() + "] : " + e.Message);
            }

            return HttpRequest(httpRequest, onComplete);
        }

        /// <summary>
        /// Handles the body the same way as Post, but bHttps chooses the scheme UrlCheck adds, and
        /// the open response stream is returned through HttpStream for the caller to read and
        /// close.
        /// </summary>
        public static Stream PostStream(string url, string param, bool bHttps = true)
        {

            if (string.IsNullOrEmpty(url)) return null;

            UrlCheck(ref url, bHttps);
            byte[] data = Encoding.UTF8.GetBytes(param);

            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);

            HttpWebRequest httpRequest = WebRequest.Create(url) as HttpWebRequest;
            GC.Collect();
            httpRequest.Method = "POST";
            httpRequest.ContentLength = data.Length;
            httpRequest.ContentType = "application/x-www-form-urlencoded";
            httpRequest.Timeout = m_nTimeOut;
            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "POST" + httpRequest.Address);
            try
            {
                using (Stream reqStream = httpRequest.GetRequestStream())
                {
                    reqStream.Write(data, 0, data.Length);
                }
            }
            catch (Exception e)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, "class [" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "] -- Funcation : [" + System.Reflection.MethodBase.GetCurrentMethod().Name + " Line:" + new System.Diagnostics.StackTrace(new System.Diagnostics.StackFrame(true)).GetFrame(0).GetFileLineNumber() + "] : " + e.Message);
            }
            return HttpStream(httpRequest);
        }

        public static string Get(string url, string param, Action<HttpStatusCode, string> onComplete = null)
        {
            if (string.IsNullOrEmpty(url))
                return null;

            // The scheme is added before the query is appended, so the StartsWith test only looks
            // at the base URL.
            UrlCheck(ref url);

            if (!string.IsNullOrEmpty(param))
                if (!param.StartsWith("?"))
                    url = url + "?" + param;
                else
                    url += param;

            // As in Post: without it a GET sent before any other request fails the service's
            // certificate.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);

            HttpWebRequest httpRequest = WebRequest.Create(url) as HttpWebRequest;
            httpRequest.Method = "GET";
            httpRequest.ContentType = "application/x-www-form-urlencoded";
            httpRequest.Timeout = m_nTimeOut;
            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "Get" + httpRequest.Address);
            return HttpRequest(httpRequest, onComplete);
        }

        /// <summary>
        /// Stream variant of Get: same query handling and scheme taken from bHttps. The caller owns
        /// the returned response stream, which is null when no response arrived.
        /// </summary>
        public static Stream GetStream(string url, string param, bool bHttps = true)
        {
            if (string.IsNullOrEmpty(url))
                return null;

            UrlCheck(ref url, bHttps);
            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "检测之后的url" + url.ToString());

            if (!string.IsNullOrEmpty(param))
                if (!param.StartsWith("?"))
                    url = url + "?" + param;
                else
                    url += param;

            // As in PostStream: without it a streamed GET sent before any other request fails the
            // service's certificate.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);

            HttpWebRequest httpRequest = WebRequest.Create(url) as HttpWebRequest;
            httpRequest.Method = "GET";
            httpRequest.ContentType = "application/x-www-form-urlencoded";
            httpRequest.Timeout = m_nTimeOut;
            return HttpStream(httpRequest);
        }

        /// <summary>
        /// Central send path: gets the response, reads the whole body as text and reports the
        /// status and body to onComplete. Whenever GetResponse throws, which for HttpWebRequest
        /// includes any 4xx or 5xx status, it returns null and onComplete gets NotFound. A body
        /// that cannot be opened gives an empty string.
        /// </summary>
        public static string HttpRequest(HttpWebRequest request, Action<HttpStatusCode, string> onComplete = null)
        {
            if (request == null)
                return null;
            // Set on every send regardless of TLSAction, unlike HttpStream.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            HttpWebResponse response = null;
            try
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "发送指令 : " + request.Address);
                response = request.GetResponse() as HttpWebResponse;

                // A response ends the run of failures, so the count only measures consecutive
                // ones.
                m_nHttpRequest = 0;
            }
            catch (Exception e)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, "Http Exception : " + e.Message);
                
                // Failures are counted only while logged in, so errors before login never trip
                // GetHttpException.
                if (DataInfoManager.GetAccountStatus() == ACCOUNT_STATUS.LOGIN)
                {
                    m_nHttpRequest++;
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, "尝试连接次数：" + m_nHttpRequest);
                }
            }

            if (response == null)
            {
                if (onComplete != null) onComplete(HttpStatusCode.NotFound, "请求远程返回为空");
                return null;
            }

            string res = string.Empty;
            StreamReader reader = null;

            try
            {
                // If the body stream cannot be opened, the method returns the empty res and
                // onComplete is not called.
                reader = new StreamReader(response.GetResponseStream());                
            }
            catch (Exception e)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, "class [" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "] -- Funcation : [" + System.Reflection.MethodBase.GetCurrentMethod().Name + " Line:" + new System.Diagnostics.StackTrace(new System.Diagnostics.StackFrame(true)).GetFrame(0).GetFileLineNumber() + "] : " + e.Message);
                return res;
            }

            if (reader == null) return null;
            try
            {
                res = reader.ReadToEnd();

                // Every '%' in the body becomes '%25'; for example, '50%' is returned as '50%25'.
                // The log and onComplete both get the changed text.
                if (res.Contains("%"))
                {
                    res = res.Replace("%", "%25");
                }

                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "####请求结果" + res);

            }
            catch (Exception e)
            {
                res = string.Empty;
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, "class [" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "] -- Funcation : [" + System.Reflection.MethodBase.GetCurrentMethod().Name + " Line:" + new System.Diagnostics.StackTrace(new System.Diagnostics.StackFrame(true)).GetFrame(0).GetFileLineNumber() + "] : " + e.Message);
            }

            // onComplete runs before the response is closed. It also runs after a read failure,
            // with the real status and an empty body.
            if (onComplete != null) onComplete(response.StatusCode, res);

            if (response != null)
            {
                response.Close();
            }

            return res;
        }

        /// <summary>
        /// Sends the request and returns the live response stream, or null on WebException. The
        /// caller must close the stream, which also releases the response and its connection.
        /// Exceptions other than WebException are not caught here. The protocols are widened only
        /// when InitServer set TLSAction.
        /// </summary>
        public static Stream HttpStream(HttpWebRequest request)
        {

            if (request == null)
                return null;

            if (DataInfoManager.TLSAction)
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            }

            Stream res = null;

            HttpWebResponse response = null;
            try
            {
                response = request.GetResponse() as HttpWebResponse;

                res = response.GetResponseStream();
            }
            catch (WebException e)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, "class [" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "] -- Funcation : [" + System.Reflection.MethodBase.GetCurrentMethod().Name + " Line:" + new System.Diagnostics.StackTrace(new System.Diagnostics.StackFrame(true)).GetFrame(0).GetFileLineNumber() + "] : " + e.Message);
                if (e.InnerException != null)
                {
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, e.InnerException.ToString());
                }
            }

            return res;
        }

        /// <summary>
        /// Latches the error flag once the ping reply is -1 or more than 3 consecutive sends have
        /// failed, that is, on the fourth failure while logged in. After that it stays true until
        /// ClearHttpException, even if later sends succeed.
        /// </summary>
        public static bool GetHttpException()
        {
            if (m_nPingReplyMs == -1 || m_nHttpRequest > 3)
            {
                httpException = true;
            }

            return httpException;
        }

        /// <summary>
        /// Resets the flag, every counter it depends on, and the last measured delay.
        /// </summary>
        public static void ClearHttpException()
        {
            httpException = false;
            m_nPingReplyMs = 0;
            m_nHttpRequest = 0;
            m_nHttpDelayMs = 0;
        }

       
        /// <summary>
        /// Fetches system info over HTTPS with a 5 s timeout and passes the body to
        /// ParseManager.ParseQRCodeInfo. Unlike most calls below, it has no try, so exceptions from
        /// setup, parsing or the timestamp reach the caller.
        /// </summary>
        public static void GetQRCodeDesc()
        {
            STR_URL url = RequestManager.MakeGetSysInfoUrl();
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            RequestMaker(ref m_httpRequest, url.GetUrl(1), true);
            m_httpRequest.Method = "GET";
            m_httpRequest.AllowWriteStreamBuffering = false;
            m_httpRequest.Timeout = 5000;

            // Only HttpRequest is timed. For example, ticks of 120100 and 120345 give a delay of
            // 245 ms.
            long nStartTick = Environment.TickCount;
            string result = HttpRequest(m_httpRequest);
            long nEndTick = Environment.TickCount;


            if (result != null)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : " + result);
                ParseManager.ParseQRCodeInfo(result);
            }
            else
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : ");

                m_nHttpDelayMs = -1;
            }


            // When a reply came, this overwrites the delay with the elapsed time; otherwise the -1
            // from the else branch remains.
            if (result != null) m_nHttpDelayMs = nEndTick - nStartTick;
            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "Http Delay : " + m_nHttpDelayMs + "ms");

            // Int64.Parse throws if the timestamp text is not a whole number.
            m_nLastHttpTick = Int64.Parse(WinApi.GetTimeStamp());
        }
        
        /// <summary>
        /// Asks the server to exit over HTTPS with a 3 s timeout. Returns true only when the
        /// reply's 'code' value is exactly "0"; no reply gives false and a delay of -1.
        /// </summary>
        public static bool ExitServer()
        {
            bool bRetSts = false;

            STR_URL url = RequestManager.MakeExitServerUrl();
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            RequestMaker(ref m_httpRequest, url.GetUrl(1), true);
            m_httpRequest.Method = "GET";
            m_httpRequest.AllowWriteStreamBuffering = false;
            m_httpRequest.Timeout = 3000;

            long nStartTick = Environment.TickCount;
            string result = HttpRequest(m_httpRequest);
            long nEndTick = Environment.TickCount;

            if (result != null)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : " + result);
                string code = ParseManager.ParseKeyValue("code", result, false);
                if (code == "0")
                {
                    bRetSts = true;
                }
            }
            else
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : ");

                m_nHttpDelayMs = -1;
                bRetSts = false;
            }


            if (result != null) m_nHttpDelayMs = nEndTick - nStartTick;
            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "Http Delay : " + m_nHttpDelayMs + "ms");

            m_nLastHttpTick = Int64.Parse(WinApi.GetTimeStamp());
            return bRetSts;
        }

        /// <summary>
        /// Same flow as ExitServer but with the reboot URL; true only for code "0".
        /// </summary>
        public static bool rebootServer()
        {
            bool bRetSts = false;

            STR_URL url = RequestManager.MakerebootServerUrl();
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            RequestMaker(ref m_httpRequest, url.GetUrl(1), true);
            m_httpRequest.Method = "GET";
            m_httpRequest.AllowWriteStreamBuffering = false;
            m_httpRequest.Timeout = 3000;

            long nStartTick = Environment.TickCount;
            string result = HttpRequest(m_httpRequest);
            long nEndTick = Environment.TickCount;

            if (result != null)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : " + result);
                string code = ParseManager.ParseKeyValue("code", result, false);
                if (code == "0")
                {
                    bRetSts = true;
                }
            }
            else
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : ");

                m_nHttpDelayMs = -1;
                bRetSts = false;
            }


            if (result != null) m_nHttpDelayMs = nEndTick - nStartTick;
            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "Http Delay : " + m_nHttpDelayMs + "ms");

            m_nLastHttpTick = Int64.Parse(WinApi.GetTimeStamp());
            return bRetSts;
        }

        //网络状态netstatus
        public static void GetSysStatus()
        {
            // Reads 'sys_status' from the status reply and stores it in
            // DataInfoManager.m_Regstatus unless it equals OPERATION_FAILED, so a failed check
            // keeps the last good status. HttpRequest sets the TLS protocols before sending. Any
            // exception, including a non-integer sys_status, is logged and swallowed.
            try{
            STR_URL url = RequestManager.MakeGetSysStatusUrl();

            RequestMaker(ref m_httpRequest, url.GetUrl(1), true);
            m_httpRequest.Method = "GET";
            m_httpRequest.AllowWriteStreamBuffering = false;
            m_httpRequest.Timeout = 5000;


            long nStartTick = Environment.TickCount;
            string result = HttpRequest(m_httpRequest);
            long nEndTick = Environment.TickCount;

            if (result != null)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : " + result);

                string sysStatus = ParseManager.ParseKeyValue("sys_status", result, false);

                if (!string.IsNullOrEmpty(sysStatus))
                {
                    // int.Parse throws on non-numeric text. A number with no matching
                    // SYSSTATUS_CODE member is still cast and stored.
                    SYSSTATUS_CODE iret = (SYSSTATUS_CODE)(int.Parse(sysStatus));
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "网络状态errcode" + iret.ToString());
                    if (iret != SYSSTATUS_CODE.OPERATION_FAILED)
                    {
                        DataInfoManager.m_Regstatus = iret;
                    }
                }
            }
            else
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : ");

                m_nHttpDelayMs = -1;
            }


            if (result != null) m_nHttpDelayMs = nEndTick - nStartTick;
            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "Http Delay : " + m_nHttpDelayMs + "ms");

            m_nLastHttpTick = Int64.Parse(WinApi.GetTimeStamp());
            }
            catch(Exception e)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, e.ToString());
            }
        }

        /// <summary>
        /// Fetches version info over HTTPS with a 3 s timeout and returns the result of
        /// ParseManager.ParseNewVersionInfo. Returns null when there is no reply or any step
        /// throws.
        /// </summary>
        public static Versioninfo GetNewVersion()
        {
            Versioninfo newVersion = null;
            try
            {
                STR_URL url = RequestManager.MakeGetNewInfo();

                RequestMaker(ref m_httpRequest, url.GetUrl(1), true);
                m_httpRequest.Method = "GET";
                m_httpRequest.AllowWriteStreamBuffering = false;
                m_httpRequest.Timeout = 3000;


                long nStartTick = Environment.TickCount;
                string result = HttpRequest(m_httpRequest);
                long nEndTick = Environment.TickCount;

                if (result != null)
                {
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : " + result);

                    newVersion = ParseManager.ParseNewVersionInfo(result);
                }
                else
                {
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : ");

                    m_nHttpDelayMs = -1;
                }


                if (result != null) m_nHttpDelayMs = nEndTick - nStartTick;
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "Http Delay : " + m_nHttpDelayMs + "ms");

                m_nLastHttpTick = Int64.Parse(WinApi.GetTimeStamp());
            }
            catch (Exception e)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, e.ToString());
            }
            return newVersion;
        }

        /// <summary>
        /// Sends a storage path change over HTTPS with a 3 s timeout. Success is signalled by code
        /// "3000", not "0" as in ExitServer.
        /// </summary>
        public static bool SetStorPath(string path)
        {
            bool bRetSts = false;
            try
            {
                STR_URL url = RequestManager.MakeSetStorPathUrl(path);

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                RequestMaker(ref m_httpRequest, url.GetUrl(1), true);
                m_httpRequest.Method = "GET";
                m_httpRequest.AllowWriteStreamBuffering = false;
                m_httpRequest.Timeout = 3000;

                long nStartTick = Environment.TickCount;
                string result = HttpRequest(m_httpRequest);
                long nEndTick = Environment.TickCount;

                if (result != null)
                {
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : " + result);
                    string code = ParseManager.ParseKeyValue("code", result, false);
                    if (code == "3000")
                    {
                        bRetSts = true;
                    }
                }
                else
                {
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : ");

                    m_nHttpDelayMs = -1;
                }


                if (result != null) m_nHttpDelayMs = nEndTick - nStartTick;
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "Http Delay : " + m_nHttpDelayMs + "ms");

                m_nLastHttpTick = Int64.Parse(WinApi.GetTimeStamp());
            }
            catch (Exception e)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, e.ToString());
            }
            return bRetSts;
        }

        /// <summary>
        /// Works like SetStorPath but moves from soucepath to destpath; here success is code
        /// "3002".
        /// </summary>
        public static bool ChangeStorPath(string soucepath,string destpath)
        {
            bool bRetSts = false;
            try
            {
                STR_URL url = RequestManager.MakeChangeStorPathUrl(soucepath, destpath);

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                RequestMaker(ref m_httpRequest, url.GetUrl(1), true);
                m_httpRequest.Method = "GET";
                m_httpRequest.AllowWriteStreamBuffering = false;
                m_httpRequest.Timeout = 3000;

                long nStartTick = Environment.TickCount;
                string result = HttpRequest(m_httpRequest);
                long nEndTick = Environment.TickCount;

                if (result != null)
                {
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : " + result);
                    string code = ParseManager.ParseKeyValue("code", result, false);
                    if (code == "3002")
                    {
                        bRetSts = true;
                    }
                }
                else
                {
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : ");

                    m_nHttpDelayMs = -1;
                }


                if (result != null) m_nHttpDelayMs = nEndTick - nStartTick;
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "Http Delay : " + m_nHttpDelayMs + "ms");

                m_nLastHttpTick = Int64.Parse(WinApi.GetTimeStamp());
            }
            catch (Exception e)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, e.ToString());
            }
            return bRetSts;
        }

        /// <summary>
        /// Switches the remote state with a 7 s timeout, the longest of these calls; returns true
        /// only for code "0".
        /// </summary>
        public static bool Setorbwebstatus(bool sta)
        {
            bool bRetSts = false;
            try
            {
                STR_URL url = RequestManager.SetorbwebUrl(sta);

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                RequestMaker(ref m_httpRequest, url.GetUrl(1), true);
                m_httpRequest.Method = "GET";
                m_httpRequest.AllowWriteStreamBuffering = false;
                m_httpRequest.Timeout = 7000;

                long nStartTick = Environment.TickCount;
                string result = HttpRequest(m_httpRequest);
                long nEndTick = Environment.TickCount;

                if (result != null)
                {
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : " + result);
                    string code = ParseManager.ParseKeyValue("code", result, false);
                    if (code == "0")
                    {
                        bRetSts = true;
                    }
                }
                else
                {
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : ");
                }


                // Unlike the other calls, the delay is set even when no reply came, so it never
                // becomes -1 here.
                m_nHttpDelayMs = nEndTick - nStartTick;
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "Http Delay : " + m_nHttpDelayMs + "ms");

                m_nLastHttpTick = Int64.Parse(WinApi.GetTimeStamp());
            }
            catch (Exception e)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, e.ToString());
            }
            return bRetSts;
        }
        
        /// <summary>
        /// Reads the remote state. With code "0", it returns whether remote_state is "1" and saves
        /// the same answer as "True" or "False" under Param/outside in the ini file. Any other
        /// code, or no reply, leaves the ini value unchanged and returns false.
        /// </summary>
        public static bool Getorbwebstatus()
        {
            bool bRetSts = false;
            try
            {

                STR_URL url = RequestManager.GetorbwebUrl();

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                RequestMaker(ref m_httpRequest, url.GetUrl(1), true);
                m_httpRequest.Method = "GET";
                m_httpRequest.AllowWriteStreamBuffering = false;
                m_httpRequest.Timeout = 5000;

                long nStartTick = Environment.TickCount;
                string result = HttpRequest(m_httpRequest);
                long nEndTick = Environment.TickCount;

                if (result != null)
                {
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : " + result);
                    string code = ParseManager.ParseKeyValue("code", result, false);
                    if (code == "0")
                    {
                        string remote_state = ParseManager.ParseKeyValue("remote_state", result, false);
                        if (remote_state == "1")
                        {
                            bRetSts = true;
                            DataInfoManager.IniWriteValue("Param", "outside", "True");
                        }
                        else
                        {
                            bRetSts = false;
                            DataInfoManager.IniWriteValue("Param", "outside", "False");
                        }
                        
                    }
                }
                else
                {
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : ");

                    m_nHttpDelayMs = -1;
                }


                if (result != null) m_nHttpDelayMs = nEndTick - nStartTick;
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "Http Delay : " + m_nHttpDelayMs + "ms");

                m_nLastHttpTick = Int64.Parse(WinApi.GetTimeStamp());
            }
            catch (Exception e)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, e.ToString());
            }
            return bRetSts;
        }
        
        /// <summary>
        /// Returns true only when the reply has code "0" and online "1". Any other reply, no reply
        /// or an exception gives false.
        /// </summary>
        public static bool GetNetstatus()
        {
            bool bRetSts = false;
            try
            {
                STR_URL url = RequestManager.GetNetStausUrl();

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                RequestMaker(ref m_httpRequest, url.GetUrl(1), true);
                m_httpRequest.Method = "GET";
                m_httpRequest.AllowWriteStreamBuffering = false;
                m_httpRequest.Timeout = 3000;

                long nStartTick = Environment.TickCount;
                string result = HttpRequest(m_httpRequest);
                long nEndTick = Environment.TickCount;

                if (result != null)
                {
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : " + result);
                    string code = ParseManager.ParseKeyValue("code", result, false);
                    if (code == "0")
                    {
                        string online = ParseManager.ParseKeyValue("online", result, false);
                        if (online == "1")
                        {
                            bRetSts = true;
                        }
                        else
                        {
                            bRetSts = false;
                        }
                    }
                }
                else
                {
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "### QRCode ParseException : ");
                    m_nHttpDelayMs = -1;
                }


                if (result != null) m_nHttpDelayMs = nEndTick - nStartTick;
                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "Http Delay : " + m_nHttpDelayMs + "ms");

                m_nLastHttpTick = Int64.Parse(WinApi.GetTimeStamp());
            }
            catch (Exception e)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, e.ToString());
            }
            return bRetSts;
        }

        static void UrlCheck(ref string url, bool bHttps = true)
        {
            if (!url.StartsWith("http://") && !url.StartsWith("https://"))
            {
                if (bHttps)
                {
                    url = "https://" + url;
                }
                else
                {
                    url = "http://" + url;
                }
            }
        }

        /// <summary>
        /// Posts param with a multipart/form-data header and a fixed 30 s timeout that ignores
        /// m_nTimeOut. param is sent as raw UTF-8 bytes with no added framing, so it must already
        /// be in the form the service expects.
        /// </summary>
        public static string PostServer(string url, string param, Action<HttpStatusCode, string> onComplete = null)
        {

            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "####url" + url);

            if (string.IsNullOrEmpty(url)) return null;

            UrlCheck(ref url);

            byte[] data = Encoding.UTF8.GetBytes(param);

            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);

            HttpWebRequest httpRequest = WebRequest.Create(url) as HttpWebRequest;
            httpRequest.Method = "POST";
            httpRequest.ContentLength = data.Length;
            httpRequest.ContentType = "multipart/form-data";
            httpRequest.Timeout = 30000;
            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "post" + httpRequest.Address);
            try
            {
                using (Stream reqStream = httpRequest.GetRequestStream())
                {
                    reqStream.Write(data, 0, data.Length);
                }
            }
            catch (Exception e)
            {
                RuntimeLog.WriteLine(RuntimeLog.LogType.Exception, "class [" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "] -- Funcation : [" + System.Reflection.MethodBase.GetCurrentMethod().Name + " Line:" + new System.Diagnostics.StackTrace(new System.Diagnostics.StackFrame(true)).GetFrame(0).GetFileLineNumber() + "] : " + e.Message);
            }

            return HttpRequest(httpRequest, onComplete);
        }

        /// <summary>
        /// Follows a long-running update request line by line and publishes its state in
        /// DataInfoManager.m_dlstatus and downloadbit for other code to poll. Each line is either a
        /// final result carrying 'code' or a progress line with 'totaldl' and 'nowdl'. The call
        /// blocks until success, a known error code, the end of the stream or an exception. If
        /// m_dlstatus is already DOWNLOAD_SUCCESS on entry, the response is opened but no line is
        /// read.
        /// </summary>
        public static void GetUpdateRate()
        {
            HttpWebRequest httpRequest=null;
            Stream res=null;
            HttpWebResponse response=null;
            StreamReader reader = null;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            // Needs InitServer first: without a host, RequestMaker leaves httpRequest null and the
            // next line throws outside the try.
            RequestMaker(ref httpRequest, RequestManager.MakeUpRateUrl().GetUrl(1), true);
            httpRequest.AllowWriteStreamBuffering = false;
            // Timeout covers GetResponse only; reads of the body fall under ReadWriteTimeout,
            // which is left at its default.
            httpRequest.Timeout = 10000;
            httpRequest.Method = "GET";
            httpRequest.ContentType = "multipart/form-data;";
            try
            {
                response = httpRequest.GetResponse() as HttpWebResponse;
                res = response.GetResponseStream();
                reader = new StreamReader(res);
            }
            catch(Exception)
            {
                // A failure to connect or to open the body ends the call at once with
                // DOWNLOAD_FAILED.
                DataInfoManager.m_dlstatus = DOWNLOAD_ERR_CODE.DOWNLOAD_FAILED;
                return;
            }
            // Closed on every return below; a response left open keeps one of the few
            // connections to the service, and further requests then wait for it.
            using (response)
            while (DataInfoManager.m_dlstatus != DOWNLOAD_ERR_CODE.DOWNLOAD_SUCCESS)
            {
                try
                {
                    string result=reader.ReadLine();
                    if (result == null)
                    {
                        // The stream ended without a code: the service stopped during the download.
                        DataInfoManager.m_dlstatus = DOWNLOAD_ERR_CODE.DOWNLOAD_FAILED;
                        return;
                    }
                    // A line with a 'code' value is a result; any other non-empty line is treated
                    // as progress, and empty lines are skipped.
                    string code = ParseManager.ParseKeyValue("code", result, false);
                    
                    if (!string.IsNullOrEmpty(code))
                    {
                        RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, result);
                        // The numeric code is stored first, so an unlisted code stays in
                        // m_dlstatus as a cast value and the loop keeps reading. A non-numeric
                        // code makes int.Parse throw, and the catch turns that into
                        // DOWNLOAD_FAILED.
                        DataInfoManager.m_dlstatus = (DOWNLOAD_ERR_CODE)int.Parse(code);
                        if (code == "-2104")
                        {
                            DataInfoManager.m_dlstatus = DOWNLOAD_ERR_CODE.DOWNLOAD_SPACEMISTAKE;
                            return;
                        }
                        else if (code == "-2098")
                        {
                            DataInfoManager.m_dlstatus = DOWNLOAD_ERR_CODE.DOWNLOAD_READONLY_MISTAKE;
                            return;
                        }
                        else if(code=="-2105")
                        {
                            DataInfoManager.m_dlstatus = DOWNLOAD_ERR_CODE.DOWNLOAD_LPOWERMISTAKE;
                            return;
                        }
                        else if (code == "-2103")
                        {
                            DataInfoManager.m_dlstatus = DOWNLOAD_ERR_CODE.DOWNLOAD_SERVERFAILED;
                            return;
                        }
                        else if (code == "0")
                        {
                            // Success pins progress to 100, a value progress lines never reach
                            // because of the 99.9 cap.
                            DataInfoManager.m_dlstatus = DOWNLOAD_ERR_CODE.DOWNLOAD_SUCCESS;
                            DataInfoManager.downloadbit = 100;
                            return;
                        }
                    }
                    else if (!string.IsNullOrEmpty(result))
                    {
                        RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, result);
                        string totalDl = ParseManager.ParseKeyValue("totaldl", result, false);
                        string nowDl = ParseManager.ParseKeyValue("nowdl", result, false);
                        double rate = 0;
                        // Progress moves only when both values are present and totaldl is not "0".
                        // Otherwise rate stays 0, and downloadbit drops back to 0.
                        if (!string.IsNullOrEmpty(totalDl) && !string.IsNullOrEmpty(nowDl))
                        {
                            if (totalDl != "0")
                            {
                                DataInfoManager.m_dlstatus = DOWNLOAD_ERR_CODE.DOWNLOAD_MID;
                                // Percent with two decimals: nowdl 512 of totaldl 2048 gives 25,
                                // and 1 of 3 gives 33.33. double.Parse uses the current culture's
                                // decimal separator.
                                rate = Math.Round((double.Parse(nowDl) / double.Parse(totalDl)) * 100, 2);
                                
                            }
                           
                        }
                        // Keeps running progress below 100: 995 of 1000 gives 99.5, which is shown
                        // as 99.9, while exactly 99 passes through unchanged.
                        if (rate>99)
                        {
                            rate = 99.9;
                        }
                        DataInfoManager.downloadbit = rate;
                    }
                }
                catch (Exception)
                {
                    DataInfoManager.m_dlstatus = DOWNLOAD_ERR_CODE.DOWNLOAD_FAILED;
                    return;
                }
                // ReadLine already blocks until the next line arrives, so this pause only spaces
                // out lines that arrive in bursts.
                Thread.Sleep(5);
            }
        }
        
        public static int num = 0;
    }
}
