namespace EvreVo
{
    /// <summary>
    /// One task that a DorderixThread or MultiTaskThread runs.
    /// </summary>
    public delegate void DorderixTask();
}
