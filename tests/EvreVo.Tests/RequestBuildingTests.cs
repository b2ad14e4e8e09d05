using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace EvreVo.Tests
{
    public class RequestBuildingTests
    {
        static string Md5(string s) => string.Concat(MD5.Create().ComputeHash(Encoding.Default.GetBytes(s)).Select(b => b.ToString("x2")));

        static string Value(ExceptionMsg m, string name) => m.GetParam().listParams.Single(p => p.strParam == name).strValue;

        [Fact]
        public void ParamsEscapeAndSkipEmptyValues()
        {
            var p = new PARAMS();
            Assert.Equal("", p.getStringParams());
            p.AddParam("a", "1&2");
            p.AddParam("b", "x#y+z");
            p.AddParam("c", "p%q=r");
            Assert.Equal("a=1%262&b=x%23y%2Bz&c=p%q=r", p.getStringParams());
            Assert.Equal("{\"a\":\"1&2\",\"b\":\"x#y+z\",\"c\":\"p%q=r\"}", p.getStringBody());

            var token = new PARAMS();
            token.AddParam("a", "1");
            token.AddParam("access_token", "");
            token.AddParam("action", "login");
            token.AddParam("msg", "say \"hi\" at C:\\x");
            Assert.Equal("a=1&action=login&msg=say \"hi\" at C:\\x", token.getStringParams());
            Assert.Equal("{\"a\":\"1\",\"access_token\":\"\",\"action\":\"login\",\"msg\":\"say \\\"hi\\\" at C:\\\\x\"}", token.getStringBody());
        }

        [Fact]
        public void UrlForEachVersion()
        {
            var url = new STR_URL { strFile = "login" };
            url.urlparams.AddParam("a", "1");
            url.urlparams.AddParam("b", "2");
            Assert.Equal("rest/1.1/login?a=1&b=2", url.GetUrl());
            Assert.Equal("rest/1.0/login?a=1&b=2", url.GetUrl(0));
            Assert.Equal("log/login", url.GetUrl(2));
            Assert.Equal("rest%2F1.1%2Flogin%3Fa=1&b=2", url.GetUrl(7));
        }

        [Fact]
        public void ExceptionMsgParamsAndMD5AfterInit()
        {
            string mac = ServerMsg.MAC;
            try
            {
                ServerMsg.MAC = "";
                var m = new ExceptionMsg();
                m.Init();
                Assert.Equal("sourceType=3&sourceModel=evrevo&sourceVersion=" + ServerMsg.SOURCEVERSION_WINDOWS + "&sourceId=FFFFFFFFFFFF&sessionId=0&msgType=1"
                    + "&msgId=&secretVersion=1&accessToken=&contact=&sourceOsVersion=" + ServerMsg.SOURCEOSSYSTEM_WINDOWS + "&logType=&sysModel=&envInfo=pc"
                    + "&errorCode=0&errorMsg=&checkId=&deviceModel=windows&deviceVersion=" + ServerMsg.DEVICEVERSION,
                    string.Join("&", m.GetParam().listParams.Select(p => p.strParam + "=" + p.strValue)));
                Assert.Equal(19, m.GetParam().listParams.Count);

                m.MakeMD5Code();
                Assert.Equal("", Value(m, "accessToken"));
                m.setmsgid("m1");
                m.MakeMD5Code();
                string id = Md5("m1" + ServerMsg.SECRET);
                Assert.Equal(id, Value(m, "msgId"));
                Assert.Equal(id, m.getcheckid());
                Assert.Equal(Md5("3FFFFFFFFFFFF1" + id + ServerMsg.SECRET), Value(m, "accessToken"));

                ServerMsg.MAC = "001122334455";
                m.Init();
                m.setContact("me");
                var fields = m.GetuploadParam().PostParameters;
                Assert.Equal(m.GetParam().listParams.ToDictionary(p => p.strParam, p => p.strValue).OrderBy(kv => kv.Key), fields.OrderBy(kv => kv.Key));
                Assert.Equal("001122334455", fields["sourceId"]);
                Assert.Equal("me", fields["contact"]);
            }
            finally
            {
                ServerMsg.MAC = mac;
            }
        }
    }
}
