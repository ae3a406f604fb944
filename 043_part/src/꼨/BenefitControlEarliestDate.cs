namespace 꼨
{
    /// <summary>
    /// Benefit control (BenefitControlRepository): the earliest date of the current load, kept in memory between calls. Written from that caller.
    /// </summary>
    public static class BenefitControlEarliestDate
    {
        public static System.DateTime? 꾃꽫;
    }
}
