using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace EvreVo
{
    /// <summary>
    /// The client's shared state, and its settings in PCConfig.INI, read and written with
    /// StartFamily's INI code.
    /// </summary>
    public class DataInfoManager
    {
        public static string IP = "";
        public static string lativemac = "";
        public static bool TLSAction = false;
        public static bool accesstokenErr = false;
        public static bool m_bismodifypsw = false;
        public static double downloadbit = 0;
        public static DOWNLOAD_ERR_CODE m_dlstatus = DOWNLOAD_ERR_CODE.DOWNLOAD_START;
        public static Versioninfo m_NewversionInfo = null;
        public static SYSSTATUS_CODE m_Regstatus = SYSSTATUS_CODE.OPERATION_NOREG;
        public static string m_storpath = "";
        public static bool netstatus = false;
        public static string notifytips = "";
        public static bool showupdateForm = false;
        public static int welcometime = 100;
        public static bool QRChange = false;

        private static ACCOUNT_STATUS m_accountStatus = ACCOUNT_STATUS.LOGINOUT;
        private static string m_strMAC = "";
        private static QRcodeInfo m_QRcode = null;
        private static string m_strAccessCode = "";
        private static string m_strMD5Code = "";
        /// <summary>
        /// Interval of the status poll, in milliseconds.
        /// </summary>
        private static int m_nSysTimeSpan = 2000;

        public static void DataInit()
        {
            StartFamily.DataInfoManager.DataInit();
        }

        public static string IniReadValue(string Section, string Key)
        {
            return StartFamily.DataInfoManager.IniReadValue(Section, Key);
        }

        public static void IniWriteValue(string Section, string Key, string Value)
        {
            StartFamily.DataInfoManager.IniWriteValue(Section, Key, Value);
        }

        public static ACCOUNT_STATUS GetAccountStatus()
        {
            return m_accountStatus;
        }

        public static void SetAccountStatus(ACCOUNT_STATUS status)
        {
            m_accountStatus = status;
        }

        public static string GetMAC()
        {
            return m_strMAC;
        }

        public static void SetMAC(string strMAC)
        {
            m_strMAC = strMAC;
        }

        public static QRcodeInfo GetQRcode()
        {
            return m_QRcode;
        }

        public static void SetQRcode(QRcodeInfo qrcode)
        {
            m_QRcode = qrcode;
        }

        public static void SetAccessCode(string strAccessCode)
        {
            m_strAccessCode = strAccessCode;
        }

        /// <summary>
        /// The access_token: lowercase hex MD5 of the access code and the device's MAC.
        /// </summary>
        public static void MakeMD5Code()
        {
            byte[] data;
            using (MD5 md5 = MD5.Create())
            {
                data = md5.ComputeHash(Encoding.UTF8.GetBytes(m_strAccessCode + m_strMAC));
            }
            StringBuilder sb = new StringBuilder();
            foreach (byte b in data)
            {
                sb.Append(b.ToString("x2"));
            }
            m_strMD5Code = sb.ToString();
        }

        /// <summary>
        /// Never empty: PARAMS.getStringParams leaves out an empty value, and the URL would go
        /// without its token.
        /// </summary>
        public static string GetMD5Code()
        {
            if (string.IsNullOrEmpty(m_strMD5Code))
            {
                MakeMD5Code();
            }
            return m_strMD5Code;
        }

        /// <summary>
        /// True when every field of the two codes is the same.
        /// </summary>
        public static bool QRcodechange(QRcodeInfo qrold, QRcodeInfo qrnew)
        {
            foreach (FieldInfo field in typeof(QRcodeInfo).GetFields())
            {
                if (!Equals(field.GetValue(qrold), field.GetValue(qrnew)))
                {
                    return false;
                }
            }
            return true;
        }

        public static string GetTimestring()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        public static int Getsystimespan()
        {
            return m_nSysTimeSpan;
        }

        public static bool rebootServer()
        {
            return WebRequestAPP.HttpUtility.rebootServer();
        }
    }
}
