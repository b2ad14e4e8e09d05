/*
 * Numbers each requested operation with a fixed code from 1 to 50, with no gaps. The explicit
 * values keep each code stable if members are added or reordered.
 */
namespace EvreVo
{
    public enum ACTION_TYPE
    {
        /// <summary>
        /// This member is zero, so default(ACTION_TYPE) and any field never assigned read as an
        /// invalid action instead of a real operation.
        /// </summary>
        INVALID_ACTION = 0,
        COUNT_DIR = 1,
        GET_SPACE = 2,
        UPLOAD = 3,
        DOWNLOAD = 4,
        MKDIR = 5,
        GET_INFO = 6,
        GET_LIST = 7,
        MOVE = 8,
        COPY = 9,
        DELETE = 10,
        SEARCH = 11,
        RENAME = 12,
        GET_THUMBNAIL = 13,
        GET_USER_COUNT = 14,
        GET_WIFI_STA_SPEED = 15,
        GET_WIFI_AP_SPEED = 16,
        SET_ROUTER = 17,
        SET_LOCAL = 18,
        SET_LIGHT = 19,
        GET_LIGHT = 20,
        SET_WIFI_PASSWORD = 21,
        CONNECT_WIFI = 22,
        FORGET_WIFI = 23,
        GET_WIFI_LIST = 24,
        NAT_SETTING = 25,
        GET_TYPEC_MODE = 26,
        SET_TYPEC_MODE = 27,
        GET_BATTERY_DATA = 28,
        FORMAT_DISK = 29,
        BACKUP_MOBILE_TO_LOCAL = 30,
        BACKUP_LOCAL_TO_MOBILE = 31,
        GET_FORMAT_PROCESS = 32,
        GET_BACKUP_UPLOAD_PATH = 33,
        DISK_MANAGE = 34,
        CREATE_ADMIN = 35,
        CREATE_GUEST = 36,
        LOGIN = 37,
        LOGOUT = 38,
        SET_ACCOUNT = 39,
        SET_AUTO_BACKUP = 40,
        CHANGE_ACCOUNT = 41,
        GET_VERSION = 42,
        GET_SYS_STATUS = 43,
        SET_STOR_PATH = 44,
        GET_SYS_INFO = 45,
        DL_NEW_FIRMVER = 46,
        GET_UPDATE_VERSION_DESC = 47,
        EXIT_SERVER = 48,
        Get_NATIVE_STORPATH = 49,
        /// <summary>
        /// Casting an int above 50 to this enum throws nothing and yields an unnamed value, so
        /// check it with Enum.IsDefined.
        /// </summary>
        CHG_NATIVE_STORPATH = 50,
    }
}
