namespace 꼨
{
    /// <summary>
    /// Account-plan processing (ProcessingDateStore): the earliest date of the current processing, kept in memory between calls. Written from that caller.
    /// </summary>
    public static class ProcessingEarliestDate
    {
        public static System.DateTime? 꼰꾆;
    }
}
