/*
 * Loads every row of atualizacoes_download_prox_downloads into ListaArquivosDownloadRealizados,
 * which the new-download check uses to skip entries already queued.
 */
using System.Linq;
using System.Data;
using System.ServiceProcess;
using System.Collections.Generic;

namespace ServicoGerenciadorAtualizacao
{
    class GerenciaInformacoesDownloadsRealizados 
    {        
        public GerenciaInformacoesDownloadsRealizados()
        {
            ListaArquivosDownloadRealizados = new List<DadosDownload>();
        }

        public List<DadosDownload> ListaArquivosDownloadRealizados { get; set; }

        public void PreencheListaArquivosRealizados()
        {
            string sql;
            sql = "select codigo_sistema, nome_sistema, versao, atualizacao, status, link, nome_arquivo_download, i_sequencial, hash_arquivo from atualizacoes_download_prox_downloads";
            DataTable dataTable =  ConexaoSQLite.SelectSQL(sql);
            // The list is cleared only after the query returns, so a failing query leaves the
            // previous contents in place and repeated calls never duplicate rows.
            ListaArquivosDownloadRealizados.Clear();
            
            foreach (DataRow row in dataTable.Rows)
            {
                DadosDownload arquivo = new DadosDownload();            
                arquivo.PreencheDados(row);
                ListaArquivosDownloadRealizados.Add(arquivo);
            }
        }
        
    }
}
