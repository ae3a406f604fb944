/*
 * Imports benefit manifests in two stages. ProcessBenefits takes a JSON batch, inserts each
 * benefit not yet recorded with its two URLs, dates and load flags, and updates control dates
 * through BenefitControlRepository. ProcessPendingBenefits later reads pending rows and hands each
 * one to DownloadBenefit, which fetches XML over REST. ImportBenefitXml then stores every new
 * document through GetEntityCode, DocumentExists, InsertDocument and SaveDocumentContent. Errors
 * are logged through EventLogServico; only InsertDocument rethrows.
 */
namespace 꼨 {
    using ConexoesDBODBC.ConexoesDBBase;
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;
    using System;
    using System.Data;
    using System.Net;
    using System.Text;
    using System.Xml;
    using atendimento.Enums;

    public class BenefitManifestProcessor {
        /// <summary>
        /// Holds no state of its own, but its UpdateControlDates changes the shared earliest date.
        /// </summary>
        private BenefitControlRepository controlRepository = new BenefitControlRepository();
        /// <summary>
        /// fullLoad is written only after the whole loop succeeds. On an exception it keeps the
        /// caller's value, while rows already inserted stay in the database.
        /// </summary>
        public void ProcessBenefits(string json, MultiConexaoSybase connection, ref bool fullLoad) {
            int position = 0;
            bool lastOfCompleted = false;
            StringBuilder command = new StringBuilder();
            try {
                꼨꼥 payload = Newtonsoft.Json.JsonConvert.DeserializeObject<꼨꼥>(json);
                // Any flag value other than false becomes 1. The same ints are stored with each
                // inserted row and passed to the control repository.
                int fullLoadFlag = payload.꼮꽺.꼮꼞 != false ? 1 : 0;
                int completedFlag = payload.꼮꽺.꼮꼢 != false ? 1 : 0;
                foreach (var beneficio in payload.꼮꽺.꼮꾏) {
                    position++;
                    // Benefits already recorded are not inserted again, but their dates still
                    // reach UpdateControlDates below.
                    if (!this.ManifestBenefitExists(beneficio.꼮꾎, connection)) {
                        command.Length = 0;
                        command.Append(a.gv.꼥꼙());
                        command.Append(a.gv.꼥꽡());
                        var manager = new ODBCManager {
                            CommandModel = command.ToString(),
                            TableName = a.gv.꼥꽽()
                        };
                        manager.AddArgumentsValue(a.gv.꼥꽷(), beneficio.꼮꾎);
                        manager.AddArgumentsValue(a.gv.꼥꽇(), beneficio.꼮꼤);
                        manager.AddArgumentsValue(a.gv.꼥꽋(), beneficio.꼮꾀);
                        manager.AddArgumentsValue(a.gv.꼥꽰(), beneficio.꼮꾌);
                        manager.AddArgumentsValue(a.gv.꼥꼲(), beneficio.꼮꽙);
                        manager.AddArgumentsValue(a.gv.꼥꽿(), fullLoadFlag);
                        manager.AddArgumentsValue(a.gv.꼥꾉(), completedFlag);
                        ((ConexaoDBODBC)connection).ExecuteCommand(manager, false);
                    }
                    // Only the last benefit of a completed batch sets lastOfCompleted. For a batch
                    // of 3 with completed=1, positions 1 and 2 pass false and position 3 passes
                    // true.
                    if (position == payload.꼮꽺.꼮꾏.Count && completedFlag == 1) {
                        lastOfCompleted = true;
                    }
                    this.controlRepository.UpdateControlDates(fullLoadFlag, completedFlag, (DateTime)beneficio.꼮꾌, lastOfCompleted, connection);
                }
                fullLoad = fullLoadFlag == 1;
            } catch (Exception exc) {
                global::꽀.EventLogServico.IncluirLog(a.gv.꼥꽘() + exc.Message, System.Threading.Thread.CurrentThread.Name, a.gv.꼥꼝(), a.gv.꼣(), connection);
            }
        }
        /// <summary>
        /// Each successful download stamps its row with DateTime.Now and a flag of 1, then writes
        /// the whole table back at once, so progress survives a later failure. A conversion or
        /// download error on one row skips the remaining rows, and the method still returns
        /// Success.
        /// </summary>
        public GeneralReturns ProcessPendingBenefits(MultiConexaoSybase connection) {
            try {
                var manager = new ODBCManager {
                    CommandModel = a.gv.꼥꽶(),
                    TableName = a.gv.꼥꽊()
                };
                
                using (DataTable dt = connection.GetDataTable(manager, false)) {
                    foreach (DataRow row in dt.Rows) {
                        if (this.DownloadBenefit(row[a.gv.꼥꽇()].ToString(), row[a.gv.꼥꽋()].ToString(),
                                    Convert.ToDateTime(row[a.gv.꼥꽰()]),
                                    Convert.ToDateTime(row[a.gv.꼥꼲()]),
                                    Convert.ToInt32(row[a.gv.꼥꽿()]),
                                    Convert.ToInt32(row[a.gv.꼥꾉()]), connection)) {
                            row[a.gv.꾅꽔()] = DateTime.Now;
                            row[a.gv.꼺꽘()] = 1;
                            ((ConexaoDBODBC)connection).UpdateDataTable(dt, manager, false);
                        }
                    }
                }
            } catch (Exception exc) {
                global::꽀.EventLogServico.IncluirLog(a.gv.꼥꽲() + exc.Message, System.Threading.Thread.CurrentThread.Name, a.gv.꼥꾇(), a.gv.꼣(), connection);
            }
            return atendimento.Enums.GeneralReturns.Success;
        }
        /// <summary>
        /// lastUpdate is compared with UtcNow, so it is treated as UTC. Example: 45 minutes old
        /// with completed=0 uses primaryUrl and keeps the a.gv.꽵() token, which SendRequest sends
        /// without authorization. At 90 minutes old, or with completed=1, a fresh token is fetched
        /// and secondaryUrl is used.
        /// </summary>
        public bool DownloadBenefit(string primaryUrl, string secondaryUrl, DateTime createdAt, DateTime lastUpdate, int fullLoad, int completed, MultiConexaoSybase connection) {
            var token = a.gv.꽵();
            var url = a.gv.꽵();
            if (DateTime.UtcNow.Subtract(lastUpdate).TotalMinutes < 60 && completed != 1) {
                url = primaryUrl;
            } else {
                token = this.GetToken();
                url = secondaryUrl;
            }
            var response = (꽀.RespostaRestServico)this.SendRequest(url, token).Dados();
            // Returns true only for HTTP 200 followed by a successful import. Any other status
            // gives false with nothing logged here.
            if (response.GetStatusCode() == HttpStatusCode.OK) {
                if (this.ImportBenefitXml(response.GetConteudo(), connection)) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns false when the XML fails to parse, the list node is missing, or any item throws.
        /// Documents inserted before a failing item stay in the database.
        /// </summary>
        public bool ImportBenefitXml(string xml, MultiConexaoSybase connection) {
            // documentNumber is reset for each item, so an item without a number node uses 0.
            long documentNumber = 0;
            long documentType;
            try {
                XmlDocument document = new XmlDocument();
                document.LoadXml(xml);
                string key;
                string content;
                DateTime issueDate;
                XmlNode list = document.SelectSingleNode(a.gv.꼥꽴());
                if (list != null) {
                    foreach (XmlNode item in list) {
                        documentNumber = 0;
                        // Type, key and issue date are read from the first matching node and must
                        // be present. If one is missing the read throws and the whole import ends.
                        documentType = Convert.ToInt64(item.SelectNodes(a.gv.꼥꾕())[0].InnerText.ToString());
                        // Source types 1, 2 and 3 become 7, 8 and 9, which are the values
                        // GetEntityCode switches on. Any other value passes through unchanged.
                        switch (documentType) {
                            case 1:
                                documentType = 7;
                                break;
                            case 2:
                                documentType = 8;
                                break;
                            case 3:
                                documentType = 9;
                                break;
                        }
                        if (item.SelectSingleNode(a.gv.꼥꽬()) != null) {
                            documentNumber = Convert.ToInt64(item.SelectNodes(a.gv.꼥꽬())[0].InnerText.ToString());
                        }
                        key = item.SelectNodes(a.gv.꼥꽕())[0].InnerText.ToString();
                        issueDate = Convert.ToDateTime(item.SelectNodes(a.gv.꼥꼶())[0].InnerText.ToString());
                        long entityCode = this.GetEntityCode(documentType, key, connection);
                        // Duplicates are detected by entity code, number and key, so importing the
                        // same XML again inserts nothing new.
                        if (!this.DocumentExists(entityCode, documentNumber, key, connection)) {
                            content = this.WrapXml(item.OuterXml);
                            this.InsertDocument(entityCode, key, documentType, documentNumber, issueDate, content, connection);
                        }
                    }
                    return true;
                }
            } catch (Exception exc) {
                global::꽀.EventLogServico.IncluirLog(a.gv.꼥꼟() + exc.Message, System.Threading.Thread.CurrentThread.Name, a.gv.꼥꾒(), a.gv.꼣(), connection);
            }
            return false;
        }
        /// <summary>
        /// Inserts the document header, then looks up its generated id to store the content. Errors
        /// are logged and rethrown.
        /// </summary>
        public void InsertDocument(long entityCode, string key, long documentType, long documentNumber, DateTime issueDate, string content, MultiConexaoSybase connection) {
            long documentId = 0;
            try {
                StringBuilder command = new StringBuilder();
                command.Length = 0;
                command.Append(a.gv.꼥꽞());
                // The literals 5 and 4 are spliced between command fragments, and the lookup after
                // the insert filters on kind 5.
                command.Append($"{a.gv.꼥꼧()}{5}{a.gv.꼥꽝()}{4}{a.gv.꼥꼜()}");
                var manager = new ODBCManager {
                    CommandModel = command.ToString(),
                    TableName = a.gv.꾉()
                };
                manager.AddArgumentsValue(a.gv.꽷(), entityCode.ToString());
                manager.AddArgumentsValue(a.gv.꾅꽫(), documentNumber.ToString());
                // Every argument is passed as a string; the issue date is formatted with the
                // a.gv.꼥꼫 pattern.
                manager.AddArgumentsValue(a.gv.꼥꽠(), issueDate.ToString(a.gv.꼥꼫()));
                manager.AddArgumentsValue(a.gv.꼥꼽(), documentType.ToString());
                manager.AddArgumentsValue(a.gv.꽃꽎(), key.ToString());
                ((ConexaoDBODBC)connection).ExecuteCommand(manager, false);
                // The id is read back using the same entity, number, type and key, and content is
                // saved only when an id above 0 comes back. Because errors are rethrown,
                // ImportBenefitXml's catch logs a second time and returns false.
                if (this.TryGetDocumentId(entityCode, documentNumber, 5, documentType, key, ref documentId, connection)) {
                    this.SaveDocumentContent(documentId, content, connection);
                }
            } catch (Exception exc) {
                global::꽀.EventLogServico.IncluirLog(a.gv.꼥꼡() + exc.Message, System.Threading.Thread.CurrentThread.Name, a.gv.꼥꼯(), a.gv.꼣(), connection);
                throw;
            }
        }
        /// <summary>
        /// Runs two commands keyed by documentId, which must come from a document that already
        /// exists. The first stores the content after replacing one a.gv string with another. The
        /// second writes today's date, formatted with a.gv.꼻꽕, to the document table.
        /// </summary>
        private void SaveDocumentContent(long documentId, string content, MultiConexaoSybase connection) {
            ODBCManager manager;
            StringBuilder command = new StringBuilder();
            command.Length = 0;
            command.Append(a.gv.꼥꼿());
            manager = new ODBCManager {
                CommandModel = command.ToString(),
                TableName = a.gv.꽃꽝()
            };
            manager.AddArgumentsValue(a.gv.꼠(), documentId.ToString());
            manager.AddArgumentsValue(a.gv.꼴꼲(), content.Replace(a.gv.꼨꽻(), a.gv.꼨꽥()));
            ((ConexaoDBODBC)connection).ExecuteCommand(manager, false);
            
            command.Length = 0;
            command.Append(a.gv.꼥꽔());
            manager = new ODBCManager {
                CommandModel = command.ToString(),
                TableName = a.gv.꾉()
            };
            manager.AddArgumentsValue(a.gv.꽃꼜(), DateTime.Today.ToString(a.gv.꼻꽕()).ToString());
            manager.AddArgumentsValue(a.gv.꼠(), documentId.ToString());
            ((ConexaoDBODBC)connection).ExecuteCommand(manager, false);
        }
        /// <summary>
        /// A token equal to a.gv.꽵() sends no authorization object. The response is wrapped through
        /// DefinirDados, and DownloadBenefit unwraps it with Dados() and a cast.
        /// </summary>
        public 꽀.ResultadoOperacao SendRequest(string url, string token) {
            꽀.ResultadoOperacao result = new 꽀.ResultadoOperacao();
            var client = new 꽷.FabricaRequisicoesGarveLia();
            꽀.RespostaRestServico response;
            var authorization = new global::꽫.ChaveAutorizacao(token);
            if (token == a.gv.꽵()) {
                authorization = null;
            }
            var request = client.꽀(url, a.gv.꽵(), global::꽀.RequisicaoRestServico.EMethod.GET, authorization);
    
            request.SetContentType(a.gv.꼴꼾());
            request.SetUserAgent(global::꽫.꽫꽈.꽀());
            response = request.Enviar(a.gv.꽵());
            result.DefinirDados(response);
            return result;
        }
        /// <summary>
        /// Called only on DownloadBenefit's secondaryUrl path. The provider's result is converted
        /// with ConversorSecureString.꽀.
        /// </summary>
        public string GetToken() {
            var tokenProvider = new ChaveApiOnvioMessenger();
            return ConversorSecureString.꽀(tokenProvider.꽀(true));
        }
        /// <summary>
        /// Type 7 selects one table and query, while 8 and 9 share another; any other type keeps
        /// the a.gv.꽵() values. Example: source type 2 becomes 8 and uses the second query. Returns
        /// 0 when no row matches the key, and ImportBenefitXml still passes that 0 to the duplicate
        /// check and insert.
        /// </summary>
        public long GetEntityCode(long documentType, string key, MultiConexaoSybase connection) {
            string command = a.gv.꽵();
            string tableName = a.gv.꽵();
            long entityCode = 0;
            switch (documentType) {
                case 7:
                    tableName = a.gv.꽗꽪();
                    command = a.gv.꼥꽉();
                    break;
                case 8:
                case 9:
                    tableName = a.gv.꽗꼰();
                    command = a.gv.꼥꼷();
                    break;
            }
            var manager = new ODBCManager {
                CommandModel = command.ToString(),
                TableName = tableName
            };
            manager.AddArgumentsValue(a.gv.꼨꽘(), key);
            using (DataTable dt = connection.GetDataTable(manager, false)) {
                if (dt.Rows.Count > 0) {
                    entityCode = int.Parse(dt.Rows[0][a.gv.꽷()].ToString());
                }
            }
            return entityCode;
        }
        /// <summary>
        /// True when any row matches entity code, number and key; document type is not part of the
        /// check.
        /// </summary>
        public bool DocumentExists(long entityCode, long documentNumber, string key, MultiConexaoSybase connection) {
            var manager = new ODBCManager {
                CommandModel = a.gv.꼥꼼(),
                TableName = a.gv.꾉()
            };
            manager.AddArgumentsValue(a.gv.꽷(), entityCode.ToString());
            manager.AddArgumentsValue(a.gv.꾅꽫(), documentNumber.ToString());
            manager.AddArgumentsValue(a.gv.꽃꽎(), key);
            using (DataTable dt = connection.GetDataTable(manager, false)) {
                if (dt.Rows.Count > 0) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The query text is seven fragments joined in this order. The id from the first row is
        /// copied to documentId, and true is returned only when it is above 0.
        /// </summary>
        private bool TryGetDocumentId(long entityCode, long documentNumber, long kind, long documentType, string key, ref long documentId, MultiConexaoSybase connection) {
            long foundId = 0;
            StringBuilder command = new StringBuilder();
            command.Length = 0;
            command.Append(a.gv.꼥꼾());
            command.Append(a.gv.꼥꽚());
            command.Append(a.gv.꽪());
            command.Append(a.gv.꼥꼪());
            command.Append(a.gv.꼥꽓());
            command.Append(a.gv.꼥꽨());
            command.Append(a.gv.꼥꽅());
            var manager = new ODBCManager {
                CommandModel = command.ToString(),
                TableName = a.gv.꾉()
            };
            manager.AddArgumentsValue(a.gv.꽷(), entityCode.ToString());
            manager.AddArgumentsValue(a.gv.꾅꽫(), documentNumber.ToString());
            manager.AddArgumentsValue(a.gv.꼥꼽(), documentType.ToString());
            manager.AddArgumentsValue(a.gv.꾅꽊(), kind.ToString());
            manager.AddArgumentsValue(a.gv.꽃꽎(), key);
            using (DataTable dt = connection.GetDataTable(manager, false)) {
                foundId = Convert.ToInt64(dt.Rows[0][a.gv.꼠()]);
                documentId = foundId;
            }
            return foundId > 0;
        }
        /// <summary>
        /// Matches on the Guid rendered with ToString; ProcessBenefits uses the result to skip
        /// inserts.
        /// </summary>
        public bool ManifestBenefitExists(Guid benefitId, MultiConexaoSybase connection) {
            var manager = new ODBCManager {
                CommandModel = a.gv.꼥꽧(),
                TableName = a.gv.꼥꽽()
            };
            manager.AddArgumentsValue(a.gv.꼥꽷(), benefitId.ToString());
            using (DataTable dt = connection.GetDataTable(manager, false)) {
                if (dt.Rows.Count > 0) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Places two fragments before and two after the item's OuterXml, and this wrapped text is
        /// what InsertDocument stores.
        /// </summary>
        public string WrapXml(string innerXml) {
            StringBuilder builder = new StringBuilder();
            builder.Append(a.gv.꼥꾁());
            builder.Append(a.gv.꼥꼭());
            builder.Append(innerXml);
            builder.Append(a.gv.꼥꼛());
            builder.Append(a.gv.꼥꼸());
            return builder.ToString();
        }
    }
}
