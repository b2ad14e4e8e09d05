using System;
using System.Windows.Forms;

namespace EvreVo
{
    /// <summary>
    /// What error reports to the log server carry. SERVER (host[:port]) is set by whoever sends
    /// them; SECRET is a placeholder, like AESCode.Key.
    /// </summary>
    public class ServerMsg
    {
        public static string MAC = "";
        public static string SERVER = "";
        public static string SECRET = "YOUR_LOG_SECRET";
        // 发送方类型 3：PC客户端
        public const int SOURCETYPE_WINDOWS = 3;
        // 接口类型 1：普通请求包
        public const int MSGTYPE_WINDOWS = 1;
        public const int SECRETVERSION_WINDOWS = 1;
        public static string SOURCEVERSION_WINDOWS = Application.ProductVersion;
        public static string SESSIONID_WINDOWS = "0";
        public static string SOURCEOSSYSTEM_WINDOWS = Environment.OSVersion.VersionString;
        public static string ENVINFO = "pc";
        public static string DEVICEMODEL = "windows";
        public static string DEVICEVERSION = Environment.OSVersion.Version.ToString();
    }
}
