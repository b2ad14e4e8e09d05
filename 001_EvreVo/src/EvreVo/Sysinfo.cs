namespace EvreVo
{
    public class Sysinfo
    {
        public string str_Model = "";
        public string str_sn = "";
        public string str_rcode = "";
        public string str_mac = "";
        public string str_info = "";
        public string str_version = "";
        public string str_versionID = "";
        public string str_version_code = "";
    }
}
