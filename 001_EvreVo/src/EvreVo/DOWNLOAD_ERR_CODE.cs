/*
 * Download codes where zero is success, but DOWNLOAD_START is -2, so a value < 0 test alone
 * misreads it.
 */
namespace EvreVo
{
    public enum DOWNLOAD_ERR_CODE
    {
        DOWNLOAD_LPOWERMISTAKE = -2105,
        DOWNLOAD_SPACEMISTAKE = -2104,
        DOWNLOAD_SERVERFAILED = -2103,
        DOWNLOAD_READONLY_MISTAKE = -2098,
        DOWNLOAD_START = -2,
        DOWNLOAD_FAILED = -1,
        DOWNLOAD_SUCCESS = 0,
        DOWNLOAD_MID = 1,
    }

}
