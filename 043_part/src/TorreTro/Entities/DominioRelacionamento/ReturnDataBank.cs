namespace TorreTro.Entities.DominioRelacionamento
{
    /// <summary>A bank of the authentication answer: its code (the first one is the session hash).</summary>
    public class ReturnDataBank
    {
        public string code;
    }
}
