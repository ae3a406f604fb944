using ConexoesDBODBC.Sybase;
using Recursos;

namespace EnvioAutomatico
{
    /// <summary>
    /// Prepares the log of a run before its first message (ProcessadorAtendimento): no response is
    /// kept from an earlier run, and in a manual run the screen's log box starts with its initial
    /// text, which the first message shown replaces (RegistroAtendimento.ExibirNaTela). The log's
    /// rows go through the run's log connection, which RegistroAtendimento reconnects itself.
    /// Written from its caller.
    /// </summary>
    public static class PreparacaoEnvio
    {
        public static void Preparar(bool execucaoManual, MultiConexaoSybase conexaoLog, RegistroAtendimento registro)
        {
            registro.DefinirPossuiResposta(false);
            registro.DefinirResposta(null);
            if (execucaoManual && registro.CaixaTexto != null)
            {
                registro.CaixaTexto.Text = Idiomas.TextoInicialTela();
            }
        }
    }
}
