/*
 * Send outcomes: 0 already sent, 1 sent, and 2 to 5 failures in flag reading, office code,
 * counting and sending.
 */
namespace atendimento.Transmissao.Observability.UsuariosAcessoExterno
{
    #region

    #endregion

    public enum ResultadoEnvioUsuariosAcessoExterno
    {
        JaEnviada = 0,

        Enviada = 1,

        FalhaLeituraFlag = 2,

        FalhaCodigoEscritorio = 3,

        FalhaContagem = 4,

        FalhaEnvio = 5
    }
}
