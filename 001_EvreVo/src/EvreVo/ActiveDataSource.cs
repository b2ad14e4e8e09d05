/*
 * Two data sources; default(ActiveDataSource) is DATA_NORMAL, the zero member.
 */
namespace EvreVo
{
    public enum ActiveDataSource
    {
        DATA_NORMAL = 0,
        DATA_PUBLIC = 1,
    }
}
