using System;
using System.Text;

using 꽷;
using gv = a.gv;

namespace 꽫
{
    public class IntegrationSynchronizer
    {
        private readonly 꽫꽜 sessionManager;

        public IntegrationSynchronizer(꽫꽜 sessionManager)
        {
            this.sessionManager = sessionManager;
        }

        private bool SyncIntegrationInformation(꽷꽚 company)
        {
            var personeity = ContabilIntegrationApi.GetIntegrationInformation(company, sessionManager);
            foreach (var persona in personeity)
            {
                // Entries whose type is the enum default are skipped and never saved.
                if (persona.꼩꼶 != default(atendimento.Solbenor.Comunicacao.Enums.ContabilIntegrationInformationType))
                {
                    ((꽷꽔<꽫꽘>)new 꽫꽘() { 꼩꼺 = company.꽒(), 꼩꼥 = persona.꼩꽬, 꼩꼦 = persona.꼩꽕, 꼩꽆 = persona.꼩꼶, 꼩꽏 = persona.꼩꼟 }).꽀(this.sessionManager.꾅꽝);
                }
            }
            return true;
        }

        private bool SyncIntegrationParameters(꽷꽚 company)
        {
            var personas = ContabilIntegrationApi.GetIntegrationParameters(company, sessionManager);
            foreach (var persona in personas)
            {
                ((꽷꽔<꽫꼝>)new 꽫꼝() { 꼩꾑 = company.꽒(), 꼩꼱 = persona.꼩꾒, 꼩꾊 = persona.꼩꽞 }).꽀(this.sessionManager.꾅꽝);
            }
            return true;
        }

        /// <summary>
        /// Upserts one document row keyed by organization and the document key: it updates the
        /// first matching row or adds a new one. A missing source defaults to 1, while the paged
        /// syncs pass 2.
        /// </summary>
        private void SaveDocument(int organization, 꽫꽚 p, int source = 1)
        {
            System.Xml.XmlDocument xdoc = p.꼩꼽;

            System.Xml.XmlDeclaration xmldecl;
            // Adds an XML declaration naming the same encoding that is later used to store the
            // bytes, so the stored XML describes its own encoding.
            xmldecl = xdoc.CreateXmlDeclaration(gv.꼴꼨(), System.Text.Encoding.GetEncoding(gv.꼴꽒()).WebName, null);
            xdoc.InsertBefore(xmldecl, xdoc.DocumentElement);

            #region query

            string sql = gv.꼴꾈() + organization.ToString()
                    + gv.꼴꽷() + p.꼩꼧.ToString() + gv.꼨꽻();

            ConexoesDBODBC.Util.ODBCManager comand = new ConexoesDBODBC.Util.ODBCManager();
            comand.CommandModel = sql;
            comand.TableName = gv.꼴꽇();

            #endregion

            using (System.Data.DataTable dataTable = this.sessionManager.꾅꽝.GetDataTable(comand, false))
            {
                System.Data.DataRow dr;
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
                // Stores the XML as bytes in the configured encoding rather than as text.
                dr[gv.꼴꼲()] = System.Text.Encoding.GetEncoding(gv.꼴꽒()).GetBytes(xdoc.InnerXml);
                dr[gv.꼴꽿()] = source;

                ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)this.sessionManager.꾅꽝).UpdateDataTable(dataTable, comand, false);
            }
        }

        /// <summary>
        /// Saves one page of documents and returns the service's two paging values, the next date
        /// and position, so the caller can save them as the new sync state.
        /// </summary>
        private 꽫꼙 SyncSelfDocuments(꽷꽚 company, DateTime? date, long position)
        {
            var personeity = ContabilIntegrationApi.GetSelfDocuments(company, sessionManager, date, position);
            foreach (var persona in personeity.꼩꼷)
            {
                this.SaveDocument(company.꽒(), persona, 2);
            }
            var result = new 꽫꼙();
            result.꽀(personeity.꼩꼿);
            result.꽀(personeity.꼩꽉);
            return result;
        }

        private 꽫꼙 SyncEdocDocuments(꽷꽚 company, DateTime? date, long position)
        {
            var personeity = ContabilIntegrationApi.GetEdocDocuments(company, sessionManager, date, position);
            foreach (var persona in personeity.꼩꼷)
            {
                this.SaveDocument(company.꽒(), persona, 2);
            }
            var result = new 꽫꼙();
            result.꽀(personeity.꼩꼿);
            result.꽀(personeity.꼩꽉);
            return result;
        }

        private 꽫꼙 SyncCteDocuments(꽷꽚 company, DateTime? date, long position)
        {
            var personeity = ContabilIntegrationApi.GetCteDocuments(company, sessionManager, date, position);
            foreach (var persona in personeity.꼩꼷)
            {
                this.SaveDocument(company.꽒(), persona, 2);
            }
            var result = new 꽫꼙();
            result.꽀(personeity.꼩꼿);
            result.꽀(personeity.꼩꽉);
            return result;
        }

        private 꽫꼙 SyncNfseDocuments(꽷꽚 company, DateTime? date, long position)
        {
            var personeity = ContabilIntegrationApi.GetNfseDocuments(company, sessionManager, date, position);
            foreach (var persona in personeity.꼩꼷)
            {
                this.SaveDocument(company.꽒(), persona, 2);
            }
            var result = new 꽫꼙();
            result.꽀(personeity.꼩꼿);
            result.꽀(personeity.꼩꽉);
            return result;
        }

        /// <summary>
        /// Returns the date the service reports, so the next run asks only for changes after it.
        /// Change types not listed in the switch are ignored.
        /// </summary>
        private System.DateTime SyncInvoiceChanges(꽷꽚 company, System.DateTime date)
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

        private DateTime SyncCteChanges(꽷꽚 company, DateTime date)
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

        private DateTime SyncNfseChanges(꽷꽚 company, DateTime date)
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

        private void SaveOperationNature(int organization, System.Xml.XmlDocument p)
        {
            var json = Newtonsoft.Json.JsonConvert.SerializeXmlNode(p.FirstChild, Newtonsoft.Json.Formatting.None, true);
            var pdaraConf = Newtonsoft.Json.JsonConvert.DeserializeObject<꽫꽧>(json);
            ((꽷꽔<꽫꽲>)new 꽫꽲()
            {
                꼩꼣 = organization,
                꼩꼮 = pdaraConf.꼩꼸
            }).꽀(this.sessionManager.꾅꽝);
        }

        private void SaveServiceItem(int organization, System.Xml.XmlDocument p)
        {
            var json = Newtonsoft.Json.JsonConvert.SerializeXmlNode(p.FirstChild, Newtonsoft.Json.Formatting.None, true);
            var pdaraConf = Newtonsoft.Json.JsonConvert.DeserializeObject<꽫꽨>(json);
            ((꽷꽔<꽫꽊>)new 꽫꽊()
            {
                꼩꼾 = organization,
                꼩꼩 = pdaraConf.꼩꼼,
                꼩꼘 = pdaraConf.꼩꽚
            }).꽀(this.sessionManager.꾅꽝);
        }

        /// <summary>
        /// Each feed resumes from its own stored date and position, with a null position treated as
        /// 0. The new state is saved only after every feed succeeds, so an error anywhere leaves
        /// all positions unchanged and the next run repeats the work.
        /// </summary>
        private void SyncDocuments(꽷꽚 company)
        {
            var params_integracao = this.sessionManager.꽫(company.꽒());
            var p = new 꽫꽡();
            var self = this.SyncSelfDocuments(company, params_integracao.꼩꼵, params_integracao.꼩꾐 ?? 0);
            p.꼩꼵 = self.꽀();
            p.꼩꾐 = self.꽫();
            p.꽀(this.SyncInvoiceChanges(company, params_integracao.꾉()));
            var edoc = this.SyncEdocDocuments(company, params_integracao.꼩꼰, params_integracao.꼩꾃 ?? 0);
            p.꼩꼰 = edoc.꽀();
            p.꼩꾃 = edoc.꽫();
            var cte = this.SyncCteDocuments(company, params_integracao.꼩꼠, params_integracao.꼩꽍 ?? 0);
            p.꼩꼠 = cte.꽀();
            p.꼩꽍 = cte.꽫();
            var nfse = this.SyncNfseDocuments(company, params_integracao.꼩꼴, params_integracao.꼩꽗 ?? 0);
            p.꼩꼴 = nfse.꽀();
            p.꼩꽗 = nfse.꽫();
            p.꽫(this.SyncCteChanges(company, params_integracao.꽄()));
            p.꼨(this.SyncNfseChanges(company, params_integracao.꾐()));
            this.sessionManager.꽀(params_integracao, p);
        }

        public bool Synchronize(꽷꽚 company)
        {

            // Companies that fail this check are skipped and still report true. Each stage runs in
            // its own try, so a failure in one does not stop the others.
            if (company.꼻())
            {
                try
                {
                    this.SyncIntegrationInformation(company);
                }
                catch (Exception)
                {
                    꽫꼾.꽀(string.Format(gv.꼴꾉(), company.꽒()), null, null);
                }
                try
                {
                    this.SyncIntegrationParameters(company);
                }
                catch (Exception)
                {
                    꽫꼾.꽀(string.Format(gv.꼴꽄(), company.꽒()), null, null);
                }
                try
                {
                    this.SyncDocuments(company);
                }
                catch (Exception e)
                {
                    꽫꼾.꽀(string.Format(gv.꼴꼵(), company.꽒()) + gv.꼴꾐() + e.Message, null, null);
                }
            }

            // Always returns true. Failures are only logged.
            return true;
        }
    }
}
