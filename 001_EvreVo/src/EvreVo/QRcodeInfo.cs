namespace EvreVo
{
    /// <summary>
    /// The device's description with the fields of its binding QR code; str_info is that code's text.
    /// </summary>
    public class QRcodeInfo : Sysinfo
    {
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
