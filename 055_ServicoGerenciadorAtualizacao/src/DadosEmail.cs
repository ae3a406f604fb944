/*
 * Loads the email recipients and the three notification switches from atualizacoes_email. When the
 * table has no row, the properties are left untouched.
 */
using System;

namespace ServicoGerenciadorAtualizacao
{
    public class DadosEmail
    {
        public string Para { get; set; }
        public string CC { get; set; }
        public bool NotificarIniciarDownload { get; set; }
        public bool NotificarFinalizarDownload { get; set; }
        public bool NotificarErros { get; set; }

        public void CarregaDados()
        {
            try
            {
                string sqlConfig = "select para, cc, notificar_iniciar_download, notificar_finalizar_download, notificar_erros from atualizacoes_email";
                System.Data.DataTable dadosConfig = ConexaoSQLite.SelectSQL(sqlConfig);

                if (dadosConfig.Rows.Count > 0)
                {
                    System.Data.DataRow dataRow = dadosConfig.Rows[0];
                    Para = dataRow["para"].ToString();
                    CC = dataRow["cc"].ToString();
                    // A switch is true only for the exact text "1"; NULL or any other value reads
                    // as false.
                    NotificarIniciarDownload = dataRow["notificar_iniciar_download"].ToString().Equals("1");
                    NotificarFinalizarDownload = dataRow["notificar_finalizar_download"].ToString().Equals("1");
                    NotificarErros = dataRow["notificar_erros"].ToString().Equals("1");
                }
            }
            catch (Exception e)
            {
                // A null result from SelectSQL (Rows throws) or a missing column also ends here.
                Notificacao.Erro("Erro ao preencher dados do Email");
                Notificacao.Log("dadosEmail->carregaDados(): " + e.Message);
            }
        }
    }
}
