/*
 * Checks whether a message of type 2 or 4 whose description contains the given text was recorded
 * within the last hour.
 */
using System;
using System.Data;

namespace ServicoGerenciadorAtualizacao
{
    internal class AtualizacoesDownloadMensagensRepository
    {
        public bool MensagemJaExisteEmUmaHora(string mensagem)
        {
            // Starts as true, so any failure reports the message as already existing, including a
            // null text or a null result from SelectSQL (Rows then throws).
            bool retorno = true;
            try
            {
                // Doubling single quotes keeps the text inside the SQL literal; for example,
                // d'agua becomes d''agua.
                mensagem = mensagem.Replace("'", "''");
                DataTable dataTable = ConexaoSQLite.SelectSQL("select * from atualizacoes_download_mensagens where tipo in(2,4) and descricao like '%" + mensagem + "%' and data_mensagem >= datetime( datetime(CURRENT_TIMESTAMP, '-1 hour'), 'localtime' )");
                if (dataTable.Rows.Count == 0)
                {
                    retorno = false;
                }
            }
            catch (Exception ex)
            {
                Notificacao.Log("Download->mensagemJaExisteEmUmaHora() : " + ex.Message);
            }

            return retorno;
        }
    }
}
