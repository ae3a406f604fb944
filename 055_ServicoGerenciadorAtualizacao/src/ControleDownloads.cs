/*
 * Keeps the pause/resume state of the download in the parar_download column of
 * atualizacoes_controle, so every read and write goes to SQLite, while PararServico is a
 * process-wide in-memory flag; the download wait and watcher loops poll both about once a second.
 */
using System;
using System.Data;

namespace ServicoGerenciadorAtualizacao
{
    public static class ControleDownloads
    {
        /// <summary>
        /// Values 1 and 2 both make the watcher pause the transfer; 2 is written when the pause
        /// takes effect, and 3 is turned back into 0 when the paused download resumes.
        /// </summary>
        public const int StatusDownloadEmProgresso = 0;
        public const int StatusParandoDownload = 1;
        public const int StatusDownloadParado = 2;
        public const int StatusRetomandoDownload = 3;

        public static int StatusDownload
        {
            get
            {
                // Stays 0 (in progress) when the value is not an integer, when the table has no
                // row, or when the query fails.
                int sts = 0;

                try
                {
                    DataTable dt = ConexaoSQLite.SelectSQL("select parar_download from atualizacoes_controle");
                    int.TryParse(dt.Rows[0]["parar_download"].ToString(), out sts);
                }
                catch (Exception ex)
                {
                    Notificacao.Log("GerenciaDownloads->getStatusDownload : " + ex.Message);
                    Notificacao.Erro("Erro ao verificar o status do Download");
                }
                return sts;
            }
            set
            {
                try
                {
                    SqliteBuilderCommand sbc = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
                    sbc.Table.Add("atualizacoes_controle");
                    var values = new System.Collections.Generic.List<ColumnValues>
                    {                        
                        new ColumnValues { Column = "parar_download", Value = value.ToString() },
                    };
                    sbc.Values = values;
                    ConexaoSQLite.ExecuteSQL(sbc);
                }
                catch (Exception ex)
                {
                    Notificacao.Log("GerenciaDownloads->setStatusDownload : " + ex.Message);
                    Notificacao.Erro("Erro ao atribuir o status do Download");
                }
            }
        }

        public static bool PararServico { get; set; }
    }
}
