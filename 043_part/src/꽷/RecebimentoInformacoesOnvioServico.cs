namespace 꽷
{
    /// <summary>
    /// Written from its caller (꽷.ProcessarAcaoOnvioServico in ProcessarAcaoOnvioServico.cs, which keeps it as the action processor's answer
    /// reader LeitorRespostaApi and reads it back `as 꽇.LeitorRespostaApi`): the API-answer reader of the integration actions,
    /// 꽇.LeitorRespostaApi as it is (no member of its own is called).
    /// </summary>
    public class RecebimentoInformacoesOnvioServico : 꽇.LeitorRespostaApi
    {
    }
}
