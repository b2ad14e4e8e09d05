using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xunit;
using static EvreVo.DataInfoManager;
using static ParseManage.ParseManager;
using A = EvreVo.ACTION_TYPE;
using C = EvreVo.CmdType;
using E = EvreVo.ERR_CODE;

namespace EvreVo.Tests
{
    public class ParseTests : IDisposable
    {
        const BindingFlags Priv = BindingFlags.NonPublic | BindingFlags.Static;
        static readonly FieldInfo[] Saved = { typeof(DataInfoManager).GetField("m_strAccessCode", Priv), typeof(DataInfoManager).GetField("m_strMD5Code", Priv) };
        readonly object[] saved = Saved.Select(f => f.GetValue(null)).ToArray();
        readonly ACCOUNT_STATUS status = GetAccountStatus();
        readonly bool tokenErr = accesstokenErr, modifyPsw = m_bismodifypsw, qrChange = QRChange;
        readonly QRcodeInfo qr = GetQRcode();

        public void Dispose()
        {
            for (int i = 0; i < Saved.Length; i++) Saved[i].SetValue(null, saved[i]);
            SetAccountStatus(status);
            accesstokenErr = tokenErr;
            m_bismodifypsw = modifyPsw;
            QRChange = qrChange;
            SetQRcode(qr);
        }

        // Replies are written with ' for ".
        static string J(string s) => s.Replace('\'', '"');

        static WorkCmd Parse(C type, A action, string ret, E err = E.OPERATION_FAILED, ACTION_FROM from = 0)
        {
            var cmd = new WorkCmd { cmdType = type, actionType = action, strRet = J(ret), errType = err, actionFrom = from };
            ParseHttpBody(cmd);
            return cmd;
        }

        static MSG LastMsg() => ((ConcurrentQueue<MSG>)typeof(MessageManager).GetField("m_queMsg", Priv).GetValue(null)).Last();

        [Fact]
        public void LoginReplyCode0SetsTokenAndLoginStatus()
        {
            SetAccountStatus(ACCOUNT_STATUS.LOGINOUT);
            SetAccessCode("old");
            MakeMD5Code();
            var cmd = Parse(C.LOGIN, A.LOGIN, "{'code': 0, 'access_tokencode': 'ab12'}");
            Assert.Equal(E.OPERATION_SUCCESS, cmd.errType);
            Assert.Equal(ACCOUNT_STATUS.LOGIN, GetAccountStatus());
            var md5 = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("ab12" + GetMAC()));
            Assert.Equal(string.Concat(md5.Select(b => b.ToString("x2"))), GetMD5Code());
        }

        // Failed and code-less login replies, and the status each account action ends in.
        [Fact]
        public void LoginFamilyCodesAndFinalStatus()
        {
            SetAccountStatus(ACCOUNT_STATUS.LOGINOUT);
            string token = GetMD5Code();
            Assert.Equal(E.OPERATION_PASSWDERR, Parse(C.LOGIN, A.LOGIN, "{'code': -1103, 'access_tokencode': 'zz'}").errType);
            Assert.Equal(ACCOUNT_STATUS.LOGINOUT, GetAccountStatus());
            Assert.Equal(token, GetMD5Code());
            Assert.Equal(E.OPERATION_SUCCESS, Parse(C.LOGIN, A.LOGIN, "", E.OPERATION_SUCCESS).errType);

            Parse(C.LOGIN, A.LOGOUT, "{'code': 0}");
            Assert.Equal(ACCOUNT_STATUS.LOGINOUT, GetAccountStatus());
            Parse(C.QUOTA, A.GET_SPACE, "");
            Assert.Equal(ACCOUNT_STATUS.LOGIN, GetAccountStatus());
            Assert.Equal(E.OPERATION_ACCOUNTEXISTS, Parse(C.LOGIN, A.SET_ACCOUNT, "{'code': -1102}").errType);
            Assert.Equal(ACCOUNT_STATUS.LOGINOUT, GetAccountStatus());
            Parse(C.LOGIN, A.CHANGE_ACCOUNT, "{'code': 0}");
            Assert.Equal(ACCOUNT_STATUS.LOGIN_CNANGE, GetAccountStatus());
        }

        [Fact]
        public void ConfigAndFileReplies()
        {
            Assert.Equal(E.FILEDIR_INVAILD, Parse(C.CONFIG, A.SET_LIGHT, "{'code': -2009}").errType);
            Assert.Equal(E.PATH_NOPERMISSION, Parse(C.CONFIG, A.FORMAT_DISK, "{'code': -2025}").errType);
            Assert.Equal(E.OPERATION_SUCCESS, Parse(C.CONFIG, A.FORMAT_DISK, "{'msg': 'x'}", E.OPERATION_SUCCESS).errType);
            Assert.Equal(E.PATH_NOT_EXIST, Parse(C.FILE, A.DELETE, "{'code': -2005}").errType);

            string info = J("{'path': 'a', 'writeable': 1}"), dir = J("{ 'path': '\\/a\\/b.txt', 'total_size': 1024}");
            Assert.Equal(info.Length, Parse(C.FILE, A.GET_INFO, info).nParsePos);
            Assert.Equal(0, Parse(C.FILE, A.GET_INFO, "{'path': 'a'}").nParsePos);
            Assert.Equal(dir.Length, Parse(C.FILE, A.COUNT_DIR, dir).nParsePos);
            Assert.Equal(dir.Length, Parse(C.FILE, A.COPY, dir).nParsePos);
            Assert.Equal(0, Parse(C.FILE, A.COUNT_DIR, "{'total_size': 1024}").nParsePos);

            // GET_LIST: bFlag only for a code-less, unparsed reply from a list source; errCode always failed.
            Parse(C.FILE, A.GET_LIST, "{'list': []}", E.OPERATION_SUCCESS, ACTION_FROM.FROM_FILELIST);
            Assert.True(LastMsg().bFlag);
            Assert.Equal(E.OPERATION_FAILED, LastMsg().errCode);
            Parse(C.FILE, A.GET_LIST, "{'code': 0}");
            Assert.False(LastMsg().bFlag);
            Parse(C.FILE, A.GET_LIST, "{'list': []}", from: ACTION_FROM.FROM_PATHITEM);
            Assert.False(LastMsg().bFlag);
        }

        [Fact]
        public void AccessTokenInvalidFlagsErrorUnlessModifyingPassword()
        {
            accesstokenErr = false;
            m_bismodifypsw = true;
            Parse(C.INVALID_CMD, A.INVALID_ACTION, "{'msg': 'Access_token invalid!'}");
            Assert.False(accesstokenErr);
            m_bismodifypsw = false;
            Parse(C.INVALID_CMD, A.INVALID_ACTION, "{'msg': 'Access_token invalid!'}");
            Assert.True(accesstokenErr);
        }

        [Fact]
        public void KeyValueAndUrlParam()
        {
            Assert.Equal("admin", ParseKeyValue("role", J("{'role': 'admin', 'id': 1}")));
            Assert.Equal(J("'b': 1"), ParseKeyValue("a", J("{'a': {'b': 1}, 'c': 2}")));
            Assert.Equal("n", ParseKeyValue("name", J("{'name': 'n', 'o': {'k': 1}}")));
            Assert.Equal("3000", ParseKeyValue("code", J("{'code': 3000}"), false));
            Assert.Equal("0", ParseKeyValue("code", J("{'code':0, 'msg':'ok'}"), false));
            Assert.Null(ParseKeyValue("code", J("{'access_tokencode': 'x'}"), false));

            const string url = "rest/1.1/file?access_token=t&path=a=b";
            Assert.Equal("a=b", ParseGetHttpUrlParam(url, "path"));
            Assert.Equal("", ParseGetHttpUrlParam(url, "Path"));
        }

        [Fact]
        public void NewVersionInfoNeedsCode0()
        {
            var v = ParseNewVersionInfo(J("{'code': 0, 'version': '1.2.0', 'version_code': '120', 'desc_cn': 'fix bugs', 'local_exist': 1}"));
            Assert.Equal(new[] { "1.2.0", "120", "fixbugs", "1" }, new[] { v.str_version, v.str_version_code, v.str_desc, v.str_localversion });
            Assert.Null(ParseNewVersionInfo(J("{'code': -1, 'version': '1.2.0'}")));
            Assert.Null(ParseNewVersionInfo(J("{'version': '1.2.0'}")));
        }

        [Fact]
        public void QRCodeInfoIsStoredWrittenAndCompared()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), cwd = Directory.GetCurrentDirectory();
            string data = StartFamily.DataInfoManager.m_strDataDirectory;
            Directory.CreateDirectory(dir);
            try
            {
                Directory.SetCurrentDirectory(dir);
                DataInit();
                SetQRcode(null);
                QRChange = false;
                string a = J("{'model': 'M1', 'sn': 'S1', 'mac': 'AA:BB', 'rcode': 'R', 'rct': 'OrbWeb', 'vn': '2', 'v': 3, 'version_code': '101'}");
                ParseQRCodeInfo(a);
                Assert.Equal("model=M1&sn=S1&mac=AA:BB&rcode=R&rct=o&vn=2&v=3", GetQRcode().str_info);
                Assert.False(QRChange);
                Assert.Contains("Currentversion=101", File.ReadAllText(Path.Combine(dir, "PCConfig.INI")));
                ParseQRCodeInfo(a);
                Assert.True(QRChange);
                ParseQRCodeInfo(J("{'sn': 'S2', 'info': 'https://q.example/?sn=S2', 'rct': 'x'}"));
                Assert.False(QRChange);
                Assert.Equal("https://q.example/?sn=S2", GetQRcode().str_info);
                // A value with a comma is cut there; the fields after it are still read.
                ParseQRCodeInfo(J("{'sn': 'S3', 'info': 'a,b', 'model': 'M3'}"));
                Assert.Equal(new[] { "S3", "a", "M3" }, new[] { GetQRcode().str_sn, GetQRcode().str_info, GetQRcode().str_Model });
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
                StartFamily.DataInfoManager.m_strDataDirectory = data;
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void DeviceInfoIsReturned()
        {
            DeviceInfo d = ParseDeviceInfo(J("{'product_model': 'EV-S1', 'version': 'V1, beta', 'serial_number': 'S9', 'mac': 'aa:bb:cc'}"));
            Assert.Equal(new[] { "EV-S1", "V1", "S9", "aa:bb:cc" }, new[] { d.m_strDeviceDesc, d.m_strDeviceSoftVersion, d.m_strSerialNo, d.m_strMAC });
            Assert.Null(ParseDeviceInfo(""));
        }

        [Fact]
        public void CodeAndStatusReplies()
        {
            Assert.Equal(E.OPERATION_SUCCESS, ParseFileMoveInfo(J("HTTP 200 {'code': 0, 'msg': 'ok'}")));
            Assert.Equal(E.OPERATION_FAILED, ParseFileMoveInfo(J("{'code': 0}")));

            Assert.Equal(SERVER_ERR_CODE.OPERATION_SUCCESS, ParseServerinfo(J("{'code': 200, 'msg': 'ok'}")));
            Assert.Equal(SERVER_ERR_CODE.OPERATION_FAILED, ParseServerinfo(J("{'msg': 'ok'}")));

            Assert.Equal(SYSSTATUS_CODE.OPERATION_FINISHBIND, ParsesysStatus(J("{'code': 0, 'sys_status': '2'}")));
            Assert.Equal(SYSSTATUS_CODE.OPERATION_FAILED, ParsesysStatus(J("{'code': 0}")));
            Assert.Throws<FormatException>(() => ParsesysStatus(J("{'code': 0, 'sys_status': 1}")));
        }

        [Fact]
        public void PathListTakesEachSingleKeyEntry()
        {
            var files = new List<string>();
            var paths = new List<string> { "kept" };
            ParsePathList(J("{'code': 0, 'list': [{'disk_path': '\\tmp\\store'}, {'disk_path': 'D:\\b', 'free': 1}]}"), ref files);
            ParsePathList(files, ref paths);
            Assert.Equal(new[] { "kept", "\\tmp\\store" }, paths);
        }
    }
}
