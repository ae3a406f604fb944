namespace 꽒
{
    /// <summary>
    /// The bank data of an account event (꼨꾓); nothing reads its fields. Written from its declaration there.
    /// </summary>
    public class 꽒꽀
    {
    }
}
