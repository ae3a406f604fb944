/*
 * Pulls integration data for one company through ContabilIntegrationApi and stores it in the
 * database reached through sessionManager.Conexao. Synchronize runs three phases in turn: catalog
 * information, parameters, then documents. Each phase has its own try, so a failure is logged and
 * the next phase still runs. SyncDocuments drives the document phase: it reads the stored cursors
 * for the company, fetches four document pages and three change feeds in a fixed order, and
 * gathers the new cursors in one ContabilUltimaConsultaImportacaoEntity. It saves them through
 * sessionManager.Salvar only after every fetch has returned. Every document, whether from a page
 * or from a change feed, is written through SaveDocument, which updates or adds one row.
 */
using System;
using System.Text;

using 꽷;
using TorreTro.Sincronizadores.Garvelia._3.Importacao.Entidades;
using TorreTro.Sincronizadores.Garvelia._3.UltimaConsultaImportacao.Entidades;
using gv = a.gv;

namespace 꽫
{
    public class IntegrationSynchronizer
    {
        /// <summary>
        /// Provides the API session, the database connection and the stored cursors. It is set once
        /// in the constructor and shared by every method here.
        /// </summary>
        private readonly AtendimentoRepositorio sessionManager;

        public IntegrationSynchronizer(AtendimentoRepositorio sessionManager)
        {
            this.sessionManager = sessionManager;
        }

        /// <summary>
        /// Inserts one ContabilCatalogoEntity for each catalog item whose 꼩꼶 differs from the
        /// enum's default value; items with the default are skipped. Always returns true. Any
        /// exception, including a null list from the API, propagates to Synchronize.
        /// </summary>
        private bool SyncIntegrationInformation(EmpresaIntegradaGarveLia company)
        {
            var personeity = ContabilIntegrationApi.GetIntegrationInformation(company, sessionManager);
            foreach (var persona in personeity)
            {
                if (persona.꼩꼶 != default(atendimento.Solbenor.Comunicacao.Enums.ContabilIntegrationInformationType))
                {
                    ((DbEntity<ContabilCatalogoEntity>)new ContabilCatalogoEntity() { CodigoEmpresa = company.꽒(), CatalogoGuidGarvelia = persona.꼩꽬, CatalogoGuidGarveliaParent = persona.꼩꽕, TipoInformacao = persona.꼩꼶, DataInformacao = persona.꼩꼟 }).Insert(this.sessionManager.Conexao);
                }
            }
            return true;
        }

        /// <summary>
        /// Inserts every returned parameter as a ContabilContaFinanceiraEntity, with no filtering.
        /// </summary>
        private bool SyncIntegrationParameters(EmpresaIntegradaGarveLia company)
        {
            var personas = ContabilIntegrationApi.GetIntegrationParameters(company, sessionManager);
            foreach (var persona in personas)
            {
                ((DbEntity<ContabilContaFinanceiraEntity>)new ContabilContaFinanceiraEntity() { CodigoEmpresa = company.꽒(), GuidGarvelia = persona.꼩꾒, Descricao = persona.꼩꽞 }).Insert(this.sessionManager.Conexao);
            }
            return true;
        }

        /// <summary>
        /// Stores one document as a table row. The query, built from the organization and p.꼩꼧,
        /// selects existing rows; the row is then filled in and written back with UpdateDataTable.
        /// source defaults to 1, which the change feeds use, while the document page fetches pass
        /// 2.
        /// </summary>
        private void SaveDocument(int organization, IntegrationDocument p, int source = 1)
        {
            System.Xml.XmlDocument xdoc = p.꼩꼽;

            System.Xml.XmlDeclaration xmldecl;
            // Inserts an XML declaration before the root of the passed document itself. It uses
            // the same encoding from gv.꼴꽒() that encodes the stored bytes below, so the declared
            // encoding and the actual encoding match.
            xmldecl = xdoc.CreateXmlDeclaration(gv.꼴꼨(), System.Text.Encoding.GetEncoding(gv.꼴꽒()).WebName, null);
            xdoc.InsertBefore(xmldecl, xdoc.DocumentElement);

            #region query

            string sql = gv.꼴꾈() + organization.ToString()
                    + gv.꼴꽷() + p.꼩꼧.ToString() + gv.꼨꽻();

            ConexoesDBODBC.Util.ODBCManager comand = new ConexoesDBODBC.Util.ODBCManager();
            comand.CommandModel = sql;
            comand.TableName = gv.꼴꽇();

            #endregion

            using (System.Data.DataTable dataTable = this.sessionManager.Conexao.GetDataTable(comand, false))
            {
                System.Data.DataRow dr;
                // When rows are found, only the first one is updated; otherwise a new row is added
                // to the table so that UpdateDataTable inserts it.
                if ((dataTable.Rows.Count > 0))
                {
                    dr = dataTable.Rows[0];
                }
                else
                {
                    dr = dataTable.NewRow();
                    dataTable.Rows.Add(dr);
                }

                dr[gv.꽷()] = organization;
                dr[gv.꼴꽋()] = p.꼩꼜;
                dr[gv.꼴꽰()] = p.꼩꽠;
                dr[gv.꽍꼟()] = p.꼩꼧;
                dr[gv.꼴꾅()] = p.꼩꽝;
                // InnerXml now includes the declaration inserted above, and it is stored as bytes
                // in that same encoding.
                dr[gv.꼴꼲()] = System.Text.Encoding.GetEncoding(gv.꼴꽒()).GetBytes(xdoc.InnerXml);
                dr[gv.꼴꽿()] = source;

                ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)this.sessionManager.Conexao).UpdateDataTable(dataTable, comand, false);
            }
        }

        /// <summary>
        /// Fetches one page for the date and position cursor and saves each document with source 2.
        /// The returned position is built from the page's 꼩꼿 and 꼩꽉, and SyncDocuments stores it as
        /// the next cursor for this feed.
        /// </summary>
        private DocumentSyncPosition SyncSelfDocuments(EmpresaIntegradaGarveLia company, DateTime? date, long position)
        {
            var personeity = ContabilIntegrationApi.GetSelfDocuments(company, sessionManager, date, position);
            foreach (var persona in personeity.꼩꼷)
            {
                this.SaveDocument(company.꽒(), persona, 2);
            }
            var result = new DocumentSyncPosition();
            result.꽀(personeity.꼩꼿);
            result.꽀(personeity.꼩꽉);
            return result;
        }

        /// <summary>
        /// Follows the same flow as SyncSelfDocuments, for the Edoc query.
        /// </summary>
        private DocumentSyncPosition SyncEdocDocuments(EmpresaIntegradaGarveLia company, DateTime? date, long position)
        {
            var personeity = ContabilIntegrationApi.GetEdocDocuments(company, sessionManager, date, position);
            foreach (var persona in personeity.꼩꼷)
            {
                this.SaveDocument(company.꽒(), persona, 2);
            }
            var result = new DocumentSyncPosition();
            result.꽀(personeity.꼩꼿);
            result.꽀(personeity.꼩꽉);
            return result;
        }

        /// <summary>
        /// Follows the same flow as SyncSelfDocuments, for the Cte query.
        /// </summary>
        private DocumentSyncPosition SyncCteDocuments(EmpresaIntegradaGarveLia company, DateTime? date, long position)
        {
            var personeity = ContabilIntegrationApi.GetCteDocuments(company, sessionManager, date, position);
            foreach (var persona in personeity.꼩꼷)
            {
                this.SaveDocument(company.꽒(), persona, 2);
            }
            var result = new DocumentSyncPosition();
            result.꽀(personeity.꼩꼿);
            result.꽀(personeity.꼩꽉);
            return result;
        }

        /// <summary>
        /// Follows the same flow as SyncSelfDocuments, for the Nfse query.
        /// </summary>
        private DocumentSyncPosition SyncNfseDocuments(EmpresaIntegradaGarveLia company, DateTime? date, long position)
        {
            var personeity = ContabilIntegrationApi.GetNfseDocuments(company, sessionManager, date, position);
            foreach (var persona in personeity.꼩꼷)
            {
                this.SaveDocument(company.꽒(), persona, 2);
            }
            var result = new DocumentSyncPosition();
            result.꽀(personeity.꼩꼿);
            result.꽀(personeity.꼩꽉);
            return result;
        }

        /// <summary>
        /// Dispatches each change item by its type. Invoice and InvoiceCanceled items are saved as
        /// documents with the default source 1, operation natures and service items go to their own
        /// tables, and any other type is ignored. The returned 꼩꼡 becomes the next date cursor for
        /// this feed.
        /// </summary>
        private System.DateTime SyncInvoiceChanges(EmpresaIntegradaGarveLia company, System.DateTime date)
        {
            var persona = ContabilIntegrationApi.GetInvoiceChanges(company, sessionManager, date);
            foreach (var item in persona.꼩꼯)
            {
                switch (item.꼩꼜)
                {
                    case atendimento.Solbenor.Comunicacao.Enums.ContabilIntegrationInformationType.Invoice:
                    case atendimento.Solbenor.Comunicacao.Enums.ContabilIntegrationInformationType.InvoiceCanceled:
                        this.SaveDocument(company.꽒(), item);
                        break;
                    case atendimento.Solbenor.Comunicacao.Enums.ContabilIntegrationInformationType.InvoiceOperationNature:
                        this.SaveOperationNature(company.꽒(), item.꼩꼽);
                        break;
                    case atendimento.Solbenor.Comunicacao.Enums.ContabilIntegrationInformationType.InvoiceServiceItem:
                        this.SaveServiceItem(company.꽒(), item.꼩꼽);
                        break;
                }
            }
            return persona.꼩꼡;
        }

        /// <summary>
        /// Saves only Cte and CteCanceled items; other types in the feed are ignored. The date is
        /// non-null here, so the query always includes it.
        /// </summary>
        private DateTime SyncCteChanges(EmpresaIntegradaGarveLia company, DateTime date)
        {
            var persona = ContabilIntegrationApi.GetCteChanges(company, sessionManager, date);
            foreach (var item in persona.꼩꼯)
            {
                switch (item.꼩꼜)
                {
                    case atendimento.Solbenor.Comunicacao.Enums.ContabilIntegrationInformationType.Cte:
                    case atendimento.Solbenor.Comunicacao.Enums.ContabilIntegrationInformationType.CteCanceled:
                        this.SaveDocument(company.꽒(), item);
                        break;
                }
            }
            return persona.꼩꼡;
        }

        /// <summary>
        /// Saves only Nfse and NfseCanceled items and returns 꼩꼡 as the next date cursor.
        /// </summary>
        private DateTime SyncNfseChanges(EmpresaIntegradaGarveLia company, DateTime date)
        {
            var persona = ContabilIntegrationApi.GetNfseChanges(company, sessionManager, date);
            foreach (var item in persona.꼩꼯)
            {
                switch (item.꼩꼜)
                {
                    case atendimento.Solbenor.Comunicacao.Enums.ContabilIntegrationInformationType.Nfse:
                    case atendimento.Solbenor.Comunicacao.Enums.ContabilIntegrationInformationType.NfseCanceled:
                        this.SaveDocument(company.꽒(), item);
                        break;
                }
            }
            return persona.꼩꼡;
        }

        /// <summary>
        /// Serializes the document's first child node to JSON with that node's own name omitted, so
        /// the inner fields map directly onto OperationNature. It then inserts 꼩꼸 as the
        /// description.
        /// </summary>
        private void SaveOperationNature(int organization, System.Xml.XmlDocument p)
        {
            var json = Newtonsoft.Json.JsonConvert.SerializeXmlNode(p.FirstChild, Newtonsoft.Json.Formatting.None, true);
            var pdaraConf = Newtonsoft.Json.JsonConvert.DeserializeObject<OperationNature>(json);
            ((DbEntity<ContabilNaturezaOperacaoEntity>)new ContabilNaturezaOperacaoEntity()
            {
                CodigoEmpresa = organization,
                Descricao = pdaraConf.꼩꼸
            }).Insert(this.sessionManager.Conexao);
        }

        /// <summary>
        /// Uses the same conversion as SaveOperationNature, into ServiceItem, and inserts its code
        /// and description.
        /// </summary>
        private void SaveServiceItem(int organization, System.Xml.XmlDocument p)
        {
            var json = Newtonsoft.Json.JsonConvert.SerializeXmlNode(p.FirstChild, Newtonsoft.Json.Formatting.None, true);
            var pdaraConf = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceItem>(json);
            ((DbEntity<ContabilItemServicoEntity>)new ContabilItemServicoEntity()
            {
                CodigoEmpresa = organization,
                Codigo = pdaraConf.꼩꼼,
                Descricao = pdaraConf.꼩꽚
            }).Insert(this.sessionManager.Conexao);
        }

        private void SyncDocuments(EmpresaIntegradaGarveLia company)
        {
            var params_integracao = this.sessionManager.ObterDados(company.꽒());
            var p = new ContabilUltimaConsultaImportacaoEntity();
            // A missing stored version is sent as position 0. The 꽀() and 꽫() values of the result
            // are written into p as the new date and version for this feed.
            var self = this.SyncSelfDocuments(company, params_integracao.UltimaConsultaDadosLiberados, params_integracao.UltimaVersaoConsultaDados ?? 0);
            p.UltimaConsultaDadosLiberados = self.꽀();
            p.UltimaVersaoConsultaDados = self.꽫();
            // The invoice change feed returns the date to store next. The Cte and Nfse change
            // feeds below follow the same pattern.
            p.DefinirDataUltimaConsultaNotasServico(this.SyncInvoiceChanges(company, params_integracao.ObterDataUltimaConsultaNotasServico()));
            var edoc = this.SyncEdocDocuments(company, params_integracao.UltimaConsultaDadosLiberadosSaida, params_integracao.UltimaVersaoConsultaDadosProduto ?? 0);
            p.UltimaConsultaDadosLiberadosSaida = edoc.꽀();
            p.UltimaVersaoConsultaDadosProduto = edoc.꽫();
            // Cte document cursors are read from and written back to the Pagamento fields. Nfse
            // document cursors use the ProdutoPagamento fields.
            var cte = this.SyncCteDocuments(company, params_integracao.UltimaConsultaDadosLiberadosPagamento, params_integracao.UltimaVersaoConsultaDadosPagamento ?? 0);
            p.UltimaConsultaDadosLiberadosPagamento = cte.꽀();
            p.UltimaVersaoConsultaDadosPagamento = cte.꽫();
            var nfse = this.SyncNfseDocuments(company, params_integracao.UltimaConsultaDadosLiberadosProdutoPagamento, params_integracao.UltimaVersaoConsultaDadosProdutoPagamento ?? 0);
            p.UltimaConsultaDadosLiberadosProdutoPagamento = nfse.꽀();
            p.UltimaVersaoConsultaDadosProdutoPagamento = nfse.꽫();
            p.DefinirDataUltimaConsultaNotasSaida(this.SyncCteChanges(company, params_integracao.ObterDataUltimaConsultaNotasSaida()));
            p.DefinirDataUltimaConsultaNotasConsumidorSaida(this.SyncNfseChanges(company, params_integracao.ObterDataUltimaConsultaNotasConsumidorSaida()));
            // Runs only after all seven fetches have returned. If any of them throws, no cursor is
            // saved, rows already written stay in place, and the next run starts again from the
            // old cursors.
            this.sessionManager.Salvar(params_integracao, p);
        }

        /// <summary>
        /// Does nothing unless company.꼻() is true. A failure in a phase is logged with company.꽒()
        /// in the message, and only the document phase adds e.Message. Returns true in every case,
        /// so the result never signals a failure.
        /// </summary>
        public bool Synchronize(EmpresaIntegradaGarveLia company)
        {

            if (company.꼻())
            {
                try
                {
                    this.SyncIntegrationInformation(company);
                }
                catch (Exception)
                {
                    GarveLiaMessages.LogSystemError(string.Format(gv.꼴꾉(), company.꽒()), null, null);
                }
                try
                {
                    this.SyncIntegrationParameters(company);
                }
                catch (Exception)
                {
                    GarveLiaMessages.LogSystemError(string.Format(gv.꼴꽄(), company.꽒()), null, null);
                }
                try
                {
                    this.SyncDocuments(company);
                }
                catch (Exception e)
                {
                    GarveLiaMessages.LogSystemError(string.Format(gv.꼴꼵(), company.꽒()) + gv.꼴꾐() + e.Message, null, null);
                }
            }

            return true;
        }
    }
}
