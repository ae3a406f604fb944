namespace 꼨
{
    /// <summary>
    /// An item of the root list of a notification message (꽇.MensagemNotificaContabil); nothing reads its fields. Written from its declaration there.
    /// </summary>
    public class 꼨꽇
    {
    }
}
