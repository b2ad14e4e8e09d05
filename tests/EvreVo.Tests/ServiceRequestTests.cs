using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using WebRequestAPP;
using Xunit;

namespace EvreVo.Tests
{
    public class ServiceRequestTests
    {
        /// <summary>
        /// The first storage path is set, then changed with its content moved; the client
        /// restarts the service on 3000 and 3002 and reads the path back.
        /// </summary>
        [Fact]
        public void SetThenChangeTheStoragePath()
        {
            string first = Path.Combine(Service.NewFolder(), "store"), second = Service.NewFolder() + "/moved";
            Service.Restart();
            Service.StartThreads();
            DataInfoManager.m_storpath = "";
            long nLog = Service.LogLength();
            RequestManager.SetStorPath(first);
            Service.WaitFor(() => DataInfoManager.m_storpath == Service.Win(first));
            Assert.Contains("action=restart_server", Service.LogSince(nLog));
            File.WriteAllText(Path.Combine(first, "photo.jpg"), "content");

            nLog = Service.LogLength();
            RequestManager.ChangeStorPath(DataInfoManager.m_storpath, second);
            Service.WaitFor(() => DataInfoManager.m_storpath == Service.Win(second));
            Assert.Contains("action=restart_server", Service.LogSince(nLog));
            Assert.Equal("content", File.ReadAllText(Path.Combine(second, "photo.jpg")));
            Assert.False(File.Exists(Path.Combine(first, "photo.jpg")));
            Assert.Equal(Service.Win(second), DataInfoManager.IniReadValue("Param", "path"));
        }

        /// <summary>
        /// A failure code restarts nothing; the reply comes even when the GET is the first request.
        /// </summary>
        [Fact]
        public void FailedStoragePathRestartsNothing()
        {
            Service.EnsureRunning();
            Service.StartThreads();
            // The queued GET trusts the service's certificate by itself.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = null;
            long nLog = Service.LogLength();
            RequestManager.ChangeStorPath("/nonexistent/evrevo", Service.NewFolder());
            Service.WaitFor(() => Service.LogSince(nLog).Contains("{\"code\": -2005}"));
            Assert.DoesNotContain("action=restart_server", Service.LogSince(nLog));
        }

        /// <summary>
        /// Every queued request is sent by WorkThread and its reply handled by ParseHttpBody.
        /// </summary>
        [Fact]
        public void QueuedRequestsReachTheService()
        {
            string store = Service.NewFolder(), other = Service.NewFolder() + "/other";
            Service.Restart("storpath=" + store, "version=V1.2.3_Build_230415", "latest=V1.2.4_Build_230601");
            Service.StartThreads();
            DataInfoManager.m_NewversionInfo = null;
            long nLog = Service.LogLength();
            RequestManager.GetSysStatus();
            RequestManager.GetSysInfo();
            RequestManager.GetUpdateDesc();
            RequestManager.GetUpdatefirmver();
            Service.WaitFor(() => DataInfoManager.m_NewversionInfo != null && File.Exists(Path.Combine(store, "update", "V1.2.4_Build_230601.pkg")));
            Assert.Equal("V1.2.4_Build_230601", DataInfoManager.m_NewversionInfo.str_version);
            string log = Service.LogSince(nLog);
            Assert.Contains("请求结果{\"code\": 0, \"sys_status\": 1}", log);
            Assert.Contains("请求结果{\"code\": 0, \"model\": \"EV-S1\"", log);

            RequestManager.SetStorPath(other);
            Service.WaitFor(() => Service.Ask("get_native_storpath").Contains(Service.Win(other)));
            RequestManager.ChangeStorPath(other, store);
            DataInfoManager.m_storpath = "";
            RequestManager.Getstorpath();
            Service.WaitFor(() => DataInfoManager.m_storpath == Service.Win(store));

            RequestManager.ExitServer();
            Service.WaitFor(() => !Service.IsUp());
        }

        /// <summary>
        /// A streamed list command that gives way to a newer one is closed, not left open.
        /// </summary>
        [Fact]
        public void ListCommandThatGivesWayIsClosed()
        {
            string store = Service.NewFolder();
            Service.Restart("storpath=" + store, "version=V1.2.3_Build_230415", "latest=V1.2.4_Build_230601");
            Service.StartThreads();
            WorkCmd[] cmds = new WorkCmd[2];
            for (int i = 0; i < 2; i++)
            {
                cmds[i] = new WorkCmd { nMethod = ReqType.GET, strParam = RequestManager.MakeUpRateUrl().GetUrl(1), cmdType = CmdType.FILE, actionType = ACTION_TYPE.GET_LIST, actionFrom = ACTION_FROM.FROM_FILELIST };
                ThreadManager.AddRequest(cmds[i]);
                Service.WaitFor(() => cmds[i].httpStream != null);
            }
            Service.WaitFor(() => cmds[0].httpStream == null);
            Service.WaitFor(() => cmds[1].httpStream == null);
            Directory.Delete(store, true);
        }

        /// <summary>
        /// Every URL that RequestManager builds keeps its action, since the token
        /// before it is never empty.
        /// </summary>
        [Fact]
        public void EveryUrlKeepsItsAction()
        {
            // As before any token is made.
            typeof(DataInfoManager).GetField("m_strMD5Code", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, "");
            STR_URL[] urls =
            {
                RequestManager.MakeGetSysInfoUrl(), RequestManager.MakeExitServerUrl(), RequestManager.MakerebootServerUrl(),
                RequestManager.MakeSetStorPathUrl("/a"), RequestManager.MakeChangeStorPathUrl("/a", "/b"), RequestManager.SetorbwebUrl(true),
                RequestManager.GetorbwebUrl(), RequestManager.GetNetStausUrl(), RequestManager.MakeGetSysStatusUrl(),
                RequestManager.MakeUpRateUrl(), RequestManager.MakeGetNewInfo(),
            };
            Assert.All(urls, url => Assert.Contains("&action=", url.GetUrl(1)));
        }

        /// <summary>
        /// Each of HttpUtility's direct requests reaches the service and brings its reply
        /// back where the code puts it.
        /// </summary>
        [Fact]
        public void DirectRequestsReachTheService()
        {
            string store = Service.NewFolder(), moved = Service.NewFolder() + "/moved";
            Service.Restart("version=V3.0.0_Build_250101", "latest=V3.1.0_Build_250301", "registered=1", "remote=0");
            DataInfoManager.m_Regstatus = SYSSTATUS_CODE.OPERATION_NOREG;
            HttpUtility.GetSysStatus();
            Assert.Equal(SYSSTATUS_CODE.OPERATION_REG, DataInfoManager.m_Regstatus);
            // Only the service on the loopback address passes with its own certificate.
            var trust = ServicePointManager.ServerCertificateValidationCallback;
            Assert.False(trust(WebRequest.Create("https://logs.example/log/upload"), null, null, SslPolicyErrors.RemoteCertificateChainErrors));
            Assert.True(trust(WebRequest.Create("https://logs.example/log/upload"), null, null, SslPolicyErrors.None));
            Assert.True(trust(WebRequest.Create("https://127.0.0.1:" + Service.Port + "/"), null, null, SslPolicyErrors.RemoteCertificateChainErrors));

            // A GET's parameters go into its URL.
            Assert.Contains("\"sys_status\"", HttpUtility.Request("GET", "rest/1.1/native", "?access_token=t&action=get_sys_status"));
            using (StreamReader reply = new StreamReader(HttpUtility.RequestStream("GET", "rest/1.1/native", "access_token=t&action=get_sys_status")))
            {
                Assert.Contains("\"sys_status\"", reply.ReadToEnd());
            }
            HttpUtility.GetQRCodeDesc();
            Assert.Equal("V3.0.0_Build_250101", DataInfoManager.GetQRcode().str_version);
            Assert.Equal(Service.Ask("get_inet_state").Contains("\"online\": 1"), HttpUtility.GetNetstatus());
            Assert.Equal("V3.1.0_Build_250301", HttpUtility.GetNewVersion().str_version);

            Assert.True(HttpUtility.Setorbwebstatus(true));
            Assert.True(HttpUtility.Getorbwebstatus());
            Assert.True(HttpUtility.Setorbwebstatus(false));
            Assert.False(HttpUtility.Getorbwebstatus());

            Assert.True(HttpUtility.SetStorPath(store));
            Assert.True(HttpUtility.ChangeStorPath(store, moved));
            Assert.False(HttpUtility.ChangeStorPath("/nonexistent/evrevo", moved));
            Assert.Contains(Service.Win(moved), Service.Ask("get_native_storpath"));

            Assert.Contains("V3.0.0_Build_250101", HttpUtility.RequestGet(RequestManager.MakeGetSysInfoUrl().GetUrl(1), true));
            Assert.Contains("\"code\": 400", HttpUtility.PostServer("127.0.0.1:" + Service.Port + "/log/upload", "msgId=1"));
            Assert.True(HttpUtility.rebootServer());
            Assert.True(HttpUtility.ExitServer());
            Service.WaitFor(() => !Service.IsUp());
        }
    }
}
