/*
 * Command categories; zero is INVALID_CMD, so unset values read as invalid.
 */
namespace EvreVo
{
    public enum CmdType
    {
        INVALID_CMD = 0,
        LOGIN = 1,
        QUOTA = 2,
        CONFIG = 3,
        FILE = 4,
        UPDATE = 5,
        NATIVE = 6,
    }
}
