/*
 * Loads the download settings from the single row of atualizacoes_configuracao into properties:
 * which systems to check, whether and when to start, the time window, the save folder, and the
 * cleanup columns added by the schema update. It also derives the per-system folders from the save
 * folder; DadosDownload reads these to place files.
 */
using System;
using System.Data;

namespace ServicoGerenciadorAtualizacao
{
    public class DadosConfiguracao
    {
        public string CaminhoSalvarEm { get; set; }
        public bool VerificaContabil { get; set; }
        public bool VerificaPonto { get; set; }
        public bool VerificaCliente { get; set; }
        public bool DownloadIniciar { get; set; }
        public bool DownloadHorario { get; set; }
        public string HorarioInicio { get; set; }
        public string HorarioFinal { get; set; }
        public string CaminhoSalvarEmContabil { get; set; }
        public string CaminhoSalvarEmPonto { get; set; }
        public string CaminhoSalvarEmCliente { get; set; }
        public string InLimparPastaDownload { get; set; }
        public int NrDiasManterArquivos { get; set; }

        public void CarregaDados()
        {
            try
            {
                string sqlConfig = "select verifica_contabil, verifica_ponto, verifica_cliente, download_iniciar, download_horario, horario_inicio, horario_final, caminho_salvar_em, in_limpar_pasta_download, nr_dias_manter_arquivos from atualizacoes_configuracao";
                DataTable dadosConfig = ConexaoSQLite.SelectSQL(sqlConfig);

                // A flag is true only when the stored text is exactly "1"; 0, NULL or any other
                // value reads as false.
                VerificaContabil = dadosConfig.Rows[0]["verifica_contabil"].ToString().Equals("1");
                VerificaPonto = dadosConfig.Rows[0]["verifica_ponto"].ToString().Equals("1");
                VerificaCliente = dadosConfig.Rows[0]["verifica_cliente"].ToString().Equals("1");
                DownloadIniciar = dadosConfig.Rows[0]["download_iniciar"].ToString().Equals("1");
                DownloadHorario = dadosConfig.Rows[0]["download_horario"].ToString().Equals("1");
                HorarioInicio = dadosConfig.Rows[0]["horario_inicio"].ToString();
                HorarioFinal = dadosConfig.Rows[0]["horario_final"].ToString();
                CaminhoSalvarEm = dadosConfig.Rows[0]["caminho_salvar_em"].ToString();
                // Subfolders are joined with a backslash; for example, C:\Atualizacoes gives
                // C:\Atualizacoes\Contabil.
                CaminhoSalvarEmContabil = CaminhoSalvarEm + @"\Contabil";
                CaminhoSalvarEmPonto = CaminhoSalvarEm + @"\Ponto";
                CaminhoSalvarEmCliente = CaminhoSalvarEm + @"\Cliente";
                InLimparPastaDownload = dadosConfig.Rows[0]["in_limpar_pasta_download"].ToString();
                // A NULL or non-numeric value throws here. The catch then leaves the earlier
                // properties set and NrDiasManterArquivos at its previous value.
                NrDiasManterArquivos = int.Parse(dadosConfig.Rows[0]["nr_dias_manter_arquivos"].ToString());
            }
            catch (Exception e)
            {
                // Rows[0] on an empty table, or on a null result from SelectSQL, also ends here,
                // leaving every property as it was.
                Notificacao.Erro("Erro ao preencher dados Configuração");
                Notificacao.Log("dadosConfiguracao->carregaDados() :" + e.Message);
            }
        }
    }
}
