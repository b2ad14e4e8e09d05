namespace EvreVo
{
    /// <summary>
    /// The newer version that the service offers. str_localversion is local_exist: "1" when its
    /// package is already downloaded.
    /// </summary>
    public class Versioninfo
    {
        public string str_version = "";
        public string str_desc = "";
        public string str_version_code = "";
        public string str_localversion = "";
    }
}
