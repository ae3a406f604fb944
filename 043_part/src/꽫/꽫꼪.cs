namespace 꽫
{
    /// <summary>
    /// The changes GarveLia reports since a date, with the date to ask from next time.
    /// </summary>
    public class 꽫꼪
    {
        public System.Collections.Generic.List<꽫꽚> 꼩꼯 { get; set; }
        public System.DateTime 꼩꼡 { get; set; }
    }
}
