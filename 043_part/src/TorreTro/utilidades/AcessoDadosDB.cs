/*
 * Reads and writes database rows through the MultiConexaoSybase held in Conexao. Each operation
 * builds an ODBCManager from a command text plus named argument values, then runs it with
 * GetDataTable, or with ExecuteCommand or UpdateDataTable on the connection cast to ConexaoDBODBC.
 * Two static flags keep the results of ExisteBaseDeDados and PossuiModuloOnvio for every instance
 * once they turn true; a false result is queried again on the next call. PermiteProcessamento
 * combines three checks into one yes/no: a connected user, a system-client relationship and a
 * version comparison. GeraLogErros reads the pOrigemTransferencia field, so that field must be
 * assigned before it is called.
 */
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using OnvioMessengerCommons.Enums;
using System;
using System.Data;
using System.Text;
using atendimento.Enums;
using TorreTro.consultas;
using TorreTro.mensageria;
using TorreTro.mensageria.tipos;
using TorreTro.modelos;

namespace TorreTro.utilidades
{
    public class AcessoDadosDB
    {
        /// <summary>
        /// Backing flag for BaseDeDadosOnvioViaOperations. It is static, so it is shared by every
        /// AcessoDadosDB in the process, and only ExisteBaseDeDados assigns it.
        /// </summary>
        private static Boolean eBaseDeDadosOnvioViaOperations = false;
        /// <summary>
        /// Backing flag for ModuloOnvioAtendimento. It is static and shared in the same way, and
        /// only PossuiModuloOnvio assigns it.
        /// </summary>
        private static Boolean possuiModuloOnvioAtendimento = false;

        /// <summary>
        /// Every query goes through this connection, so it must be set before any method runs. Most
        /// write paths cast it to ConexaoDBODBC, so it must be an instance of that type.
        /// </summary>
        private MultiConexaoSybase conexao;

        /// <summary>
        /// Only GeraLogErros reads this field. For the AtendimentoOnvio and OnvioViaOperations
        /// destinations it is cast to OrigemTransferencia, so it must hold that type.
        /// </summary>
        public OrigemTransferenciaBase pOrigemTransferencia;

        private static Boolean BaseDeDadosOnvioViaOperations { get => eBaseDeDadosOnvioViaOperations; set => eBaseDeDadosOnvioViaOperations = value; }
        private static Boolean ModuloOnvioAtendimento { get => possuiModuloOnvioAtendimento; set => possuiModuloOnvioAtendimento = value; }
        public MultiConexaoSybase Conexao { get => conexao; set => conexao = value; }

        /// <summary>
        /// Leaves Conexao null; assign it through the Conexao property before calling any method.
        /// </summary>
        public AcessoDadosDB() { }

        public AcessoDadosDB(MultiConexaoSybase p_quantidadeConexoes)
        {
            this.Conexao = p_quantidadeConexoes;
        }

        public void DescartarConexao()
        {
            // Runs the gv.SqlDescartarConexao() command with the gv.CampoTipo() argument fixed at
            // 6.
            String Desconectar = gv.SqlDescartarConexao();

            ODBCManager pODBCManager = new ODBCManager() { CommandModel = Desconectar };
            pODBCManager.AddArgumentsValue(gv.CampoTipo(), 6);
            ((ConexaoDBODBC)this.Conexao).ExecuteCommand(pODBCManager);

        }
        /// <summary>
        /// Inserts one error row into the table named for TipoErro; the column list and the
        /// argument values are bound separately. The flags decide the stored warning type and text.
        /// eErroErrorHandler wins over everything and yields GeneratedFromError. Otherwise
        /// vCustomDescricao, which defaults to true, replaces the caller's vDescricaoOutros with
        /// gv.MensagemErroInesperado(). For example, (dest, ResendInformation) stores
        /// ResendInformation with the standard text, while (dest, X, false, "msg", false) stores X
        /// with "msg".
        /// </summary>
        public void GeraLogErros(DestinationType TipoErro, WarningType SubtipoErro = WarningType.None, Boolean eErroErrorHandler = false, String vDescricaoOutros = "", Boolean vCustomDescricao = true)
        {
            WarningType WarningTypeFinal;
            StringBuilder strQuery = new StringBuilder();
            String TipoErroString = atendimento.Selects.getNomeTabelaErros(TipoErro);
            String NomeColunaDownload;
            String ValorDeParaColunaDownload;

            // The two Onvio destinations key the row by the numeric origin code; every other
            // destination uses the I_OrigemTran text. The chosen column name is reused as both the
            // column and the argument name at the binding step below.
            if (TipoErro == DestinationType.AtendimentoOnvio || TipoErro == DestinationType.OnvioViaOperations)
            {
                NomeColunaDownload = gv.CampoCodigoOrigemTransferencia();
                ValorDeParaColunaDownload = ((OrigemTransferencia)pOrigemTransferencia).CodigoOrigemTransferencia.ToString();
            }
            else
            {
                NomeColunaDownload = gv.CampoOrigemTran();
                ValorDeParaColunaDownload = pOrigemTransferencia.I_OrigemTran;
            }

            // The subtype is kept unchanged only when both eErroErrorHandler and vCustomDescricao
            // are false. With a custom description, any subtype other than ResendInformation
            // collapses to UnexpectedError.
            if (eErroErrorHandler)
            {
                WarningTypeFinal = WarningType.GeneratedFromError;
            }
            else if (vCustomDescricao)
            {
                WarningTypeFinal = SubtipoErro == WarningType.ResendInformation ? WarningType.ResendInformation : WarningType.UnexpectedError;
                vDescricaoOutros = gv.MensagemErroInesperado();
            }
            else
            {
                WarningTypeFinal = SubtipoErro;
            }

            String CodigoTransferencia;
            // A transfer code of 0 means there is no transfer. The gv.ValorNulo() marker set here
            // is tested again below to bind DBNull instead of 0.
            if (pOrigemTransferencia.CodigoTransferencia == 0)
            {
                CodigoTransferencia = gv.ValorNulo();
            }
            else
            {
                CodigoTransferencia = pOrigemTransferencia.CodigoTransferencia.ToString();
            }

            // The table name and the key column name are concatenated into the command text
            // because they vary per call. The data values are all passed as arguments.
            strQuery.Append(gv.SqlInsertLogErro() + TipoErroString + gv.SqlInsertLogErroColunas() + NomeColunaDownload + gv.SqlInsertLogErroFimColunas());
            strQuery.Append(gv.SqlInsertLogErroValores());
            
            ODBCManager PobjQuery = new ODBCManager { CommandModel = strQuery.ToString() };
            PobjQuery.AddArgumentsValue(gv.CampoTipoDownload(), (Int32)pOrigemTransferencia.Parametros.TipoDownload);
            PobjQuery.AddArgumentsValue(gv.CampoStatusDownload(), (Int32)pOrigemTransferencia.Parametros.StatusDownload);

            if (!CodigoTransferencia.Equals(gv.ValorNulo()))
            {
                PobjQuery.AddArgumentsValue(gv.CampoCodigoTransferencia(), pOrigemTransferencia.CodigoTransferencia); 
            }
            else
            {
                PobjQuery.AddArgumentsValue(gv.CampoCodigoTransferencia(), DBNull.Value);
            }

            PobjQuery.AddArgumentsValue(NomeColunaDownload, ValorDeParaColunaDownload);
            PobjQuery.AddArgumentsValue(gv.CampoTipo(), (int)WarningTypeFinal);
            PobjQuery.AddArgumentsValue(gv.CampoCodigoContador(), pOrigemTransferencia.CodigoContador);
            // The timestamp comes from the local machine clock, not from the server time that
            // GetDateHoraServidor reads.
            PobjQuery.AddArgumentsValue(gv.CampoDataHora(), DateTime.Now);
            // Every row written here is stored with the sent flag set to 1.
            PobjQuery.AddArgumentsValue(gv.CampoEnviado(), 1);
            PobjQuery.AddArgumentsValue(gv.CampoDescricaoOutros(), vDescricaoOutros);

            ((ConexaoDBODBC)this.Conexao).ExecuteCommand(PobjQuery);
        }

        /// <summary>
        /// Records a failed messenger action for the document named in strBody, a JSON
        /// RetornoJson&lt;DocumentoMensagem&gt;; Dados must be present or the cod_doc reads throw.
        /// It makes three round trips: it updates the log situation for the document, counts the
        /// already-sent rows for it, and then updates or inserts the reason row keyed by
        /// cod_log_api_onvio and cod_doc.
        /// </summary>
        public void GeraLogErrorOnvioMessenger(Int64 cod_log_api_onvio, string strBody, WarningType subtipoerro, String vDescricaoOutros = null)
        {
            ChatbotYesNo flaEnviado;
            OnvioMessengerProcessingSituation desSit;
            StringBuilder strQuery = new StringBuilder();
            StringBuilder strSQL = new StringBuilder();
            RetornoJson<DocumentoMensagem> bodyDeserialize = JsonConvert.DeserializeObject<RetornoJson<DocumentoMensagem>>(strBody);


            // Every branch sets the sent flag to Yes; only the situation differs. Any subtype not
            // listed falls to the generic Error situation.
            switch (subtipoerro)
            {
                case WarningType.DocumentAlreadyExistsOnvioMessenger:
                    flaEnviado = ChatbotYesNo.Yes; desSit = OnvioMessengerProcessingSituation.DocumentAlreadyExists; break;
                case WarningType.DocumentAlreadyViewedOnvioMessenger:
                    flaEnviado = ChatbotYesNo.Yes; desSit = OnvioMessengerProcessingSituation.DocumentAlreadyViewed; break;
                case WarningType.PublicationOnvioMessengerError:
                    flaEnviado = ChatbotYesNo.Yes; desSit = OnvioMessengerProcessingSituation.PublicationError; break;
                case WarningType.ResponseClientOnvioMessengerError:
                    flaEnviado = ChatbotYesNo.Yes; desSit = OnvioMessengerProcessingSituation.ResponseClientError; break;
                case WarningType.ResendActionOnvioMessengerToDWError:
                    flaEnviado = ChatbotYesNo.Yes; desSit = OnvioMessengerProcessingSituation.ResendActionDWError; break;
                default:
                    flaEnviado = ChatbotYesNo.Yes; desSit = OnvioMessengerProcessingSituation.Error; break;
            }

            strQuery.Append(gv.SqlUpdateSituacaoLogApi());
            ODBCManager PobjQuery = new ODBCManager { CommandModel = strQuery.ToString() };

            PobjQuery.AddArgumentsValue(gv.CampoSituacao(), desSit);
            PobjQuery.AddArgumentsValue(gv.CampoFlagEnviado(), flaEnviado);
            PobjQuery.AddArgumentsValue(gv.CampoCodigoDocumento(), bodyDeserialize.Dados.cod_doc);

            ((ConexaoDBODBC)this.Conexao).ExecuteCommand(PobjQuery);

            // The count query reads Rows[0] without checking it, so it expects exactly one
            // aggregate row back.
            ODBCManager pODBCManager = new ODBCManager { CommandModel = gv.SqlContagemEnviadoDocumento(), TableName = gv.TabelaLogApi() };
            pODBCManager.AddArgumentsValue(gv.CampoCodigoDocumento(), bodyDeserialize.Dados.cod_doc);
            using (DataTable dtb = this.Conexao.GetDataTable(pODBCManager))
            {
                Boolean vEnviado = Convert.ToInt64(dtb.Rows[0][gv.CampoQuantidadeEnviado()]) > 0;
                ODBCManager updateQueryBuilder = new ODBCManager();

                // A positive count means a reason row already exists for the document, so the
                // reason is updated; otherwise a new one is inserted. The same three arguments
                // serve both statements.
                if (vEnviado)
                {
                    strSQL.Append(gv.SqlUpdateMotivo());
                }
                else
                {
                    strSQL.Append(gv.SqlInsertMotivo());
                }

                string strMotivo = gv.MensagemErroInesperado();

                // An explicit description takes precedence; otherwise the text comes from the
                // description attached to the subtipoerro enum value.
                if (vDescricaoOutros != null)
                {
                    strMotivo = vDescricaoOutros;
                }
                else
                {
                    strMotivo = TorreTro.Vigencia.DescriptionExtension.ObterDescricao(subtipoerro);
                }
                updateQueryBuilder.AddArgumentsValue(gv.CampoMotivo(), strMotivo);
                updateQueryBuilder.AddArgumentsValue(gv.CampoCodigoLogApi(), cod_log_api_onvio);
                updateQueryBuilder.AddArgumentsValue(gv.CampoCodigoDocumento(), bodyDeserialize.Dados.cod_doc);
                updateQueryBuilder.CommandModel = strSQL.ToString();

                ((ConexaoDBODBC)this.Conexao).ExecuteCommand(updateQueryBuilder);
            }

        }

        /// <summary>
        /// Only a true result is cached. While the database reports anything but 1 in the first
        /// cell, each call runs the query again. Once the flag is true, it stays true for the life
        /// of the process.
        /// </summary>
        public Boolean ExisteBaseDeDados()
        {
            if (!BaseDeDadosOnvioViaOperations)
            {
                ODBCManager pODBCManager = new ODBCManager() { CommandModel = gv.SqlExisteBaseOnvioViaOperations(), TableName = gv.TabelaBaseOnvioViaOperations() };
                using (DataTable dtb = this.Conexao.GetDataTable(pODBCManager))
                {
                    BaseDeDadosOnvioViaOperations = Convert.ToInt16(dtb.Rows[0][0]) == 1;
                }
            }
            return BaseDeDadosOnvioViaOperations;
        }

        /// <summary>
        /// Is true when either of the first two columns of the first row equals 1. It is cached the
        /// same way as ExisteBaseDeDados: true sticks, false is re-queried.
        /// </summary>
        public Boolean PossuiModuloOnvio()
        {
            if (!ModuloOnvioAtendimento)
            {
                ODBCManager pODBCManager = new ODBCManager() { CommandModel = gv.SqlPossuiModuloOnvio(), TableName = gv.TabelaParametros() };
                using (DataTable dtb = this.Conexao.GetDataTable(pODBCManager))
                {
                    ModuloOnvioAtendimento = (Convert.ToInt16(dtb.Rows[0][0]) == 1 || Convert.ToInt16(dtb.Rows[0][1]) == 1);
                }
            }
            return ModuloOnvioAtendimento;
        }

        /// <summary>
        /// Is not cached: it queries on every call and requires at least one row back.
        /// </summary>
        public Boolean VerificaSeUtilizaOnvioAtendimento()
        {
            ODBCManager pODBCManager = new ODBCManager() { CommandModel = gv.SqlUtilizaOnvioAtendimento(), TableName = gv.TabelaParametros() };
            using (DataTable dtb = this.Conexao.GetDataTable(pODBCManager))
            {
                return Convert.ToInt16(dtb.Rows[0][0]) == 1;
            }
        }

        /// <summary>
        /// Returns 0 in three cases: when PossuiModuloOnvio is false, when the query yields no row
        /// (Rows[0] throws and is caught), or when any other error occurs. The Guid's text form is
        /// placed directly between the two command fragments rather than bound as an argument.
        /// </summary>
        public int GetCodigoBaseContador(Guid fCodigoContador)
        {
            int fCodigoBase = 0;
            if (this.PossuiModuloOnvio())
            {
                try
                {
                    ODBCManager pODBCManager = new ODBCManager() { CommandModel = gv.SqlCodigoBaseContador() + fCodigoContador.ToString() + gv.SqlCodigoBaseContadorWhere(), TableName = gv.TabelaContador() };
                    using (DataTable dtb = this.Conexao.GetDataTable(pODBCManager))
                    {
                        fCodigoBase = Convert.ToInt32(dtb.Rows[0][0]);
                    }
                }
                catch
                {
                    fCodigoBase = 0;
                }
            }

            return fCodigoBase;
        }

        public bool AtendimentoOnvio_ExisteColunaIdNoResumo()
        {
            Boolean boExisteColuna;
            // Returns false without querying when ExisteBaseDeDados is false. Otherwise it is true
            // if any row matches the MigradoOnvioComDados situation.
            if (ExisteBaseDeDados())
            {
                string strSQL = gv.SqlExisteColunaIdResumo();

                ODBCManager pODBCManager = new ODBCManager() { CommandModel = strSQL, TableName = gv.TabelaResumo() };
                pODBCManager.AddArgumentsValue(gv.CampoSituacao(), Convert.ToInt16(atendimento.DadosEscritorio.Situacao.MigradoOnvioComDados));

                using (DataTable dtb = this.Conexao.GetDataTable(pODBCManager))
                {
                    boExisteColuna = dtb.Rows.Count > 0;
                }
            }
            else
            {
                boExisteColuna = false;
            }

            return boExisteColuna;
        }

        /// <summary>
        /// Asks the connection whether the user named by gv.UsuarioConexaoOnvioAtendimento() is
        /// currently connected.
        /// </summary>
        private Boolean UsuarioEstaConectado()
        {
            return ((ConexaoDBODBC)Conexao).VerificaUsuarioConectado(gv.UsuarioConexaoOnvioAtendimento());
        }

        /// <summary>
        /// A result of true blocks PermiteProcessamento. The paths are: false when the partner
        /// relationship is inactive, when there is no row, or when the situation is not
        /// gv.ValorSim(); true when the stored system name equals gv.NomeSistemaClienteVazio();
        /// otherwise true only if the lookup by name and client id finds a row. Any exception
        /// outside the inner delete yields true.
        /// </summary>
        public Boolean ExisteRelacionamentoSistemaCliente()
        {
            String strSQL = gv.SqlRelacionamentoSistemaCliente();
            Boolean strRetorno = false;

            try
            {
                // The system-client table is read only when the partner relationship for
                // gv.CnpjProdutoCliente() is active.
                if (this.ExisteRelacionamentoSocioEmpresa(gv.CnpjProdutoCliente()))
                {
                    ODBCManager pODBCManager = new ODBCManager() { CommandModel = strSQL, TableName = gv.TabelaRelacionamentoSistemaCliente() };
                    using (DataTable dtb = this.Conexao.GetDataTable(pODBCManager))
                    {
                        if (dtb.Rows.Count > 0)
                        {
                            if (dtb.Rows[0][gv.CampoSituacao()].ToString().Equals(gv.ValorSim()))
                            {
                                string fIDClienteOnvio = dtb.Rows[0][gv.CampoIdClienteOnvio()].ToString();
                                string fNomeSistemaCliente = dtb.Rows[0][gv.CampoNomeSistemaCliente()].ToString();
                                // A name equal to the empty-name marker counts as a valid
                                // relationship without a lookup. Any other name must still match a
                                // row in the system-client table.
                                if (!fNomeSistemaCliente.Trim().Equals(gv.NomeSistemaClienteVazio()))
                                {
                                    string fSqlString = gv.SqlSistemaClientePorId();
                                    ODBCManager updateQueryBuilder = new ODBCManager { CommandModel = fSqlString, TableName = gv.TabelaSistemaCliente() };
                                    updateQueryBuilder.AddArgumentsValue(gv.ParamNomeSistemaCliente(), fNomeSistemaCliente);
                                    updateQueryBuilder.AddArgumentsValue(gv.ParamIdClienteOnvio(), fIDClienteOnvio);
                                    using (DataTable dtb_update = this.Conexao.GetDataTable(updateQueryBuilder))
                                    {
                                        if (dtb_update.Rows.Count > 0)
                                        {
                                            strRetorno = true;
                                        }
                                        else
                                        {
                                            strRetorno = false;
                                        }
                                    }
                                }
                                else
                                {
                                    strRetorno = true;
                                }

                                // When the lookup finds nothing, the relationship row is deleted.
                                // A failure of that delete is swallowed and still leaves the
                                // result false.
                                if (!strRetorno)
                                {
                                    try
                                    {
                                        // Deleta o Relacionamento caso não joine mais
                                        ODBCManager updateDeleteBuilder = new ODBCManager { CommandModel = gv.SqlDeleteRelacionamentoSistemaCliente() };
                                        updateDeleteBuilder.AddArgumentsValue(gv.CampoSituacao(), 0);
                                        ((ConexaoDBODBC)this.Conexao).ExecuteCommand(updateDeleteBuilder);
                                    }
                                    catch
                                    {
                                        strRetorno = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            strRetorno = false;
                        }
                    }
                }
            }
            catch
            {
                // Any failure in the reads above ends in true, and that makes PermiteProcessamento
                // return false.
                strRetorno = true;
            }
            return strRetorno;
        }

        /// <summary>
        /// Only the first row's active column decides the result, compared with gv.ValorSim().
        /// Single quotes in the CNPJ are doubled before it is concatenated into the command. A null
        /// CNPJ concatenates as an empty string.
        /// </summary>
        public Boolean ExisteRelacionamentoSocioEmpresa(string vCNPJProdutoCliente)
        {
            String strSQL;
            Boolean fRetorno = false;

            strSQL = gv.SqlRelacionamentoSocioEmpresa() + vCNPJProdutoCliente?.Replace("'", "''") + gv.SqlRelacionamentoSocioEmpresaWhere();
            ODBCManager pODBCManager = new ODBCManager() { CommandModel = strSQL, TableName = gv.TabelaRelacionamentoSocioEmpresa() };
            using (DataTable dtb = this.Conexao.GetDataTable(pODBCManager))
            {
                if (dtb.Rows.Count > 0)
                {
                    fRetorno = (dtb.Rows[0][gv.CampoRelacionamentoAtivo()].ToString().Equals(gv.ValorSim()));
                }
            }
            return fRetorno;
        }

        /// <summary>
        /// Is true only when no user is connected, no system-client relationship exists, and the
        /// version comparison returns 1. The &amp;&amp; operators short-circuit, so once the
        /// connected-user check fails, the relationship and version queries do not run.
        /// </summary>
        public Boolean PermiteProcessamento()
        {
            return !this.UsuarioEstaConectado() && !this.ExisteRelacionamentoSistemaCliente() && !SituacaoInvalida();
        }

        private Boolean SituacaoInvalida()
        {
            // Treats any CompararVersoes result other than 1 as invalid and ignores the message it
            // returns.
            atendimento.VerificaExecut correlacionador = new atendimento.VerificaExecut(this.Conexao);
            String mensagem;
            return !(correlacionador.CompararVersoes(false, out mensagem) == 1);
        }

        /// <summary>
        /// Is true when the first cell of the first row equals gv.ValorSim(), and false when no row
        /// is returned.
        /// </summary>
        public Boolean ExisteIntegracaoAtiva()
        {
            String strSQL;
            Boolean fRetorno = false;

            strSQL = gv.SqlIntegracaoAtiva();
            ODBCManager pODBCManager = new ODBCManager() { CommandModel = strSQL, TableName = gv.TabelaIntegracaoAtiva() };
            using (DataTable dtb = this.Conexao.GetDataTable(pODBCManager))
            {
                if (dtb.Rows.Count > 0)
                {
                    fRetorno = dtb.Rows[0][0].ToString().Equals(gv.ValorSim());
                }
            }
            return fRetorno;
        }

        public Boolean existeRegistroPendente(Int64 pCodigoContador)
        {
            Boolean retorno;
            StringBuilder vSql = new StringBuilder();

            // Returns false without querying when ExisteBaseDeDados is false. Otherwise it is true
            // if any row matches the pending flag 1 for this contador.
            if (this.ExisteBaseDeDados())
            {
                vSql.Append(gv.SqlRegistrosPendentesSelect());
                vSql.Append(gv.SqlRegistrosPendentesFrom());
                vSql.Append(gv.SqlRegistrosPendentesWhere());
                vSql.Append(gv.SqlRegistrosPendentesOrdem());

                ODBCManager pODBCManager = new ODBCManager() { CommandModel = vSql.ToString(), TableName = gv.TabelaRegistrosPendentes() };
                pODBCManager.AddArgumentsValue(gv.ParamPendente(), 1);
                pODBCManager.AddArgumentsValue(gv.CampoCodigoContador(), pCodigoContador);
                using (DataTable dtb = this.Conexao.GetDataTable(pODBCManager))
                {
                    retorno = dtb.Rows.Count > 0;
                }
            }
            else
            {
                retorno = false;
            }

            return retorno;
        }

        public Boolean existeRegistroPendenteMensagem(Int64 pCodigoContador)
        {
            Boolean retorno;
            StringBuilder vSql = new StringBuilder();

            // Follows the same pattern as existeRegistroPendente with the message FROM, WHERE and
            // ORDER fragments. The SELECT fragment is shared between the two.
            if (this.ExisteBaseDeDados())
            {

                vSql.Append(gv.SqlRegistrosPendentesSelect());
                vSql.Append(gv.SqlMensagensPendentesFrom());
                vSql.Append(gv.SqlMensagensPendentesWhere());
                vSql.Append(gv.SqlMensagensPendentesOrdem());

                ODBCManager pODBCManager = new ODBCManager() { CommandModel = vSql.ToString(), TableName = gv.TabelaMensagensPendentes() };
                pODBCManager.AddArgumentsValue(gv.ParamMensagemPendente(), 1);
                pODBCManager.AddArgumentsValue(gv.CampoCodigoContador(), pCodigoContador);
                using (DataTable dtb = this.Conexao.GetDataTable(pODBCManager))
                {
                    retorno = dtb.Rows.Count > 0;
                }
            }
            else
            {
                retorno = false;
            }

            return retorno;
        }

        /// <summary>
        /// Upserts one row through a DataTable. It selects by origin code and edits the first row
        /// if one comes back, or builds a new row if none does. It then writes the table back with
        /// UpdateDataTable using the same ODBCManager. The parameter hides the field of the same
        /// name. Failures are logged through this parameter's GeraLog and return false.
        /// </summary>
        public Boolean InserirOrigemTransferencia(OrigemTransferencia pOrigemTransferencia)
        {
            try
            {
                StringBuilder NomeTabelaInsertCommand = new StringBuilder();

                NomeTabelaInsertCommand.Append(gv.SqlOrigemTransferenciaSelect());
                NomeTabelaInsertCommand.Append(gv.SqlOrigemTransferenciaFrom());
                NomeTabelaInsertCommand.Append(gv.SqlOrigemTransferenciaWhere());

                DataRow CurrentRow;
                ODBCManager pODBCManager = new ODBCManager() { CommandModel = NomeTabelaInsertCommand.ToString(), TableName = gv.TabelaOrigemTransferencia() };
                pODBCManager.AddArgumentsValue(gv.CampoCodigoOrigemTransferencia(), pOrigemTransferencia.CodigoOrigemTransferencia);
                
                using (DataTable Retorno = this.Conexao.GetDataTable(pODBCManager))
                {
                    Boolean retorno;
                    retorno = Retorno.Rows.Count > 0;

                    if (retorno)
                        CurrentRow = Retorno.Rows[0];
                    else
                        CurrentRow = Retorno.NewRow();

                    CurrentRow[gv.CampoCodigoTransferencia()] = pOrigemTransferencia.CodigoTransferencia;
                    CurrentRow[gv.CampoCodigoOrigemTransferencia()] = pOrigemTransferencia.CodigoOrigemTransferencia;
                    CurrentRow[gv.CampoCodigoContador()] = pOrigemTransferencia.CodigoContador;
                    CurrentRow[gv.CampoDescricao()] = pOrigemTransferencia.Descricao;
                    CurrentRow[gv.CampoCodigoAplicacao()] = atendimento.VerificaExecut.ObterVersaoAplicativo();

                    // Only a newly built row is added; an existing row is already in the table and
                    // is saved as modified.
                    if (!retorno)
                    {
                        Retorno.Rows.Add(CurrentRow);
                    }

                    ((ConexaoDBODBC)this.Conexao).UpdateDataTable(Retorno, pODBCManager);
                    return true;
                }
            }
            catch (Exception ex)
            {
                pOrigemTransferencia.GeraLog(gv.MensagemErroInserirOrigemTransferencia() + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns the count from the first row, 0 when there is no row, and -1 when loading or
        /// converting the count fails. Errors raised by the query itself are not caught and reach
        /// the caller.
        /// </summary>
        public int GetContagemTransferenciaPendente()
        {
            int lReturn = 0;
            String strSQL;
            ConsultaContagem contagem = new ConsultaContagem();
            contagem.Quantidade.SetExpressao(gv.SqlContagemTransferenciaPendente());
            strSQL = contagem.GetSelect(false);
            ODBCManager pODBCManager = new ODBCManager() { CommandModel = strSQL, TableName = gv.TabelaContagemTransferencia() };
            using (DataTable Retorno = this.Conexao.GetDataTable(pODBCManager))
            {
                if (Retorno.Rows.Count > 0)
                {
                    try
                    {
                        DataRow CurrentRow = Retorno.Rows[0];
                        contagem.Carregar(CurrentRow);
                        lReturn = contagem.Quantidade.GetInteiro();
                    }
                    catch (Exception)
                    {
                        lReturn = -1;
                    }
                }
            }
            return lReturn;
        }
        /// <summary>
        /// Runs the same count expression as GetContagemTransferenciaPendente but has no try/catch.
        /// Load or conversion errors therefore propagate instead of becoming -1.
        /// </summary>
        public int GetContagemTransferenciaPendenteFinalizado()
        {
            int lReturn = 0;
            String strSQL;
            ConsultaContagem contagem = new ConsultaContagem();
            contagem.Quantidade.SetExpressao(gv.SqlContagemTransferenciaPendente());
            strSQL = contagem.GetSelect(false);
            ODBCManager pODBCManager = new ODBCManager() { CommandModel = strSQL, TableName = gv.TabelaContagemTransferencia() };
            using (DataTable Retorno = this.Conexao.GetDataTable(pODBCManager))
            {
                if (Retorno.Rows.Count > 0)
                {
                   
                    DataRow CurrentRow = Retorno.Rows[0];
                    contagem.Carregar(CurrentRow);
                    lReturn = contagem.Quantidade.GetInteiro();

                }
            }
            return lReturn;
        }

        public Boolean IsCorreiosValido()
        {
            Boolean bRet = false;
            try
            {
                String strSQL = gv.SqlCorreiosValido();
                ODBCManager pODBCManager = new ODBCManager() { CommandModel = strSQL, TableName = gv.TabelaCorreios() };
                // Filters with level 5 and active 1. The result is true only when the first cell
                // equals 1, and false on no row or on any error.
                pODBCManager.AddArgumentsValue(gv.ParamNivel(), 5);
                pODBCManager.AddArgumentsValue(gv.ParamAtivo(), 1);
                using (DataTable Retorno = this.Conexao.GetDataTable(pODBCManager))
                {
                    bRet = (Convert.ToInt16(Retorno.Rows[0][0]) == 1) ? true : false;
                }
            }
            catch
            {
                /// caso tenha problema ou não encontre retorna false
                bRet = false;
            }
            return bRet;
        }
        /// <summary>
        /// Returns the database server's time shifted by pSegundos; for example, a server time of
        /// 10:00:00 with pSegundos -30 gives 09:59:30. The first cell must hold a DateTime for the
        /// cast. Any failure returns default(DateTime), the same as DateTime.MinValue.
        /// </summary>
        public DateTime GetDateHoraServidor(Int32 pSegundos = 0)
        {
            DateTime lReturn;
            try
            {
                String strSQL = gv.SqlDataHoraServidor();
                ODBCManager pODBCManager = new ODBCManager() { CommandModel = strSQL, TableName = gv.TabelaDataHoraServidor() };
                using (DataTable Retorno = this.Conexao.GetDataTable(pODBCManager))
                {
                    lReturn = (DateTime)Retorno.Rows[0][0];
                    lReturn = lReturn.AddSeconds(pSegundos);
                }

            }
            catch
            {
                lReturn = new DateTime();
            }
            return lReturn;
        }
        
        /// <summary>
        /// Returns the first cell of the first row as text, or String.Empty when there is no row or
        /// any error occurs.
        /// </summary>
        public String GetNumeroGED(Int64 pCodigoContador)
        {
            String strRet = String.Empty;
            try
            {
                String strSQL = gv.SqlNumeroGED();
                ODBCManager pODBCManager = new ODBCManager() { CommandModel = strSQL, TableName = gv.TabelaNumeroGED() };
                pODBCManager.AddArgumentsValue(gv.CampoCodigoContador(), pCodigoContador);
                using (DataTable Retorno = this.Conexao.GetDataTable(pODBCManager))
                {
                    if(Retorno.Rows.Count > 0)
                        strRet = Retorno.Rows[0][0].ToString();

                }

            }
            catch
            {
                strRet = String.Empty;
            }
            return strRet;
        }

        /// <summary>
        /// Dispatches by table type. Any TypeTable value not listed runs nothing and returns false.
        /// </summary>
        public Boolean InserirContratoPendente(Int64 pCodigoContador, string pTabelaContrato, String pCodigoOrigemTransferencia, TypeTable pTypeTable)
        {
            Boolean bRet = false;
            switch (pTypeTable)
            {
                case TypeTable.HONORARIO:
                    bRet = InserirContratoPendenteHonorarioOnvioMessenger(pCodigoOrigemTransferencia, pCodigoContador, pTabelaContrato);
                    break;
                case TypeTable.ESCRITA:
                    bRet = InserirContratoPendenteEscritaOnvioMessenger(pCodigoOrigemTransferencia, pCodigoContador, pTabelaContrato);
                    break;
                case TypeTable.FORLHA:
                    bRet = InserirContratoPendenteFolhaOnvioMessenger(pCodigoOrigemTransferencia, pCodigoContador, pTabelaContrato);
                    break;
                case TypeTable.PLANO_CONTAS:
                    bRet = InserirContratoPendentePlanoContasOnvioMessenger(pCodigoOrigemTransferencia, pCodigoContador, pTabelaContrato);
                    break;
            }
            return bRet;

        }

        /// <summary>
        /// Each insert helper returns true once the command executes and false on any exception.
        /// None of them checks how many rows were written.
        /// </summary>
        private Boolean InserirContratoPendenteHonorarioOnvioMessenger(String pCodigoOrigemTransferencia, Int64 pCodigoContador, String pNomTabela)
        {
            Boolean bRet = true;
            try
            {
                String strSQL = gv.SqlInsertContratoHonorario();
                ODBCManager pODBCManager = new ODBCManager() { CommandModel = strSQL, TableName = gv.TabelaContratoHonorario() };
                pODBCManager.AddArgumentsValue(gv.ParamNomeTabela(), pNomTabela);
                pODBCManager.AddArgumentsValue(gv.ParamSituacaoContrato(), 0);
                pODBCManager.AddArgumentsValue(gv.CampoCodigoContador(), pCodigoContador);
                pODBCManager.AddArgumentsValue(gv.CampoCodigoOrigemTransferencia(), pCodigoOrigemTransferencia);
                ((ConexaoDBODBC)this.Conexao).ExecuteCommand(pODBCManager);
                return bRet;
            }
            catch (Exception)
            {
                bRet = false;
                return bRet;
            }
        }

        private Boolean InserirContratoPendenteEscritaOnvioMessenger(String pCodigoOrigemTransferencia, Int64 pCodigoContador, String pNomTabela)
        {
            Boolean bRet = true;
            try
            {
                String strSQL = gv.SqlInsertContratoEscrita();
                ODBCManager pODBCManager = new ODBCManager() { CommandModel = strSQL, TableName = gv.TabelaContratoEscrita() };
                pODBCManager.AddArgumentsValue(gv.ParamNomeTabela(), pNomTabela);
                pODBCManager.AddArgumentsValue(gv.ParamSituacaoContrato(), 0);
                pODBCManager.AddArgumentsValue(gv.CampoCodigoContador(), pCodigoContador);
                pODBCManager.AddArgumentsValue(gv.CampoCodigoOrigemTransferencia(), pCodigoOrigemTransferencia);
                ((ConexaoDBODBC)this.Conexao).ExecuteCommand(pODBCManager);
                return bRet;
            }
            catch (Exception)
            {
                bRet = false;
                return bRet;
            }
        }

        /// <summary>
        /// Unlike the honorário, escrita and folha inserts, this one binds no contract-situation
        /// argument.
        /// </summary>
        private Boolean InserirContratoPendentePlanoContasOnvioMessenger(String pCodigoOrigemTransferencia, Int64 pCodigoContador, String pNomTabela)
        {
            Boolean bRet = true;
            try
            {
                String strSQL = gv.SqlInsertContratoPlanoContas();
                ODBCManager pODBCManager = new ODBCManager() { CommandModel = strSQL, TableName = gv.TabelaContratoPlanoContas() };
                pODBCManager.AddArgumentsValue(gv.ParamNomeTabela(), pNomTabela);
                pODBCManager.AddArgumentsValue(gv.CampoCodigoContador(), pCodigoContador);
                pODBCManager.AddArgumentsValue(gv.CampoCodigoOrigemTransferencia(), pCodigoOrigemTransferencia);
                ((ConexaoDBODBC)this.Conexao).ExecuteCommand(pODBCManager);
                return bRet;
            }
            catch (Exception)
            {
                bRet = false;
                return bRet;
            }
        }

        private Boolean InserirContratoPendenteFolhaOnvioMessenger(String pCodigoOrigemTransferencia, Int64 pCodigoContador, String pNomTabela)
        {
            Boolean bRet = true;
            try
            {
                String strSQL = gv.SqlInsertContratoFolha();
                ODBCManager pODBCManager = new ODBCManager() { CommandModel = strSQL, TableName = gv.TabelaContratoFolha() };
                pODBCManager.AddArgumentsValue(gv.ParamNomeTabela(), pNomTabela);
                pODBCManager.AddArgumentsValue(gv.ParamSituacaoContrato(), 0);
                pODBCManager.AddArgumentsValue(gv.CampoCodigoContador(), pCodigoContador);
                pODBCManager.AddArgumentsValue(gv.CampoCodigoOrigemTransferencia(), pCodigoOrigemTransferencia);
                ((ConexaoDBODBC)this.Conexao).ExecuteCommand(pODBCManager);
                return bRet;
            }
            catch (Exception)
            {
                bRet = false;
                return bRet;
            }
        }
    }
}
