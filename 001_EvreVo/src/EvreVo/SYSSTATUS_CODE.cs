/*
 * Status codes: 0 to 3 are registration and binding states, 400 and above are errors, and -2 is a
 * general failure.
 */
namespace EvreVo
{
    public enum SYSSTATUS_CODE
    {
        OPERATION_FAILED = -2,
        OPERATION_NOREG = 0,
        OPERATION_REG = 1,
        OPERATION_FINISHBIND = 2,
        OPERATION_NOTSURE = 3,
        PERATION_NETMISTAKE = 400,
        OPERATION_PARAMMISTAKE = 401,
        OPERATION_TOKENMISTAKE = 403,
        OPERATION_BLACKMAC = 407,
        OPERATION_LISENCEERROR = 513,
        OPERATION_NOTINTEL = 1002,
    }
}
