namespace EvreVo
{
    public class DeviceInfo
    {
        public string m_strDeviceDesc = "";
        public string m_strSerialNo = "";
        public string m_strMAC = "";
        public string m_strDeviceSoftVersion = "";
    }
}
