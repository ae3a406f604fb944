namespace 꽫
{
    /// <summary>
    /// Written from its caller (IntegrationSettings.Load/LoadFromDatabase, which receive it as the
    /// context the settings are loaded for). No member of it is used in the checkout.
    /// </summary>
    public class 꽫꾃
    {
    }
}
