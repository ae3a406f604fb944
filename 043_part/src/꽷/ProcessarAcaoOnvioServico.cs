/*
 * Processes actions that are sent to, removed from or received from the AtendimentoOnvio
 * destination and a few other destination types, choosing a path by destination and execution
 * group. The banking, ContaAzul and XML/JSON paths first call AguardarGrupoPrincipal and go on
 * only when it returns false. They then build the base SELECT with MontarSelect and hand it to a
 * helper or to the XML/JSON builders, and on chosen outcomes write a callback code back through an
 * UPDATE cut from that SELECT. The receive path refreshes the static online flag and sizes the
 * attempt counters on ControleDestino before it queries, then reads the response and may run an
 * import step. State is shared through base-class fields (Acao, Conexao, ControleDestino, Log,
 * LeitorRespostaApi) and static flags on EventLogServico.
 */
namespace 꽷
{
    /// <summary>
    /// Extends the base action processor with Onvio behaviour; members reach the shared base fields
    /// through the casting accessors below.
    /// </summary>
    public class ProcessarAcaoOnvioServico : 꽀.ProcessarAcaoServico
    {
        /// <summary>
        /// Casts the base Acao to the Onvio action data; this holds when Acao was created by
        /// CriarAcaoPadrao, and any other type makes each call throw InvalidCastException.
        /// </summary>
        protected DadosAcaoOnvioServico DadosAcaoOnvio() => (DadosAcaoOnvioServico)this.Acao;
        /// <summary>
        /// Casts the base ClienteServico to the Onvio API client; every request, JSON execution and
        /// helper construction in this class goes through this cast.
        /// </summary>
        protected 꽇.AtendimentoOnvioMethods ControleRequisicaoOnvio() => (꽇.AtendimentoOnvioMethods)this.ClienteServico;
        /// <summary>
        /// Casts the base MontadorSelect, which the constructor sets to MontarSelectOnvioServico,
        /// so the GUID lookup and control-column queries can reach Onvio-specific methods.
        /// </summary>
        protected MontarSelectOnvioServico ControleMontarSelectOnvio() => (MontarSelectOnvioServico)this.MontadorSelect;
        /// <summary>
        /// Installs the Onvio transfer, SELECT, XML and response-reader collaborators into base
        /// fields; the accessors and the LeitorRespostaApi type checks below rely on these types.
        /// </summary>
        public ProcessarAcaoOnvioServico()
        {
            this.ProcessadorTransferencia = new AcaoCargaInicialOnvioServico();
            this.MontadorSelect = new MontarSelectOnvioServico();
            this.ControleXml = new ControleXmlOnvioServico();
            this.LeitorRespostaApi = new RecebimentoInformacoesOnvioServico();
        }
        /// <summary>
        /// Decides whether the action must wait (true) or may proceed (false); callers only send or
        /// remove when this returns false. When the accounting GUID is missing, or the group is
        /// DadosAdicionaisEmpresa and the Onvio GUID is missing, both GUIDs are looked up and
        /// stored on the action and a database query decides; otherwise it returns false without
        /// any query.
        /// </summary>
        protected override bool AguardarGrupoPrincipal()
        {
            // Defaults to true, so an empty result or a null first value keeps the action waiting.
            bool result = true;
            System.Text.StringBuilder strSbCommand;
            System.Guid gIdEmpresaV = System.Guid.Empty;
            System.Guid gIdEmpresaW = System.Guid.Empty;
            // The GUID placeholders start from this default text and are replaced only when a GUID
            // is found.
            string strDomainMessenger = a.gv.꽵();
            // && binds tighter than ||, so this reads: accounting GUID empty, or (group is
            // DadosAdicionaisEmpresa and Onvio GUID empty). Example: accounting GUID set and Onvio
            // GUID empty in any other group goes straight to the else branch and returns false.
            if (this.DadosAcaoOnvio().GuidContabil() == System.Guid.Empty || ((꽀.DadosAcaoServico)this.DadosAcaoOnvio()).Tabela().Grupo() == atendimento.Enums.ExecutionGroup.DadosAdicionaisEmpresa && this.DadosAcaoOnvio().GuidOnvio() == System.Guid.Empty)
            {
                // The found GUIDs are written onto the action before the query runs, so a later
                // call on the same action with both GUIDs set skips this lookup.
                this.ControleMontarSelectOnvio().BuscarGuidsCadastro(out gIdEmpresaV, out gIdEmpresaW);
                if (gIdEmpresaV != System.Guid.Empty)
                {
                    this.DadosAcaoOnvio().DefinirGuidContabil(gIdEmpresaV);
                    // Wraps the upper-case GUID text between two copies of the same delimiter so
                    // it can be embedded in the command text.
                    strDomainMessenger = a.gv.꼨꽻() + this.DadosAcaoOnvio().GuidContabil().ToString().ToUpper() + a.gv.꼨꽻();
                }
                else
                {
                    // With no accounting GUID, a fixed text takes the GUID's place in the command.
                    strDomainMessenger = a.gv.꼨꽶();
                }
                // The Onvio placeholder reuses the accounting placeholder when no Onvio GUID is
                // found, so the command always receives two values.
                string strDomainMessenger2 = strDomainMessenger;
                if (gIdEmpresaW != System.Guid.Empty)
                {
                    this.DadosAcaoOnvio().DefinirGuidOnvio(gIdEmpresaW);
                    strDomainMessenger2 = string.Concat(a.gv.꼨꽻(), this.DadosAcaoOnvio().GuidOnvio().ToString().ToUpper(), a.gv.꼨꽻());
                }
                strSbCommand = new System.Text.StringBuilder();
                strSbCommand.Length = 0;
                // The command text is built by concatenating the table number, both GUID
                // placeholders and the company, branch and action codes, separated by the same
                // constant.
                strSbCommand.Append(a.gv.꾍꾐() + ((int)((꽀.DadosAcaoServico)this.DadosAcaoOnvio()).Tabela().Tabela()).ToString() + a.gv.꾈꽦() + strDomainMessenger);
                strSbCommand.Append(a.gv.꾈꽦() + strDomainMessenger2 + a.gv.꾈꽦() + ((꽀.DadosAcaoServico)this.DadosAcaoOnvio()).CodigoEmpresa().ToString() + a.gv.꾈꽦() + ((꽀.DadosAcaoServico)this.DadosAcaoOnvio()).CodigoFilial().ToString() + a.gv.꾈꽦() + ((꽀.DadosAcaoServico)this.DadosAcaoOnvio()).CodigoAcao().ToString() + a.gv.꾍꽪());
                // TableName names the table that GetDataTable returns; the using block disposes it
                // once the first row has been read.
                ConexoesDBODBC.Util.ODBCManager manager = new ConexoesDBODBC.Util.ODBCManager()
                {
                    CommandModel = strSbCommand.ToString(),
                    TableName = a.gv.꽦꼸()
                };
                using (System.Data.DataTable datDTSubGrupoClie = this.Conexao.GetDataTable(manager, false))
                {
                    // Only the first row counts; a missing row or DBNull leaves the default true.
                    // Example: a value of 0 gives false and lets the caller proceed, while any
                    // non-zero value such as 2 gives true.
                    if (datDTSubGrupoClie.Rows.Count > 0 && !(datDTSubGrupoClie.Rows[0][a.gv.꽫꽍()] is System.DBNull))
                    {
                        result = System.Convert.ToInt32(datDTSubGrupoClie.Rows[0][a.gv.꽫꽍()]) != 0;
                    }
                }
            }
            else
            {
                // Both GUIDs are already known, so there is no lookup and no query, and the action
                // proceeds.
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Routes a send by destination. AtendimentoOnvio goes through ProcessarExclusaoDA, which
        /// builds and posts the XML; destinations not listed here return Error.
        /// </summary>
        protected override atendimento.Enums.GeneralReturns ProcessarEnvio(atendimento.Enums.DestinationType DestinationApp)
        {
            atendimento.Enums.GeneralReturns result = atendimento.Enums.GeneralReturns.Error;
            switch (DestinationApp)
            {
                case atendimento.Enums.DestinationType.AtendimentoOnvio:
                    result = this.ProcessarExclusaoDA();
                    break;
                case atendimento.Enums.DestinationType.OnvioMessenger:
                    result = this.SendOnvioMessenger();
                    break;
                case atendimento.Enums.DestinationType.ContaAzul:
                    result = this.SendContaAzul();
                    break;
                case atendimento.Enums.DestinationType.BankingAccountsPayable:
                    result = this.SendBankingAccountsPayable();
                    break;
            }
            return result;
        }
        /// <summary>
        /// Sends banking accounts-payable records through EnvioContasPagarBancarias and writes back
        /// a callback code whatever the outcome. When AguardarGrupoPrincipal returns true nothing
        /// is done, nothing is logged and Error is returned.
        /// </summary>
        private atendimento.Enums.GeneralReturns SendBankingAccountsPayable()
        {
            atendimento.Enums.GeneralReturns eGeneralReturn = atendimento.Enums.GeneralReturns.Error;
            try
            {
                if (!this.AguardarGrupoPrincipal())
                {
                    string strSql = this.MontarSelect(false, a.gv.꼨꽘());
                    // The save result picks the callback code below; the UPDATE still runs when
                    // the save failed.
                    eGeneralReturn = this.SaveBankingAccountsPayable(strSql);
                    System.Text.StringBuilder strSb = new System.Text.StringBuilder();
                    // Takes the text from the first marker up to two characters before the second
                    // marker, because the length subtracts one more and drops the character just
                    // before it. Example: markers at 7 and 30 give length 22, covering characters
                    // 7 to 28. A missing marker makes IndexOf return -1 and Substring throw, which
                    // the catch logs.
                    string strComandoUpd = strSql.Substring(strSql.IndexOf(a.gv.꼲꽷()), strSql.IndexOf(a.gv.꽗꾈()) - 1 - strSql.IndexOf(a.gv.꼲꽷()));
                    // The WHERE part runs from the second marker to the end, so the UPDATE targets
                    // the same rows the SELECT read.
                    string strWhere = strSql.Substring(strSql.IndexOf(a.gv.꽗꾈()));
                    strSb.Append(a.gv.꽍꽝());
                    strSb.Append(strComandoUpd);
                    strSb.Append(a.gv.꾍꼰());
                    strSb.Append(a.gv.꾍꾃());
                    strSb.Append(strWhere);
                    ConexoesDBODBC.Util.ODBCManager manager = new ConexoesDBODBC.Util.ODBCManager()
                    {
                        CommandModel = strSb.ToString()
                    };
                    // Callback code 1 marks a successful save and 2 marks any other result, so
                    // failures are also written to the table.
                    int iNumCodeCallBack = eGeneralReturn == atendimento.Enums.GeneralReturns.Success ? 1 : 2;
                    manager.AddArgumentsValue(a.gv.꽗꼨(), iNumCodeCallBack);
                    // The second bound value comes from the action data; this UPDATE binds two
                    // arguments, while the other update paths bind one.
                    manager.AddArgumentsValue(a.gv.꼦꾏(), this.DadosAcaoOnvio().꼵());
                    ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)this.Conexao).ExecuteCommand(manager, false);
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions from the save, the string slicing or the UPDATE are logged and stored
                // as the action's error; the return stays Error, or the save's result if the
                // failure came after the save.
                string strMensagem = a.gv.꽇꼞() + ex.Message;
                this.Log.GravarLog(strMensagem, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                ((꽀.DadosAcaoServico)this.DadosAcaoOnvio()).DefinirErro(strMensagem);
            }
            return eGeneralReturn;
        }
        /// <summary>
        /// Delegates the save to a new EnvioContasPagarBancarias built from this processor's
        /// destination control, connection, API client, log and action data.
        /// </summary>
        private atendimento.Enums.GeneralReturns SaveBankingAccountsPayable(string strSql)
        {
            var oAtendimentoSaveHelper = new EnvioContasPagarBancarias(this.ControleDestino, this.Conexao, this.ControleRequisicaoOnvio(), this.Log, this.DadosAcaoOnvio());
            return oAtendimentoSaveHelper.꽀(strSql);
        }
        /// <summary>
        /// Routes a removal by destination. DorleVex and AtendimentoOnvio issue a request only when
        /// the action has an endpoint and otherwise report RecordNotFound; destinations not listed
        /// return Error.
        /// </summary>
        protected override atendimento.Enums.GeneralReturns ProcessarExclusao(atendimento.Enums.DestinationType DestinationApp)
        {
            atendimento.Enums.GeneralReturns result = atendimento.Enums.GeneralReturns.Error;
            switch (DestinationApp)
            {
                case atendimento.Enums.DestinationType.DorleVex:
                case atendimento.Enums.DestinationType.AtendimentoOnvio:
                    if (!string.IsNullOrEmpty(this.DadosAcaoOnvio().EndPoint()))
                    {
                        result = this.ControleRequisicaoOnvio().Executar(a.gv.꽵(), a.gv.꼴꼾());
                        break;
                    }
                    result = atendimento.Enums.GeneralReturns.RecordNotFound;
                    break;
                case atendimento.Enums.DestinationType.ContaAzul:
                    result = this.RemoveContaAzul();
                    break;
                case atendimento.Enums.DestinationType.BankingAccountsPayable:
                    result = this.RemoveBankingAccountsPayable();
                    break;
            }
            return result;
        }
        /// <summary>
        /// Removes banking accounts-payable records through ExclusaoContasPagarBancarias. Unlike
        /// the send path, the callback UPDATE runs only on Success (code 5) or RecordNotFound (code
        /// 6), and other results leave the table untouched. An action that must wait is logged,
        /// marked with an error and returned as AbortRequest.
        /// </summary>
        private atendimento.Enums.GeneralReturns RemoveBankingAccountsPayable()
        {
            string strSql;
            string strWhere;
            atendimento.Enums.GeneralReturns eGeneralReturn = atendimento.Enums.GeneralReturns.Error;
            try
            {
                if (!this.AguardarGrupoPrincipal())
                {
                    strSql = this.MontarSelect(false, a.gv.꼨꽘());
                    eGeneralReturn = this.SaveBankingAccountsPayableRemoval(strSql);
                    if (eGeneralReturn == atendimento.Enums.GeneralReturns.Success || eGeneralReturn == atendimento.Enums.GeneralReturns.RecordNotFound)
                    {
                        System.Text.StringBuilder strSb = new System.Text.StringBuilder();
                        // Uses the same slicing as the send path: the marker-to-marker text
                        // without the character before the second marker, then the WHERE tail from
                        // the second marker.
                        string strComandoUpd = strSql.Substring(strSql.IndexOf(a.gv.꼲꽷()), strSql.IndexOf(a.gv.꽗꾈()) - 1 - strSql.IndexOf(a.gv.꼲꽷()));
                        string strWhere2 = strSql.Substring(strSql.IndexOf(a.gv.꽗꾈()));
                        strSb = new System.Text.StringBuilder();
                        strSb.Append(a.gv.꽍꽝());
                        strSb.Append(strComandoUpd);
                        strSb.Append(a.gv.꽗꽇());
                        strSb.Append(strWhere2);
                        ConexoesDBODBC.Util.ODBCManager manager = new ConexoesDBODBC.Util.ODBCManager()
                        {
                            CommandModel = strSb.ToString()
                        };
                        // Example: RecordNotFound gives 6, so a record already missing on the
                        // remote side still receives a callback code.
                        int iNumCodeCallBack = eGeneralReturn == atendimento.Enums.GeneralReturns.Success ? 5 : 6;
                        manager.AddArgumentsValue(a.gv.꽗꼨(), iNumCodeCallBack);
                        ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)this.Conexao).ExecuteCommand(manager, false);
                    }
                }
                else
                {
                    string strMensagem = a.gv.꽇꽙();
                    this.Log.GravarLog(strMensagem, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                    this.Acao.DefinirErro(strMensagem);
                    eGeneralReturn = atendimento.Enums.GeneralReturns.AbortRequest;
                }
            }
            catch (System.Exception ex)
            {
                // Reuses strWhere to hold the error text, which is logged and stored on the
                // action.
                strWhere = a.gv.꽇꼞() + ex.Message;
                this.Log.GravarLog(strWhere, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                ((꽀.DadosAcaoServico)this.DadosAcaoOnvio()).DefinirErro(strWhere);
            }
            return eGeneralReturn;
        }
        /// <summary>
        /// Delegates the removal to a new ExclusaoContasPagarBancarias with the same collaborators
        /// as the save helpers.
        /// </summary>
        private atendimento.Enums.GeneralReturns SaveBankingAccountsPayableRemoval(string strSql)
        {
            var oAtendimentoSaveHelper = new ExclusaoContasPagarBancarias(this.ControleDestino, this.Conexao, this.ControleRequisicaoOnvio(), this.Log, this.DadosAcaoOnvio());
            return oAtendimentoSaveHelper.꽀(strSql);
        }
        /// <summary>
        /// Builds a callback body from the action filter and, on success, PUTs it to the address of
        /// the last resource the API client created. With no such address the PUT is skipped, a log
        /// line is written and the result is Success; a failed PUT's code is passed to the
        /// converter with Error as the second argument.
        /// </summary>
        protected override atendimento.Enums.GeneralReturns ProcessarEnvioDA()
        {
            atendimento.Enums.GeneralReturns eGeneralReturn = atendimento.Enums.GeneralReturns.Error;
            // If building the body fails, that result is returned unchanged and no request is
            // made.
            꽀.MontadorCorpoCallback oDateDomFhWS = new 꽀.MontadorCorpoCallback();
            eGeneralReturn = oDateDomFhWS.MontarCorpo(((꽀.DadosAcaoServico)this.DadosAcaoOnvio()).Filtro(), out string strCallBack);
            if (eGeneralReturn == atendimento.Enums.GeneralReturns.Success)
            {
                // The callers' ControleRequisicaoOnvio().꼲() is the address of the resource the API client's last request
                // created (꽇.AtendimentoOnvioMethods.UltimoRecursoCriado); the name 꼲() is the client's log here.
                string encontro = ((global::꽇.AtendimentoOnvioMethods)this.ControleRequisicaoOnvio()).UltimoRecursoCriado();
                꽀.ResultadoOperacao payload;
                if (!string.IsNullOrEmpty(encontro))
                {
                    payload = this.ControleRequisicaoOnvio().DtoPost(encontro, strCallBack, global::꽀.RequisicaoRestServico.EMethod.PUT);
                }
                else
                {
                    payload = new 꽀.ResultadoOperacao(true);
                    this.Log.GravarLog(a.gv.꾍꽩(), (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                }
                if (payload.Sucesso())
                {
                    eGeneralReturn = atendimento.Enums.GeneralReturns.Success;
                }
                else
                {
                    eGeneralReturn = global::꼻.ConversorGeneralReturns.꽀(payload.Codigo(), atendimento.Enums.GeneralReturns.Error);
                }
            }
            return eGeneralReturn;
        }
        /// <summary>
        /// Appends an error row for the current action to the AtendimentoOnvio actions table: the
        /// SELECT supplies the table schema, a new row is filled from the action, and UpdateDataSet
        /// writes it back.
        /// </summary>
        public override void InserirErro()
        {
            System.Text.StringBuilder strSb3 = new System.Text.StringBuilder();
            strSb3.Length = 0;
            strSb3.Append(a.gv.꽹꼪());
            strSb3.Append(a.gv.꼵꽝() + global::꽀.SelectsServico.NomeTabelaAcoes(atendimento.Enums.DestinationType.AtendimentoOnvio));
            System.Data.DataRow drwRow;
            ConexoesDBODBC.Util.ODBCManager manager3 = new ConexoesDBODBC.Util.ODBCManager()
            {
                CommandModel = strSb3.ToString(),
                TableName = a.gv.꽇꾏()
            };
            // This runs before the try, so a failing query throws to the caller and leaves nothing
            // to dispose.
            System.Data.DataSet datDSInclusaoCabeca = this.Conexao.GetDataSet(manager3);
            try
            {
                drwRow = datDSInclusaoCabeca.Tables[a.gv.꽇꾏()].NewRow();
                drwRow[a.gv.꽫꼣()] = this.Acao.Tabela().Grupo();
                drwRow[a.gv.꽫꽩()] = this.Acao.Tabela().Tabela();
                drwRow[a.gv.꽫꽥()] = this.Acao.CodigoAcao();
                drwRow[a.gv.꽷()] = this.Acao.CodigoEmpresa();
                // Initial loads store the action filter; every other action type stores the
                // accounting GUID in a different column and leaves the filter column unset.
                if (this.Acao.TipoAcao() == atendimento.Enums.ActionType.InitialLoad)
                {
                    drwRow[a.gv.꽫꽹()] = this.Acao.Filtro();
                }
                else
                {
                    drwRow[a.gv.꼨꽘()] = ((DadosAcaoOnvioServico)this.Acao).GuidContabil();
                }
                drwRow[a.gv.꽫꽸()] = this.Acao.Erro();
                drwRow[a.gv.꽫꼚()] = global::꽀.VerificacaoVersao.VersaoAplicativo();
                // The resend flag is stored as 1 or 0.
                drwRow[a.gv.꼦꼶()] = ((DadosAcaoOnvioServico)this.Acao).PermiteReenvio() ? 1 : 0;
                datDSInclusaoCabeca.Tables[a.gv.꽇꾏()].Rows.Add(drwRow);
                this.Conexao.UpdateDataSet(datDSInclusaoCabeca, manager3, false);
            }
            finally
            {
                // Disposes the dataset whether the insert succeeded or threw.
                if (datDSInclusaoCabeca != null)
                {
                    ((System.IDisposable)datDSInclusaoCabeca).Dispose();
                }
            }
        }
        /// <summary>
        /// Builds the XML for the action's SELECT and sends it, mapping build outcomes to results.
        /// MissingRequiredFields and NotFound map to their own results, HasRows sends, and any
        /// other outcome leaves Error. Tables whose UploadStaticFiles is 1 count as Success without
        /// sending, and publication groups then save through SavePublication.
        /// </summary>
        protected override atendimento.Enums.GeneralReturns ProcessarExclusaoDA()
        {
            atendimento.Enums.GeneralReturns eGeneralReturn = atendimento.Enums.GeneralReturns.Error;
            try
            {
                if (!this.AguardarGrupoPrincipal())
                {
                    // Start time for the duration log; runs longer than three seconds log the
                    // elapsed TimeSpan.
                    System.DateTime dtbStart = System.DateTime.Now;
                    string strSql = this.MontarSelect(false, a.gv.꼨꽘());
                    var eBuildXMLResult = this.MontarXml(strSql, out string strCallBack);
                    if (eBuildXMLResult != atendimento.Enums.BuildXMLResult.MissingRequiredFields)
                    {
                        if (eBuildXMLResult != atendimento.Enums.BuildXMLResult.NotFound)
                        {
                            if (eBuildXMLResult == atendimento.Enums.BuildXMLResult.HasRows)
                            {
                                // Only the exact value 1 skips sending; any other value, such as 0
                                // or 2, sends the XML.
                                if (this.Acao.Tabela().UploadStaticFiles() != 1)
                                {
                                    eGeneralReturn = base.EnviarXml(strCallBack);
                                }
                                else
                                {
                                    eGeneralReturn = atendimento.Enums.GeneralReturns.Success;
                                }
                            }
                        }
                        else
                        {
                            eGeneralReturn = atendimento.Enums.GeneralReturns.RecordNotFound;
                        }
                    }
                    else
                    {
                        eGeneralReturn = atendimento.Enums.GeneralReturns.MissingRequiredFields;
                    }
                    if (eGeneralReturn == atendimento.Enums.GeneralReturns.Success)
                    {
                        if (this.Acao.Tabela().Grupo() == atendimento.Enums.ExecutionGroup.OnvioPublication || this.Acao.Tabela().Grupo() == atendimento.Enums.ExecutionGroup.OnvioMessengerPublication)
                        {
                            // The publication save replaces the send result, so a failed save
                            // turns an earlier Success into its own result.
                            eGeneralReturn = this.SavePublication(strSql);
                        }
                    }
                    System.DateTime dtbEnd = System.DateTime.Now;
                    // Example: a run of 4.2 seconds writes a log line with the elapsed time, while
                    // a run of 3.0 seconds or less writes nothing.
                    if ((dtbEnd - dtbStart).TotalSeconds > 3)
                    {
                        this.Log.GravarLog(a.gv.꽇꼤() + (dtbEnd - dtbStart).ToString(), (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                    }
                }
                else
                {
                    string strMensagem = a.gv.꽇꽙();
                    this.Log.GravarLog(strMensagem, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                    this.Acao.DefinirErro(strMensagem);
                    eGeneralReturn = atendimento.Enums.GeneralReturns.AbortRequest;
                }
            }
            catch (System.Exception ex)
            {
                string strMensagem2 = a.gv.꽇꼞() + ex.Message;
                this.Log.GravarLog(strMensagem2, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                ((꽀.DadosAcaoServico)this.DadosAcaoOnvio()).DefinirErro(strMensagem2);
            }
            return eGeneralReturn;
        }
        /// <summary>
        /// Saves ContaAzul records through IntegrationKey and, only on Success, writes callback
        /// code 1 through an UPDATE cut from the SELECT; other results leave the table unchanged.
        /// </summary>
        private atendimento.Enums.GeneralReturns SendContaAzulStandard()
        {
            string strSql;
            string strWhere;
            atendimento.Enums.GeneralReturns eGeneralReturn = atendimento.Enums.GeneralReturns.Error;
            try
            {
                if (!this.AguardarGrupoPrincipal())
                {
                    strSql = this.MontarSelect(false, a.gv.꼨꽘());
                    eGeneralReturn = this.SaveContaAzul(strSql);
                    if (eGeneralReturn == atendimento.Enums.GeneralReturns.Success)
                    {
                        System.Text.StringBuilder strSb = new System.Text.StringBuilder();
                        // Uses the same marker slicing as the banking paths; a missing marker
                        // throws into the catch.
                        string strComandoUpd = strSql.Substring(strSql.IndexOf(a.gv.꼲꽷()), strSql.IndexOf(a.gv.꽗꾈()) - 1 - strSql.IndexOf(a.gv.꼲꽷()));
                        string strWhere2 = strSql.Substring(strSql.IndexOf(a.gv.꽗꾈()));
                        strSb.Append(a.gv.꽍꽝());
                        strSb.Append(strComandoUpd);
                        strSb.Append(a.gv.꽗꽇());
                        strSb.Append(strWhere2);
                        ConexoesDBODBC.Util.ODBCManager manager = new ConexoesDBODBC.Util.ODBCManager()
                        {
                            CommandModel = strSb.ToString()
                        };
                        // Code 1 is bound only after a successful save; this path never writes a
                        // failure code.
                        manager.AddArgumentsValue(a.gv.꽗꼨(), 1);
                        ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)this.Conexao).ExecuteCommand(manager, false);
                    }
                }
                else
                {
                    string strMensagem = a.gv.꽇꽙();
                    this.Log.GravarLog(strMensagem, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                    this.Acao.DefinirErro(strMensagem);
                    eGeneralReturn = atendimento.Enums.GeneralReturns.AbortRequest;
                }
            }
            catch (System.Exception ex)
            {
                strWhere = a.gv.꽇꼞() + ex.Message;
                this.Log.GravarLog(strWhere, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                ((꽀.DadosAcaoServico)this.DadosAcaoOnvio()).DefinirErro(strWhere);
            }
            return eGeneralReturn;
        }
        /// <summary>
        /// Variant for the specific ContaAzul table: it saves through the helper's other entry
        /// point and writes no callback UPDATE.
        /// </summary>
        private atendimento.Enums.GeneralReturns SendContaAzulSpecific()
        {
            string strSql;
            string strWhere;
            atendimento.Enums.GeneralReturns eGeneralReturn = atendimento.Enums.GeneralReturns.Error;
            try
            {
                if (!this.AguardarGrupoPrincipal())
                {
                    strSql = this.MontarSelect(false, a.gv.꼨꽘());
                    eGeneralReturn = this.SaveContaAzulSpecific(strSql);
                }
                else
                {
                    string strMensagem = a.gv.꽇꽙();
                    this.Log.GravarLog(strMensagem, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                    this.Acao.DefinirErro(strMensagem);
                    eGeneralReturn = atendimento.Enums.GeneralReturns.AbortRequest;
                }
            }
            catch (System.Exception ex)
            {
                strWhere = a.gv.꽇꼞() + ex.Message;
                this.Log.GravarLog(strWhere, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                ((꽀.DadosAcaoServico)this.DadosAcaoOnvio()).DefinirErro(strWhere);
            }
            return eGeneralReturn;
        }
        /// <summary>
        /// Chooses the specific or standard send by an exact, case-sensitive comparison of the
        /// table name with a constant.
        /// </summary>
        private atendimento.Enums.GeneralReturns SendContaAzul()
        {
            atendimento.Enums.GeneralReturns eGeneralReturn = atendimento.Enums.GeneralReturns.Error;
            if (((꽀.DadosAcaoServico)this.DadosAcaoOnvio()).Tabela().NomeTabela() == a.gv.꾍꼠())
            {
                eGeneralReturn = this.SendContaAzulSpecific();
            }
            else
            {
                eGeneralReturn = this.SendContaAzulStandard();
            }
            return eGeneralReturn;
        }
        /// <summary>
        /// Removes ContaAzul records through IntegrationKeyPI and, only on Success, writes callback
        /// code 3; RecordNotFound and errors leave the table unchanged, unlike the banking removal.
        /// </summary>
        private atendimento.Enums.GeneralReturns RemoveContaAzulStandard()
        {
            string strSql;
            string strWhere;
            atendimento.Enums.GeneralReturns eGeneralReturn = atendimento.Enums.GeneralReturns.Error;
            try
            {
                if (!this.AguardarGrupoPrincipal())
                {
                    strSql = this.MontarSelect(false, a.gv.꼨꽘());
                    eGeneralReturn = this.RemoveContaAzulRecords(strSql);
                    if (eGeneralReturn == atendimento.Enums.GeneralReturns.Success)
                    {
                        System.Text.StringBuilder strSb = new System.Text.StringBuilder();
                        string strComandoUpd = strSql.Substring(strSql.IndexOf(a.gv.꼲꽷()), strSql.IndexOf(a.gv.꽗꾈()) - 1 - strSql.IndexOf(a.gv.꼲꽷()));
                        string strWhere2 = strSql.Substring(strSql.IndexOf(a.gv.꽗꾈()));
                        strSb = new System.Text.StringBuilder();
                        strSb.Append(a.gv.꽍꽝());
                        strSb.Append(strComandoUpd);
                        strSb.Append(a.gv.꽗꽇());
                        strSb.Append(strWhere2);
                        ConexoesDBODBC.Util.ODBCManager manager = new ConexoesDBODBC.Util.ODBCManager()
                        {
                            CommandModel = strSb.ToString()
                        };
                        manager.AddArgumentsValue(a.gv.꽗꼨(), 3);
                        ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)this.Conexao).ExecuteCommand(manager, false);
                    }
                }
                else
                {
                    string strMensagem = a.gv.꽇꽙();
                    this.Log.GravarLog(strMensagem, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                    this.Acao.DefinirErro(strMensagem);
                    eGeneralReturn = atendimento.Enums.GeneralReturns.AbortRequest;
                }
            }
            catch (System.Exception ex)
            {
                strWhere = a.gv.꽇꼞() + ex.Message;
                this.Log.GravarLog(strWhere, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                ((꽀.DadosAcaoServico)this.DadosAcaoOnvio()).DefinirErro(strWhere);
            }
            return eGeneralReturn;
        }
        /// <summary>
        /// Removal for the specific table through the helper's other entry point, with no callback
        /// UPDATE.
        /// </summary>
        private atendimento.Enums.GeneralReturns RemoveContaAzulSpecific()
        {
            string strSql;
            string strWhere;
            atendimento.Enums.GeneralReturns eGeneralReturn = atendimento.Enums.GeneralReturns.Error;
            try
            {
                if (!this.AguardarGrupoPrincipal())
                {
                    strSql = this.MontarSelect(false, a.gv.꼨꽘());

                    eGeneralReturn = this.RemoveContaAzulSpecificRecords(strSql);
                }
                else
                {
                    string strMensagem = a.gv.꽇꽙();
                    this.Log.GravarLog(strMensagem, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                    this.Acao.DefinirErro(strMensagem);
                    eGeneralReturn = atendimento.Enums.GeneralReturns.AbortRequest;
                }
            }
            catch (System.Exception ex)
            {
                strWhere = a.gv.꽇꼞() + ex.Message;
                this.Log.GravarLog(strWhere, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                ((꽀.DadosAcaoServico)this.DadosAcaoOnvio()).DefinirErro(strWhere);
            }
            return eGeneralReturn;
        }
        /// <summary>
        /// Uses the same table-name dispatch as SendContaAzul, for removals.
        /// </summary>
        private atendimento.Enums.GeneralReturns RemoveContaAzul()
        {
            atendimento.Enums.GeneralReturns eGeneralReturn = atendimento.Enums.GeneralReturns.Error;
            if (((꽀.DadosAcaoServico)this.DadosAcaoOnvio()).Tabela().NomeTabela() == a.gv.꾍꼠())
            {
                eGeneralReturn = this.RemoveContaAzulSpecific();
            }
            else
            {
                eGeneralReturn = this.RemoveContaAzulStandard();
            }
            return eGeneralReturn;
        }
        /// <summary>
        /// Builds JSON from the action's SELECT and, when the build result's numeric value is
        /// positive, executes the request for the table name the builder returned. Non-positive
        /// results become RecordNotFound, except AbortRequestDontVerifyRetry, which passes through
        /// unchanged.
        /// </summary>
        protected atendimento.Enums.GeneralReturns ProcessarEnvioOnvio()
        {
            string tableName;
            atendimento.Enums.GeneralReturns eGeneralReturn = atendimento.Enums.GeneralReturns.Error;
            try
            {
                if (!this.AguardarGrupoPrincipal())
                {
                    System.DateTime dtbStart = System.DateTime.Now;
                    string strSql2 = this.MontarSelect(false, a.gv.꼨꽘());
                    eGeneralReturn = this.ControleXml.MontarJson(strSql2, out tableName, false);
                    // The test is on the enum's underlying integer, so which results lead to a
                    // send depends on how the enum is numbered.
                    if ((int)eGeneralReturn > 0)
                    {
                        eGeneralReturn = this.ControleRequisicaoOnvio().Execute(tableName);
                    }
                    else if (eGeneralReturn != atendimento.Enums.GeneralReturns.AbortRequestDontVerifyRetry)
                    {
                        eGeneralReturn = atendimento.Enums.GeneralReturns.RecordNotFound;
                    }
                    System.DateTime dtbEnd = System.DateTime.Now;
                    if ((dtbEnd - dtbStart).TotalSeconds > 3)
                    {
                        this.Log.GravarLog(a.gv.꽇꼤() + (dtbEnd - dtbStart).ToString(), (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                    }
                }
                else
                {
                    string text = a.gv.꽇꽙();
                    this.Log.GravarLog(text, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                    this.Acao.DefinirErro(text);
                    eGeneralReturn = atendimento.Enums.GeneralReturns.AbortRequest;
                }
            }
            catch (System.Exception ex)
            {
                string strMensagem = a.gv.꽇꼞() + ex.Message;
                this.Log.GravarLog(strMensagem, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                ((꽀.DadosAcaoServico)this.DadosAcaoOnvio()).DefinirErro(strMensagem);
            }
            return eGeneralReturn;
        }
        /// <summary>
        /// Handles receiving only for AtendimentoOnvio; other destinations return Error without
        /// initialising. base.Inicializar runs before ProcessarRecebimentoDA reads any state.
        /// </summary>
        public override atendimento.Enums.GeneralReturns ProcessarRecebimento(atendimento.Enums.DestinationType DestinationApp)
        {
            atendimento.Enums.GeneralReturns eGeneralReturn = atendimento.Enums.GeneralReturns.Error;
            if (DestinationApp == atendimento.Enums.DestinationType.AtendimentoOnvio)
            {
                base.Inicializar();
                eGeneralReturn = this.ProcessarRecebimentoDA();
            }
            return eGeneralReturn;
        }
        /// <summary>
        /// Runs one receive cycle. It refreshes the online flag and the attempt counters, computes
        /// a start value for the filter, executes the request (online API mode uses
        /// SendOnlineRequest), parses the response through LeitorRespostaApi and, for the
        /// OnvioInvoice and API groups, runs the next import step. API-group runs also record a
        /// summary through RecordJsonNotifications.
        /// </summary>
        protected override atendimento.Enums.GeneralReturns ProcessarRecebimentoDA()
        {
            atendimento.Enums.GeneralReturns eGeneralReturn;
            string strErreurLibelle;
            string strCallBack;
            string strLibelleErreurConso = a.gv.꽵();
            object objValCarrousselFinaliser = null;
            strErreurLibelle = a.gv.꽵();
            eGeneralReturn = atendimento.Enums.GeneralReturns.Success;
            // Machine name, used only in the API-group log line written before the request.
            string strNumeroArticle = global::꽀.EventLogServico.NomeMaquina();
            // Must run before the ModoOnline checks below, since it rewrites that static flag for
            // API-group actions.
            this.RefreshOnlineMode();
            // Sets the TentativasGlobais and Tentativas values on ControleDestino that the retry
            // branch and RunNextCarrousel read later.
            this.UpdateCarrousselQueue();
            if (this.Acao.Tabela().LoginPorUsuario())
            {
                // The API group reads the control column only when no start date is set.
                if (this.Acao.Tabela().Grupo() == atendimento.Enums.ExecutionGroup.API)
                {
                    if (this.ControleDestino.DataInicio() == default(System.DateTime))
                    {
                        objValCarrousselFinaliser = this.ControleMontarSelectOnvio().BuscarMaiorValorColunaControle();
                    }
                }
                // Every other group always reads the highest control-column value.
                if (this.Acao.Tabela().Grupo() != atendimento.Enums.ExecutionGroup.API)
                {
                    objValCarrousselFinaliser = this.ControleMontarSelectOnvio().BuscarMaiorValorColunaControle();
                }
                // For OnvioInvoice, a DBNull control value falls back to the next carrousel value,
                // but only when CarrousselExists reports true.
                if (objValCarrousselFinaliser is System.DBNull && this.Acao.Tabela().Grupo() == atendimento.Enums.ExecutionGroup.OnvioInvoice && this.CarrousselExists())
                {
                    objValCarrousselFinaliser = this.GetNextCarrousselValue();
                }
                if (objValCarrousselFinaliser != null)
                {
                    strLibelleErreurConso = this.FormatDateValue(objValCarrousselFinaliser);
                }
                if (this.Acao.Tabela().Grupo() == atendimento.Enums.ExecutionGroup.API || (this.Acao.Tabela().Grupo() == atendimento.Enums.ExecutionGroup.OnvioInvoice && this.Acao.Tabela().Tabela() == atendimento.Enums.TransferTables.ImportacaoBoxe))
                {
                    // An explicit start date wins over the control value for the API group and for
                    // OnvioInvoice's ImportacaoBoxe table; default(DateTime) means no date was
                    // set.
                    if (this.ControleDestino.DataInicio() != default(System.DateTime))
                    {
                        strLibelleErreurConso = this.FormatDateValue(this.ControleDestino.DataInicio());
                    }
                }
                if (!string.IsNullOrEmpty(strLibelleErreurConso))
                {
                    // The filter takes the form parameter name, separator constant, value; an
                    // empty value leaves the default filter text.
                    strErreurLibelle = this.Acao.Tabela().NomeParametroFiltro() + a.gv.꽇꽲() + strLibelleErreurConso;
                }
                // Captured before the request; only the API group gets a parsed value, and every
                // other group gets DateTime.MinValue.
                System.DateTime dtbStartGenerateJson = this.ParseGenerationStart(strLibelleErreurConso);
                if (this.Acao.Tabela().Grupo() == atendimento.Enums.ExecutionGroup.API)
                {
                    this.Log.GravarLog(a.gv.꾍꽍() + strNumeroArticle, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                }
                if (this.Acao.Tabela().Grupo() == atendimento.Enums.ExecutionGroup.API)
                {
                    if (!global::꽀.EventLogServico.ModoOnline)
                    {
                        // Offline API requests use the same Executar call as other groups, with
                        // the computed filter.
                        eGeneralReturn = this.ControleRequisicaoOnvio().Executar(out strCallBack, strErreurLibelle, a.gv.꼴꼾());
                    }
                    else
                    {
                        eGeneralReturn = this.SendOnlineRequest(out strCallBack, strErreurLibelle);
                    }
                }
                else
                {
                    eGeneralReturn = this.ControleRequisicaoOnvio().Executar(out strCallBack, strErreurLibelle, a.gv.꼴꼾());
                }
                if (this.Acao.Tabela().Grupo() == atendimento.Enums.ExecutionGroup.API)
                {
                    this.Log.GravarLog(a.gv.꾍꼴(), (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                }
                if (eGeneralReturn == atendimento.Enums.GeneralReturns.Success)
                {
                    if (this.Acao.Tabela().Grupo() == atendimento.Enums.ExecutionGroup.API)
                    {
                        this.Log.GravarLog(a.gv.꾍꽗(), (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                        // For the API group the API client is attached to the reader when it is a
                        // 꽇.LeitorRespostaApi; readers of any other type are used as they are.
                        var objWSGlobal = this.LeitorRespostaApi as 꽇.LeitorRespostaApi;
                        if (objWSGlobal != null)
                        {
                            objWSGlobal.DefinirApi(this.ControleRequisicaoOnvio());
                        }
                    }
                    // A response the reader rejects becomes Error and skips the import step, but
                    // the summary is still recorded.
                    if (!this.LeitorRespostaApi.LerResposta(strCallBack))
                    {
                        this.Log.GravarLog(a.gv.꾍꽮(), (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                        eGeneralReturn = atendimento.Enums.GeneralReturns.Error;
                    }
                    else if (this.Acao.Tabela().Grupo() == atendimento.Enums.ExecutionGroup.API)
                    {
                        if (!global::꽀.EventLogServico.ModoOnline)
                        {
                            // Offline API retries: while Tentativas is above 1 and the execution
                            // group id is not 30, one attempt is consumed, the summary is recorded
                            // and the method returns Success without importing. Example:
                            // Tentativas 3 becomes 2 and the cycle ends; at 1 it falls through to
                            // the import.
                            if (this.ControleDestino.Tentativas() > 1 && this.ControleDestino.IdGrupoExecucao() != 30)
                            {
                                this.Log.GravarLog(a.gv.꾍꽣() + this.ControleDestino.Tentativas().ToString(), (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                                this.ControleDestino.DefinirTentativas(this.ControleDestino.Tentativas() - 1);
                                this.RecordJsonNotifications(dtbStartGenerateJson, eGeneralReturn);
                                return eGeneralReturn;
                            }
                            this.Log.GravarLog(a.gv.꾍꽃(), (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                        }
                        else
                        {
                            this.Log.GravarLog(a.gv.꾍꽃(), (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                        }
                    }
                    if (eGeneralReturn == atendimento.Enums.GeneralReturns.Success)
                    {
                        // The import runs only after a Success that survived the response check.
                        if (this.Acao.Tabela().Grupo() == atendimento.Enums.ExecutionGroup.OnvioInvoice || this.Acao.Tabela().Grupo() == atendimento.Enums.ExecutionGroup.API)
                        {
                            // RunNextCarrousel's result replaces Success, so a failed import is
                            // what the summary records.
                            eGeneralReturn = this.RunNextCarrousel();
                        }
                    }
                }
                // Records the summary for API-group actions with the final result, failures
                // included.
                this.RecordJsonNotifications(dtbStartGenerateJson, eGeneralReturn);
            }
            else
            {
                // Without per-user login the request runs with the default filter text and without
                // any carrousel or attempt handling.
                eGeneralReturn = this.ControleRequisicaoOnvio().Executar(out strCallBack, a.gv.꽵(), a.gv.꼴꼾());
                if (eGeneralReturn == atendimento.Enums.GeneralReturns.Success)
                {
                    var objWSGlobal2 = this.LeitorRespostaApi as 꽇.LeitorRespostaApi;
                    if (objWSGlobal2 != null)
                    {
                        objWSGlobal2.DefinirApi(this.ControleRequisicaoOnvio());
                    }
                    if (!this.LeitorRespostaApi.LerResposta(strCallBack))
                    {
                        eGeneralReturn = atendimento.Enums.GeneralReturns.Error;
                    }
                }
            }
            return eGeneralReturn;
        }
        /// <summary>
        /// Sets the base action to the Onvio data type that DadosAcaoOnvio casts to.
        /// </summary>
        public override void CriarAcaoPadrao()
        {
            this.Acao = new DadosAcaoOnvioServico();
        }
        /// <summary>
        /// Formats a DateTime with an invariant-culture pattern so the filter text doesn't depend
        /// on the machine's locale; null returns the default text.
        /// </summary>
        private string FormatDateValue(object objParam)
        {
            string result = a.gv.꽵();
            if (objParam != null)
            {
                if (objParam is System.DateTime)
                {
                    result = ((System.DateTime)objParam).ToString(a.gv.꽫꽱(), System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    objParam.ToString();
                }
            }
            return result;
        }
        /// <summary>
        /// Returns the parsed start only for the API group; other groups, empty text or unparseable
        /// text give DateTime.MinValue. RoundtripKind keeps a trailing Z as UTC kind instead of
        /// converting to local time.
        /// </summary>
        private System.DateTime ParseGenerationStart(string strString)
        {
            if (this.Acao.Tabela().Grupo() != atendimento.Enums.ExecutionGroup.API)
            {
                return System.DateTime.MinValue;
            }
            if (string.IsNullOrEmpty(strString))
            {
                return System.DateTime.MinValue;
            }
            System.DateTime dttParsed;
            if (System.DateTime.TryParse(strString, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out dttParsed))
            {
                return dttParsed;
            }
            return System.DateTime.MinValue;
        }
        /// <summary>
        /// Writes a summary through DownloadNotasApiResumo for API-group actions only; other groups
        /// return at once.
        /// </summary>
        private void RecordJsonNotifications(System.DateTime dttDataInicioGeracaoJson, atendimento.Enums.GeneralReturns eGeneralReturn)
        {
            if (this.Acao.Tabela().Grupo() != atendimento.Enums.ExecutionGroup.API)
            {
                return;
            }
            var gravarNotificacoesJson = new 꼻.DownloadNotasApiResumo(this.Conexao, this.ControleDestino, this.DadosAcaoOnvio());
            gravarNotificacoesJson.RegistrarResumo(dttDataInicioGeracaoJson, eGeneralReturn);
        }
        /// <summary>
        /// Chooses the import mode. API offline uses MultiThreadRun when there is more than one
        /// global attempt and ExecuteXmlImport otherwise; API online exports an XML file and logs
        /// whether the reader has read the response; other groups use ExecuteXmlImport.
        /// </summary>
        private atendimento.Enums.GeneralReturns RunNextCarrousel()
        {
            atendimento.Enums.GeneralReturns eGeneralReturn = atendimento.Enums.GeneralReturns.Error;
            bool connectionOn = global::꽀.EventLogServico.ConexaoLigada;
            var nextCarrousselProcessor = new 꼻.XmlNotaImporter(this.ControleDestino, this.Conexao, (global::꽇.AtendimentoOnvioMethods)this.ControleRequisicaoOnvio(), this.Log, this.DadosAcaoOnvio());
            if (this.Acao.Tabela().Grupo() == atendimento.Enums.ExecutionGroup.API)
            {
                if (!global::꽀.EventLogServico.ModoOnline)
                {
                    // Example: a TentativasGlobais of 3, set from a large queue count, takes the
                    // multithreaded run, while 1 takes the single import.
                    if (this.ControleDestino.TentativasGlobais() > 1)
                    {
                        eGeneralReturn = nextCarrousselProcessor.MultiThreadRun();
                    }
                    else
                    {
                        eGeneralReturn = nextCarrousselProcessor.ExecuteXmlImport();
                    }
                }
                else
                {
                    eGeneralReturn = nextCarrousselProcessor.ExportXmlFile();
                    // The online export's result is returned as it is; the branches that follow
                    // only write log lines.
                    if (eGeneralReturn == atendimento.Enums.GeneralReturns.Success)
                    {
                        var objWSGlobal = this.LeitorRespostaApi as 꽇.LeitorRespostaApi;
                        if (objWSGlobal != null)
                        {
                            this.Log.GravarLog(a.gv.꾍꽦(), 1L, 0L, atendimento.Enums.SolutionCodes.None);
                            if (!objWSGlobal.RespostaLida())
                                this.Log.GravarLog(a.gv.꾍꽎(), 1L, 0L, atendimento.Enums.SolutionCodes.None);
                        }
                        else
                            this.Log.GravarLog(a.gv.꾍꽼(), 1L, 0L, atendimento.Enums.SolutionCodes.None);
                    }
                    else
                        this.Log.GravarLog(a.gv.꾍꽵(), 1L, 0L, atendimento.Enums.SolutionCodes.None);
                }
            }
            else
            {
                eGeneralReturn = nextCarrousselProcessor.ExecuteXmlImport();
            }
            return eGeneralReturn;
        }
        /// <summary>
        /// Saves publication records through a helper built with the same collaborators;
        /// ProcessarExclusaoDA calls it only after a successful send.
        /// </summary>
        private atendimento.Enums.GeneralReturns SavePublication(string strSql)
        {
            var oAtendimentoSaveHelper = new 꼻.꼻꽵(this.ControleDestino, this.Conexao, this.ControleRequisicaoOnvio(), this.Log, this.DadosAcaoOnvio());
            return oAtendimentoSaveHelper.꽀(strSql);
        }
        /// <summary>
        /// ContaAzul send helper; the standard path uses one entry point and the specific path
        /// another.
        /// </summary>
        private atendimento.Enums.GeneralReturns SaveContaAzul(string strSql)
        {
            var oAtendimentoSaveHelper = new 꼻.IntegrationKey(this.ControleDestino, this.Conexao, this.ControleRequisicaoOnvio(), this.Log, this.DadosAcaoOnvio());
            return oAtendimentoSaveHelper.꽀(strSql);
        }
        private atendimento.Enums.GeneralReturns SaveContaAzulSpecific(string strSql)
        {
            var oAtendimentoSaveHelper = new 꼻.IntegrationKey(this.ControleDestino, this.Conexao, this.ControleRequisicaoOnvio(), this.Log, this.DadosAcaoOnvio());
            return oAtendimentoSaveHelper.꽫(strSql);
        }
        /// <summary>
        /// Removal helpers use IntegrationKeyPI, with the same split between the standard and
        /// specific entry points.
        /// </summary>
        private atendimento.Enums.GeneralReturns RemoveContaAzulRecords(string strSql)
        {
            var oDominioMessengerSaveHelper = new 꼻.IntegrationKeyPI(this.ControleDestino, this.Conexao, this.ControleRequisicaoOnvio(), this.Log, this.DadosAcaoOnvio());
            return oDominioMessengerSaveHelper.꽀(strSql);
        }
        private atendimento.Enums.GeneralReturns RemoveContaAzulSpecificRecords(string strSql)
        {
            var oDominioMessengerSaveHelper = new 꼻.IntegrationKeyPI(this.ControleDestino, this.Conexao, this.ControleRequisicaoOnvio(), this.Log, this.DadosAcaoOnvio());
            return oDominioMessengerSaveHelper.꽫(strSql);
        }
        /// <summary>
        /// Checks through InteracaoBancoServico on the current connection; used only to gate the
        /// OnvioInvoice fallback.
        /// </summary>
        private bool CarrousselExists()
        {
            var carrousselChecker = new 꽀.InteracaoBancoServico(this.Conexao);
            return carrousselChecker.AtendidoPorOnvio();
        }
        /// <summary>
        /// Builds a fresh XmlNotaImporter on each call and returns its LoadMulticastParameters
        /// result as the control value.
        /// </summary>
        private object GetNextCarrousselValue()
        {
            var nextCarrousselProcessor = new 꼻.XmlNotaImporter(this.ControleDestino, this.Conexao, (global::꽇.AtendimentoOnvioMethods)this.ControleRequisicaoOnvio(), this.Log, this.DadosAcaoOnvio());
            return nextCarrousselProcessor.LoadMulticastParameters();
        }
        /// <summary>
        /// Queues OnvioMessenger work from a SELECT built with a different key-column constant;
        /// unlike the other send paths it doesn't call AguardarGrupoPrincipal.
        /// </summary>
        private atendimento.Enums.GeneralReturns SendOnvioMessenger()
        {
            var adapterService = new 꾈.FilaOnvioMessenger(this.Conexao);
            return adapterService.꽀(this.MontarSelect(false, a.gv.꼨꽞()), this.DadosAcaoOnvio());
        }
        /// <summary>
        /// Sizes the attempt counters by queue volume. Online mode returns at once with no changes,
        /// and an unavailable connection forces one global attempt and today's queue date. For the
        /// API group the count query runs at most once per day, keyed on DataCriacaoFila, and
        /// AdjustCarrousselByVolume may then raise the counters. Returns false only when the count
        /// step throws.
        /// </summary>
        private bool UpdateCarrousselQueue()
        {
            System.Text.StringBuilder strSbCommand = new System.Text.StringBuilder();
            bool valido = true;
            if (global::꽀.EventLogServico.ModoOnline)
            {
                return true;
            }
            if (!this.IsConnectionAvailable())
            {
                this.ControleDestino.DefinirTentativasGlobais(1);
                // Storing today's date here also skips the count query for the rest of the day,
                // even after the connection returns.
                this.ControleDestino.DefinirDataCriacaoFila(System.DateTime.Today);
                return true;
            }
            if (this.Acao.Tabela().Grupo() == atendimento.Enums.ExecutionGroup.API && this.ControleDestino.DataCriacaoFila() != System.DateTime.Today)
            {
                strSbCommand.Length = 0;
                strSbCommand.Append(a.gv.꽣꼤());
                ConexoesDBODBC.Util.ODBCManager dbCommandManager = new ConexoesDBODBC.Util.ODBCManager()
                {
                    CommandModel = strSbCommand.ToString(),
                    TableName = a.gv.꽣꾌()
                };
                // The using block disposes the dataset even when the count step throws.
                using (System.Data.DataSet datDSIQuantidade = this.Conexao.GetDataSet(dbCommandManager))
                {
                    try
                    {
                        // Set before the count is read, so a missing row or a bad value still
                        // prevents a second query today.
                        this.ControleDestino.DefinirDataCriacaoFila(System.DateTime.Today);
                        // Convert.ToInt32 throws for counts beyond the int range; the catch then
                        // leaves the counters as they were before the call.
                        long numeroAtual = System.Convert.ToInt32(datDSIQuantidade.Tables[a.gv.꽣꾌()].Rows[0][a.gv.꽣꾌()]);
                        // Tiers: 0 to 200000 gives 1 global attempt, 200001 to 400000 gives 2,
                        // 400001 to 700000 gives 3 and above 700000 gives 4; negative counts give
                        // 1. Example: 350000 gives 2.
                        if (numeroAtual >= 0L && numeroAtual <= 200000L)
                        {
                            this.ControleDestino.DefinirTentativasGlobais(1);
                        }
                        else
                        {
                            long iQuantidadeRegistro = numeroAtual;
                            if (iQuantidadeRegistro >= 200001L && iQuantidadeRegistro <= 400000L)
                            {
                                this.ControleDestino.DefinirTentativasGlobais(2);
                            }
                            else
                            {
                                long iQuantidadeRegistro2 = numeroAtual;
                                if (iQuantidadeRegistro2 >= 400001L && iQuantidadeRegistro2 <= 700000L)
                                {
                                    this.ControleDestino.DefinirTentativasGlobais(3);
                                }
                                else if (numeroAtual > 700000L)
                                {
                                    this.ControleDestino.DefinirTentativasGlobais(4);
                                }
                                else
                                {
                                    this.ControleDestino.DefinirTentativasGlobais(1);
                                }
                            }
                        }
                        // After a refresh, per-run attempts restart at the global value and the
                        // execution queue id is reset to 0.
                        this.ControleDestino.DefinirTentativas(this.ControleDestino.TentativasGlobais());
                        this.ControleDestino.DefinirIdFilaExecucao(0);
                    }
                    catch (System.Exception exception)
                    {
                        string strMessage = a.gv.꾍꼹() + exception.Message;
                        valido = false;
                        this.Log.GravarLog(strMessage, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                    }
                }
            }
            this.AdjustCarrousselByVolume();
            return valido;
        }
        /// <summary>
        /// Raises, never lowers, TentativasGlobais for API-group actions below 4, using
        /// IdFilaExecucao as the volume: 100001 to 200000 raises it to 2, 200001 to 350000 to 3,
        /// above 350000 to 4, and otherwise a value of 0 becomes 1. Tentativas is synced only when
        /// a raise happened. Example: global 1 and id 250000 give 3 for both. Right after a daily
        /// refresh the id is 0, so only the zero case can apply.
        /// </summary>
        private void AdjustCarrousselByVolume()
        {
            long numeroAtual = this.ControleDestino.IdFilaExecucao();
            bool boolUpdate = false;
            if (this.Acao.Tabela().Grupo() == atendimento.Enums.ExecutionGroup.API && this.ControleDestino.TentativasGlobais() < 4)
            {
                long iQuantidadeRegistro = numeroAtual;
                if (iQuantidadeRegistro >= 100001L && iQuantidadeRegistro <= 200000L)
                {
                    if (this.ControleDestino.TentativasGlobais() < 2)
                    {
                        this.ControleDestino.DefinirTentativasGlobais(2);
                        boolUpdate = true;
                    }
                }
                else
                {
                    long iQuantidadeRegistro2 = iQuantidadeRegistro;
                    if (iQuantidadeRegistro2 >= 200001L && iQuantidadeRegistro2 <= 350000L)
                    {
                        if (this.ControleDestino.TentativasGlobais() < 3)
                        {
                            this.ControleDestino.DefinirTentativasGlobais(3);
                            boolUpdate = true;
                        }
                    }
                    else if (iQuantidadeRegistro > 350000L)
                    {
                        if (this.ControleDestino.TentativasGlobais() < 4)
                        {
                            this.ControleDestino.DefinirTentativasGlobais(4);
                            boolUpdate = true;
                        }
                    }
                    else if (this.ControleDestino.TentativasGlobais() == 0)
                    {
                        this.ControleDestino.DefinirTentativasGlobais(1);
                        boolUpdate = true;
                    }
                }
                if (boolUpdate)
                {
                    this.ControleDestino.DefinirTentativas(this.ControleDestino.TentativasGlobais());
                }
            }
        }
        /// <summary>
        /// Returns false only when the DataCenter flag is set and the connection flag is off;
        /// outside that mode the connection counts as available.
        /// </summary>
        private bool IsConnectionAvailable()
        {
            bool result = true;
            bool isBoxe = global::꽀.EventLogServico.DataCenter;
            bool isConnectionOn = global::꽀.EventLogServico.ConexaoLigada;
            if (isBoxe && !isConnectionOn)
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Online API request. A pending message from the reader cuts it short: the message is
        /// wrapped into the out text and Success is returned with no request. Otherwise it posts
        /// JSON with a timestamp built from the filter and, on Success, blocks the thread for 15
        /// seconds between two log lines. Non-API actions get Error and empty text, and exceptions
        /// give Error.
        /// </summary>
        private atendimento.Enums.GeneralReturns SendOnlineRequest(out string strErreurLibelle, string strLibelleErreur)
        {
            atendimento.Enums.GeneralReturns eGeneralReturn = atendimento.Enums.GeneralReturns.Error;
            // The out value is what ProcessarRecebimentoDA later passes to LerResposta as the
            // callback text.
            strErreurLibelle = string.Empty;
            if (this.Acao.Tabela().Grupo() != atendimento.Enums.ExecutionGroup.API)
            {
                return eGeneralReturn;
            }
            try
            {
                string strErreurMessageHistoricoEnregistrement = this.GetPendingHistoryMessage();
                if (!string.IsNullOrEmpty(strErreurMessageHistoricoEnregistrement))
                {
                    this.Log.GravarLog(a.gv.꾍꼺() + strErreurMessageHistoricoEnregistrement + a.gv.꾍꼥(), (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                    strErreurLibelle = a.gv.꾍꼦() + strErreurMessageHistoricoEnregistrement + a.gv.꾍꽆();
                    eGeneralReturn = atendimento.Enums.GeneralReturns.Success;
                    return eGeneralReturn;
                }
                this.Log.GravarLog(a.gv.꾍꽏(), (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                string strTimestampDernierEnvoi = this.BuildLastSendTimestamp(strLibelleErreur);
                eGeneralReturn = this.ControleRequisicaoOnvio().ExecutarJson(out strErreurLibelle, strTimestampDernierEnvoi, a.gv.꽋꽽());
                if (eGeneralReturn == atendimento.Enums.GeneralReturns.Success)
                {
                    this.Log.GravarLog(a.gv.꾍꾑(), (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                    System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(15.0));
                    this.Log.GravarLog(a.gv.꾍꼱(), (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                }
            }
            catch (System.Exception ex)
            {
                this.Log.GravarLog(a.gv.꾍꾊() + ex.Message, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                eGeneralReturn = atendimento.Enums.GeneralReturns.Error;
            }
            return eGeneralReturn;
        }
        /// <summary>
        /// Attaches the API client to the reader and returns its message. A reader of another type
        /// logs a line and returns empty text, and exceptions also return empty text, which lets
        /// SendOnlineRequest go on to a real request.
        /// </summary>
        private string GetPendingHistoryMessage()
        {
            try
            {
                var xmlExtractor = this.LeitorRespostaApi as 꽇.LeitorRespostaApi;
                if (xmlExtractor != null)
                {
                    xmlExtractor.DefinirApi(this.ControleRequisicaoOnvio());
                    return xmlExtractor.Mensagem();
                }
                this.Log.GravarLog(a.gv.꾍꽟(), (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                return string.Empty;
            }
            catch (System.Exception ex)
            {
                this.Log.GravarLog(a.gv.꾍꽌() + ex.Message, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                return string.Empty;
            }
        }
        /// <summary>
        /// Turns the filter text into the timestamp argument for the JSON request and, as a side
        /// effect, stores the parsed date as DataInicio. Non-API actions get empty text; input that
        /// is empty or blank once the constant is removed, and any failure, get a default text.
        /// </summary>
        private string BuildLastSendTimestamp(string ConsoErreurdisplayLabel)
        {
            try
            {
                if (this.Acao.Tabela().Grupo() != atendimento.Enums.ExecutionGroup.API)
                {
                    return string.Empty;
                }
                if (string.IsNullOrEmpty(ConsoErreurdisplayLabel) || string.IsNullOrEmpty(ConsoErreurdisplayLabel.Replace(a.gv.꾍꼫(), a.gv.꽵()).Trim()))
                {
                    return a.gv.꾍꽤();
                }
                // TrimEnd removes trailing Z characters before Trim runs, so a Z followed by
                // spaces stays in place.
                string result = ConsoErreurdisplayLabel.Replace(a.gv.꾍꼫(), a.gv.꽵()).TrimEnd(new char[] { 'Z' });
                string strTimestampDernierEnvoi = a.gv.꾍꾂() + result.Trim() + a.gv.꾍꽆();
                // Runs after the timestamp text is built; if Convert.ToDateTime throws, DataInicio
                // is left unchanged and the catch returns the default text.
                this.ControleDestino.DefinirDataInicio(System.Convert.ToDateTime(result));
                return strTimestampDernierEnvoi;
            }
            catch (System.Exception ex)
            {
                this.Log.GravarLog(a.gv.꾍꽖() + ex.Message, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                string erroTimestampDernierEnvoi = a.gv.꾍꽤();
                this.Log.GravarLog(a.gv.꾍꾔() + erroTimestampDernierEnvoi, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                return erroTimestampDernierEnvoi;
            }
        }
        /// <summary>
        /// Reads the online-mode setting into the static EventLogServico.ModoOnline for API-group
        /// actions. Non-API actions return false and leave the flag as the last API run set it; a
        /// missing row or any exception sets it to false.
        /// </summary>
        private bool RefreshOnlineMode()
        {
            try
            {
                if (this.Acao.Tabela().Grupo() != atendimento.Enums.ExecutionGroup.API)
                {
                    return false;
                }
                ConexoesDBODBC.Util.ODBCManager dbCommandManager = new ConexoesDBODBC.Util.ODBCManager()
                {
                    CommandModel = global::꽀.SelectsServico.SelectGrupoApi(),
                    TableName = a.gv.꾂()
                };
                using (System.Data.DataTable datDTIOnlineConfig = this.Conexao.GetDataTable(dbCommandManager, false))
                {
                    if (datDTIOnlineConfig.Rows.Count > 0)
                    {
                        // Only the first row's value is read; Convert.ToBoolean throws on values
                        // it can't convert, and the catch then switches to offline mode.
                        bool isOnline = System.Convert.ToBoolean(datDTIOnlineConfig.Rows[0][a.gv.꾍꽢()]);
                        if (isOnline)
                        {
                            global::꽀.EventLogServico.ModoOnline = true;
                            return true;
                        }
                        global::꽀.EventLogServico.ModoOnline = false;
                        return false;
                    }
                    else
                    {
                        global::꽀.EventLogServico.ModoOnline = false;
                        return false;
                    }
                }
            }
            catch (System.Exception ex)
            {
                this.Log.GravarLog(a.gv.꾍꾋() + ex.Message, (long)1, 0L, atendimento.Enums.SolutionCodes.None);
                global::꽀.EventLogServico.ModoOnline = false;
                return false;
            }
        }
    }
}
