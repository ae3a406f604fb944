/*
 * Deletes downloaded update files older than the configured number of days, when cleanup is
 * enabled with InLimparPastaDownload set to "S". Rows with status 1 are loaded from
 * atualizacoes_download_prox_downloads, each file is checked by creation time, and deleted files
 * and files already gone are marked Excluido in the database; emptied download folders are removed
 * after them.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Data;

namespace ServicoGerenciadorAtualizacao
{
    public class RemovedorArquivosAntigos
    {
        public static void RemoverArquivosAntigosComStatusBaixado()
        {
            if (!DadosAplicacao.DadosConfiguracao.InLimparPastaDownload.Equals("S")) return;

            List<DadosDownload> listaDeArquivos = listarArquivosComStatusBaixado();

            foreach (var dadosDownload in listaDeArquivos)
            {
                // Each file is handled in its own try, so one failure is reported and the rest are
                // still processed.
                efetuarProcessoDeExclusao(dadosDownload);
            }
        }

        private static List<DadosDownload> listarArquivosComStatusBaixado()
        {
            string sql = "select codigo_sistema, nome_sistema, versao, atualizacao, status, link, " +
                "nome_arquivo_download, i_sequencial, hash_arquivo from atualizacoes_download_prox_downloads where " +
                "status = " + 1.ToString() + " order by codigo_sistema, versao, data_enfileiramento";

            DataTable dataTable = ConexaoSQLite.SelectSQL(sql);

            List<DadosDownload> listaDadosDownload = new List<DadosDownload>();

            foreach (DataRow row in dataTable.Rows)
            {
                DadosDownload dadosDownload = new DadosDownload();
                dadosDownload.PreencheDados(row);
                listaDadosDownload.Add(dadosDownload);
            }

            return listaDadosDownload;
        }

        private static void efetuarProcessoDeExclusao(DadosDownload dadosDownload)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(dadosDownload.GetPath());

                // A file already missing from disk is marked Excluido straight away, whatever its
                // age.
                if (!fileInfo.Exists)
                {
                    dadosDownload.Status = DadosDownload.Excluido;
                    dadosDownload.UpdateDadosDB();
                    return;
                }

                // Files newer than the limit stay on disk and their row keeps status 1, so they
                // are checked again on the next run.
                if (isArquivoDeveSerExcluido(fileInfo))
                {
                    fileInfo.Delete();
                    removerDiretoriosDoArquivoExcluido(dadosDownload);
                    dadosDownload.Status = DadosDownload.Excluido;
                    dadosDownload.UpdateDadosDB();
                }
            }
            catch (Exception e)
            {
                Notificacao.Erro("Erro ao limpar arquivos antigos.");
                Notificacao.Log("Erro ao limpar arquivos antigos :" + e.Message);
            }
        }

        private static void removerDiretoriosDoArquivoExcluido(DadosDownload dadosDownload)
        {
            // The version folder is tried first, so if it sits inside the second folder its
            // removal can leave that one empty enough to go too.
            DirectoryInfo dirComVersaoInfo = new DirectoryInfo(dadosDownload.DiretorioDeDownload);
            removerDiretorio(dirComVersaoInfo);

            DirectoryInfo dirSemVersaoInfo = new DirectoryInfo(dadosDownload.DiretorioDeDownloadSemPastaVersao);
            removerDiretorio(dirSemVersaoInfo);
        }

        private static void removerDiretorio(DirectoryInfo dirVersaoInfo)
        {
            // A folder goes only when it is both older than the limit and empty, since
            // DirectoryInfo.Delete without arguments refuses non-empty folders.
            if (isArquivoDeveSerExcluido(dirVersaoInfo) && isPastaVazia(dirVersaoInfo))
                dirVersaoInfo.Delete();
        }

        private static bool isArquivoDeveSerExcluido(FileSystemInfo fileInfo)
        {
            // With NrDiasManterArquivos at 30, anything created before this moment thirty days ago
            // qualifies; 0 makes any item created before now qualify.
            return fileInfo.CreationTime < DateTime.Now.AddDays(DadosAplicacao.DadosConfiguracao.NrDiasManterArquivos * -1);
        }

        private static bool isPastaVazia(DirectoryInfo dirVersaoInfo)
        {
            return (dirVersaoInfo.EnumerateFiles().ToList().Count <= 0 && dirVersaoInfo.EnumerateDirectories().ToList().Count <= 0);
        }

    }
}
