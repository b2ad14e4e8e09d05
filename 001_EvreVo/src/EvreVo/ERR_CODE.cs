/*
 * Result codes: 0 is success and -1 a general failure, account errors sit near -1100 and file and
 * path errors near -2000. Members are not in numeric order; PATH_NOT_EXIST (-2005) comes last.
 */
namespace EvreVo
{
    public enum ERR_CODE
    {
        OPERATION_FAILED = -1,
        OPERATION_SUCCESS = 0,
        OPERATION_NOT_ACTIVE = -1100,
        OPERATION_ACCOUNTEXISTS = -1102,
        OPERATION_PASSWDERR = -1103,
        OPERATION_UPPERLIMIT = -1104,
        OPERATION_PASSWDRISKY = -1105,
        OPERATION_PASSWDWEAK = -1106,
        USER_NOAUTHORITY = -1110,
        OPERATION_INAVILDACCOUNT = -1111,
        FILEDIR_INVAILD = -2009,
        PATH_NOPERMISSION = -2025,
        PATH_NOT_EXIST = -2005,
    }
}
