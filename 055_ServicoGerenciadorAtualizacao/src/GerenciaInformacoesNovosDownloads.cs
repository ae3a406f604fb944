/*
 * Fetches the published update list over HTTP, turns each pipe-separated line into a DadosDownload
 * and queues in atualizacoes_download_prox_downloads the ones not yet known and enabled in the
 * configuration. VerificaNovosDownloads drives this: parseaLinks fetches the text with retries,
 * ParseaLinhaArquivo and DefineDiretorioArquivoDownload build each entry, and the existing list in
 * GerenciaDownloadsRealizados filters duplicates. GetProximoDownload and IsExisteProximoDownload
 * later read that queue back, taking rows with status 0 or 2. The list address comes from the
 * registry when a valid http or https URL is stored there, otherwise from urlListaDownloads.
 */
using System;
using System.IO;
using System.Net;
using System.Data;
using System.ServiceProcess;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Threading;

namespace ServicoGerenciadorAtualizacao
{
    class GerenciaInformacoesNovosDownloads
    {
        /// <summary>
        /// Must be assigned, and its list filled by PreencheListaArquivosRealizados, before
        /// VerificaNovosDownloads; a null reference there is caught and reported as a failed check.
        /// </summary>
        public GerenciaInformacoesDownloadsRealizados GerenciaDownloadsRealizados { get; set; }
        public DadosDownload downloadAtual = new DadosDownload();

        public const string urlListaDownloads = "https://updates.example/api/v2/atualizacao";

        public void VerificaNovosDownloads()
        {
            List<String> arquivos = new List<string>();
            int nTentativasRequisicao = 0;
            // parseaLinks runs outside the try because it reports its own failures and returns
            // null instead of throwing.
            arquivos = parseaLinks();
            
            try
            {
                // The check time is stored even when the list could not be fetched.
                UpdateHoraVerificacao();
                if (!(arquivos == null))
                {
                    foreach (string arquivo in arquivos)
                    {
                        // Empty strings come from consecutive or trailing newlines in the response
                        // and are skipped.
                        if (!arquivo.Equals(""))
                        {
                            DadosDownload arquivoABaixar = ParseaLinhaArquivo(arquivo);
                            // An entry counts as new when no known row matches all three of system
                            // code, version and update number; Utilitarios entries are never
                            // queued.
                            if (!(GerenciaDownloadsRealizados.ListaArquivosDownloadRealizados.Exists(x => x.CodigoSistema == arquivoABaixar.CodigoSistema && x.Versao.Equals(arquivoABaixar.Versao) && x.Atualizacao == arquivoABaixar.Atualizacao)) && arquivoABaixar.CodigoSistema != DadosDownload.Utilitarios) 
                            { 
                                // Only Contabil, Ponto and Cliente are queued, each gated by its
                                // own Verifica flag in the configuration; any other code is
                                // dropped without a message.
                                if (((arquivoABaixar.CodigoSistema == DadosDownload.Contabil && DadosAplicacao.DadosConfiguracao.VerificaContabil)
                                    || (arquivoABaixar.CodigoSistema == DadosDownload.Ponto && DadosAplicacao.DadosConfiguracao.VerificaPonto)
                                    || (arquivoABaixar.CodigoSistema == DadosDownload.Cliente && DadosAplicacao.DadosConfiguracao.VerificaCliente)))
                                {                                    
                                    // Queued with status 0 and the current time in
                                    // data_enfileiramento, which GetProximoDownload uses to take
                                    // the oldest entry first.
                                    SqliteBuilderCommand sbc = new SqliteBuilderCommand(SqliteBuilderCommand.Method.INSERT);
                                    sbc.Table.Add("atualizacoes_download_prox_downloads");
                                    List<ColumnValues> values = new List<ColumnValues>
                                    {
                                        new ColumnValues { Column = "codigo_sistema", Value = arquivoABaixar.CodigoSistema },
                                        new ColumnValues { Column = "nome_sistema", Value = arquivoABaixar.GetNomeSistema() },
                                        new ColumnValues { Column = "versao", Value = arquivoABaixar.Versao },
                                        new ColumnValues { Column = "atualizacao", Value = arquivoABaixar.Atualizacao },
                                        new ColumnValues { Column = "status", Value = 0 },
                                        new ColumnValues { Column = "link", Value = arquivoABaixar.Link },
                                        new ColumnValues { Column = "nome_arquivo_download", Value =  arquivoABaixar.NomeArquivoDownload },
                                        new ColumnValues { Column = "data_enfileiramento", Value = DateTime.Now },
                                        new ColumnValues { Column = "hash_arquivo", Value = arquivoABaixar.HashArquivo },
                                    };

                                    sbc.Values = values;
                                    ConexaoSQLite.ExecuteSQL(sbc);
                                    // Here nTentativasRequisicao counts inserted entries, feeding
                                    // the singular or plural summary below; nothing is announced
                                    // when it stays 0.
                                    nTentativasRequisicao++;                                    
                            }   }
                        }
                    }                    
                    if (nTentativasRequisicao == 1)
                        Notificacao.Informacao("Foi verificada " + nTentativasRequisicao.ToString() + " nova atualização.");
                    else if (nTentativasRequisicao > 1)
                        Notificacao.Informacao("Foram verificadas " + nTentativasRequisicao.ToString() + " novas atualizações.");
                }            
            }
            catch (Exception Ex)
            {
                Notificacao.Log("GerenciaInformacoesNovosDownloads->verificaNovosDownloads(): " + Ex.Message);
                Notificacao.Erro("Erro ao verificar lista de novos downloads");
            }
        }

        public void DefineDiretorioArquivoDownload(DadosDownload adownload)
        {
            try
            {               
                // Takes the text after the last '/', so a link ending in /pacotes/setup.exe gives
                // setup.exe; with no '/' LastIndexOf yields -1 and the whole link is used, and a
                // null link throws and is only logged.
                string nomeArquivo = adownload.Link.Substring(adownload.Link.LastIndexOf("/") + 1);
                adownload.NomeArquivoDownload = nomeArquivo;
            }
            catch (Exception Ex)
            {
                Notificacao.Log("GerenciaInformacoesNovosDownloads->defineDiretorioArquivoDownload: " + Ex.Message);
            }
        }

        public void UpdateHoraVerificacao()
        {
            try
            {
                SqliteBuilderCommand sbc = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
                sbc.Table.Add("atualizacoes_controle");
                List<ColumnValues> values = new List<ColumnValues>
                {
                    new ColumnValues { Column = "ultima_verificacao", Value = DateTime.Now },
                };
                sbc.Values = values;
                ConexaoSQLite.ExecuteSQL(sbc);
            }
            catch (Exception ex)
            {
                Notificacao.Erro("Erro ao atualizar o horário da última verificação de novos downloads: " + ex.Message);
                Notificacao.Log("GerenciaInformacoesNovosDownloads->updateHoraVerificacao:" + ex.Message);
            }
        }

        public bool IsExisteProximoDownload()
        {
            // Pending means status 0 or 2; only the row count matters, so the ordering does not
            // affect the result.
            string sql = "select 1 as um from atualizacoes_download_prox_downloads where status in (0,2) order by data_conclusao";
            DataTable dt = ConexaoSQLite.SelectSQL(sql);
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// Returns the response split on '\n' with empty pieces kept, or null after ten consecutive
        /// WebExceptions or after any other exception, which is not retried.
        /// </summary>
        private List<String> parseaLinks()
        {
            List<String> arquivos = new List<string>();
            string Linha;
            int nTentativasRequisicao = 0;
            while (true)
            {                
                try
                {                    
                    // Every retry waits one second first; with the 32-second timeout below, ten
                    // failed attempts can take about 10 × 32 + 9 = 329 seconds.
                    if (nTentativasRequisicao > 0)
                        Thread.Sleep(1000);
                    
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(getURLSGD());
                    request.Timeout = 32000;                    
                    request.UserAgent = DadosAplicacao.UserAgent;                    
                    // The proxy is applied only when one is configured and UsaProxy is set;
                    // otherwise the request keeps WebRequest's default proxy handling.
                    if (DadosAplicacao.DadosProxy.Proxy != null)
                        if (DadosAplicacao.DadosProxy.UsaProxy) request.Proxy = DadosAplicacao.DadosProxy.Proxy;
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    StreamReader respStream = new StreamReader(response.GetResponseStream());
                    Linha = respStream.ReadToEnd();
                    respStream.Close();
                    response.Close();
                    char[] delimitador = { '\n' };
                    string[] savelinks = Linha.Split(delimitador);                    
                    arquivos.Clear();

                    foreach (string arquivo in savelinks)
                    {
                        arquivos.Add(arquivo);
                    }
                    response.Close();
                    return arquivos;
                }
                catch (WebException webException)
                {                    
                    nTentativasRequisicao++;
                    // The user gets a single warning on the first failure; every failure is logged
                    // with its WebException status.
                    if (nTentativasRequisicao == 1)
                        Notificacao.Aviso("Ocorrendo falha ao requisitar lista de atualizações para download. Erro:" + webException.Message);
                    Notificacao.Log("GerenciaInformacoesNovosDownloads->parseaLinks() : Erro WebException " + nTentativasRequisicao + " tentativa : " + webException.Status);
                    
                   // The tenth failure ends the loop with an error notification and null, which
                   // VerificaNovosDownloads treats as nothing to queue.
                   if (nTentativasRequisicao == 10)
                    {                        
                        nTentativasRequisicao = 0;                        
                        Notificacao.Erro("A aplicação não conseguiu requisitar a lista de atualizações para download (10 tentativas de requisição). Erro:" + webException.Message);
                        return null;
                    }
                    continue;
                }
                catch (System.Exception Ex)
                {
                    Notificacao.Log("GerenciaInformacoesNovosDownloads->parseaLinks(): " + Ex.Message);
                    Notificacao.Erro("Erro ao obter lista de arquivos para download. Verifique a URL: " + getURLSGD());
                    return null;
                }
            }
        }

        private DadosDownload ParseaLinhaArquivo(string arquivo)
        {  
            char[] delimitador = { '|' };
            string[] splitArquivo = arquivo.Split(delimitador);
            DadosDownload aDownload = new DadosDownload();
            // A short line or a non-numeric code throws inside the try and is reported, but the
            // partly filled object is still returned and goes through the duplicate and system
            // filters.
            try
            {   
                aDownload.CodigoSistema = int.Parse(splitArquivo[1]);
                aDownload.Versao = splitArquivo[2].ToString();                
                aDownload.Atualizacao = int.Parse(splitArquivo[3]);
                aDownload.Link = splitArquivo[4];
                if (aDownload.IsValidarHash() && splitArquivo.Length > 7) aDownload.HashArquivo = splitArquivo[7];

                DefineDiretorioArquivoDownload(aDownload);

            }
            catch (System.Exception Ex)
            {
                Notificacao.Log("GerenciaInformacoesNovosDownloads->parseaLinhaArquivo: " + Ex.Message);
                Notificacao.Erro("Erro ao obter lista de arquivos para download. Verifique a URL: " + getURLSGD());
            }

            return aDownload;
        }

        public DadosDownload GetProximoDownload()
        {
            DadosDownload proxDownload = new DadosDownload();
            string sql;
            DataTable dataTable = new DataTable();
            // Rows with status 0 and 2 are taken oldest-queued first, and only the first row is
            // used; with no match, or if the IsSecure check fails, an empty DadosDownload is
            // returned.
            sql = "select codigo_sistema, nome_sistema, versao, atualizacao, status, link, nome_arquivo_download, data_conclusao, i_sequencial, hash_arquivo from atualizacoes_download_prox_downloads where status in (2,0) order by data_enfileiramento";

            if (Utils.IsSecure(sql, Utils.REGEX_SQLINJECT))
            {
                var sqlClone = sql.Clone();
                dataTable = ConexaoSQLite.SelectSQL(sqlClone.ToString());
                if (dataTable.Rows.Count > 0) proxDownload.PreencheDados(dataTable.Rows[0]);
            }
            
            return proxDownload;
        }

        private string getURLSGD()
        {
            string urlSGD = urlListaDownloads;
            try
            {
                Uri outResult;

                // A missing key anywhere in the chain makes OpenSubKey return null and the next
                // call throw, which the outer catch turns into the default URL.
                var reg = Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("Domínio Sistemas Ltda.").OpenSubKey("SGD");

                if (reg != null)
                    try
                    {
                        // A missing url value makes ToString throw; that, a relative URL or a
                        // scheme other than http or https all fall back to urlListaDownloads.
                        string url = reg.GetValue("url").ToString() + "/api/v2/atualizacao";
                        bool result = Uri.TryCreate(url, UriKind.Absolute, out outResult)
                                && (outResult.Scheme == Uri.UriSchemeHttp || outResult.Scheme == Uri.UriSchemeHttps);
                        if (result)
                            urlSGD = outResult.ToString();
                        else
                            throw new Exception();
                    }
                    catch
                    {
                        urlSGD = urlListaDownloads;
                    }
            }
            catch
            {
                urlSGD = urlListaDownloads;
            }

            return urlSGD;
        }

    }
}
