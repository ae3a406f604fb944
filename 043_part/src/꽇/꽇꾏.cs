/*
 * Runs one queued Onvio action chosen by its transfer table: EnviarSocios, EnviarContadores or
 * EnviarCargaInicial send rows read through the connection to a REST endpoint, and
 * ConsultarCargaInicial checks companies already sent. Each send reads rows, builds a JSON body
 * per row and calls the client returned by 꽷(). On success it writes the returned id back through
 * a parameterized command. On failure it sets the action error, allows resend and adds a pending
 * row through GravarPendencia. Loops end on a 401/403 result or when ControleDestino reports
 * stopped, and a group error from StatusGrupos forces Error and a call to AtualizarStatusErro.
 * Company sending is held back by two prioritization checks and ends with the extra-official CNPJ
 * command once no company remains; consultation needs an active configuration and ends with a
 * finalizing PUT.
 */
namespace 꽇
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Text;
    using Newtonsoft.Json;
    using atendimento.Enums;

    public class 꽇꾏 : 꽷.ProcessarAcaoOnvioServico
    {
        /// <summary>
        /// Hides the base member of the same name with a typed view of ClienteServico, and every
        /// request in this class goes through it. The cast throws InvalidCastException when
        /// ClienteServico holds another type; ServicoCargaInicialBRClient passes a new 꽋꼱 to
        /// DefinirClienteServico.
        /// </summary>
        protected new 꽋.꽋꼱 꽷()
        {
            return (꽋.꽋꼱)this.ClienteServico;
        }

        public 꽇꾏()
        {
            // In this class ControleXml is read only by EnviarEmpresa, whose MontarJson call turns
            // the company select into the request body.
            this.ControleXml = new 꽋.MetodosBase();
        }
        /// <summary>
        /// Dispatches on the action's transfer table. A table not listed in the switch leaves the
        /// result at Error and does no work, and the destino argument plays no part in the choice.
        /// </summary>
        public override GeneralReturns ProcessarLinhaAcao(DestinationType destino)
        {
            var retorno = GeneralReturns.Error;
            ((꽀.ProcessarAcaoServico)this).Inicializar();
            switch (this.Acao.Tabela().Tabela()) 
            {
                case TransferTables.EnvioCargaInicialBRClient:
                    retorno = this.EnviarCargaInicial();
                    break;
                case TransferTables.ConsultaCargaInicialBRClient:
                    retorno = this.ConsultarCargaInicial();
                    break;
                case TransferTables.EnvioContadores:
                    retorno = this.EnviarContadores();
                    break;
                case TransferTables.EnvioSocios:
                    retorno = this.EnviarSocios();
                    break;
            }
            return retorno;
        }

        #region Envio Socios

        /// <summary>
        /// Envia os Socios para o Servidor
        /// </summary>
        /// <returns>Mensagem de Situação</returns>
        private GeneralReturns EnviarSocios()
        {
            // id starts at a.gv.꽵() and takes each row's key in turn, so the catch block writes
            // the pending entry for the row being sent, or for the initial value if the failure
            // came before the first row.
            var id = a.gv.꽵();
            var retorno = GeneralReturns.Error;
            try
            {
                // The select comes from MontarSelectOnvioServico, built from the connection and
                // the current action, so its content follows the action.
                var consulta = new 꽷.MontarSelectOnvioServico(this.Conexao, this.Acao);
                var comando = consulta.MontarSelect();
                var gerenciador = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = comando,
                    TableName = a.gv.꾇꼱()
                };
                using (var tabela = this.Conexao.GetDataTable(gerenciador, false))
                {
                    foreach (DataRow linha in tabela.Rows)
                    {
                        id = linha[a.gv.꾇꾊()].ToString();
                        retorno = this.EnviarSocio(linha, id);
                        // Stop rule shared by every loop here. If the destination is stopped, the
                        // result becomes ErrorEnvioBRClient and the loop ends. If the row returned
                        // Error (401/403), the loop ends and keeps Error. Success and RetryRequest
                        // continue, so the value after the loop is the last row's: rows giving
                        // Success, RetryRequest, Success end as Success. With no rows the result
                        // stays at the initial Error.
                        if (this.ControleDestino.Parado() || retorno.Equals(GeneralReturns.Error))
                        {
                            if (!this.ControleDestino.Parado()) break;
                            retorno = GeneralReturns.ErrorEnvioBRClient;
                            break;
                        }
                    }
                    // Checked after the loop whatever the loop produced, so a group error
                    // overrides even Success, and AtualizarStatusErro then updates the group's
                    // status.
                    if (this.StatusGrupos.GrupoPossuiErro())
                    {
                        retorno = GeneralReturns.Error;
                        this.AtualizarStatusErro();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the query or a send lands here. The action is allowed to
                // resend, its error is set to the message, a pending row is written for the
                // current id and the group status is updated before logging. The method then
                // returns Error and does not rethrow.
                retorno = GeneralReturns.Error;
                base.DadosAcaoOnvio().DefinirPermiteReenvio(true);
                ((꽀.DadosAcaoServico)base.DadosAcaoOnvio()).DefinirErro(ex.Message);
                this.GravarPendencia(id);
                this.AtualizarStatusErro();
                this.Log.GravarLog(a.gv.꾇꽟() + ex.Message, 1, 0, SolutionCodes.None);
            }
            return retorno;
        }

        /// <summary>
        /// Envia os dados do Socio para o AtendimentoOnvio
        /// </summary>
        /// <param name="linha">Dados do Socio</param>
        /// <param name="id">Id do Socio</param>
        /// <returns></returns>
        private GeneralReturns EnviarSocio(DataRow linha, string id)
        {
            var retorno = GeneralReturns.Error;
            var modelo = new 꽋.MetodosSocio();
            꽀.RespostaRestServico resposta;
            string json;
            // modelo.꽀 fills json from the row, and that text becomes the PUT body.
            modelo.꽀(linha, out json, false);

            var requisicao = this.꽷().RealizarRequisicao(this.MontarUrl(), json, global::꽀.RequisicaoRestServico.EMethod.PUT, true);
            // Dados() is cast before the success check because both branches read the response.
            resposta = (꽀.RespostaRestServico)requisicao.Dados();

            if (requisicao.Sucesso())
            {
                // The body is parsed only on success, and its 꽜꼾 value is stored against the row
                // key through AtualizarIdSocio.
                var conteudo = JsonConvert.DeserializeObject<꾈.RespostaAtualizacao>(resposta.GetConteudo());
                this.AtualizarIdSocio(conteudo.꽜꼾, id);
                retorno = GeneralReturns.Success;
            }
            else
            {
                // Failure path shared by every send. LogarRetorno builds the action error from the
                // error body, the action is allowed to resend and a pending entry is written for
                // this id. 401 and 403 give Error, which ends the caller's loop. Any other status,
                // including server errors, gives RetryRequest, and the loop goes on to the next
                // row.
                this.LogarRetorno(resposta, a.gv.꾇꽌());
                base.DadosAcaoOnvio().DefinirPermiteReenvio(true);
                this.GravarPendencia(id);
                var status = resposta.GetStatusCode();
                if (status == System.Net.HttpStatusCode.Unauthorized || status == System.Net.HttpStatusCode.Forbidden)
                {
                    retorno = GeneralReturns.Error;
                }
                else
                {
                    retorno = GeneralReturns.RetryRequest;
                }
            }
            return retorno;
        }

        #endregion

        #region Envio Carga Inicial

        /// <summary>
        /// Envia a Carga Inicial das empresas para o Servidor
        /// </summary>
        /// <returns>Mensagem de Situação</returns>
        private GeneralReturns EnviarCargaInicial()
        {
            // id begins as a.gv.꽳() and takes each company key, so the catch block records the
            // pending entry for the company in progress.
            var id = a.gv.꽳();
            var retorno = GeneralReturns.ErrorEnvioBRClient;
            try
            {
                // Both prioritization checks come first, and either one returns
                // BRClientWaitingPriorities without sending anything. PriorizacaoEmpresas is
                // consulted only when EstaEmPriorizacao is false.
                if (this.EstaEmPriorizacao())
                {
                    this.Log.GravarLog(a.gv.꾇꼫(), 1, 0, SolutionCodes.None);
                    return GeneralReturns.BRClientWaitingPriorities;
                }
                else if (this.ExistemEmpresasAguardandoPriorizacao())
                {
                    this.Log.GravarLog(a.gv.꾇꽤(), 1, 0, SolutionCodes.None);
                    return GeneralReturns.BRClientWaitingPriorities;
                }
                else
                {
                    // An action still in WaitingPriorities once no prioritization remains returns
                    // BRClientAtualizarStatus instead of sending. ServicoCargaInicialBRClient
                    // selects actions in both Pending and WaitingPriorities.
                    if (this.Acao.Status().Equals(ActionStatus.WaitingPriorities)) return GeneralReturns.BRClientAtualizarStatus;

                    this.Log.GravarLog(a.gv.꾇꾂(), 1, 0, SolutionCodes.None);
                    // NaoExistemEmpresasAEnviar reads this same command and table again after the
                    // loop.
                    var gerenciador = new ConexoesDBODBC.Util.ODBCManager
                    {
                        CommandModel = a.gv.꾇꽖(),
                        TableName = a.gv.꽦꾀()
                    };
                    using (var tabela = this.Conexao.GetDataTable(gerenciador, false))
                    {
                        foreach (DataRow linha in tabela.Rows)
                        {
                            id = linha[a.gv.꽷()].ToString();
                            // The second column value is passed as idOnvio; EnviarEmpresa writes
                            // the returned id back only when that value is empty.
                            retorno = this.EnviarEmpresa(id, linha[a.gv.꼨꽣()].ToString());
                            if (this.ControleDestino.Parado() || retorno.Equals(GeneralReturns.Error))
                            {
                                if (!this.ControleDestino.Parado()) break;
                                retorno = GeneralReturns.ErrorEnvioBRClient;
                                break;
                            }
                        }
                    }

                    // Runs before the remaining-companies check, so the Success set below replaces
                    // an Error set here. In that case only the status update from
                    // AtualizarStatusErro remains.
                    if (this.StatusGrupos.GrupoPossuiErro())
                    {
                        retorno = GeneralReturns.Error;
                        this.AtualizarStatusErro();
                    }

                    // True exactly when the loop's query now returns no rows. For example, an
                    // empty table skips the loop. This check then finds no rows again unless rows
                    // were added in the meantime, the extra-official command runs and the result
                    // is Success.
                    if (this.NaoExistemEmpresasAEnviar())
                    {
                        this.EnviarCnpjExtraOficial();
                        retorno = GeneralReturns.Success;
                    }
                }
            }
            catch (Exception ex)
            {
                retorno = GeneralReturns.Error;
                base.DadosAcaoOnvio().DefinirPermiteReenvio(true);
                ((꽀.DadosAcaoServico)base.DadosAcaoOnvio()).DefinirErro(ex.Message);
                this.GravarPendencia(id);
                this.AtualizarStatusErro();
                this.Log.GravarLog(a.gv.꾇꾔() + ex.Message, 1, 0, SolutionCodes.None);
                // Unlike the other entry methods, this one rethrows after recording the error, so
                // the caller sees the exception and the Error assigned above is never returned.
                // Failures from EnviarEmpresa, AtualizarIdPessoaJuridica and
                // EnviarCnpjExtraOficial all arrive here.
                throw;
            }
            return retorno;
        }

        /// <summary>
        /// Verifica se o processo faz parte da epata de priorizar
        /// </summary>
        /// <returns>Se o Processo está em estado de priorizar</returns>
        private bool EstaEmPriorizacao()
        {
            // True as soon as the query returns any row; the row content is not read.
            var gerenciador = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = global::꾈.꾈꾀.꼺꼾,
                TableName = a.gv.꾈꾐()
            };
            using (var tabela = this.Conexao.GetDataTable(gerenciador, false))
            {
                if(tabela.Rows.Count > 0) return true;
            }
            return false;
        }

        #region Envio Contadores

        /// <summary>
        /// Envia os dados dos Contadores para o Atendimento Onvio
        /// </summary>
        /// <returns>Mensagem de Situação</returns>
        private GeneralReturns EnviarContadores()
        {
            // Same flow as EnviarSocios with the accountant table and key column, including the
            // stop rule, the empty-table result and the catch handling described there.
            var id = a.gv.꽵();
            var retorno = GeneralReturns.Error;
            try
            {
                var consulta = new 꽷.MontarSelectOnvioServico(this.Conexao, this.Acao);
                var comando = consulta.MontarSelect();
                var gerenciador = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = comando,
                    TableName = a.gv.꽖꽐()
                };
                using (var tabela = this.Conexao.GetDataTable(gerenciador, false))
                {
                    foreach (DataRow linha in tabela.Rows)
                    {
                        id = linha[a.gv.꾇꽢()].ToString();
                        retorno = this.EnviarContador(linha, id);
                        if (this.ControleDestino.Parado() || retorno.Equals(GeneralReturns.Error))
                        {
                            if (!this.ControleDestino.Parado()) break;
                            retorno = GeneralReturns.ErrorEnvioBRClient;
                            break;
                        }
                    }

                    if (this.StatusGrupos.GrupoPossuiErro())
                    {
                       retorno = GeneralReturns.Error;
                        this.AtualizarStatusErro();
                    }
                }
            }
            catch (Exception ex)
            {
                retorno = GeneralReturns.Error;
                base.DadosAcaoOnvio().DefinirPermiteReenvio(true);
                ((꽀.DadosAcaoServico)base.DadosAcaoOnvio()).DefinirErro(ex.Message);
                this.GravarPendencia(id);
                this.AtualizarStatusErro();
                this.Log.GravarLog(a.gv.꾇꾋() + ex.Message, 1, 0, SolutionCodes.None);
            }
            return retorno;
        }

        /// <summary>
        /// Envia os dados do Contador para o AtendimentoOnvio
        /// </summary>
        /// <param name="linha">Dados do Contador</param>
        /// <param name="id">Id do Contador</param>
        /// <returns></returns>
        private GeneralReturns EnviarContador(DataRow linha, string id)
        {
            var retorno = GeneralReturns.Error;
            var modelo = new global::TorreTro.Utilidades.MetodosContador();
            꽀.RespostaRestServico resposta;
            string json;
            modelo.GerarJson(linha, out json, false);
            var requisicao = this.꽷().RealizarRequisicao(this.MontarUrl(), json, global::꽀.RequisicaoRestServico.EMethod.PUT, true);
            resposta = (꽀.RespostaRestServico)requisicao.Dados();
            // Success and failure handling match EnviarSocio, including the 401/403 rule that
            // decides between Error and RetryRequest.
            if (requisicao.Sucesso())
            {
                var conteudo = JsonConvert.DeserializeObject<꾈.RespostaAtualizacao>(resposta.GetConteudo());
                // Stores 꽜꼾 from the response against the row key that EnviarContadores read.
                this.AtualizarIdContador(conteudo.꽜꼾, id);
                retorno = GeneralReturns.Success;
            }
            else
            {
                this.LogarRetorno(resposta, a.gv.꾇꽐());
                base.DadosAcaoOnvio().DefinirPermiteReenvio(true);
                this.GravarPendencia(id);
                var status = resposta.GetStatusCode(); 

                if (status == System.Net.HttpStatusCode.Unauthorized || status == System.Net.HttpStatusCode.Forbidden)
                {
                    retorno = GeneralReturns.Error;
                }
                else
                {
                    retorno = GeneralReturns.RetryRequest;
                }
            }
            return retorno;
        }

        /// <summary>
        /// Atualiza o Id Onvio na tabela de controle
        /// </summary>
        /// <param name="idOnvio">Id do registro</param>
        /// <param name="id">Id do Contador</param>
        private void AtualizarIdContador(string idOnvio, string id)
        {
            var comando = new StringBuilder
            {
                Length = 0
            };
            comando.Append(a.gv.꾇꼾());
            var gerenciador = new ConexoesDBODBC.Util.ODBCManager { CommandModel = comando.ToString(), TableName = a.gv.꽖꽐() };
            // Both values are passed as named arguments. The key for id is the column
            // EnviarContadores reads each row's key from.
            gerenciador.AddArgumentsValue(a.gv.꾇꼩(), idOnvio);
            gerenciador.AddArgumentsValue(a.gv.꾇꽢(), id);
            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)this.Conexao).ExecuteCommand(gerenciador, false);
        }

        /// <summary>
        /// Atualiza o Id Onvio do Socio na tabela de controle
        /// </summary>
        /// <param name="idOnvio">Id do registro</param>
        /// <param name="id">Id do Socio</param>
        private void AtualizarIdSocio(string idOnvio, string id)
        {
            var comando = new StringBuilder
            {
                Length = 0
            };
            comando.Append(a.gv.꾇꼘());
            var gerenciador = new ConexoesDBODBC.Util.ODBCManager { CommandModel = comando.ToString(), TableName = a.gv.꾇꼱() };
            // idOnvio uses the same argument key as in AtualizarIdContador; the id key is the
            // column EnviarSocios reads row keys from.
            gerenciador.AddArgumentsValue(a.gv.꾇꼩(), idOnvio);
            gerenciador.AddArgumentsValue(a.gv.꾇꾊(), id);
            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)this.Conexao).ExecuteCommand(gerenciador, false);
        }

        #endregion

        #region 

        /// <summary> 
        /// Verifica se existem Empresas aguardando priorização
        /// </summary>
        /// <returns></returns>
        private bool ExistemEmpresasAguardandoPriorizacao()
        {
            var priorizacao = new 꾈.PriorizacaoEmpresas(this.Conexao);
            // Returns the result of 꽫() on a PriorizacaoEmpresas built over the same connection.
            return priorizacao.꽫();
        }

        #endregion

        #region CNPJ Cpf - Consulta

        /// <summary>
        /// Processo de Consulta Cnpj/Cpf das Empresas em BRClient
        /// </summary>
        /// <returns></returns>
        private GeneralReturns ConsultarCargaInicial()
        {
            // id changes only on rows whose consultation fails, so the catch records the pending
            // entry for the last failing row, or for the initial value.
            var id = a.gv.꽳();
            // A row that succeeds never assigns retorno. A run where every row succeeds therefore
            // keeps ErrorEnvioBRClient until the finalizing step below sets Success.
            var retorno = GeneralReturns.ErrorEnvioBRClient;
            try
            {
                // When the configuration query finds no row, the method returns ErrorEnvioBRClient
                // at once, without logging or sending.
                if (this.ConfiguracaoEnvioAtiva())
                {
                    this.Log.GravarLog(a.gv.꾇꼣(), 1, 0, SolutionCodes.None);
                    var gerenciador = new ConexoesDBODBC.Util.ODBCManager
                    {
                        CommandModel = this.Acao.Tabela().ComandoCargaInicial(),
                        TableName = a.gv.꾇꼮()
                    };
                    // A DataSet is used because rows are changed in place and written back with
                    // UpdateDataSet on the same manager.
                    using (var dados = this.Conexao.GetDataSet(gerenciador))
                    {
                        using (var tabela = dados.Tables[a.gv.꾇꼮()])
                        {
                            foreach (DataRow linha in tabela.Rows)
                            {
                                // Both URL parts come from the row. Their keys are the ones under
                                // which AtualizarControleEmpresa stores the response Id and
                                // Protocol.
                                string url = this.MontarUrlConsulta(linha[a.gv.꾇꾗()].ToString(), linha[a.gv.꾇꽯()].ToString());
                                var requisicao = this.꽷().RealizarRequisicao(url, a.gv.꽵(), global::꽀.RequisicaoRestServico.EMethod.GET, false);
                                var resposta = (꽀.RespostaRestServico)requisicao.Dados();
                                // The body is parsed before success is checked, and Result and
                                // FailMessage are copied into the row either way. Any exception
                                // raised while parsing or reading it goes to the catch block.
                                var consulta = JsonConvert.DeserializeObject<꾈.ResultadoEnvio>(resposta.GetConteudo());
                                linha[a.gv.꾇꽻()] = consulta.Result;
                                linha[a.gv.꾇꽥()] = consulta.FailMessage;
                                // Consultado needs both a successful request and a Result equal to
                                // a.gv.꼱꽙(), and `&` evaluates both sides. Any other outcome marks
                                // the row ErroConsulta.
                                if (requisicao.Sucesso() & consulta.Result.Equals(a.gv.꼱꽙()))
                                {
                                    linha[a.gv.꽫꽍()] =  atendimento.Transmissao.Threads.Acao.Onvio.BRClient.StatusEmpresa.Consultado;
                                }
                                else
                                {
                                    linha[a.gv.꽫꽍()] = atendimento.Transmissao.Threads.Acao.Onvio.BRClient.StatusEmpresa.ErroConsulta;
                                    base.DadosAcaoOnvio().DefinirPermiteReenvio(true);
                                    // When Result equals a.gv.꽤꼸(), the service's FailMessage
                                    // becomes the action error; otherwise LogarRetorno parses the
                                    // body as an error.
                                    if (consulta.Result.Equals(a.gv.꽤꼸()))
                                    {
                                        this.Acao.DefinirErro(consulta.FailMessage);
                                    }
                                    else
                                    {
                                        this.LogarRetorno(resposta, a.gv.꾇꽸());
                                    }
                                    id = linha[a.gv.꽷()].ToString();
                                    this.GravarPendencia(id);
                                    // Same 401/403 rule as the send paths. An HTTP 200 whose
                                    // Result does not match still reaches this point and gives
                                    // RetryRequest, so the loop continues.
                                    var status = resposta.GetStatusCode();
                                    if (status == System.Net.HttpStatusCode.Unauthorized || status == System.Net.HttpStatusCode.Forbidden)
                                    {
                                        retorno = GeneralReturns.Error;
                                    }
                                    else
                                    {
                                        retorno = GeneralReturns.RetryRequest;
                                    }
                                }

                                // The dataset goes to UpdateDataSet after every row and before the
                                // stop check, so a stop or a break still follows the write for the
                                // current row.
                                this.Conexao.UpdateDataSet(dados, gerenciador, false);

                                if (this.ControleDestino.Parado() || retorno.Equals(GeneralReturns.Error)) 
                                {
                                    if (!this.ControleDestino.Parado()) break;
                                    retorno = GeneralReturns.ErrorEnvioBRClient;
                                    break;
                                }
                            }
                        }
                    }
                    // Because of &&, the finalizing PUT is sent only when
                    // NaoExistemEmpresasAConsultar is true. Both must hold to mark the destination
                    // through DefinirDestino and return Success.
                    if (this.NaoExistemEmpresasAConsultar() && this.FinalizarConsulta())
                    {
                        base.ControleRequisicaoOnvio().DefinirDestino(this.ControleDestino.TipoDestino(), true);
                        retorno = GeneralReturns.Success;
                    }
                    // Runs after the Success above, so here a group error wins over Success, the
                    // reverse of the order in EnviarCargaInicial.
                    if (this.StatusGrupos.GrupoPossuiErro())
                    {
                        retorno = GeneralReturns.Error;
                        this.AtualizarStatusErro();
                    }
                }
                else return GeneralReturns.ErrorEnvioBRClient;
            }
            catch (Exception ex)
            {
                retorno = GeneralReturns.Error;
                base.DadosAcaoOnvio().DefinirPermiteReenvio(true);
                ((꽀.DadosAcaoServico)base.DadosAcaoOnvio()).DefinirErro(ex.Message);
                this.GravarPendencia(id);
                this.AtualizarStatusErro();
                this.Log.GravarLog(a.gv.꾇꾔() + ex.Message, 1, 0, SolutionCodes.None);
            }
            return retorno;
        }

        #region CNPJ/CPF

        /// <summary>
        /// Envia os dados da Empresa para o Atendimento Onvio
        /// </summary>
        /// <param name="id">Id da Empresa</param>
        /// <param name="idOnvio">Id Onvio da Empresa</param>
        /// <returns>Mensagem de Situação</returns>
        private GeneralReturns EnviarEmpresa(string id, string idOnvio)
        {
            var retorno = GeneralReturns.Error;
            try
            {
                var consulta = new 꽷.MontarSelectOnvioServico(this.Conexao, this.Acao);
                var comando = consulta.MontarSelect();

                // The a.gv.꾇꼚() token in the select is replaced with the company key, so each
                // company gets its own select.
                comando = comando.Replace(a.gv.꾇꼚(), id);

                string json;
                // MontarJson turns the command into the body of a POST, while EnviarSocio and
                // EnviarContador use PUT.
                this.ControleXml.MontarJson(comando, out json, false);
                var requisicao = this.꽷().RealizarRequisicao(this.MontarUrl(), json, global::꽀.RequisicaoRestServico.EMethod.POST, true);
                var resposta = (꽀.RespostaRestServico)requisicao.Dados();

                if (requisicao.Sucesso())
                {
                    var retornoConsulta = JsonConvert.DeserializeObject<꾈.ResultadoEnvio>(resposta.GetConteudo());
                    // The control table receives status Enviado together with the response Id,
                    // Result and Protocol.
                    this.AtualizarControleEmpresa(retornoConsulta, id, atendimento.Transmissao.Threads.Acao.Onvio.BRClient.StatusEmpresa.Enviado);
                    // The returned Id is written to the company record only when the row had no
                    // idOnvio; a company that already has one keeps it.
                    if (string.IsNullOrEmpty(idOnvio))
                    {
                        this.AtualizarIdPessoaJuridica(retornoConsulta.Id, id);
                    }
                    retorno = GeneralReturns.Success;
                }
                else
                {
                    this.LogarRetorno(resposta, a.gv.꾇꽸());
                    base.DadosAcaoOnvio().DefinirPermiteReenvio(true);
                    this.GravarPendencia(id);
                    var status = resposta.GetStatusCode();
                    if (status == System.Net.HttpStatusCode.Unauthorized || status == System.Net.HttpStatusCode.Forbidden)
                    {
                        retorno = GeneralReturns.Error;
                    }
                    else
                    {
                        retorno = GeneralReturns.RetryRequest;
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged, so every exception reaches EnviarCargaInicial's catch, which
                // records it and rethrows again.
                throw;
            }
            return retorno;
        }

        /// <summary>
        /// Atualiza os dados da tabela de Controle das Empresas
        /// </summary>
        /// <param name="modelo"></param>
        private void AtualizarControleEmpresa(꾈.ResultadoEnvio modelo, string id, atendimento.Transmissao.Threads.Acao.Onvio.BRClient.StatusEmpresa status)
        {
            var comando = new StringBuilder
            {
                Length = 0
            };
            comando.Append(a.gv.꾇꽹());
            var gerenciador = new ConexoesDBODBC.Util.ODBCManager { CommandModel = comando.ToString(), TableName = a.gv.꾇꽜() };
            gerenciador.AddArgumentsValue(a.gv.꽷(), id);
            gerenciador.AddArgumentsValue(a.gv.꽫꽍(), status);

            // Id and Protocol are stored under the same keys ConsultarCargaInicial later reads to
            // build its query URL.
            gerenciador.AddArgumentsValue(a.gv.꾇꾗(), modelo.Id);
            gerenciador.AddArgumentsValue(a.gv.꾇꽾(), modelo.Result);
            gerenciador.AddArgumentsValue(a.gv.꾇꽯(), modelo.Protocol);
            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)this.Conexao).ExecuteCommand(gerenciador, false);
        }

        /// <summary>
        /// Loga o retorno 
        /// </summary>
        /// <param name="resposta"></param>
        /// <param name="mensagemRetornoErro"></param>
        private void LogarRetorno(꽀.RespostaRestServico resposta, string mensagemRetornoErro = "Falha ao enviar a Empresa para o Onvio")
        {
            // The error body is parsed as RespostaErroPlataforma, and whether its 꽜꾋 list has
            // entries decides the format of the action error.
            var erro = JsonConvert.DeserializeObject<꾈.RespostaErroPlataforma>(resposta.GetConteudo());
            // With entries, only the first one is used, both for the code tests and for the
            // appended text.
            if (erro.꽜꽐.꽜꾋.Count > 0)
            {
                // ?? matters only when a caller passes null explicitly; omitting the argument uses
                // the default text.
                this.Acao.DefinirErro(mensagemRetornoErro ?? a.gv.꽵());
                // The three code tests are tried in order and exclude each other, so at most one
                // suffix is added; only the third test lowercases the code first.
                if (erro.꽜꽐.꽜꾋[0].Codigo.ToString().Contains(a.gv.꾇꾍()))
                {
                    this.Acao.DefinirErro(this.Acao.Erro() + a.gv.꾇꼳());
                }
                else if (erro.꽜꽐.꽜꾋[0].Codigo.ToString().Contains(a.gv.꾇꼙()))
                {
                    this.Acao.DefinirErro(this.Acao.Erro() + a.gv.꾇꽡());
                }
                else if (erro.꽜꽐.꽜꾋[0].Codigo.ToString().ToLower().Contains(a.gv.꾇꽽()))
                {
                    this.Acao.DefinirErro(this.Acao.Erro() + a.gv.꾇꽘());
                }

                // Appended last, so the error reads: message, any suffix, separator, first entry's
                // Mensagem.
                this.Acao.DefinirErro(this.Acao.Erro() + a.gv.꽫꼶() + erro.꽜꽐.꽜꾋[0].Mensagem);
            }
            else if (this.Acao.Clausula() != null)
            {
                // With no entries, a non-null Clausula replaces the message as prefix, followed by
                // 꽜꾂 from the body.
                this.Acao.DefinirErro(this.Acao.Clausula() + a.gv.꼻꾕() + erro.꽜꽐.꽜꾂);
            }
            else
            {
                this.Acao.DefinirErro(mensagemRetornoErro + a.gv.꽫꼶() + erro.꽜꽐.꽜꾂);
            }
        }

        /// <summary>
        /// Verifica se não existem mais Empresas a enviar
        /// </summary>
        /// <returns></returns>
        private bool NaoExistemEmpresasAEnviar()
        {
            bool retorno = false;
            // Logs before the check, and again after it when the table is empty. The result is
            // true only for zero rows.
            this.Log.GravarLog(a.gv.꾇꼝(), 1, 0, SolutionCodes.None);
            var gerenciador = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = a.gv.꾇꽖(),
                TableName = a.gv.꽦꾀()
            };
            using (var tabela = this.Conexao.GetDataTable(gerenciador, false))
            {
                if (tabela.Rows.Count == 0)
                {
                    retorno = true;
                    this.Log.GravarLog(a.gv.꾇꽶(), 1, 0, SolutionCodes.None);
                }
            }
            return retorno;
        }

        #endregion

        #region Envio CNPJ

        /// <summary>
        /// Processo que envia os CNPJ para serem inseridos na tabela de Extra Oficial
        /// </summary>
        private void EnviarCnpjExtraOficial()
        {
            try
            {
                this.Log.GravarLog(a.gv.꾇꽊(), 1, 0, SolutionCodes.None);
                var gerenciador = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = a.gv.꾇꽲(),
                };
                ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)this.Conexao).ExecuteCommand(gerenciador, false);
            }
            catch (Exception)
            {
                // Logs its own message and rethrows, so EnviarCargaInicial's catch also records
                // the failure and rethrows it.
                this.Log.GravarLog(a.gv.꾇꾇(), 1, 0, SolutionCodes.None);
                throw;
            }
        }

        /// <summary>
        /// Carrega a configuração de envio do Servico Dominio de Atendimento Extra Oficial
        /// </summary>
        private bool ConfiguracaoEnvioAtiva()
        {
            // Starts true and turns false only when the query, run with the fixed arguments 175
            // and 4, returns no rows; row contents are not read.
            bool ativo = true;
            var gerenciador = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = a.gv.꾇꽴(),
                TableName = a.gv.꽫꼵()
            };
            gerenciador.AddArgumentsValue(a.gv.꽫꽩(), 175);
            gerenciador.AddArgumentsValue(a.gv.꽫꼠(), 4);
            using (var tabela = this.Conexao.GetDataTable(gerenciador, false))
            {
                if (tabela.Rows.Count == 0)
                {
                    ativo = false;
                }
            }
            return ativo;
        }

        #endregion

        /// <summary>
        /// Gerencia a Url para os processos de consulta dos CNPJ
        /// </summary>
        /// <param name="idOnvio">Id Onvio da Empresa</param>
        /// <param name="identificador">Identificador da Empresa</param>
        /// <returns>Url de consulta</returns>
        private string MontarUrlConsulta(string idOnvio, string identificador)
        {
            // Takes the endpoint from the action data and replaces three tokens in turn: the
            // table's download code, then idOnvio, then identificador. Each Replace searches the
            // output of the previous one, so text inserted earlier can be changed by a later
            // replacement.
            return ((꽀.DadosAcaoServico)base.DadosAcaoOnvio()).Tabela().EndPoint().Replace(a.gv.꽋꾗(), ((꽀.DadosAcaoServico)base.DadosAcaoOnvio()).Tabela().CodigoTabelaBaixar().ToString()).Replace(a.gv.꼫꾀(), idOnvio).Replace(a.gv.꾇꾕(), identificador);
        }

        private string MontarUrl()
        {
            // Same endpoint with only the download-code token replaced; all three send paths use
            // it.
            return ((꽀.DadosAcaoServico)base.DadosAcaoOnvio()).Tabela().EndPoint().Replace(a.gv.꽋꾗(), ((꽀.DadosAcaoServico)base.DadosAcaoOnvio()).Tabela().CodigoTabelaBaixar().ToString());
        }

        private bool NaoExistemEmpresasAConsultar()
        {
            //Verifica nao ha mais Empresas a consultar
            bool retorno = false;
            var gerenciador = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = a.gv.꾇꽬(),
                TableName = a.gv.꾇꽜()
            };
            // True only when the query, given the Consultado status as argument, returns no rows.
            gerenciador.AddArgumentsValue(a.gv.꽫꽍(), atendimento.Transmissao.Threads.Acao.Onvio.BRClient.StatusEmpresa.Consultado);
            using (var tabela = this.Conexao.GetDataTable(gerenciador, false))
            {
                if (tabela.Rows.Count == 0)
                {
                    retorno = true;
                }
            }
            return retorno;
        }

        private bool FinalizarConsulta()
        {
            // Sends a PUT to the fixed address a.gv.꾇꽕() with body a.gv.꽵() and returns only the
            // request's success flag; the response body is not read.
            return this.꽷().RealizarRequisicao(a.gv.꾇꽕()
                , a.gv.꽵()
                , global::꽀.RequisicaoRestServico.EMethod.PUT, false).Sucesso();
        }

        #endregion

        #endregion

        /// <summary>
        /// Writes one retry entry for the id. It records the group, table, action, id, message and
        /// time. The InitialLoad type stores 꽀(), and other types store the value from a cast to
        /// DadosAcaoOnvioServico.
        /// </summary>
        private void GravarPendencia(string id)
        {
            var comando = new StringBuilder();
            comando.Length = 0;
            comando.Append(a.gv.꽹꼪());
            // The select is built from two fixed parts plus the AtendimentoOnvio action table
            // name. The DataSet it loads supplies the table that the new row is added to.
            comando.Append(a.gv.꼵꽝() + global::꽀.SelectsServico.NomeTabelaAcoes(DestinationType.AtendimentoOnvio));

            var gerenciador = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = comando.ToString(),
                TableName = a.gv.꽇꾏()
            };
            using (var dados = this.Conexao.GetDataSet(gerenciador))
            {
                // NewRow takes its columns from the loaded table, so every column set below must
                // exist in that result.
                var linha = dados.Tables[a.gv.꽇꾏()].NewRow();
                linha[a.gv.꽫꼣()] = this.Acao.Tabela().Grupo();
                linha[a.gv.꽫꽩()] = this.Acao.Tabela().Tabela();
                linha[a.gv.꽫꽥()] = this.Acao.CodigoAcao();
                linha[a.gv.꽷()] = id;
                if (this.Acao.TipoAcao() == ActionType.InitialLoad)
                {
                    linha[a.gv.꽫꽹()] = this.Acao.Filtro();
                }
                else
                {
                    // Casting to DadosAcaoOnvioServico throws InvalidCastException for actions of any other type.
                    linha[a.gv.꼨꽘()] = ((꽷.DadosAcaoOnvioServico)this.Acao).GuidContabil();
                }
                // Records the action's current error, so GravarPendencia must run after the error
                // is set, as every caller here does.
                linha[a.gv.꽫꽸()] = this.Acao.Erro();
                linha[a.gv.꽫꼚()] = global::꽀.VerificacaoVersao.VersaoAplicativo();
                // Stored as 1 or 0 from PermiteReenvio. Every caller calls
                // DefinirPermiteReenvio(true) on DadosAcaoOnvio() just before this method.
                linha[a.gv.꼦꼶()] = ((꽷.DadosAcaoOnvioServico)this.Acao).PermiteReenvio() ? 1 : 0;
                dados.Tables[a.gv.꽇꾏()].Rows.Add(linha);

                // The row is added to the loaded set, and the whole set is passed to
                // UpdateDataSet.
                this.Conexao.UpdateDataSet(dados, gerenciador, false);
            }
        }

        /// <summary>
        /// Runs a parameterized command with -1 under the status key and the action's group as an
        /// int. It is called after each group error and in every catch block of the entry methods.
        /// </summary>
        private void AtualizarStatusErro()
        {
            var comando = new StringBuilder
            {
                Length = 0
            };
            comando.Append(a.gv.꾇꼶());
            var gerenciador = new ConexoesDBODBC.Util.ODBCManager { CommandModel = comando.ToString(), TableName = a.gv.꾂() };
            gerenciador.AddArgumentsValue(a.gv.꽫꽍(), -1);
            gerenciador.AddArgumentsValue(a.gv.꾔(), (int)this.Acao.Tabela().Grupo());
            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)this.Conexao).ExecuteCommand(gerenciador, false);
        }

        /// <summary>
        /// Joga na tabela de Pessoa Juridica o Id de Retorno da Oficial da Empresa
        /// </summary>
        /// <param name="id">Id Pessoa.Juridica</param>
        private void AtualizarIdPessoaJuridica(string idOnvio, string id)
        {
            try
            {
                var comando = new StringBuilder
                {
                    Length = 0
                };
                comando.Append(a.gv.꾇꼟());
                var gerenciador = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = comando.ToString(),
                    TableName = a.gv.꽦꾀()
                };
                gerenciador.AddArgumentsValue(a.gv.꼨꽣(), idOnvio);
                gerenciador.AddArgumentsValue(a.gv.꽷(), id);
                ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)this.Conexao).ExecuteCommand(gerenciador, false);
            }
            catch (Exception)
            {
                // Any failure becomes a new Exception whose message is a.gv.꾇꾒() followed by the
                // company id; the original exception is not attached.
                throw new Exception(a.gv.꾇꾒() + id);
            }
        }
    }
}
