/*
 * Numbers each named parameter from 1 to 27 with no gaps. INVALID_PARAM is zero, so
 * default(PARAM_TYPE) and any unassigned field read as invalid rather than as ACCESS_TOKEN.
 */
namespace EvreVo
{
    public enum PARAM_TYPE
    {
        INVALID_PARAM = 0,
        ACCESS_TOKEN = 1,
        ACTION = 2,
        PATH = 3,
        FROM = 4,
        TO = 5,
        OLDNAME = 6,
        NEWNAME = 7,
        KEYWD = 8,
        LIMIT = 9,
        UUID = 10,
        RCODE = 11,
        QUALITY = 12,
        OFFSET = 13,
        APPEND = 14,
        SORTORD = 15,
        SIZE = 16,
        CTIME = 17,
        MTIME = 18,
        ISDIR = 19,
        CODE = 20,
        MSG = 21,
        MD5 = 22,
        TASK_STATUS = 23,
        REMAINING_TIME = 24,
        DOUBLE_BACKUP_STATUS = 25,
        FILE_ATTR = 26,
        WRITEABLE = 27,
    }
}
