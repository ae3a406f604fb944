namespace 꽷
{
    /// <summary>
    /// Written from its caller (TorreTro.Rotinas.MonitorBeneficiosBanking): a client with benefits
    /// as the benefits service lists it: its GUID (꽾꼾) and its name (꽾꽐). The JSON names of the
    /// service's answer are not known, so the properties keep the caller's names.
    /// </summary>
    public class ClienteBeneficio
    {
        public string 꽾꼾 { get; set; }

        public string 꽾꽐 { get; set; }
    }
}
