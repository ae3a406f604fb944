namespace 꽀
{
    /// <summary>
    /// How an eSocial situation reads: its three texts, as SituacaoEsocial interprets a date and a
    /// situation.
    /// </summary>
    public class LeituraSituacaoEsocial
    {
        public string 꼾꽱;
        public string 꼾꾖;
        public string 꼾꾎;
    }
}
