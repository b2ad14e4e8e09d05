/*
 * Login modes; LOGIN_NORMAL is zero, so it is the default value.
 */
namespace EvreVo
{
    public enum LOGIN_OPTIONS
    {
        LOGIN_NORMAL = 0,
        LOGIN_IP = 1,
        LOGIN_REMOTE = 2,
    }

}
