/*
 * Sends queued individual and company rows out through CallRequest and records each outcome. Each
 * task first runs an update script in its own transaction, and only if that commits does it read
 * the pending list. It then turns every row into a queue item tied to a newly started
 * transfer-table entry, and afterwards sends the items one by one. After each handled response the
 * result is saved through SalvarRetorno, successful items get a follow-up update in a separate
 * transaction, and the item's transfer entry is finished. Both classes share ConexaoLogReduzido,
 * the orchestrator messages and the transfer-table calls inherited from MidisExecucaoTarefa.
 */
using atendimento.Enums;
using atendimento.Transmissao.Banking;
using atendimento.Transmissao.Banking.Request;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Net;
using PatchOperation = 꽷.PatchOperation;

namespace svDorleVexRotinasAutomaticas
{
    public static class IntegracaoBancoMidis
    {
        public static class PE
        {
            /// <summary>
            /// Task for individuals: each row becomes a PostPeopleRequest sent with PUT. A
            /// BadRequest whose message names phones or email is retried with that field blanked.
            /// </summary>
            public class IncluirPessoaFisica : MidisExecucaoTarefa
            {
                public IncluirPessoaFisica(MultiConexaoSybase conexaoLogReduzido, MultiConexaoSybase conexaoDorleVex, Threads.Config.TimerTarefaConfig timer, EnvioBanking config) : base(conexaoLogReduzido, conexaoDorleVex, timer, config)
                {

                }
                /// <summary>
                /// The update script must commit before the list is read, so an update that fails
                /// or doesn't commit skips the whole run. Any exception lands in the catch below,
                /// including a parse failure on one row. In that case no item of the batch is sent,
                /// because sending only starts after every row is converted.
                /// </summary>
                public override void Executar()
                {
                    List<FilaPessoaFisica> filas = new List<FilaPessoaFisica>();
                    try
                    {
                        // Stop messages go out for the whole group and for the people table before
                        // work starts. Each item later sends a restart with its own SeqExecucao.
                        _mensagensOrquestrador.AdicionarMensagemPararContagemTempo(ExecutionGroup.IntegrationBanking);
                        _mensagensOrquestrador.AdicionarMensagemPararContagemTempo(TransferTables.IntegrationBankingPeople);
                        bool sucesso = ExecutarAtualizacao();
                        if (sucesso)
                        {
                            string commandAtualizacaoRegistrosParaAtualizacao = Scripts.BuscarListaPessoaFisica();
                            ODBCManager oDBCManager = new ODBCManager { CommandModel = commandAtualizacaoRegistrosParaAtualizacao, TableName = PessoaFisica.NOME_TABELA_BUSCA };
                            using (DataTable dt = ConexaoLogReduzido.GetDataTable(oDBCManager, false))
                            {
                                // Items are numbered from 1 in read order. item = item + 1 is
                                // evaluated before the call, so the first row gets Exercicio 1 and
                                // the third gets 3.
                                int item = 0;
                                foreach (DataRow dr in dt.Rows)
                                {
                                    // A transfer entry is started for each row, and the id
                                    // returned by SalvaTransferTable becomes the item's
                                    // SeqExecucao. ProcessarRegistros later uses that id to
                                    // restart timing and to finish the entry. int.Parse throws on
                                    // a non-numeric sequence.
                                    this.IniciarTransferTable(TransferTables.IntegrationBankingPeople, int.Parse(dr[PessoaFisica.COLUMNNAME_SEQ].ToString()));
                                    long salvaTransferTable = this.SalvaTransferTable(TransferTables.IntegrationBankingPeople);
                                    filas.Add(SerializarRegistro(dr, item = item + 1, salvaTransferTable));
                                }
                            }
                            // All rows are converted before any is sent, so the DataTable is
                            // already disposed when the first request goes out.
                            ProcessarRegistros(filas);
                        }
                    }
                    catch (Exception e)
                    {
                        _mensagensOrquestrador.AdicionarLog(PessoaFisica.LOG_ATUALIZACAO_ERRO_INESPERADO + e.Message.ToString(), 1);
                    }
                }

                /// <summary>
                /// Método para marcar como processados os registros da integração Banking
                /// </summary>
                private bool ExecutarAtualizacao()
                {
                    // Returns CommitTransaction's result. It stays false when the transaction
                    // can't begin, or when the script throws; in that case the work is rolled back
                    // and logged, not rethrown.
                    bool commit = false;
                    try
                    {
                        if (this.ConexaoLogReduzido.BeginTransaction())
                        {
                            string commandAtualizacaoRegistrosBanking = Scripts.AtualizarListaPessoaFisica();
                            ODBCManager oDBCManagerRegistrosBanking = new ODBCManager { CommandModel = commandAtualizacaoRegistrosBanking };
                            this.ConexaoLogReduzido.ExecuteCommand(oDBCManagerRegistrosBanking, true);
                            commit = this.ConexaoLogReduzido.CommitTransaction();
                        }
                        else
                        {
                            _mensagensOrquestrador.AdicionarLog(PessoaFisica.LOG_NAO_FOI_POSSIVEL_INICIAR_TRANSACTACTION, 1);
                        }
                    }
                    catch (Exception e)
                    {
                        this.ConexaoLogReduzido.RollbackTransaction();
                        _mensagensOrquestrador.AdicionarLog(PessoaFisica.LOG_ATUALIZACAO_ERRO_EXECUCAO + e.Message.ToString(), 1);
                    }
                    return commit;
                }

                /// <summary>
                /// Método para transmitir os registros da fila
                /// </summary>
                private void ProcessarRegistros(List<FilaPessoaFisica> filas)
                {
                    // Items are sent one after another. A send that returns without success is
                    // logged and saved with status 0, and the loop moves on to the next item.
                    foreach (FilaPessoaFisica fila in filas)
                    {
                        _mensagensOrquestrador.AdicionarMensagemReiniciarContagemTempo(fila.SeqExecucao);
                        // The number appended here is the size of the whole batch, logged again
                        // for every item.
                        _mensagensOrquestrador.AdicionarLog(PessoaFisica.LOG_PREPARAR_TRANSMISSAO + filas.Count.ToString(), 1);
                        SalvarRetornoBanking retornoBanking = EnviarRegistro(fila);
                        ProcessResponseRetorno processResponse = (ProcessResponseRetorno)retornoBanking.Retorno;
                        _mensagensOrquestrador.AdicionarLog(PessoaFisica.LOG_REGISTRO + fila.Exercicio.ToString() + PessoaFisica.LOG_VALOR1 + fila.CodigoFraude.ToString() + PessoaFisica.Log_SEQUENCIAL + fila.Socilitacao.ToString(), 1);
                        if (retornoBanking.Sucesso)
                        {
                            // Only a successful send updates the generated sequence. That update
                            // has its own transaction, so if it fails the error is only logged and
                            // the response below is still saved with status 1.
                            AtualizarSequencialGerado(fila.Socilitacao, fila.CodigoFraude);
                            _mensagensOrquestrador.AdicionarLog(PessoaFisica.LOG_REGISTRO + fila.Exercicio.ToString() + PessoaFisica.LOG_TRANSMITIDO_COM_SUCESSO, 1);
                        }
                        else
                        {
                            _mensagensOrquestrador.AdicionarLog(PessoaFisica.LOG_REGISTRO + fila.Exercicio.ToString() + PessoaFisica.LOG_TRANSMITIDO_COM_ERRO + retornoBanking.Erro, 1);
                        }
                        // Saved for both outcomes: the last argument is 1 on success and 0
                        // otherwise. The message comes from the final attempt made by
                        // EnviarRegistro.
                        this.SalvarRetorno(fila.Codigo, this.Config.DefaultUser.codigo, fila.BPER, processResponse.Mensagem, this.Config.DefaultUser.configuration, retornoBanking.Sucesso ? 1 : 0);
                        this.FinalizarTransferTable(fila.SeqExecucao);
                    }
                }

                /// <summary>
                /// Always sends with PUT. bankingErrorCorrigir is NONE on the first call and names
                /// the blanked field on a retry, which also switches the log from the create text
                /// to the update text. Blanking writes into fila.PostPeopleRequest itself, so a
                /// cleared field stays cleared, and the caller gets the result of the last attempt.
                /// </summary>
                private SalvarRetornoBanking EnviarRegistro(FilaPessoaFisica fila, BankingError bankingErrorCorrigir = BankingError.NONE)
                {
                    _mensagensOrquestrador.AdicionarLog((bankingErrorCorrigir == BankingError.NONE ? PessoaFisica.LOG_CADASTRAR : PessoaFisica.LOG_ATUALIZAR) + PessoaFisica.LOG_EXERCICIO + fila.Exercicio.ToString(), 1);
                    switch (bankingErrorCorrigir)
                    {
                        case BankingError.EMAIL: fila.PostPeopleRequest.Email = String.Empty; break;
                        case BankingError.PHONE: fila.PostPeopleRequest.Phone = String.Empty; break;
                    }
                    SalvarRetornoBanking retornoBanking = CallRequest(fila.PostPeopleRequest, fila.BPER, Method.PUT, null);
                    ProcessResponseRetorno processResponse = (ProcessResponseRetorno)retornoBanking.Retorno;
                    _mensagensOrquestrador.AdicionarLog(PessoaFisica.LOG_REGISTRO + fila.Exercicio.ToString() + PessoaFisica.LOG_VALOR1 + fila.CodigoFraude.ToString() + PessoaFisica.Log_SEQUENCIAL + fila.Socilitacao.ToString(), 1);
                    // Only BadRequest starts a correction; any other status, successful or not, is
                    // returned as it came.
                    if (processResponse.StatusCode == System.Net.HttpStatusCode.BadRequest)
                    {
                        string msgErroCorrigir = processResponse.Mensagem.ToString();
                        BankingError motivo;
                        // Matching is case-insensitive through ToLower, and phones is checked
                        // before email, so a message naming both blanks the phone first. Example:
                        // a BadRequest mentioning phones while Phone is set is retried without
                        // phone. If that reply mentions email and Email is set, a third call goes
                        // out without email. A further BadRequest finds both fields blank and
                        // returns.
                        if (msgErroCorrigir.ToLower().Contains("phones") && !String.IsNullOrEmpty(fila.PostPeopleRequest.Phone))
                        {
                            motivo = BankingError.PHONE;
                        }
                        else if (msgErroCorrigir.ToLower().Contains("email") && !String.IsNullOrEmpty(fila.PostPeopleRequest.Email))
                        {
                            motivo = BankingError.EMAIL;
                        }
                        else
                        {
                            motivo = BankingError.DESCONHECIDO;
                        }
                        _mensagensOrquestrador.AdicionarLog(PessoaFisica.LOG_CODIGO_RETORNO + processResponse.CodigoRetorno.ToString(), 1);
                        _mensagensOrquestrador.AdicionarLog(PessoaFisica.LOG_CORRIGINDO_ERRO, 1);
                        // Recursion is bounded because each retry blanks a field, and a field
                        // already blank is not selected again.
                        if (motivo != BankingError.DESCONHECIDO)
                        {
                            retornoBanking = EnviarRegistro(fila, motivo);
                        }
                    }
                    return retornoBanking;
                }

                /// <summary>
                /// Maps one row into a queue item. exercicio is only the position shown in logs,
                /// and seqExecucao links the item to its transfer entry. codigo comes from a format
                /// string joined from two text constants, with the system code as its only
                /// argument.
                /// </summary>
                private FilaPessoaFisica SerializarRegistro(DataRow dr, int exercicio, long seqExecucao)
                {
                    int seqSolicitacao = int.Parse(dr[PessoaFisica.COLUMNNAME_SEQ].ToString());
                    string codigo = string.Format(Texts.LOG_INTEGRACAO + PessoaFisica.ATTIBUTE_CODIGO, Texts.CODIGO_SISTEMA);
                    string nome = dr[PessoaFisica.COLUMNNAME_NOME_EXIBICAO].ToString();
                    string cpf = dr[PessoaFisica.COLUMNNAME_NUM_CPF].ToString();
                    string email = dr[PessoaFisica.COLUMNNAME_EMAIL].ToString();
                    string phone = dr[PessoaFisica.COLUMNNAME_NUM_TELEFONE].ToString();
                    // The direct DateTime cast throws when the column holds DBNull. Birthday is
                    // then written with Texts.FORMAT_DATE in the invariant culture, so its text
                    // does not depend on the machine's locale.
                    DateTime dataNasc = (DateTime)dr[PessoaFisica.COLUMNNAME_DATA_NASC];
                    int codigoFraude = int.Parse(dr[PessoaFisica.COLUMNNAME_SEQMIDIS].ToString());
                    Guid bper;
                    // A BPER that doesn't parse leaves bper at its default value, and the row is
                    // still queued and sent.
                    Guid.TryParse(dr[PessoaFisica.COLUMNNAME_BPER].ToString(), out bper);
                    FilaPessoaFisica fila = new FilaPessoaFisica
                    {
                        Socilitacao = seqSolicitacao,
                        SeqExecucao = seqExecucao,
                        BPER = bper,
                        CodigoFraude = codigoFraude,
                        Codigo = codigo,
                        Exercicio = exercicio,
                        PostPeopleRequest = new PostPeopleRequest
                        {
                            Name = nome,
                            Document = cpf,
                            Email = email,
                            Phone = phone,
                            Birthday = dataNasc.ToString(Texts.FORMAT_DATE, CultureInfo.InvariantCulture),
                        }
                    };
                    return (fila);
                }

                /// <summary>
                /// Runs the generated-list update for one item, bound by its request sequence and
                /// CodigoFraude, in its own transaction. If the transaction can't begin, nothing is
                /// written or logged. An exception is logged and rolled back, not rethrown, so the
                /// send loop continues.
                /// </summary>
                private void AtualizarSequencialGerado(long seqSolicitacao, long codigoFraude)
                {
                    try
                    {
                        if (this.ConexaoLogReduzido.BeginTransaction())
                        {
                            string commandAtualizacaoListaGerado = Scripts.AtualizarListaPessoaFisicaGerado();
                            ODBCManager oDBCManagerRegistrosParaGerado = new ODBCManager { CommandModel = commandAtualizacaoListaGerado };
                            oDBCManagerRegistrosParaGerado.AddArgumentsValue(PessoaFisica.COLUMNNAME_SEQ, seqSolicitacao);
                            oDBCManagerRegistrosParaGerado.AddArgumentsValue(PessoaFisica.COLUMNNAME_SEQMIDIS, codigoFraude);
                            this.ConexaoLogReduzido.ExecuteCommand(oDBCManagerRegistrosParaGerado, true);
                            this.ConexaoLogReduzido.CommitTransaction();
                        }
                    }
                    catch (Exception e)
                    {
                        _mensagensOrquestrador.AdicionarLog(PessoaFisica.LOG_ATUALIZACAO_GERADO_ERRO + e.Message.ToString(), 1);
                        this.ConexaoLogReduzido.RollbackTransaction();
                    }
                }
            }

            /// <summary>
            /// Task for companies: each row with a parseable company BPER yields both a company
            /// request and a person PATCH request. The row's flags choose which of the two is tried
            /// first.
            /// </summary>
            public class IncluirPessoaJuridica : MidisExecucaoTarefa
            {
                public IncluirPessoaJuridica(MultiConexaoSybase conexaoLogReduzido, MultiConexaoSybase conexaoDorleVex, Threads.Config.TimerTarefaConfig timer, EnvioBanking config) : base(conexaoLogReduzido, conexaoDorleVex, timer, config)
                {

                }

                /// <summary>
                /// Same flow as the individual task, except that the list is read under
                /// ReadCommitted and the level is set back to ReadUncommitted after processing.
                /// </summary>
                public override void Executar()
                {
                    List<FilaPessoaJuridica> filas = new List<FilaPessoaJuridica>();
                    try
                    {
                        _mensagensOrquestrador.AdicionarMensagemPararContagemTempo(ExecutionGroup.IntegrationBanking);
                        _mensagensOrquestrador.AdicionarMensagemPararContagemTempo(TransferTables.IntegrationBankingEmployment);
                        bool sucesso = this.ExecutarAtualizacao();
                        if (sucesso)
                        {
                            string commandAtualizacaoRegistrosParaAtualizacao = Scripts.BuscarListaPessoaJuridica();
                            ODBCManager oDBCManager = new ODBCManager { CommandModel = commandAtualizacaoRegistrosParaAtualizacao, TableName = PessoaJuridica.NOME_TABELA_BUSCA };
                            global::꽷.UtilitariosSybase.SetIsolationLevel(SybaseIsolationLevel.ReadCommitted, this.ConexaoLogReduzido);
                            using (DataTable dt = ConexaoLogReduzido.GetDataTable(oDBCManager, false))
                            {
                                int item = 0;
                                foreach (DataRow dr in dt.Rows)
                                {
                                    // The direct (int) cast needs the column to hold an Int32;
                                    // unlike the individual task, nothing is parsed from text. The
                                    // sequence column names come from the individual task's
                                    // constants.
                                    this.IniciarTransferTable(TransferTables.IntegrationBankingEmployment, (int)dr[PessoaFisica.COLUMNNAME_SEQ]);
                                    long salvaTransferTable = this.SalvaTransferTable(TransferTables.IntegrationBankingEmployment);
                                    FilaPessoaJuridica fila = this.SerializarRegistro(dr, item = item + 1, salvaTransferTable);
                                    filas.Add(fila);
                                }
                            }
                            this.ProcessarRegistros(filas);
                            global::꽷.UtilitariosSybase.SetIsolationLevel(SybaseIsolationLevel.ReadUncommitted, this.ConexaoLogReduzido);
                        }
                    }
                    catch (Exception e)
                    {
                        _mensagensOrquestrador.AdicionarLog(PessoaJuridica.LOG_BUSCAR_ERRO + e.Message.ToString(), 1);
                    }
                }

                /// <summary>
                /// Same commit contract as the individual task: true only when CommitTransaction
                /// reports success, with rollback and logging on an exception.
                /// </summary>
                private bool ExecutarAtualizacao()
                {
                    bool commit = false;
                    try
                    {
                        if (this.ConexaoLogReduzido.BeginTransaction())
                        {
                            string commandAtualizacaoRegistrosBanking = Scripts.AtualizarListaPessoaJuridica();
                            ODBCManager oDBCManagerRegistrosBanking = new ODBCManager { CommandModel = commandAtualizacaoRegistrosBanking, TableName = PessoaJuridica.NOME_TABELA_EXECUCAO };
                            this.ConexaoLogReduzido.ExecuteCommand(oDBCManagerRegistrosBanking, true);
                            commit = this.ConexaoLogReduzido.CommitTransaction();
                        }
                        else
                        {
                            _mensagensOrquestrador.AdicionarLog(PessoaJuridica.LOG_NAO_FOI_POSSIVEL_INICIAR_TRANSACTACTION, 1);
                        }
                    }
                    catch (Exception e)
                    {
                        this.ConexaoLogReduzido.RollbackTransaction();
                        _mensagensOrquestrador.AdicionarLog(PessoaJuridica.LOG_ATUALIZACAO_ERRO_EXECUCAO + e.Message.ToString(), 1);
                    }
                    return commit;
                }

                /// <summary>
                /// Método para enviar os registros para a midis
                /// </summary>
                private void ProcessarRegistros(List<FilaPessoaJuridica> filas)
                {
                    foreach (FilaPessoaJuridica fila in filas)
                    {
                        _mensagensOrquestrador.AdicionarMensagemReiniciarContagemTempo(fila.SeqExecucao);
                        _mensagensOrquestrador.AdicionarLog(PessoaJuridica.LOG_PREPARAR_TRANSMISSAO + fila.Exercicio.ToString() + PessoaJuridica.Log_REGISTROS_A_SEREM_PROCESSAO + filas.Count.ToString(), 1);
                        if (fila.PostCompanyRequest == null)
                        {
                            this.FinalizarTransferTable(fila.SeqExecucao);
                            continue;
                        }
                        SalvarRetornoBanking retornoBanking;
                        // A representative not flagged as MEI gets the person PATCH first; every
                        // other item goes to EnviarEmpresa, whose GET default looks up whether to
                        // POST or PATCH. Example: IND_REPRESENTANTE 1 with IND_MEI 0 sends the
                        // PATCH, while IND_REPRESENTANTE 1 with IND_MEI 1 goes to the company
                        // lookup.
                        if (fila.Gerado && fila.ProcessoEncerrado == false)
                        {
                            retornoBanking = this.EnviarPessoaJuridica(fila);
                        }
                        else
                        {
                            retornoBanking = this.EnviarEmpresa(fila);
                        }
                        if (retornoBanking.Retorno != null)
                        {
                            ProcessResponseRetorno processResponse = (ProcessResponseRetorno)retornoBanking.Retorno;
                            HttpStatusCode statusCode = processResponse.StatusCode;
                            // A 400, 409 or 500 from the first attempt is retried once as a
                            // company PUT; other statuses are kept. The retry's Retorno replaces
                            // the saved response only when it is not null, while Sucesso is taken
                            // from the retry.
                            if (statusCode == HttpStatusCode.BadRequest || statusCode == HttpStatusCode.Conflict || statusCode == HttpStatusCode.InternalServerError)
                            {
                                retornoBanking = this.EnviarEmpresa(fila, Method.PUT);
                                processResponse = (ProcessResponseRetorno)retornoBanking.Retorno ?? processResponse;
                            }
                            _mensagensOrquestrador.AdicionarLog(PessoaJuridica.LOG_REGISTRO + fila.Exercicio.ToString() + (retornoBanking.Sucesso ? PessoaJuridica.LOG_EM_SEU_TERMINO : PessoaJuridica.LOG_COM_ERRO) + (retornoBanking.Sucesso ? PessoaJuridica.LOG_REGISTRO_SINCRONIZADO : retornoBanking.Erro), 1);
                            if (retornoBanking.Sucesso)
                            {
                                // Only success updates the company row, in its own transaction. If
                                // that update fails, the error is logged and the response is still
                                // saved with status 1.
                                AtualizarSucessoPessoasJuridica(fila);
                            }
                            this.SalvarRetorno(fila.Codigo, this.Config.DefaultUser.codigo, fila.BPER, processResponse.Mensagem, this.Config.DefaultUser.configuration, retornoBanking.Sucesso ? 1 : 0);
                            this.FinalizarTransferTable(fila.SeqExecucao);
                        }
                    }
                }

                /// <summary>
                /// Metodo para tratar a url e a ação que será invocada para a representada/pessoa jurídica
                /// </summary>
                /// <param name="fila"></param>
                /// <param name="method"></param>
                private SalvarRetornoBanking EnviarEmpresa(FilaPessoaJuridica fila, Method method = Method.GET)
                {
                    // GET here is only a marker meaning "look it up": it is never sent, because
                    // SaveBuscaEmpresa turns it into PATCH or POST. Any other method, such as the
                    // PUT retry, is passed through unchanged. The log shows the create text only
                    // for POST; PUT and PATCH log as update.
                    Method methodFinded = (method == Method.GET ? this.SaveBuscaEmpresa(fila.Socilitacao, fila.SeqPessoaFisicaJuridica) : method);
                    _mensagensOrquestrador.AdicionarLog((methodFinded == Method.POST ? PessoaJuridica.LOG_CADASTRAR : PessoaJuridica.LOG_ATUALIZAR) + PessoaJuridica.LOG_SEQUENCIAL + fila.Socilitacao.ToString() + PessoaJuridica.LOG_VALOR3 + fila.SeqPessoaFisicaJuridica.ToString() + PessoaJuridica.LOG_VALOR4, 1);
                    // A new settings object holding the CorrigirJsonJuridica converter is built on
                    // each call and used for the company body. The person PATCH passes null
                    // instead.
                    JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
                    jsonSerializerSettings.Converters.Add(new Infraestructure.MidisLogin.CorrigirJsonJuridica());
                    return this.CallRequest(fila.PostCompanyRequest, fila.BPER, methodFinded, jsonSerializerSettings);
                }

                /// <summary>
                /// Metodo para cadastrar a pessoaJuridica/representada
                /// </summary>
                /// <param name="fila"></param>
                private SalvarRetornoBanking EnviarPessoaJuridica(FilaPessoaJuridica fila)
                {
                    // The body is PostPersonJuridicRequest, whose single patch operation carries
                    // the row's upper-cased tipoCadastro.
                    _mensagensOrquestrador.AdicionarLog(PessoaJuridica.LOG_ATUALIZAR_PESSOA_JURIDICA + fila.Socilitacao.ToString() + PessoaJuridica.LOG_VALOR3 + fila.SeqPessoaFisicaJuridica.ToString(), 1);
                    return this.CallRequest(fila.PostPersonJuridicRequest, fila.BPER, Method.PATCH, null);
                }

                /// <summary>
                /// Decides the company method from the first row returned for this request sequence
                /// and person sequence. IND_EMPRESA equal to 1 gives PATCH, and any other number
                /// gives POST. No row also gives POST, and so does any exception, including a
                /// non-numeric IND_EMPRESA; the exception is logged first.
                /// </summary>
                private Method SaveBuscaEmpresa(long evento, long seq)
                {
                    try
                    {
                        string command = Scripts.BuscarRegistroEmpresa();
                        ODBCManager oDBCManager = new ODBCManager { CommandModel = command, TableName = PessoaJuridica.NOME_TABELA_VERIFICACAO };
                        oDBCManager.AddArgumentsValue(PessoaFisica.COLUMNNAME_SEQ, evento);
                        oDBCManager.AddArgumentsValue(PessoaFisica.COLUMNNAME_SEQMIDIS, seq);
                        using (DataTable dt = ConexaoLogReduzido.GetDataTable(oDBCManager, false))
                        {
                            foreach (DataRow dr in dt.Rows)
                            {
                                // The return inside the loop means only the first row is read; any
                                // further rows are ignored.
                                return (long.Parse(dr[PessoaJuridica.COLUMNNAME_IND_EMPRESA].ToString()) == 1 ? Method.PATCH : Method.POST);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        _mensagensOrquestrador.AdicionarLog(PessoaJuridica.LOG_VERIFICACAO_ERRO + e.Message, 1);
                        return Method.POST;
                    }
                    return Method.POST;
                }

                /// <summary>
                /// The flags are read as Int32 values where 1 means set: IND_REPRESENTANTE becomes
                /// Gerado and IND_MEI becomes ProcessoEncerrado, and ProcessarRegistros combines
                /// the two. Every field is read before the BPER check, so a bad cast or parse
                /// throws even for a row that would have been skipped.
                /// </summary>
                private FilaPessoaJuridica SerializarRegistro(DataRow dr, int exercicio, long seqExecucao)
                {
                    bool ehRepresentante = ((int)dr[PessoaJuridica.COLUMNNAME_IND_REPRESENTANTE] == 1);
                    bool ehMicroempreendedorIndividual = ((int)dr[PessoaJuridica.COLUMNNAME_IND_MEI] == 1);
                    int seqSolicitacao = (int)dr[PessoaFisica.COLUMNNAME_SEQ];
                    int seqPessoaFisicaJuridica = (int)dr[PessoaFisica.COLUMNNAME_SEQMIDIS];
                    string codigo = String.Empty;
                    string email = dr[PessoaJuridica.COLUMNNAME_EMAIL].ToString();
                    string tipoCadastro = dr[PessoaJuridica.COLUMNNAME_TIPO_CADASTRO].ToString().ToUpper();
                    float latitude = float.Parse(dr[PessoaJuridica.COLUMNNAME_NUM_LATITUDE].ToString());
                    float longitude = float.Parse(dr[PessoaJuridica.COLUMNNAME_NUM_LONGITUDE].ToString());
                    DateTime dataInicioAtividade = (DateTime)dr[PessoaJuridica.COLUMNNAME_DATA_INIC_ATIVIDADE];
                    float faturamento = float.Parse(dr[PessoaJuridica.COLUMNNAME_VLR_FATURAMENTO].ToString());
                    Guid bper;
                    // A row without a valid company BPER yields an empty item with null requests.
                    // Such an item is not sent; only its transfer entry is finished.
                    if (Guid.TryParse(dr[PessoaJuridica.COLUMNNAME_BPER].ToString(), out bper))
                    {
                        Guid btno;
                        // The individual BPER column fills BTTN. When it doesn't parse, BTTN keeps
                        // its default value and the item is still built.
                        Guid.TryParse(dr[PessoaFisica.COLUMNNAME_BPER].ToString(), out btno);
                        // Here codigo takes two format arguments, the system code and the company
                        // BPER, unlike the single argument in the individual task.
                        codigo = string.Format(Texts.LOG_INTEGRACAO + PessoaJuridica.ATTIBUTE_CODIGO, Texts.CODIGO_SISTEMA, bper);
                        FilaPessoaJuridica fila = new FilaPessoaJuridica
                        {
                            Socilitacao = seqSolicitacao,
                            SeqPessoaFisicaJuridica = seqPessoaFisicaJuridica,
                            SeqExecucao = seqExecucao,
                            BPER = bper,
                            BTTN = btno,
                            Codigo = codigo,
                            Exercicio = exercicio,
                            PostCompanyRequest = new PostCompanyRequest
                            {
                                Id = seqPessoaFisicaJuridica.ToString(),
                                Latitude = latitude,
                                StartDate = dataInicioAtividade.ToString(Texts.FORMAT_DATE, CultureInfo.InvariantCulture),
                                Wage = faturamento,
                                Email = email,
                                Longitude = longitude,
                                Type = tipoCadastro
                            },
                            PostPersonJuridicRequest = new PostPersonJuridicRequest
                            {
                                Email = email,
                                Id = seqPessoaFisicaJuridica.ToString(),
                                Operations = new List<PatchOperation>
                                {
                                    new PatchOperation
                                    {
                                        // Op and Path are fixed constants; only Value varies. It
                                        // is set to the same upper-cased tipoCadastro that the
                                        // company request sends as Type.
                                        Op = PessoaJuridica.PATCH_OPERACAO,
                                        Path = PessoaJuridica.PATCH_CAMINHO,
                                        Value = tipoCadastro
                                    }
                                }
                            },
                            Gerado = ehRepresentante,
                            ProcessoEncerrado = ehMicroempreendedorIndividual
                        };
                        return (fila);
                    }
                    else
                    {
                        return new FilaPessoaJuridica { SeqExecucao = seqExecucao, Exercicio = exercicio };
                    }
                }

                /// <summary>
                /// Marks the company row as generated for this request and person sequence, passing
                /// the type upper-cased again. It runs in its own transaction, and nothing happens
                /// if the transaction can't begin. An exception is logged and rolled back without
                /// stopping the send loop.
                /// </summary>
                private void AtualizarSucessoPessoasJuridica(FilaPessoaJuridica fila)
                {
                    try
                    {
                        if (this.ConexaoLogReduzido.BeginTransaction())
                        {
                            string command = Scripts.AtualizarListaPessoaJuridicaGerado();
                            ODBCManager oDBCManager = new ODBCManager { CommandModel = command };
                            oDBCManager.AddArgumentsValue(PessoaJuridica.COLUMNNAME_TIPO, fila.PostCompanyRequest.Type.ToUpper());
                            oDBCManager.AddArgumentsValue(PessoaFisica.COLUMNNAME_SEQ, fila.Socilitacao);
                            oDBCManager.AddArgumentsValue(PessoaFisica.COLUMNNAME_SEQMIDIS, fila.SeqPessoaFisicaJuridica);
                            this.ConexaoLogReduzido.ExecuteCommand(oDBCManager, true);
                            this.ConexaoLogReduzido.CommitTransaction();
                        }
                    }
                    catch (Exception e)
                    {
                        _mensagensOrquestrador.AdicionarLog(PessoaJuridica.LOG_ATUALIZACAO_GERADO_ERRO + e.Message.ToString(), 1);
                        this.ConexaoLogReduzido.RollbackTransaction();
                    }
                }
            }
        }
    }
}
