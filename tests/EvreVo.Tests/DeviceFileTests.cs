using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Xunit;
using static EvreVo.AESCode;

namespace EvreVo.Tests
{
    // DEV_INFO.ini and portCfg.txt are read beside the exe: the real ones are put back afterwards.
    public class DeviceFileTests : IDisposable
    {
        static readonly string Dev = Path.Combine(Application.StartupPath, "DEV_INFO.ini"), Port = Path.Combine(Application.StartupPath, "portCfg.txt");
        readonly byte[] dev = File.Exists(Dev) ? File.ReadAllBytes(Dev) : null, port = File.Exists(Port) ? File.ReadAllBytes(Port) : null;

        static void Put(string path, byte[] old)
        {
            if (old == null) File.Delete(path);
            else File.WriteAllBytes(path, old);
        }

        public void Dispose()
        {
            Put(Dev, dev);
            Put(Port, port);
            GetPortFromini();
            Put(Port, port);
        }

        static byte[] Cipher(string json)
        {
            var aes = new RijndaelManaged { Key = Encoding.UTF8.GetBytes(Key), Mode = CipherMode.ECB, Padding = PaddingMode.Zeros };
            byte[] b = Encoding.UTF8.GetBytes(json);
            return aes.CreateEncryptor().TransformFinalBlock(b, 0, b.Length);
        }

        // "https port/http port" of the URLs HttpUtility builds.
        static string Ports()
        {
            HttpWebRequest s = null, p = null;
            WebRequestAPP.HttpUtility.RequestMaker(ref s, "x", true);
            WebRequestAPP.HttpUtility.RequestMaker(ref p, "x", false);
            return s.RequestUri.Port + "/" + p.RequestUri.Port;
        }

        [Fact]
        public void EncryptDecryptRoundTripKeepsPadBytes()
        {
            byte[] raw = Convert.FromBase64String(Encrypt("hello", Key));
            Assert.Equal("hello" + new string('\x0b', 11), Decrypt(raw, Key));
            Assert.Equal("{\"a\": 1}" + new string('\0', 8), Decrypt(Cipher("{\"a\": 1}"), Key));
            Assert.Equal("", Decrypt(null, Key));
            Assert.Equal("", Decrypt(new byte[5], Key));
        }

        [Fact]
        public void DevInfoGivesMacAndRegistration()
        {
            File.WriteAllBytes(Dev, Cipher("{\"serial\": \"123456789\", \"mac\": \"AA:BB:CC:DD:EE:FF\", \"registered\": 1}"));
            Assert.Equal("AABBCCDDEEFF", GetStringFromini());
            Assert.True(GetTimesFromini());

            File.WriteAllBytes(Dev, Cipher("{\"serial\": \"000000000\", \"mac\": \"AA:BB:CC:DD:EE:FF\", \"registered\": 0}"));
            Assert.Equal("", GetStringFromini());
            Assert.False(GetTimesFromini());

            File.Delete(Dev);
            Assert.Equal("", GetStringFromini());
            Assert.False(GetTimesFromini());
        }

        [Fact]
        public void PortCfgSetsLocalPortsOrDefaults()
        {
            const string both = "{\"Listen\": 8080, \"ListenSecure\": 28999}";
            File.WriteAllText(Port, both);
            GetPortFromini();
            Assert.Equal("127.0.0.1", WebRequestAPP.HttpUtility.GetServerIP());
            Assert.Equal("28999/8080", Ports());

            File.WriteAllText(Port, "{\"Listen\": 8080}");
            GetPortFromini();
            Assert.Equal("20443/80", Ports());

            File.WriteAllText(Port, both);
            GetPortFromini();
            File.Delete(Port);
            GetPortFromini();
            Assert.Equal("20443/80", Ports());
        }
    }
}
