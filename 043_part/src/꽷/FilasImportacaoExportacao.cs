/*
 * Shared base for import/export queue threads: it decides whether a cycle may run, calls the
 * subclass's ProcessarFila and then sleeps between cycles. It also holds the helpers subclasses
 * use per action: CriarAcao builds an action from a DataRow, AtualizarLinhaAcao copies it back,
 * and RegistrarRequisicao and RegistrarErroAcao record failed actions as new request rows. The
 * fields usarTempoEsperaRetorno and tempoEsperaRetorno let a subclass replace the default sleep
 * length in Aguardar and AguardarQuandoMono. Finaliza runs an account notification after the
 * thread ends and ignores any exception it raises.
 */
using System;

namespace 꽷
{
    public abstract class FilasImportacaoExportacao : 꽫.ThreadAcaoBase
    {
        protected abstract atendimento.Enums.GeneralReturns ProcessarFila();
        /// <summary>
        /// Set once in Inicializa; true when the database is not in single-user mode, and it
        /// chooses the account list used in Finaliza.
        /// </summary>
        protected bool modoAlternativo;
        /// <summary>
        /// When true, both wait methods use tempoEsperaRetorno, in seconds, instead of their
        /// default length.
        /// </summary>
        protected bool usarTempoEsperaRetorno;
        protected int tempoEsperaRetorno;

        protected override void Inicializa()
        {
            base.Inicializa();
            modoAlternativo = VerificarModoAlternativo();
        }

        private bool VerificarModoAlternativo()
        {
            꽀.InteracaoBancoServico verificador = new 꽀.InteracaoBancoServico(Conexao);
            return !verificador.ModoMonoUsuario();
        }

        /// <summary>
        /// Each gate that fails leads to the base wait check; Success is returned unless the ODBC
        /// error handled below occurs.
        /// </summary>
        protected override atendimento.Enums.GeneralReturns NucleoProcessoThread()
        {
            var retorno = atendimento.Enums.GeneralReturns.Success;
            try
            {
                if (PodeProcessar())
                    if (VerificaVersaoCorreta())
                    {
                        if (ValidarProcessamento())
                        {
                            // While the group waits for a resend the queue is skipped, but the
                            // sleep or notification step below still runs.
                            if (!ControleStatusGrupo.GrupoAguardaReenvio())
                            {
                                ControleStatusGrupo.AtualizarStatusGrupo(atendimento.Enums.ExecutionGroupStatus.Started);
                                ProcessarFila();
                            }
                            // Without a failure-control flag the thread sleeps; with it, the
                            // current AguardarSleep value is passed on and no sleep happens here.
                            if (!Argumento.ControleFalha())
                            {
                                Aguardar();
                            }
                            else
                            {
                                Argumento.DefinirIntegracaoNotificada(AguardarSleep);
                            }
                        }
                        else
                        {
                            VerificacaoAguardarNucleoProcessoThread();
                        }
                    }
                    else
                    {
                        VerificacaoAguardarNucleoProcessoThread();
                    }
                else
                {
                    VerificacaoAguardarNucleoProcessoThread();
                }
            }
            catch (System.Data.Odbc.OdbcException ex)
            {
                // Only this native error code is logged and turned into Error with a wait; any
                // other ODBC error is rethrown.
                if (ex.Errors[0].NativeError == -306)
                {
                    retorno = atendimento.Enums.GeneralReturns.Error;
                    GravarLog(a.gv.꽹꾒() + ex.Message);
                    VerificacaoAguardarNucleoProcessoThread();
                }
                else
                {
                    throw ex;
                }
            }
            return retorno;
        }

        /// <summary>
        /// Columns are read with Convert calls; the accounting GUID is skipped when the column
        /// holds DBNull.
        /// </summary>
        protected DadosAcaoOnvioServico CriarAcao(System.Data.DataRow linha)
        {
            var acao = new DadosAcaoOnvioServico();
            ((꽀.DadosAcaoServico)acao).DefinirTabela(GetDadosTabela((atendimento.Enums.TransferTables)System.Convert.ToInt32(linha[a.gv.꽫꽩()])));
            if (!(linha[a.gv.꼨꽘()] is System.DBNull))
            {
                (acao).DefinirGuidContabil((System.Guid)linha[a.gv.꼨꽘()]);
            }
            ((꽀.DadosAcaoServico)acao).DefinirClausula(linha[a.gv.꽫꾃()].ToString());
            ((꽀.DadosAcaoServico)acao).DefinirCodigoTabela(System.Convert.ToInt64(linha[a.gv.꾔()]));
            ((꽀.DadosAcaoServico)acao).DefinirTipoAcao((atendimento.Enums.ActionType)System.Convert.ToInt64(linha[a.gv.꽫꼠()]));
            acao.DefinirEndPoint(linha[a.gv.꽹꽞()].ToString());
            ((꽀.DadosAcaoServico)acao).DefinirCodigoEmpresa(System.Convert.ToInt64(linha[a.gv.꽷()]));
            acao.DefinirSequencialEnvio(System.Convert.ToInt64(linha[a.gv.꽫꽃()]));
            // The stored attempt count plus one, so the value counts the attempt now being made.
            acao.DefinirTentativas(System.Convert.ToInt64(linha[a.gv.꽫꽦()]) + 1);
            acao.DefinirCodigoUsuario(System.Convert.ToInt32(linha[a.gv.꽃꾀()]));
            ((꽀.DadosAcaoServico)acao).DefinirStatus((atendimento.Enums.ActionStatus)System.Convert.ToInt64(linha[a.gv.꽫꽍()]));
            acao.DefinirRegistroConflitado(System.Convert.ToBoolean(linha[a.gv.꽹꼧()]));
            acao.DefinirOperationLocation(linha[a.gv.꽹꽝()].ToString());
            acao.DefinirAtualizacaoRegistro(System.Convert.ToBoolean(linha[a.gv.꼣꼫()]));
            // A delete with no endpoint looks for an earlier started action on the same record
            // and, if one is found, copies its GUID, endpoint and optional core id into the row.
            if (((꽀.DadosAcaoServico)acao).TipoAcao() == atendimento.Enums.ActionType.Delete && string.IsNullOrEmpty(acao.EndPoint()))
                if (LocalizarAcaoIniciada(acao))
                {
                    linha[a.gv.꼨꽣()] = acao.GuidOnvio();
                    linha[a.gv.꽹꽞()] = acao.EndPoint();
                    if (acao.OnvioCoreId() != System.Guid.Empty)
                    {
                        linha[a.gv.꽹꼜()] = acao.OnvioCoreId();
                    }
                }
            return acao;
        }

        /// <summary>
        /// Uses the first matching row only and returns false when none match, leaving the action
        /// unchanged.
        /// </summary>
        protected bool LocalizarAcaoIniciada(DadosAcaoOnvioServico acao)
        {
            var sql = new System.Text.StringBuilder();
            var encontrada = false;
            sql.Append(a.gv.꽹꽠());
            sql.Append(a.gv.꽹꼽());
            sql.Append(a.gv.꽹꼡());
            sql.Append(a.gv.꽹꼯());
            sql.Append(a.gv.꽹꼿());
            sql.Append(a.gv.꽹꽔());
            sql.Append(a.gv.꽹꽉());
            sql.Append(a.gv.꽹꼷());
            ConexoesDBODBC.Util.ODBCManager odbc = new ConexoesDBODBC.Util.ODBCManager()
            {
                CommandModel = sql.ToString(),
                TableName = a.gv.꾈꾐()
            };
            odbc.AddArgumentsValue(a.gv.꽫꽩(), (int)((꽀.DadosAcaoServico)acao).Tabela().Tabela());
            odbc.AddArgumentsValue(a.gv.꼨꽘(), acao.GuidContabil());
            // Only actions in the Started status match, together with the action's table code and
            // accounting GUID.
            odbc.AddArgumentsValue(a.gv.꽫꽍(), (int)atendimento.Enums.ActionStatus.Started);
            using (var tabela = Conexao.GetDataTable(odbc, false))
            {
                if (tabela.Rows.Count > 0)
                {
                    acao.DefinirGuidOnvio((System.Guid)tabela.Rows[0][a.gv.꼨꽣()]);
                    acao.DefinirEndPoint(tabela.Rows[0][a.gv.꽹꽞()].ToString());
                    if (!(tabela.Rows[0][a.gv.꽹꼜()] is System.DBNull))
                    {
                        acao.DefinirOnvioCoreId((System.Guid)tabela.Rows[0][a.gv.꽹꼜()]);
                    }
                    encontrada = true;
                }
            }
            return encontrada;
        }

        protected bool PodeProcessar()
        {
            return InteracaoBanco.PermiteConsultarBanco();
        }

        /// <summary>
        /// Sets the group to WaitingSleep, sleeps and then sets it back to Started; the early
        /// returns leave it in WaitingSleep.
        /// </summary>
        protected override void Aguardar()
        {
            long tempoEspera;
            // The default is the execution group id times 60 seconds; for example, group id 5
            // gives 300 seconds.
            if (!usarTempoEsperaRetorno)
                tempoEspera = Argumento.IdGrupoExecucao() * 60;
            else
                tempoEspera = tempoEsperaRetorno;

            ControleStatusGrupo.AtualizarStatusGrupo(atendimento.Enums.ExecutionGroupStatus.WaitingSleep);

            // A cleared flag skips only one sleep: it is set back to true so the next cycle waits
            // normally.
            if (!AguardarSleep)
            {
                AguardarSleep = true;
                return;
            }

            if (Argumento.Parado())
                return;

            // While the integration is in error the thread keeps waiting in full intervals;
            // WaitOne returns true when cancellation is signalled, which marks the thread stopped
            // and ends the loop.
            while (!Argumento.Parado() && Argumento.IntegracaoComErro())
            {
                TimeSpan intervalo = System.TimeSpan.FromSeconds(tempoEspera);
                Argumento.DefinirParado(Argumento.Cancelamento().Token.WaitHandle.WaitOne(intervalo));
            }
            // One more normal interval follows the error loop, also ended early by cancellation.
            TimeSpan espera = System.TimeSpan.FromSeconds(tempoEspera);
            Argumento.DefinirParado(Argumento.Cancelamento().Token.WaitHandle.WaitOne(espera));

            ControleStatusGrupo.AtualizarStatusGrupo(atendimento.Enums.ExecutionGroupStatus.Started);
        }

        /// <summary>
        /// Values are copied only when non-empty, so clearing a field on the action never clears
        /// the row; callers that need a reset write the row column directly.
        /// </summary>
        protected void AtualizarLinhaAcao(System.Data.DataRow linha, DadosAcaoOnvioServico acao)
        {
            linha[a.gv.꽹꼼()] = System.DateTime.Now;
            if (acao.GuidChain() != System.Guid.Empty)
            {
                linha[a.gv.꼘꼩()] = acao.GuidChain();
            }
            if (acao.GuidContabil() != System.Guid.Empty)
            {
                linha[a.gv.꼨꽘()] = acao.GuidContabil();
            }
            if (acao.GuidOnvio() != System.Guid.Empty)
            {
                linha[a.gv.꼨꽣()] = acao.GuidOnvio();
            }
            if (!string.IsNullOrEmpty(acao.EndPoint()))
            {
                linha[a.gv.꽹꽞()] = acao.EndPoint();
            }
            // A null or DateTime.MinValue next-query time leaves the row's stored value as it is.
            if (acao.DataHoraProximaConsultaOperation().HasValue && acao.DataHoraProximaConsultaOperation().GetValueOrDefault() != System.DateTime.MinValue)
            {
                linha[a.gv.꽹꽚()] = acao.DataHoraProximaConsultaOperation();
            }
            if (!string.IsNullOrEmpty(acao.OperationLocation()))
            {
                linha[a.gv.꽹꽝()] = acao.OperationLocation();
            }
            // Written every time as 1 or 0, unlike the fields above.
            linha[a.gv.꼣꼫()] = acao.AtualizacaoRegistro() ? 1 : 0;
        }

        /// <summary>
        /// Adds one request row that identifies the action by group, table, action code, company
        /// and GUID, plus the tenant text, the application version and the resend flag.
        /// </summary>
        protected virtual void RegistrarRequisicao(DadosAcaoOnvioServico acao)
        {
            var sql = new System.Text.StringBuilder();
            sql.Length = 0;
            sql.Append(a.gv.꽹꼪());
            sql.Append(a.gv.꼵꽝() + global::꽀.SelectsServico.NomeTabelaAcoes(atendimento.Enums.DestinationType.OnvioViaOperations));
            // Cria uma requisição no schema onvio
            var odbc = new ConexoesDBODBC.Util.ODBCManager()
            {
                CommandModel = sql.ToString(),
                TableName = a.gv.꽇꾏()
            };
            // The select is used to get the table layout, so the new row can be built and inserted
            // through UpdateDataSet.
            using (var dados = Conexao.GetDataSet(odbc))
            {
                var novaLinha = dados.Tables[a.gv.꽇꾏()].NewRow();
                novaLinha[a.gv.꽫꼣()] = ((꽀.DadosAcaoServico)acao).Tabela().Grupo();
                novaLinha[a.gv.꽫꽩()] = ((꽀.DadosAcaoServico)acao).Tabela().Tabela();
                novaLinha[a.gv.꽫꽥()] = ((꽀.DadosAcaoServico)acao).CodigoAcao();
                novaLinha[a.gv.꽷()] = ((꽀.DadosAcaoServico)acao).CodigoEmpresa();
                novaLinha[a.gv.꼨꽘()] = acao.GuidContabil();
                var tenantId = ObterTenantId(acao);
                novaLinha[a.gv.꽫꽸()] = tenantId;
                novaLinha[a.gv.꽫꼚()] = global::꽀.VerificacaoVersao.VersaoAplicativo();
                // Reads the flag as set at the time of the call, so callers must set resend before
                // registering.
                novaLinha[a.gv.꼦꼶()] = acao.PermiteReenvio() ? 1 : 0;
                dados.Tables[a.gv.꽇꾏()].Rows.Add(novaLinha);
                Conexao.UpdateDataSet(dados, odbc, false);
            }
        }

        /// <summary>
        /// Marks the action and row as Error, registers a request and resets the stored attempt
        /// count to 0 so a later retry starts over; callers ignore the returned value.
        /// </summary>
        protected atendimento.Enums.GeneralReturns RegistrarErroAcao(System.Data.DataRow linha, DadosAcaoOnvioServico acao)
        {
            var mensagem = new System.Text.StringBuilder();
            // The message is the action's clause when present, otherwise a fixed text plus the
            // tenant id.
            if (string.IsNullOrEmpty(((꽀.DadosAcaoServico)acao).Clausula()))
            {
                mensagem.Append(a.gv.꽹꽓());
                mensagem.Append(a.gv.꽹꽨() + ObterTenantId(acao));
            }
            else
            {
                mensagem.Append(((꽀.DadosAcaoServico)acao).Clausula());
            }
            ((꽀.DadosAcaoServico)acao).DefinirErro(mensagem.ToString());
            linha[a.gv.꽫꽍()] = atendimento.Enums.ActionStatus.Error;
            var retorno = -1;
            RegistrarRequisicao(acao);
            linha[a.gv.꽫꽦()] = 0;
            return (atendimento.Enums.GeneralReturns)retorno;
        }

        /// <summary>
        /// When the action already carries an error text, that text is returned as the tenant
        /// value; this holds in RegistrarRequisicao whenever DefinirErro ran first.
        /// </summary>
        private string ObterTenantId(DadosAcaoOnvioServico acao)
        {
            string tenantId = a.gv.꽵();
            if (string.IsNullOrEmpty(((꽀.DadosAcaoServico)acao).Erro()))
            {
                try
                {
                    // Prefers the single value in the error data and otherwise takes the first
                    // non-empty value in its list; if neither has one, the initial value is
                    // returned.
                    if (string.IsNullOrEmpty(acao.DadosErroOnvio().꼘꽺.꾍꾋))
                    {
                        // Percorre os tenantids do acoes, encerra no primeiro encontrado
                        foreach (꼻.DadosErroOnvio.Errors item in acao.DadosErroOnvio().꼘꽺.꾍꽐)
                        {
                            if (!string.IsNullOrEmpty(item.꾍꼘))
                            {
                                tenantId = item.꾍꼘;
                                break;
                            }
                        }
                    }
                    else
                    {
                        tenantId = acao.DadosErroOnvio().꼘꽺.꾍꾋;
                    }
                }
                catch (Exception)
                {
                    // Monta um tenant default para exibição
                    tenantId = a.gv.꽹꽅() + ((꽀.DadosAcaoServico)acao).TipoAcao().ToString() + a.gv.꽹꽧() + ((꽀.DadosAcaoServico)acao).Tabela().Tabela().ToString();
                }
            }
            else
            {
                tenantId = ((꽀.DadosAcaoServico)acao).Erro();
            }

            return tenantId;
        }

        /// <summary>
        /// Always true, so this gate never blocks a cycle.
        /// </summary>
        protected bool ValidarProcessamento()
        {
            return true;
        }

        /// <summary>
        /// Waits in one-second steps up to the limit; for example, a limit of 30 gives about 30
        /// seconds.
        /// </summary>
        protected override void AguardarQuandoMono()
        {
            long limite;
            long contador = 0;

            if (!usarTempoEsperaRetorno)
                limite = global::꽀.DadosSessaoServico.TempoEsperaMono;
            else
                limite = tempoEsperaRetorno;

            while (true)
            {
                // Reaching the limit, a stop or a cleared AguardarSleep ends the wait only when
                // the thread is stopped or the integration is not in error; otherwise the count
                // restarts.
                if (contador >= limite || Argumento.Parado() || !AguardarSleep)
                {
                    if (Argumento.Parado() || !Argumento.IntegracaoComErro())
                        break;
                    contador = 0;
                }

                contador = (contador + 1);
                global::System.Threading.Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Calls the base cleanup first, then picks the account list according to modoAlternativo.
        /// </summary>
        protected override void Finaliza(atendimento.Enums.GeneralReturns retorno)
        {
            base.Finaliza(retorno);
            try
            {
                ContaIntegracao notificador;
                if (modoAlternativo)
                {
                    notificador = new 꼻.ListaContasIntegracao().꽒();
                }
                else
                {
                    notificador = new ListaContasCompartilhada().꽒();
                }
                // Any exception from the notification is swallowed, so Finaliza never fails
                // because of it.
                notificador.꽿();
            }
            catch
            {
            }
        }

    }
}
