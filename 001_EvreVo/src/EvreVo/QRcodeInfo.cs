namespace EvreVo
{
    /// <summary>
    /// The device's description, and str_info, the text of its binding QR code.
    /// </summary>
    public class QRcodeInfo
    {
        public string str_Model = "";
        public string str_sn = "";
        public string str_rcode = "";
        public string str_mac = "";
        public string str_info = "";
        public string str_version = "";
        public string str_versionID = "";
        public string str_version_code = "";
        public string str_number = "";
        public string str_rct = "";
        public string str_owner = "";
        public string str_PCModel = "";
        public string str_vn = "";
        public string str_V = "";

        /// <summary>
        /// When the reply gave no info, builds it from the fields read: "model=..&amp;sn=..&amp;...".
        /// </summary>
        public void setinfo()
        {
            if (string.IsNullOrEmpty(str_info))
            {
                str_info = "model=" + str_Model + "&sn=" + str_sn + "&mac=" + str_mac + "&rcode=" + str_rcode
                    + "&rct=" + str_rct + "&vn=" + str_vn + "&v=" + str_V;
            }
        }
    }
}
