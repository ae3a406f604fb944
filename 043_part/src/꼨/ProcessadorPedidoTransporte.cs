/*
 * Takes requests from JSON into the database and later turns stored rows into orders.
 * ImportaSolicitacoes stores each request whose Guid ExisteSolicitacao does not find, and advances
 * the last-request timestamp through ControleUltimaAtualizacao. ProcessaSolicitacoesPendentes
 * reads stored rows and passes each to VerificaPermissao. That method picks a document, calls a
 * REST service through ObtemRespostaAutorizacao and, on an OK reply, hands the XML body to
 * CadastraPedidoTransporte. CadastraPedidoTransporte parses the XML in one transaction, resolves
 * the passenger, takes an id from ObtemIdSequencial and writes rows through InsereNovoPedido and
 * InsereCodigoPedido. Only after it succeeds does the caller mark the row.
 */
using System;
using System.Data;
using System.Net;
using System.Threading;
using System.Text;
using System.Xml;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Util;
using ConexoesDBODBC.Sybase;
using atendimento.Enums;
using Newtonsoft.Json;

namespace 꼨
{
    public class ProcessadorPedidoTransporte
    {
        /// <summary>
        /// ControleUltimaAtualizacao has no fields, so one instance can serve every call on this
        /// object.
        /// </summary>
        private ControleUltimaAtualizacao controleUltimaAtualizacao = new ControleUltimaAtualizacao();

        /// <summary>
        /// indicador is written only after every request was handled. If deserialization or any
        /// database call throws, the error is logged and indicador keeps the caller's value.
        /// Requests inserted before the failure stay in the database, because no transaction is
        /// opened here.
        /// </summary>
        public void ImportaSolicitacoes(string json, MultiConexaoSybase bdSybase, ref bool indicador)
        {
            StringBuilder consulta = new StringBuilder();

            try
            {
                global::꽇.DocumentoPedidoTransporte dados = JsonConvert.DeserializeObject<global::꽇.DocumentoPedidoTransporte>(json);

                // Each of the two flags becomes 1 unless it is false, and the same pair is stored
                // on every request of the document.
                int indicadorRetorno = dados.꼳꼱.꾗꽁 != false ? 1 : 0;
                int indicadorAdicional = dados.꼳꼱.꾗꽳 != false ? 1 : 0;

                foreach (꼨꾋 solicitacao in dados.꼳꼱.꾗꽛)
                {
                    if (!ExisteSolicitacao(solicitacao.꾗꽧, bdSybase))
                    {
                        // The builder is cleared so each command holds only the two fragments
                        // appended for this request.
                        consulta.Length = 0;
                        consulta.Append(a.gv.꼥꼨());
                        consulta.Append(a.gv.꼥꽒());

                        ODBCManager comando = new ODBCManager
                        {
                            CommandModel = consulta.ToString(),
                            TableName = a.gv.꼥꾈()
                        };

                        comando.AddArgumentsValue(a.gv.꼥꽷(), solicitacao.꾗꽧.ToString());
                        comando.AddArgumentsValue(a.gv.꼥꽇(), solicitacao.꾗꼭.ToString());
                        comando.AddArgumentsValue(a.gv.꼥꽋(), solicitacao.꾗꼸.ToString());
                        // ToLocalTime treats an Unspecified value as UTC, so both dates are stored
                        // in the server's local time. VerificaPermissao relies on this when it
                        // compares the second value, read back as dtAdd, with DateTime.Now.
                        comando.AddArgumentsValue(a.gv.꼥꽰(), solicitacao.꾗꾁.ToLocalTime().ToString(a.gv.꼥꾅()));
                        comando.AddArgumentsValue(a.gv.꼥꼲(), solicitacao.꾗꼛.ToLocalTime().ToString(a.gv.꼥꾅()));
                        comando.AddArgumentsValue(a.gv.꼥꽿(), indicadorRetorno.ToString());
                        comando.AddArgumentsValue(a.gv.꼥꾉(), indicadorAdicional.ToString());
                        comando.AddArgumentsValue(a.gv.꼨꽣(), solicitacao.꾗꾆.ToString());

                        ((ConexaoDBODBC)bdSybase).ExecuteCommand(comando, false);
                    }

                    // This runs for every request, including ones already stored, so the
                    // last-request timestamp can still advance; the controller writes only when
                    // the date is later.
                    controleUltimaAtualizacao.AtualizaDataUltimaSolicitacao(solicitacao.꾗꾁, bdSybase);
                }

                indicador = indicadorRetorno == 1;
            }
            catch (Exception ex)
            {
                // The log text is the fixed prefix followed by the exception message; no exception
                // leaves this method.
                global::꽀.EventLogServico.IncluirLog(a.gv.꼥꽄() + ex.Message, Thread.CurrentThread.Name, a.gv.꼥꼵(), a.gv.꼣(), bdSybase);
            }
        }
        /// <summary>
        /// Each selected row is checked by VerificaPermissao. On success the row is updated with
        /// the current time, the value 1 and its own a.gv.꽵꽧() key; rows that fail the check are
        /// left unchanged. An exception on one row stops the rows after it. The result is
        /// GeneralReturns.Success whether or not an exception was logged.
        /// </summary>
        public GeneralReturns ProcessaSolicitacoesPendentes(MultiConexaoSybase bdSybase)
        {
            StringBuilder consulta = new StringBuilder();

            try
            {
                ODBCManager comandoSelecao = new ODBCManager
                {
                    CommandModel = a.gv.꼥꾐(),
                    TableName = a.gv.꼥꽪()
                };

                using (DataTable solicitacoes = bdSybase.GetDataTable(comandoSelecao, false))
                {
                    foreach (DataRow linha in solicitacoes.Rows)
                    {
                        // The columns are converted with Convert, so a DBNull in a date or integer
                        // column throws and ends the loop through the catch below.
                        if (VerificaPermissao(linha[a.gv.꼥꽇()].ToString(),
                            linha[a.gv.꼥꽋()].ToString(),
                            Convert.ToDateTime(linha[a.gv.꼥꽰()]),
                            Convert.ToDateTime(linha[a.gv.꼥꼲()]),
                            Convert.ToInt32(linha[a.gv.꼥꽿()]),
                            Convert.ToInt32(linha[a.gv.꼥꾉()]),
                            linha[a.gv.꼨꽣()].ToString(),
                            bdSybase))
                        {
                            consulta.Length = 0;
                            consulta.Append(a.gv.꼥꼰());

                            ODBCManager comandoAtualizacao = new ODBCManager
                            {
                                CommandModel = consulta.ToString(),
                                TableName = a.gv.꼥꾈()
                            };

                            // This update runs after CadastraPedidoTransporte has already
                            // committed, outside that transaction.
                            comandoAtualizacao.AddArgumentsValue(a.gv.꾅꽔(), DateTime.Now.ToString(a.gv.꼥꾅()));
                            comandoAtualizacao.AddArgumentsValue(a.gv.꼺꽘(), 1);
                            comandoAtualizacao.AddArgumentsValue(a.gv.꽵꽧(), linha[a.gv.꽵꽧()]);

                            ((ConexaoDBODBC)bdSybase).ExecuteCommand(comandoAtualizacao, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(a.gv.꼥꾃() + ex.Message, Thread.CurrentThread.Name, a.gv.꼥꽩(), a.gv.꼣(), bdSybase);
            }

            return GeneralReturns.Success;
        }
        /// <summary>
        /// Returns true when the lookup by the Guid's ToString() text returns any row; this is the
        /// same form the Guid is bound in at insertion.
        /// </summary>
        public bool ExisteSolicitacao(Guid idSolicitacao, MultiConexaoSybase bdSybase)
        {
            ODBCManager comando = new ODBCManager
            {
                CommandModel = a.gv.꼥꼠(),
                TableName = a.gv.꼥꾈()
            };

            comando.AddArgumentsValue(a.gv.꼥꽷(), idSolicitacao.ToString());

            using (DataTable tabela = bdSybase.GetDataTable(comando, false))
            {
                if (tabela.Rows.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Chooses the document to send. Within 60 minutes of dtAdd and when gratuidade is not 1,
        /// it sends docOrigem with estadoOrigem left at a.gv.꽵(). Otherwise it sends docDestino
        /// with the value from ObtemDadosOrigem. For example, a row added 30 minutes ago with
        /// gratuidade 0 uses docOrigem; a row added 90 minutes ago, or any row with gratuidade 1,
        /// uses docDestino.
        /// </summary>
        private bool VerificaPermissao(string docOrigem, string docDestino, DateTime data, DateTime dtAdd, int existeVt, int gratuidade, string idQRCode, MultiConexaoSybase bdSybase)
        {
            string estadoOrigem = a.gv.꽵();
            string docConsulta = a.gv.꽵();

            // dtAdd was stored as local time, so it is compared with the local clock for the
            // 60-minute window.
            if (DateTime.Now.Subtract(dtAdd).TotalMinutes < 60 && gratuidade != 1)
            {
                docConsulta = docOrigem;
            }
            else
            {
                estadoOrigem = ObtemDadosOrigem();
                docConsulta = docDestino;
            }

            // The cast back to RespostaRestServico matches what ObtemRespostaAutorizacao stores
            // with DefinirDados.
            global::꽀.RespostaRestServico consultaCPF = (global::꽀.RespostaRestServico)ObtemRespostaAutorizacao(docConsulta, estadoOrigem).Dados();

            // Because && short-circuits, the reply is parsed and written only on 200 OK. A false
            // from CadastraPedidoTransporte means its transaction was rolled back.
            if (consultaCPF.GetStatusCode() == HttpStatusCode.OK && CadastraPedidoTransporte(consultaCPF.GetConteudo(), idQRCode, bdSybase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends a GET for documento, with conteudo wrapped in a ChaveAutorizacao as the body. When
        /// conteudo equals a.gv.꽵(), which is the value VerificaPermissao leaves on its docOrigem
        /// branch, no body is sent. Exceptions while sending are not caught here or in
        /// VerificaPermissao and reach the catch in ProcessaSolicitacoesPendentes.
        /// </summary>
        public global::꽀.ResultadoOperacao ObtemRespostaAutorizacao(string documento, string conteudo)
        {
            global::꽀.ResultadoOperacao _response = new global::꽀.ResultadoOperacao();
            global::꽷.FabricaRequisicoesGarveLia cliente = new global::꽷.FabricaRequisicoesGarveLia();

            global::꽫.ChaveAutorizacao corpo = new global::꽫.ChaveAutorizacao(conteudo);

            if (conteudo == a.gv.꽵())
            {
                corpo = null;
            }

            // The request object comes from cliente.꽀 with the document and the GET method; its
            // content type and user agent are set before Enviar.
            global::꽀.RequisicaoRestServico responseApi = cliente.꽀(documento,
                                   a.gv.꽵(),
                                   global::꽀.RequisicaoRestServico.EMethod.GET,
                                   corpo);

            responseApi.SetContentType(a.gv.꼴꼾());
            responseApi.SetUserAgent(global::꽫.꽫꽈.꽀());

            global::꽀.RespostaRestServico respostaApi = responseApi.Enviar(a.gv.꽵());
            _response.DefinirDados(respostaApi);
            return _response;
        }

        /// <summary>
        /// Returns the string that ConversorSecureString.꽀 makes from origem.꽀(true).
        /// VerificaPermissao passes it as conteudo on its docDestino branch.
        /// </summary>
        public string ObtemDadosOrigem()
        {
            ChaveApiOnvioMessenger origem = new ChaveApiOnvioMessenger();
            string request = ConversorSecureString.꽀(origem.꽀(true));
            return request;
        }

        /// <summary>
        /// Writes everything for one reply in a single transaction. It commits and returns true
        /// when the whole XML was processed, and rolls back and returns false on any exception or
        /// when the document has no second child node. Children are read in document order, and the
        /// order matters. The identity node sets passengerId and, like the nodes matching a.gv.꼥꼴()
        /// or a.gv.꼥꽗(), adds its XML to jsonVoucherValidation. That text is consumed only when a
        /// node matching a.gv.꼥꽮() is reached, so nodes after it do not reach that order.
        /// </summary>
        public bool CadastraPedidoTransporte(string TransportRequest, string idQRCode, MultiConexaoSybase bdSybase)
        {
            string jsonVoucherValidation = a.gv.꽵();
            try
            {
                ((ConexaoDBODBC)bdSybase).BeginTransaction();

                XmlDocument xml = new XmlDocument();

                // LoadXml throws on malformed text, which ends in the rollback in the catch.
                xml.LoadXml(TransportRequest);

                // This is the document's second child node; for a document that opens with an XML
                // declaration, that is the root element.
                var nodeMessageBodys = xml.ChildNodes[1];

                if (nodeMessageBodys != null)
                {
                    long passengerId = 0;

                    string cpfPassageiro = a.gv.꽵();
                    string rgPassageiro = cpfPassageiro;

                    foreach (XmlNode nodeMessageBody in nodeMessageBodys)
                    {
                        // Top-level names are lowercased before comparing, while the nested names
                        // below are compared exactly as written.
                        string dsNameNodeMessageBody = nodeMessageBody.Name.ToLower();

                        if (dsNameNodeMessageBody == a.gv.꼥꽍())
                        {
                            if (nodeMessageBody.SelectSingleNode(a.gv.꼥꽣()).ChildNodes.Count > 0)
                            {
                                foreach (XmlNode nodeIdentityDocument in nodeMessageBody.SelectSingleNode(a.gv.꼥꽣()).ChildNodes)
                                {
                                    if (nodeIdentityDocument.Name == a.gv.꼥꽃())
                                    {
                                        cpfPassageiro = nodeIdentityDocument.InnerText.ToString();
                                    }
                                    else if (nodeIdentityDocument.Name == a.gv.꼥꽦())
                                    {
                                        rgPassageiro = nodeIdentityDocument.InnerText.ToString();
                                    }
                                }

                                // A CPF with any characters is used in preference to the RG.
                                // idQRCode is the second argument, so when it is non-empty
                                // BuscaPassageirosPorDocumento searches by idQRCode, not by the
                                // document. passengerId stays 0 when no row is found or no
                                // identity node comes first.
                                passengerId = cpfPassageiro.Length > 0 ? BuscaPassageirosPorDocumento(cpfPassageiro, idQRCode, bdSybase) : BuscaPassageirosPorDocumento(rgPassageiro, idQRCode, bdSybase);
                            }

                            jsonVoucherValidation = ConcatenaByteArrayToString(jsonVoucherValidation, nodeMessageBody.OuterXml);
                        }
                        else if (dsNameNodeMessageBody == a.gv.꼥꼴() || dsNameNodeMessageBody == a.gv.꼥꽗())
                        {
                            jsonVoucherValidation = ConcatenaByteArrayToString(jsonVoucherValidation, nodeMessageBody.OuterXml);
                        }
                        else if (dsNameNodeMessageBody == a.gv.꼥꽮())
                        {
                            // Each matching node gets its own Guid and a fresh id, so two such
                            // nodes in one reply produce two separate orders.
                            string transportRequestUid = Guid.NewGuid().ToString();

                            string emissorMessageGroupJson = EmissorGerabilhetePassagemDecrypt(nodeMessageBody.OuterXml, jsonVoucherValidation, transportRequestUid, passengerId);

                            // Parsed in the current culture; a missing node throws a
                            // NullReferenceException and the whole reply is rolled back.
                            DateTime departureStartTime = Convert.ToDateTime(nodeMessageBody.SelectSingleNode(a.gv.꼥꽎()).InnerText.ToString());

                            // The id is max plus one, read inside this transaction.
                            long idPedidoTransporte = ObtemIdSequencial(bdSybase);
                            // Numbering restarts at 1 for each node; InsereNovoPedido writes the
                            // code row only for sequence 1.
                            int seqLogPedido = 1;

                            foreach (XmlNode boardingForeachVehicleGroup in nodeMessageBody.ChildNodes)
                            {
                                if (boardingForeachVehicleGroup.Name == a.gv.꼥꽼())
                                {
                                    // Each optional field takes the first matching node's text, or
                                    // a.gv.꽵() when the node is absent.
                                    var idTipoAnexo = boardingForeachVehicleGroup.SelectSingleNode(a.gv.꼥꽵()) != null ? boardingForeachVehicleGroup.SelectNodes(a.gv.꼥꽵())[0].InnerText.ToString() : a.gv.꽵();
                                    var flTipoAnexo = boardingForeachVehicleGroup.SelectSingleNode(a.gv.꼥꼹()) != null ? boardingForeachVehicleGroup.SelectNodes(a.gv.꼥꼹())[0].InnerText.ToString() : a.gv.꽵();
                                    var cdMeioPagamento = boardingForeachVehicleGroup.SelectSingleNode(a.gv.꼥꼺()) != null ? boardingForeachVehicleGroup.SelectNodes(a.gv.꼥꼺())[0].InnerText.ToString() : a.gv.꽵();
                                    var cdLinha = boardingForeachVehicleGroup.SelectSingleNode(a.gv.꼥꼴()) != null ? boardingForeachVehicleGroup.SelectNodes(a.gv.꼥꼴())[0].InnerText.ToString() : a.gv.꽵();
                                    var vlTarifa = boardingForeachVehicleGroup.SelectSingleNode(a.gv.꽍꽦()) != null ? boardingForeachVehicleGroup.SelectNodes(a.gv.꽍꽦())[0].InnerText.ToString().IndexOf(a.gv.꼻꽊()) > -1 ? Convert.ToDouble(boardingForeachVehicleGroup.SelectNodes(a.gv.꽍꽦())[0].InnerText.ToString().Replace(a.gv.꼻꽊(), a.gv.꽵())) / 100 : Convert.ToDouble(boardingForeachVehicleGroup.SelectNodes(a.gv.꽍꽦())[0].InnerText.ToString()) : 0;

                                    InsereNovoPedido(idPedidoTransporte,
                                                         passengerId,
                                                         seqLogPedido,
                                                         departureStartTime,
                                                         idTipoAnexo,
                                                         flTipoAnexo,
                                                         vlTarifa,
                                                         cdMeioPagamento,
                                                         cdLinha,
                                                         emissorMessageGroupJson,
                                                         transportRequestUid,
                                                         bdSybase);

                                    seqLogPedido++;
                                }

                            }
                        }
                    }

                    ((ConexaoDBODBC)bdSybase).CommitTransaction();
                    return true;
                }
            }
            catch (Exception ex)
            {
                ((ConexaoDBODBC)bdSybase).RollbackTransaction();
                global::꽀.EventLogServico.IncluirLog(a.gv.꼥꼥() + ex.Message, Thread.CurrentThread.Name, a.gv.꼥꼦(), a.gv.꼣(), bdSybase);
                return false;
            }

            ((ConexaoDBODBC)bdSybase).RollbackTransaction();
            return false;
        }

        /// <summary>
        /// The second argument picks the lookup. When rgPassageiro is empty, a.gv.꼥꽏() is appended
        /// and cpfPassageiro is bound as a.gv.꽇(). Otherwise a.gv.꼥꾑() is appended and rgPassageiro
        /// is bound as a.gv.꼨꽣(), the same name under which idQRCode is stored. Only the first
        /// row's a.gv.꽷() column is read, through int.Parse, which throws outside the Int32 range.
        /// The method returns 0 when no row matches.
        /// </summary>
        public long BuscaPassageirosPorDocumento(string cpfPassageiro, string rgPassageiro, MultiConexaoSybase bdSybase)
        {
            string consultaSqlPassageiros = a.gv.꽵();
            bool isCpf;
            long idPassageiro = 0;

            consultaSqlPassageiros = a.gv.꼥꽆();

            if (rgPassageiro.ToString().Length == 0)
            {
                consultaSqlPassageiros += a.gv.꼥꽏();
                isCpf = false;
            }
            else
            {
                consultaSqlPassageiros += a.gv.꼥꾑();
                isCpf = true;
            }

            ODBCManager commandPassageiro = new ODBCManager
            {
                CommandModel = consultaSqlPassageiros.ToString(),
                TableName = a.gv.꽦꾀()
            };

            if (isCpf)
            {
                commandPassageiro.AddArgumentsValue(a.gv.꼨꽣(), rgPassageiro);
            }
            else
            {
                commandPassageiro.AddArgumentsValue(a.gv.꽇(), cpfPassageiro);
            }

            using (DataTable passageiros = bdSybase.GetDataTable(commandPassageiro, true))
            {
                if (passageiros.Rows.Count > 0)
                {
                    idPassageiro = int.Parse(passageiros.Rows[0][a.gv.꽷()].ToString());
                }
            }

            return idPassageiro;
        }

        /// <summary>
        /// Inserts one order row and runs inside the caller's transaction, so a failure here rolls
        /// back every row of the reply. idPassageiro is bound twice, under a.gv.꽷() and a.gv.꼹꾊().
        /// The value bound as a.gv.꽃꼜() is the date of the insert, not the departure.
        /// </summary>
        public void InsereNovoPedido(long idPedidoTransporte, long idPassageiro, int seqLogPedido, DateTime departureStartTime, string idTipoAnexo, string flTipoAnexo,
            double vlTarifa, string cdMeioPagamento, string cdLinha, string emissorMessageGroupJson, string transportRequestUid, MultiConexaoSybase bdSybase)
        {
            StringBuilder consultaInsertTPSendAutorizaAter = new StringBuilder();
            consultaInsertTPSendAutorizaAter.Length = 0;
            consultaInsertTPSendAutorizaAter.Append(a.gv.꼥꼱());
            consultaInsertTPSendAutorizaAter.Append(a.gv.꼥꾊());

            ODBCManager commandInsertTP_SEND_AUTORIZA_ATER = new ODBCManager
            {
                CommandModel = consultaInsertTPSendAutorizaAter.ToString(),
                TableName = a.gv.꼥꽟()
            };

            commandInsertTP_SEND_AUTORIZA_ATER.AddArgumentsValue(a.gv.꼠(), idPedidoTransporte.ToString());
            commandInsertTP_SEND_AUTORIZA_ATER.AddArgumentsValue(a.gv.꽷(), idPassageiro.ToString());
            commandInsertTP_SEND_AUTORIZA_ATER.AddArgumentsValue(a.gv.꾅꽫(), seqLogPedido.ToString());
            commandInsertTP_SEND_AUTORIZA_ATER.AddArgumentsValue(a.gv.꼥꽌(), departureStartTime.ToString(a.gv.꼥꼫()));
            commandInsertTP_SEND_AUTORIZA_ATER.AddArgumentsValue(a.gv.꼥꽤(), idTipoAnexo.ToString());
            commandInsertTP_SEND_AUTORIZA_ATER.AddArgumentsValue(a.gv.꼥꾂(), flTipoAnexo.ToString());
            commandInsertTP_SEND_AUTORIZA_ATER.AddArgumentsValue(a.gv.꼪(), vlTarifa);
            commandInsertTP_SEND_AUTORIZA_ATER.AddArgumentsValue(a.gv.꼥꽖(), cdMeioPagamento.ToString());
            commandInsertTP_SEND_AUTORIZA_ATER.AddArgumentsValue(a.gv.꼥꾔(), cdLinha.ToString());
            commandInsertTP_SEND_AUTORIZA_ATER.AddArgumentsValue(a.gv.꼹꾊(), idPassageiro.ToString());
            commandInsertTP_SEND_AUTORIZA_ATER.AddArgumentsValue(a.gv.꼥꽢(), transportRequestUid.ToString());
            commandInsertTP_SEND_AUTORIZA_ATER.AddArgumentsValue(a.gv.꽃꼜(), DateTime.Today.ToString(a.gv.꼻꽕()).ToString());

            ((ConexaoDBODBC)bdSybase).ExecuteCommand(commandInsertTP_SEND_AUTORIZA_ATER, true);

            // Only the first vehicle group of a node writes the code row, so each order id gets
            // that row once.
            if (seqLogPedido == 1)
            {
                InsereCodigoPedido(idPedidoTransporte, emissorMessageGroupJson, bdSybase);
            }
        }

        /// <summary>
        /// The transportRequestUid parameter receives emissorMessageGroupJson from
        /// InsereNovoPedido. Every occurrence of a.gv.꼨꽻() in it is replaced with a.gv.꼨꽥() before
        /// binding.
        /// </summary>
        private void InsereCodigoPedido(long idPedidoTransporte, string transportRequestUid, MultiConexaoSybase bdSybase)
        {
            ODBCManager commandInsertTPCdMembroPasaporte;

            StringBuilder consultaInsertTPCdMembroPasaporte = new StringBuilder();
            consultaInsertTPCdMembroPasaporte.Length = 0;
            consultaInsertTPCdMembroPasaporte.Append(a.gv.꼥꾋());

            commandInsertTPCdMembroPasaporte = new ODBCManager
            {
                CommandModel = consultaInsertTPCdMembroPasaporte.ToString(),
                TableName = a.gv.꼥꽐()
            };

            commandInsertTPCdMembroPasaporte.AddArgumentsValue(a.gv.꼠(), idPedidoTransporte.ToString());
            commandInsertTPCdMembroPasaporte.AddArgumentsValue(a.gv.꼴꼲(), transportRequestUid.Replace(a.gv.꼨꽻(), a.gv.꼨꽥()));

            ((ConexaoDBODBC)bdSybase).ExecuteCommand(commandInsertTPCdMembroPasaporte, true);
        }
        /// <summary>
        /// Reads the current maximum id and adds one, so 41 becomes 42. Rows[0] is read directly;
        /// if the query returns no row or a DBNull, the exception ends in the caller's rollback.
        /// </summary>
        private long ObtemIdSequencial(MultiConexaoSybase bdSybase)
        {
            long idPedidoTransporte = 0;

            StringBuilder consultaSelecaoMaxIdPedidoTransporte = new StringBuilder();
            consultaSelecaoMaxIdPedidoTransporte.Length = 0;
            consultaSelecaoMaxIdPedidoTransporte.Append(a.gv.꼥꼾());
            consultaSelecaoMaxIdPedidoTransporte.Append(a.gv.꼥꼩());

            ODBCManager commandSelecaoMaxIdPedidoTransporte = new ODBCManager
            {
                CommandModel = consultaSelecaoMaxIdPedidoTransporte.ToString(),
                TableName = a.gv.꼥꽟()
            };

            using (DataTable maxIdPedidoTransporte = bdSybase.GetDataTable(commandSelecaoMaxIdPedidoTransporte, true))
            {
                idPedidoTransporte = Convert.ToInt64(maxIdPedidoTransporte.Rows[0][a.gv.꼠()]);
                idPedidoTransporte++;
            }

            return idPedidoTransporte;
        }
        /// <summary>
        /// Concatenates a.gv.꼥꽯(), the accumulated text, the node XML and a.gv.꼥꽻(). It then
        /// inserts the passenger part and the id part six characters after the first occurrence of
        /// a.gv.꼥꽥(). Both inserts use the same index, so the id part ends up before the passenger
        /// part. For example, with the marker at index 10, the passenger part goes in at 16 and is
        /// then pushed right by the id part inserted at 16.
        /// </summary>
        public string EmissorGerabilhetePassagemDecrypt(string dsXmlBoardingForeachVehicleGroup, string dsJsonLogPedido, string transportRequestUid, long passengerId)
        {
            StringBuilder dsJsonCompleto = new StringBuilder();
            StringBuilder partePassageiro = new StringBuilder();
            StringBuilder parteId = new StringBuilder();

            parteId.Append(a.gv.꼥꼘());
            parteId.Append(transportRequestUid);
            parteId.Append(a.gv.꼥꼣());

            partePassageiro.Append(a.gv.꼥꼮());
            partePassageiro.Append(passengerId.ToString());
            partePassageiro.Append(a.gv.꼥꾗());

            dsJsonCompleto.Append(a.gv.꼥꽯());
            dsJsonCompleto.Append(dsJsonLogPedido);
            dsJsonCompleto.Append(dsXmlBoardingForeachVehicleGroup);
            dsJsonCompleto.Append(a.gv.꼥꽻());

            dsJsonCompleto.Insert(dsJsonCompleto.ToString().IndexOf(a.gv.꼥꽥()) + 6, partePassageiro.ToString());
            dsJsonCompleto.Insert(dsJsonCompleto.ToString().IndexOf(a.gv.꼥꽥()) + 6, parteId.ToString());

            return dsJsonCompleto.ToString();
        }

        /// <summary>
        /// Plain text concatenation: each argument is appended unless it equals a.gv.꽵(). Equals is
        /// called on the first argument, so a null there throws.
        /// </summary>
        public string ConcatenaByteArrayToString(string concatenatedString, string xmlSring)
        {
            StringBuilder stringBuilder = new StringBuilder();

            if (!concatenatedString.Equals(a.gv.꽵()))
            {
                stringBuilder.Append(concatenatedString);
            }

            if (!xmlSring.Equals(a.gv.꽵()))
            {
                stringBuilder.Append(xmlSring);
            }

            return stringBuilder.ToString();
        }
    }
}
