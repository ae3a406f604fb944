namespace Dominio.AgenteDorleVex.Domain.ESocial.Api
{
    /// <summary>
    /// Sends a company's pending events to the ingestion API, one request per event (its stored
    /// JSON), and marks each one sent or refused. With aguardarErroServidor, an event the server
    /// could not take (5xx, or 401 after the retry: ApiStatus.ErroServidor) stays pending for the
    /// next run instead of being marked refused.
    /// </summary>
    internal static class EnvioEventosIngestao
    {
        public static void Enviar(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, ApiIngestaoESocial api,
            System.Collections.Generic.List<global::Dominio.AgenteDorleVex.Domain.ESocial.Ingestao.EventoIngestao> eventos,
            ResumoProcessamento resumo, bool aguardarErroServidor)
        {
            foreach (global::Dominio.AgenteDorleVex.Domain.ESocial.Ingestao.EventoIngestao evento in eventos)
            {
                ApiResultadoConsulta resultado = api.EnviarEvento(evento.Conteudo);
                if (!resultado.PossuiErro && ApiStatus.Sucesso(resultado.Status))
                {
                    Marcar(conexao, evento, TextosIngestao.ComandoEventoEnviado(), null);
                    resumo.IncrementarEnviados();
                }
                else if (aguardarErroServidor && (resultado.PossuiErro || ApiStatus.ErroServidor(resultado.Status)))
                {
                    Marcar(conexao, evento, TextosIngestao.ComandoEventoTentativa(), resultado.MensagemErro);
                }
                else
                {
                    Marcar(conexao, evento, TextosIngestao.ComandoEventoErro(), resultado.MensagemErro ?? resultado.Resposta);
                    resumo.IncrementarEventosComErro();
                }
            }
        }

        private static void Marcar(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, global::Dominio.AgenteDorleVex.Domain.ESocial.Ingestao.EventoIngestao evento, string comandoSql, string mensagem)
        {
            ConexoesDBODBC.Util.ODBCManager comando = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = comandoSql,
                TableName = TextosIngestao.TabelaEventos()
            };
            comando.AddArgumentsValue(TextosIngestao.ParametroMensagem(), mensagem ?? string.Empty);
            comando.AddArgumentsValue(TextosIngestao.ParametroEvento(), evento.Identificador);
            ComandoBanco.Executar(conexao, comando);
        }
    }
}
