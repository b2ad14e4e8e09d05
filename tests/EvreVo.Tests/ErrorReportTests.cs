using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace EvreVo.Tests
{
    public class ErrorReportTests
    {
        /// <summary>
        /// Error reports reach the log endpoint through WorkServerThread, with and
        /// without a file; one that gets no reply is tried three more times, then dropped.
        /// </summary>
        [Fact]
        public void ReportsReachTheLogServer()
        {
            Service.EnsureRunning();
            Service.StartThreads();
            ServerMsg.SERVER = "127.0.0.1:" + Service.Port;
            string uploads = Path.Combine(Service.Dir, "log_upload");
            if (Directory.Exists(uploads))
            {
                Directory.Delete(uploads, true);
            }
            // The service writes its files before it replies, and the reply is logged.
            long from = Service.LogLength();
            RequestManager.SendMSGTOServer("user@example.com", "feedback", "PC", 7, "without file", false);
            Service.WaitFor(() => Service.LogSince(from).Contains("服务器返回 {"));
            // The report's id has a resolution of one second.
            System.Threading.Thread.Sleep(1000);
            MemoryStream file = new MemoryStream(Encoding.UTF8.GetBytes("log line"));
            file.Position = file.Length;
            from = Service.LogLength();
            RequestManager.SendMSGTOServer("user@example.com", "feedback", "PC", 8, "with file", false, "client.log", file);
            Service.WaitFor(() => Service.LogSince(from).Contains("服务器返回 {"));
            Assert.Equal(3, Directory.GetFiles(uploads).Length);
            string[] reports = Directory.GetFiles(uploads, "*.txt").Select(File.ReadAllText).ToArray();
            Assert.Contains(reports, r => r.Contains("errorMsg=without file") && r.Contains("errorCode=7") && r.Contains("sourceType=3"));
            Assert.Contains(reports, r => r.Contains("errorMsg=with file"));
            Assert.Equal("log line", File.ReadAllText(Directory.GetFiles(uploads, "*_client.log").Single()));

            UploadParameterType lost = new UploadParameterType { Url = "https://127.0.0.1:1/log/upload" };
            lost.PostParameters.Add("msgId", "1");
            ThreadManager.AddServeceRequest(lost);
            Service.WaitFor(() => lost.nRetry == 3);
            System.Threading.Thread.Sleep(1000);
            Assert.Equal(3, lost.nRetry);
        }
    }
}
