namespace 꼨
{
    /// <summary>
    /// Origin of a benefits contract payload, parsed by name from its origin text (ContractPayloadQueue):
    /// a text that names neither leaves the default 0, which no case handles.
    /// </summary>
    public enum PayloadOrigin
    {
        ACTIVE_BENEFITS_CONTRACT = 1,
        RECHARGE_RECEIPT = 2
    }
}
