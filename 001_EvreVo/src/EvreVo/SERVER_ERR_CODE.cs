/*
 * Success here is 200, not 0 as in ERR_CODE, so don't compare across the two.
 */
namespace EvreVo
{
    public enum SERVER_ERR_CODE
    {
        OPERATION_FAILED = -1,
        OPERATION_SUCCESS = 200,
        OPERATION_PARAMMISTAKE = 400,
        OPERATION_TOKENMISTAKE = 403
    }
}
