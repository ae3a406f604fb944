/*
 * Turns one pending accounts-payable row into a payment request and sends it through
 * GatewayPagamentos, reporting the outcome as a GeneralReturns value. 꽀 runs the ODBC query and
 * reads the first row's columns. It builds a document payer, then picks an operation and payment
 * method from the request's transfer table (fees, payroll or bookkeeping) and, for payroll, from
 * the operation code and payment method type. The request is serialized to JSON with empty strings
 * and nulls left out. Errors, the resend flag and gateway results are written back onto the
 * request object. Qualifying payroll failures become delayed retries through AvaliarNovaTentativa,
 * with the delay growing on each attempt.
 */
using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using atendimento.Enums;
using atendimento.Transmissao.Enums;
namespace 꽷
{
    /// <summary>
    /// Holds the collaborators for a single request and exposes one entry point, 꽀. The private
    /// helpers all read the same fields, so an instance is tied to the request it was built with.
    /// </summary>
    public class EnvioContasPagarBancarias
    {
        /// <summary>
        /// Cap on scheduled retries. AvaliarNovaTentativa increments the counter first and
        /// schedules only while the new value is at most 4, so the fifth qualifying failure keeps
        /// the original error.
        /// </summary>
        private const int MaximoTentativas = 4;
        /// <summary>
        /// Retry delays, in seconds, added to DateTime.Now: 60 s, then 300 s (5 min), 900 s (15
        /// min) and 3600 s (1 h), indexed by attempt number in ObterAtrasoTentativa.
        /// </summary>
        private const int AtrasoPrimeiraTentativa = 60;
        private const int AtrasoSegundaTentativa = 300;
        private const int AtrasoTerceiraTentativa = 900;
        private const int AtrasoQuartaTentativa = 3600;
        /// <summary>
        /// The five fields below are assigned only through the Definir* setters, and the
        /// constructor is the only caller of those setters in this class.
        /// </summary>
        private 꽀.ControleDestino variaveisGlobais;
        private MultiConexaoSybase multiConexao;
        private 꽇.AtendimentoOnvioMethods orientacoesProcessamento;
        private DadosAcaoOnvioServico requisicao;
        private 꽀.LogGrupo logger;
        /// <summary>
        /// The getter/setter pairs just wrap the fields; every other method reaches the
        /// collaborators through the Obter* getters.
        /// </summary>
        private 꽀.ControleDestino ObterVariaveisGlobais()
        {
            return variaveisGlobais;
        }

        private void DefinirVariaveisGlobais(꽀.ControleDestino valor)
        {
            variaveisGlobais = valor;
        }

        private MultiConexaoSybase ObterMultiConexao()
        {
            return multiConexao;
        }

        private void DefinirMultiConexao(MultiConexaoSybase valor)
        {
            multiConexao = valor;
        }

        private 꽇.AtendimentoOnvioMethods ObterOrientacoesProcessamento()
        {
            return orientacoesProcessamento;
        }

        private void DefinirOrientacoesProcessamento(꽇.AtendimentoOnvioMethods valor)
        {
            orientacoesProcessamento = valor;
        }

        private DadosAcaoOnvioServico ObterRequisicao()
        {
            return requisicao;
        }

        private void DefinirRequisicao(DadosAcaoOnvioServico valor)
        {
            requisicao = valor;
        }

        private 꽀.LogGrupo ObterLogger()
        {
            return logger;
        }

        private void DefinirLogger(꽀.LogGrupo valor)
        {
            logger = valor;
        }

        /// <summary>
        /// Stores the collaborators without checking them. A null request, logger or connection
        /// only fails when 꽀 first uses it, and the first uses happen before its try block.
        /// </summary>
        public EnvioContasPagarBancarias(꽀.ControleDestino oVariaveisGlobaisPar, MultiConexaoSybase oMultiConexao, 꽇.AtendimentoOnvioMethods oOrientacoesProcessamentoPar, 꽀.LogGrupo oLoggerPar,
            DadosAcaoOnvioServico requestPar)
        {
            DefinirVariaveisGlobais(oVariaveisGlobaisPar);
            DefinirMultiConexao(oMultiConexao);
            DefinirOrientacoesProcessamento(oOrientacoesProcessamentoPar);
            DefinirLogger(oLoggerPar);
            DefinirRequisicao(requestPar);
        }

        /// <summary>
        /// Processes the first row returned by comandoSql. It returns Success when there is no row
        /// or processing is stopped. It returns Warning on a gateway success with code 400. It
        /// returns Success when the gateway confirms and Error on invalid codes, missing Pix key
        /// type or exceptions. Gateway or serialization failures return Error or
        /// CancelProcessingWaitNextCycle, as AvaliarNovaTentativa decides.
        /// </summary>
        public atendimento.Enums.GeneralReturns 꽀(string comandoSql)
        {
            GeneralReturns retorno;
            string mensagemErro = string.Empty;
            var mensagemAviso = string.Empty;
            // Read outside the try, so a null request or table throws straight to the caller
            // instead of becoming an Error result. The name is only consumed later by
            // ObterTipoTabela on the error path.
            string tabelaOrigem = ((꽀.DadosAcaoServico)ObterRequisicao()).Tabela().NomeTabela();

            // Also outside the try: a null comandoSql throws NullReferenceException here rather
            // than being reported through the request.
            string comando = comandoSql.Clone().ToString();
            ObterLogger().GravarLog(a.gv.꼘꽜(), 1, 0, SolutionCodes.None);
            var gerenciadorOdbc = new ODBCManager
                { CommandModel = comando, TableName = a.gv.꽗꼲() };
            try
            {
                // The DataTable is disposed when the using block ends, including on every early
                // return inside it.
                using (DataTable tabela = ObterMultiConexao().GetDataTable(gerenciadorOdbc, false))
                {
                    // Only row 0 is used, even if the query returns more. An empty result or
                    // Parado() skips straight to the logging at the end, and both cases still
                    // report Success.
                    if (tabela.Rows.Count > 0
                        && !ObterVariaveisGlobais().Parado())
                    {
                        string identificadorConta = string.Empty;
                        string valorTexto = string.Empty;
                        var linha = tabela.Rows[0];
                        string idCliente = ValorColunaLinha.꽀(linha, a.gv.꼨꽘(), null)
                            .ToString();
                        // The subject/identifier column differs by table: bookkeeping rows read
                        // one column, fees and payroll rows read another.
                        if (((꽀.DadosAcaoServico)ObterRequisicao()).Tabela().Tabela() == TransferTables.BankingContasEscrita)
                        {
                            identificadorConta = ValorColunaLinha.꽀(linha, a.gv.꼘꽾(), null)
                                .ToString() ?? string.Empty;
                        }
                        else
                        {
                            identificadorConta = ValorColunaLinha.꽀(linha, a.gv.꼲꼠(), null)
                                .ToString() ?? string.Empty;
                        }

                        // Looks up the payer document by the client key column. An empty key, or
                        // no matching row, yields (0, "").
                        var dadosPagador = ObterDadosCliente(ValorColunaLinha.꽀(linha, a.gv.꽷(), null)
                            .ToString() ?? string.Empty);
                        string codigoPagamento = ValorColunaLinha.꽀(linha, a.gv.꼘꾍(), string.Empty).ToString();
                        // The same text is used twice: codigoPagamento goes into the barcode
                        // operation's BarCode, and codigoBoleto becomes the payment method's
                        // DigitableLine.
                        string codigoBoleto = codigoPagamento;
                        string chavePix = ValorColunaLinha.꽀(linha, a.gv.꼘꼳(), string.Empty).ToString();
                        // Convert.ToInt32 throws on non-numeric text. That exception lands in the
                        // catch and the result is Error with resend allowed.
                        int formaPagamentoId = Convert.ToInt32(ValorColunaLinha.꽀(linha, a.gv.꼘꼙(), 0));
                        int operacaoId = Convert.ToInt32(ValorColunaLinha.꽀(linha, a.gv.꼘꽡(), 0));
                        int tipoChavePixId = Convert.ToInt32(ValorColunaLinha.꽀(linha, a.gv.꼘꽽(), 0));
                        string instituicaoPix = ValorColunaLinha.꽀(linha, a.gv.꼘꽘(), string.Empty).ToString();
                        string agenciaDestino = ValorColunaLinha.꽀(linha, a.gv.꼘꼝(), string.Empty).ToString();
                        string documentoFavorecido = ValorColunaLinha.꽀(linha, a.gv.꼘꽶(), string.Empty).ToString();
                        string bancoDestino = ValorColunaLinha.꽀(linha, a.gv.꼘꽊(), string.Empty).ToString();
                        string contaPix = ValorColunaLinha.꽀(linha, a.gv.꼘꽲(), string.Empty).ToString();
                        // The Pix account text is the concatenation of two columns. If either
                        // column is empty, only the other remains.
                        contaPix += ValorColunaLinha.꽀(linha, a.gv.꼘꾇(), string.Empty).ToString();
                        int tipoContaPix = Convert.ToInt32(ValorColunaLinha.꽀(linha, a.gv.꽗꽍(), 0).ToString());
                        // A failed DateTime.TryParse leaves dataVencimento at DateTime.MinValue.
                        // That value then flows into both the barcode DueDate and PaymentDate.
                        DateTime.TryParse(ValorColunaLinha.꽀(linha, a.gv.꼱꽉()
                            , string.Empty).ToString(), out DateTime dataVencimento);
                        // Fixed at 1 and used only as the DocumentType of the payroll transfer
                        // details.
                        int sequencial = 1;
                        // The payment date sent to the gateway is the due date read from the row.
                        DateTime dataEfetiva = dataVencimento;
                        // Each numeric id is converted to its enum through a nullable result.
                        // GetValueOrDefault turns a null into the enum's zero value.
                        PaymentMethodType formaPagamento =
                            global::꽫.꽫꽈.꽀<PaymentMethodType>(formaPagamentoId)
                                .GetValueOrDefault();
                        BankingOperationCode codigoOperacao =
                            global::꽫.꽫꽈.꽀<BankingOperationCode>(operacaoId)
                                .GetValueOrDefault();
                        BankingPixKeyType tipoChavePix =
                            global::꽫.꽫꽈.꽀<BankingPixKeyType>(tipoChavePixId)
                                .GetValueOrDefault();
                        // Validation before anything is built: a None payment method or None
                        // operation code ends the call with Error and resend allowed, and nothing
                        // is sent.
                        if (formaPagamento.Equals(PaymentMethodType.None)
                            || codigoOperacao.Equals(BankingOperationCode.None))
                        {
                            ObterLogger().GravarLog(a.gv.꼘꽴(), 1, 0, SolutionCodes.None);
                            retorno = GeneralReturns.Error;
                            ((꽀.DadosAcaoServico)ObterRequisicao()).DefinirErro(a.gv.꼘꾕());
                            ObterRequisicao().DefinirPermiteReenvio(true);
                            return retorno;
                        }

                        // The amount column, like the identifier, is chosen by table: bookkeeping
                        // rows read one column, the others read another.
                        if (((꽀.DadosAcaoServico)ObterRequisicao()).Tabela().Tabela() == TransferTables.BankingContasEscrita)
                        {
                            valorTexto = ValorColunaLinha.꽀(linha, a.gv.꼘꽬(), string.Empty)
                                .ToString();
                        }
                        else
                        {
                            valorTexto = ValorColunaLinha.꽀(linha, a.gv.꼘꽕(), string.Empty)
                                .ToString();
                        }

                        ObterLogger().GravarLog(a.gv.꼘꼶(), 1, 0, SolutionCodes.None);
                        ObterLogger().GravarLog(a.gv.꼘꼟(), 1, 0, SolutionCodes.None);
                        // The payer is identified by document: Item1 of the lookup becomes
                        // DocumentType and Item2 becomes DocumentNumber.
                        var identificacaoPagador =
                            new Pagamentos.Detalhes.DocumentPayerDetails
                            {
                                DocumentType = dadosPagador.Item1,
                                DocumentNumber = dadosPagador.Item2
                            };
                        var pagador =
                            new Pagamentos.Detalhes.DetailedPayer
                            {
                                Type = PaymentPayerType.Document,
                                Details = identificacaoPagador
                            };
                        ObterLogger().GravarLog(string.Format(a.gv.꼘꾒(), pagador), 1, 0, SolutionCodes.None);

                        // At most one of these four operation variables is set in a run. Which one
                        // depends on the table and, for payroll, on the operation code. The chain
                        // before PaymentAttributes picks the first non-null one.
                        BankingOperationBase<Pagamentos.Detalhes.BankSlipOperationDetails> operacaoHonorarios = null;
                        BankingOperationBase<Pagamentos.Detalhes.BankSlipOperationDetails> operacaoFolhaConta = null;
                        BankingOperationBase<Pagamentos.Detalhes.BankSlipOperationDetails> operacaoEscrita = null;
                        BankingOperationBase<Pagamentos.Detalhes.CounterpartyOperationDetails> operacaoFolhaTransferencia = null;
                        // Stays null when no branch below assigns it, for example a payroll row
                        // whose method is neither Pix nor BarCode. NullValueHandling.Ignore then
                        // leaves PaymentMethod out of the JSON.
                        Pagamentos.PaymentMethod condicoesPagamento = null;
                        Pagamentos.PaymentMethodDetails dadosBoleto;
                        IDadosPagamentoCodigoBarras contaBancaria;

                        ObterLogger().GravarLog(string.Format(a.gv.꼘꽞(), ((꽀.DadosAcaoServico)ObterRequisicao()).Tabela().Tabela()),
                                1, 0, SolutionCodes.None);
                        // A table outside these three cases leaves every operation and the payment
                        // method null. The request is still sent, with only payer, amount,
                        // currency, date and metadata.
                        switch (((꽀.DadosAcaoServico)ObterRequisicao()).Tabela().Tabela())
                        {
                            case TransferTables.BankingContasHonorarios:

                                // Fees always pay by barcode: the operation carries barcode, due
                                // date and subject, and the method carries the digitable line.
                                contaBancaria = new 꽇.BarCodePaymentDetails()
                                {
                                    BarCode = codigoPagamento,
                                    DueDate = dataVencimento,
                                    Subject = identificadorConta
                                };
                                // MontarOperacaoBancaria returns null for codes outside its two
                                // groups, and dadosOperacao then stays null.
                                operacaoHonorarios =
                                    MontarOperacaoBancaria<Pagamentos.Detalhes.BankSlipOperationDetails>(codigoOperacao, contaBancaria);
                                ObterLogger().GravarLog(string.Format(a.gv.꼘꼧(), operacaoHonorarios),
                                    1, 0, SolutionCodes.None);
                                dadosBoleto = new Pagamentos.Detalhes.BankSlipPaymentDetails
                                {
                                    DigitableLine = codigoBoleto
                                };
                                condicoesPagamento =
                                    new Pagamentos.Detalhes.BankSlipPaymentMethod
                                    {
                                        Type = PaymentMethodType.BarCode,
                                        Details = dadosBoleto
                                    };
                                ObterLogger().GravarLog(
                                    a.gv.꼘꽝() + condicoesPagamento.ToString(),
                                    1, 0,
                                    SolutionCodes.None);
                                break;
                            // Payroll runs two independent switches. The first chooses the
                            // operation from codigoOperacao, the second chooses the payment method
                            // from formaPagamento. An unlisted value in either leaves that part
                            // null.
                            case TransferTables.BankingContasFolha:
                                switch (codigoOperacao)
                                {
                                    // Account credits reuse the barcode details type, filled with
                                    // barcode, due date and subject.
                                    case BankingOperationCode.CHECKING_ACCOUNT:
                                    case BankingOperationCode.SAVINGS_ACCOUNT:
                                        contaBancaria = new 꽇.BarCodePaymentDetails()
                                        {
                                            BarCode = codigoPagamento,
                                            DueDate = dataVencimento,
                                            Subject = identificadorConta
                                        };
                                        operacaoFolhaConta =
                                            MontarOperacaoBancaria<Pagamentos.Detalhes.BankSlipOperationDetails>(codigoOperacao,
                                                contaBancaria
                                            );
                                        ObterLogger().GravarLog(string.Format(a.gv.꼘꼜(), operacaoFolhaConta),
                                            1, 0, SolutionCodes.None);
                                        break;
                                    // Transfer codes fill the same details type with other fields:
                                    // destination bank as DocumentNumber, the fixed sequencial (1)
                                    // as DocumentType, destination branch as Name, and the Pix key
                                    // type id as Type.
                                    case BankingOperationCode.TED_ANOTHER_OWNERSHIP:
                                    case BankingOperationCode.TED_SAME_OWNERSHIP:
                                    case BankingOperationCode.DOC:
                                    case BankingOperationCode.TEC:
                                    case BankingOperationCode.DEPOSIT_SAME_OWNERSHIP:
                                    case BankingOperationCode.DEPOSIT_ANOTHER_OWNERSHIP:
                                    case BankingOperationCode.INFORMATION:
                                        var contaTransferencia = new 꽇.BarCodePaymentDetails()
                                        {
                                            DocumentNumber = bancoDestino,
                                            DocumentType = sequencial,
                                            Name = agenciaDestino,
                                            Type = tipoChavePixId
                                        };
                                        operacaoFolhaTransferencia =
                                            MontarOperacaoBancaria<Pagamentos.Detalhes.CounterpartyOperationDetails>(codigoOperacao,
                                                contaTransferencia
                                            );
                                        ObterLogger().GravarLog(string.Format(a.gv.꼘꽠(), operacaoFolhaTransferencia),
                                            1, 0, SolutionCodes.None);
                                        break;
                                }

                                switch (formaPagamento)
                                {
                                    case PaymentMethodType.Pix:
                                        // Pix requires a key type. With NONE the call ends with
                                        // Error and resend allowed, passes Guid.Empty to the
                                        // request's 꽒, and sends nothing.
                                        if (tipoChavePix.Equals(BankingPixKeyType.NONE))
                                        {
                                            ObterLogger().GravarLog(a.gv.꼘꼽(), 1, 0, SolutionCodes.None);
                                            retorno = GeneralReturns.Error;
                                            ((꽀.DadosAcaoServico)ObterRequisicao()).DefinirErro(a.gv.꼘꼡());
                                            ObterRequisicao().DefinirPermiteReenvio(true);
                                            ObterRequisicao().꽒(Guid.Empty);
                                            return retorno;
                                        }

                                        // Pix details come from the row: key type id, key,
                                        // concatenated account, institution, the favoured document
                                        // column as Branch, and the account type.
                                        IDadosTransferenciaPix dadosPix = new 꽇.PixTransferDetails()
                                        {
                                            KeyType = tipoChavePixId,
                                            Key = chavePix,
                                            Account = contaPix,
                                            Bank = instituicaoPix,
                                            Branch = documentoFavorecido,
                                            AccountType = tipoContaPix
                                        };
                                        // Returns null if tipoChavePix is not a defined enum
                                        // value.
                                        condicoesPagamento =
                                            MontarOperacaoPix(tipoChavePix, dadosPix);
                                        ObterLogger().GravarLog(string.Format(a.gv.꼘꼯(), condicoesPagamento),
                                            1, 0, SolutionCodes.None);
                                        break;
                                    // A barcode payroll payment sends the same digitable line
                                    // shape used for fees and bookkeeping.
                                    case PaymentMethodType.BarCode:

                                        dadosBoleto = new Pagamentos.Detalhes.BankSlipPaymentDetails
                                        {
                                            DigitableLine = codigoBoleto
                                        };
                                        condicoesPagamento =
                                            new Pagamentos.Detalhes.BankSlipPaymentMethod
                                            {
                                                Type = PaymentMethodType.BarCode,
                                                Details = dadosBoleto
                                            };
                                        ObterLogger().GravarLog(
                                            string.Format(
                                                a.gv.꼘꼿(), condicoesPagamento), 1, 0,
                                            SolutionCodes.None);
                                        break;
                                }

                                break;
                            // Bookkeeping mirrors the fees case, differing only in the log
                            // messages.
                            case TransferTables.BankingContasEscrita:
                                contaBancaria = new 꽇.BarCodePaymentDetails()
                                {
                                    BarCode = codigoPagamento,
                                    DueDate = dataVencimento,
                                    Subject = identificadorConta
                                };
                                operacaoEscrita =
                                    MontarOperacaoBancaria<Pagamentos.Detalhes.BankSlipOperationDetails>(codigoOperacao,
                                        contaBancaria
                                    );
                                ObterLogger().GravarLog(string.Format(a.gv.꼘꽔(), operacaoEscrita),
                                    1, 0, SolutionCodes.None);
                                dadosBoleto = new Pagamentos.Detalhes.BankSlipPaymentDetails
                                {
                                    DigitableLine = codigoBoleto
                                };
                                condicoesPagamento =
                                    new Pagamentos.Detalhes.BankSlipPaymentMethod
                                    {
                                        Type = PaymentMethodType.BarCode,
                                        Details = dadosBoleto
                                    };
                                ObterLogger().GravarLog(string.Format(a.gv.꼘꽉(), condicoesPagamento),
                                    1, 0,
                                    SolutionCodes.None);
                                break;
                        }

                        ObterLogger().GravarLog(a.gv.꼘꼷(), 1, 0, SolutionCodes.None);

                        // A failed decimal.TryParse leaves valor at 0, and 0 is then sent as the
                        // amount. Parsing follows the current culture's separators.
                        decimal.TryParse(valorTexto, out decimal valor);
                        object dadosOperacao = null;
                        // Priority when picking the operation: payroll transfer, fees, payroll
                        // account, bookkeeping. Only one is set, so in practice this just finds
                        // it.
                        if (operacaoFolhaTransferencia != null) dadosOperacao = operacaoFolhaTransferencia;
                        else if (operacaoHonorarios != null) dadosOperacao = operacaoHonorarios;
                        else if (operacaoFolhaConta != null) dadosOperacao = operacaoFolhaConta;
                        else if (operacaoEscrita != null) dadosOperacao = operacaoEscrita;

                        // Client id goes into the metadata; currency is always BRL.
                        var requisicaoPagamento = new Pagamentos.PaymentAttributes
                        {
                            Payer = pagador,
                            PaymentType = dadosOperacao,
                            PaymentMethod = condicoesPagamento,
                            Amount = valor,
                            Currency = Currency.BRL,
                            PaymentDate = dataEfetiva,
                            Metadata = new 꽇.ClientPaymentMetadata
                            {
                                꾍꽭 = idCliente
                            }
                        };
                        // If serialization fails, nothing is sent and mensagemErro stays empty.
                        // The call drops to the error tail below, where an empty message never
                        // qualifies for a retry.
                        if (SerializarRequisicao(out string json, requisicaoPagamento))
                        {
                            ObterLogger().GravarLog(
                                a.gv.꼘꼼() +
                                json,
                                1, 0,
                                SolutionCodes.None);
                            var gateway = new GatewayPagamentos(ObterLogger(), ObterMultiConexao());

                            // The result is read only through Sucesso, Codigo, Mensagem and Dados.
                            꽀.ResultadoOperacao retornoGateway = gateway.꽀(json);
                            if (retornoGateway.Sucesso())
                            {
                                // A successful call carrying code 400 is reported as Warning. Its
                                // message is kept for the notice inserted below, and no identifier
                                // is passed to the request.
                                if (retornoGateway.Codigo() == 400)
                                {
                                    mensagemAviso = retornoGateway.Mensagem();
                                    retorno = GeneralReturns.Warning;
                                    ObterLogger().GravarLog(
                                        string.Format(
                                            a.gv.꼘꽚(),
                                            ObterRequisicao().꼵()),
                                        1, 0,
                                        SolutionCodes.None);
                                }
                                else
                                {
                                    // Dados is cast to PaymentConfirmation and Data.Id must parse
                                    // as a Guid. A bad cast or non-GUID id throws into the catch,
                                    // so a confirmed payment still ends as Error.
                                    var respostaApi = (Pagamentos.PaymentConfirmation)retornoGateway.Dados();
                                    ObterRequisicao().꽒(Guid.Parse(respostaApi.Data.Id));
                                    retorno = GeneralReturns.Success;
                                    ObterLogger().GravarLog(
                                        string.Format(
                                            a.gv.꼘꼪(),
                                            ObterRequisicao().꼵()),
                                        1, 0,
                                        SolutionCodes.None);
                                }

                                // Warnings also record a notice for AtendimentoOnvio, using the
                                // request as the action and the gateway message as text.
                                if (retorno == GeneralReturns.Warning)
                                {
                                    var aviso = new 꽀.InteracaoBancoServico();
                                    aviso.DefinirConexao(ObterMultiConexao());
                                    aviso.Acao = ObterRequisicao();
                                    aviso.InserirAviso(DestinationType.AtendimentoOnvio, WarningType.InovaNotice, false,
                                        mensagemAviso, false);
                                }

                                // Both Success and Warning return here, skipping the retry logic.
                                return retorno;
                            }

                            // A gateway failure falls through to the shared error tail with the
                            // gateway's message.
                            mensagemErro = retornoGateway.Mensagem();

                            ObterLogger().GravarLog(a.gv.꼘꽓() + mensagemErro, 1, 0,
                                SolutionCodes.None);
                        }

                        // Error tail, reached after a serialization or gateway failure. It sets
                        // Error, records the message and allows resend, and then lets
                        // AvaliarNovaTentativa decide whether to turn this into a delayed retry.
                        new 꽀.InteracaoBancoServico(ObterMultiConexao()).ChaveIntegracao(((꽀.DadosAcaoServico)ObterRequisicao()).CodigoEmpresa());
                        ObterTipoTabela(tabelaOrigem);
                        retorno = GeneralReturns.Error;
                        ((꽀.DadosAcaoServico)ObterRequisicao()).DefinirErro(mensagemErro ?? string.Empty);
                        ObterRequisicao().DefinirPermiteReenvio(true);
                        // The ?? keeps a non-null string for the retry check. PermiteNovaTentativa
                        // also rejects an empty message.
                        return AvaliarNovaTentativa(retorno, mensagemErro ?? string.Empty);
                    }

                    // Reached when there was no row or processing is stopped. Only the log line
                    // differs; both return Success.
                    if (ObterVariaveisGlobais().Parado())
                    {
                        ObterLogger().GravarLog(a.gv.꼘꽨(), 1, 0, SolutionCodes.None);
                    }
                    else
                    {
                        ObterLogger().GravarLog(a.gv.꼘꽅(), 1, 0, SolutionCodes.None);
                    }

                    retorno = GeneralReturns.Success;
                    return retorno;
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the try ends as Error with its message and resend allowed.
                // Unlike gateway failures, it is not passed to AvaliarNovaTentativa, so it never
                // schedules a retry.
                retorno = GeneralReturns.Error;
                ((꽀.DadosAcaoServico)ObterRequisicao()).DefinirErro(ex.Message);
                ObterRequisicao().DefinirPermiteReenvio(true);
                ObterLogger().GravarLog(a.gv.꼘꽓() + ex.Message, 1, 0, SolutionCodes.None);
                return retorno;
            }
        }
        /// <summary>
        /// Serializes with Newtonsoft using OmitirCamposVaziosResolver, so null or empty string
        /// properties are dropped, and with NullValueHandling.Ignore for other nulls. It returns
        /// false on an exception, with the error logged and json left empty.
        /// </summary>
        private bool SerializarRequisicao(out string json, Pagamentos.PaymentAttributes request)
        {
            json = string.Empty;
            try
            {
                var configuracoes = new JsonSerializerSettings
                {
                    ContractResolver = new OmitirCamposVaziosResolver()
                        , NullValueHandling = NullValueHandling.Ignore
                };
                json = JsonConvert.SerializeObject(request, configuracoes);

                return true;
            }
            catch (Exception e)
            {
                ObterLogger().GravarLog(a.gv.꼘꽧() + e.Message, 1, 0, SolutionCodes.None);
                return false;
            }
        }

        /// <summary>
        /// Looks up the payer by client key with a parameterized query. It returns the first row's
        /// id and description. An empty key returns (0, "") without querying, and a query with no
        /// rows returns the same pair. A null key throws on Equals.
        /// </summary>
        private (long, string) ObterDadosCliente(string chaveCliente)
        {
            if (chaveCliente.Equals(string.Empty))
            {
                return (0, string.Empty);
            }

            string consulta = ConsultaDadosPagador.꽀();
            var gerenciadorOdbc = new ODBCManager
                { CommandModel = consulta, TableName = a.gv.꽗꼲() };
            gerenciadorOdbc.AddArgumentsValue(a.gv.꽷(), chaveCliente);
            using (DataTable tabela = ObterMultiConexao().GetDataTable(gerenciadorOdbc, false))
            {
                if (tabela.Rows.Count > 0)
                {
                    var linha = tabela.Rows[0];
                    long id = Convert.ToInt64(linha[a.gv.꼘꾁()] ?? 0);
                    string descricao = linha[a.gv.꼘꼭()].ToString() ?? string.Empty;

                    return (id, descricao);
                }
            }

            return (0, string.Empty);
        }
        /// <summary>
        /// Maps a table name to TypeTable by comparing it with three fixed names. Any unmatched
        /// name, including null, falls back to TAX.
        /// </summary>
        private atendimento.Models.TabelaCarga.TypeTable ObterTipoTabela(string tabela)
        {
            atendimento.Models.TabelaCarga.TypeTable tipoTabela = atendimento.Models.TabelaCarga.TypeTable.TAX;
            if (tabela == a.gv.꼘꼛())
            {
                tipoTabela = atendimento.Models.TabelaCarga.TypeTable.TAX;
            }
            else if (tabela == a.gv.꼘꼸())
            {
                tipoTabela = atendimento.Models.TabelaCarga.TypeTable.PAYROLL;
            }
            else if (tabela == a.gv.꾆())
            {
                tipoTabela = atendimento.Models.TabelaCarga.TypeTable.FEES;
            }

            return tipoTabela;
        }

        /// <summary>
        /// Builds the operation for a code. Account codes get barcode details and transfer codes
        /// get counterparty details. Codes that are undefined or in neither group return null.
        /// TDados must match the group, since the cast through object throws InvalidCastException
        /// at runtime otherwise.
        /// </summary>
        private BankingOperationBase<TDados> MontarOperacaoBancaria<TDados>(BankingOperationCode codigoOperacao
            , IDadosPagamentoCodigoBarras bankAccountPar)
        {
            if (Enum.IsDefined(typeof(BankingOperationCode), codigoOperacao))
            {
                switch (codigoOperacao)
                {
                    case BankingOperationCode.CHECKING_ACCOUNT:
                    case BankingOperationCode.SAVINGS_ACCOUNT:

                        // Barcode, due date and subject are read back through the interface
                        // accessors of the details object the caller filled.
                        var paymentOperationDataBankAccountDefault =
                            new Pagamentos.Detalhes.BankSlipOperationDetails
                            {
                                Barcode = bankAccountPar.꽀(),
                                DueDate = bankAccountPar.꽫()
                                ,
                                Subject = bankAccountPar.꼻()
                            };
                        return (BankingOperationBase<TDados>)(object)new 꽷.BankingOperation<Pagamentos.Detalhes.BankSlipOperationDetails>
                        {
                            OperationCode = codigoOperacao,
                            Details = paymentOperationDataBankAccountDefault
                        };

                    case BankingOperationCode.TED_ANOTHER_OWNERSHIP:
                    case BankingOperationCode.TED_SAME_OWNERSHIP:
                    case BankingOperationCode.DOC:
                    case BankingOperationCode.TEC:
                    case BankingOperationCode.INFORMATION:
                    case BankingOperationCode.DEPOSIT_SAME_OWNERSHIP:
                    case BankingOperationCode.DEPOSIT_ANOTHER_OWNERSHIP:
                        // Transfer details wrap the counterparty document and name inside a
                        // document counterparty.
                        var bankAccount = new Pagamentos.CounterpartyDetails
                        {
                            DocumentNumber = bankAccountPar.꼨(),
                            DocumentType = bankAccountPar.꽒(),
                            Name = bankAccountPar.꾈()
                        };
                        var creditAccount =
                            new Pagamentos.Detalhes.DocumentCounterparty
                            {
                                Type = 2,
                                Details = bankAccount
                            };
                        var transferencia =
                            new Pagamentos.Detalhes.CounterpartyOperationDetails
                            {
                                Counterparty = creditAccount
                            };
                        return (BankingOperationBase<TDados>)(object)new Pagamentos.BankingOperation<Pagamentos.Detalhes.CounterpartyOperationDetails>
                        {
                            OperationCode = codigoOperacao,
                            Details = transferencia
                        };
                }
            }

            return null;
        }
        // Verifica se a tabela pertence a Contas a Pagar/Folha
        private bool EhTabelaFolha()
        {
            if (((꽀.DadosAcaoServico)ObterRequisicao()).Tabela().Tabela() == TransferTables.BankingContasFolha)
                return true;
            return false;
        }
        //Verifica se o erro informado pode definir uma nova tentativa de comunicação
        private bool PermiteNovaTentativa(string mensagem)
        {
            // Only messages that start with a fixed prefix qualify for a retry. Null or empty
            // messages never do.
            if (string.IsNullOrEmpty(mensagem)
                || !mensagem.StartsWith(a.gv.꼘꽁()))
            {
                return false;
            }

            return true;
        }
        // Atualizar as projeções recebidas para definir tentativas, caso necessário
        private atendimento.Enums.GeneralReturns AvaliarNovaTentativa(GeneralReturns retorno
            , string mensagem)
        {
            // A retry is scheduled only if three things hold: the request allows resend, the table
            // is payroll, and the message qualifies. Otherwise the incoming result is returned
            // unchanged.
            if (!ObterRequisicao().PermiteReenvio() || !EhTabelaFolha() || !PermiteNovaTentativa(mensagem))
            {
                return retorno;
            }

            // Increments the counter read by 꼠 before the limit check. Example: a third qualifying
            // failure moves it from 2 to 3, so the delay is 900 s and the next time is
            // DateTime.Now plus 15 minutes.
            ObterRequisicao().꼨(ObterRequisicao().꼠() + 1);
            if (ObterRequisicao().꼠() <= MaximoTentativas)
            {
                int atraso = ObterAtrasoTentativa(ObterRequisicao().꼠());
                ObterRequisicao().꼻(DateTime.Now.AddSeconds(atraso));
                // 꽍() is nullable here. Calling .Value without a value throws
                // InvalidOperationException, and this method is called outside 꽀's try block.
                ObterRequisicao().꽫(ObterRequisicao().꽍().Value);
                // A scheduled retry clears the resend flag, whereas the plain error path above
                // leaves it true. The result becomes CancelProcessingWaitNextCycle.
                ObterRequisicao().DefinirPermiteReenvio(false);
                ObterLogger().GravarLog(
                    string.Format(a.gv.꼘꽳(), ObterRequisicao().꼠(),
                        MaximoTentativas, atraso, mensagem), 1, 0, SolutionCodes.None);
                ((꽀.DadosAcaoServico)ObterRequisicao()).DefinirErro(mensagem);
                return GeneralReturns.CancelProcessingWaitNextCycle;
            }

            // Once the counter passes 4, the limit is logged and the original Error is returned.
            ObterLogger().GravarLog(
                string.Format(a.gv.꼘꽛(), MaximoTentativas, mensagem),
                1, 0, SolutionCodes.None);
            return retorno;
        }
        /// <summary>
        /// Maps attempt numbers 1 to 4 to their delays. Any other number, including 0 or 5, gets
        /// the one-hour delay.
        /// </summary>
        private int ObterAtrasoTentativa(int tentativa)
        {
            switch (tentativa)
            {
                case 1:
                    return AtrasoPrimeiraTentativa;
                case 2:
                    return AtrasoSegundaTentativa;
                case 3:
                    return AtrasoTerceiraTentativa;
                case 4:
                    return AtrasoQuartaTentativa;
                default:
                    return AtrasoQuartaTentativa;
            }
        }
        /// <summary>
        /// Builds the Pix payment method. The five key-based types send key type and key.
        /// CREDIT_ACCOUNT also adds a counterparty built from the account fields. A defined type
        /// outside these cases returns a method with null Details, and an undefined type returns
        /// null.
        /// </summary>
        private Pagamentos.Detalhes.PixPaymentMethod MontarOperacaoPix(BankingPixKeyType tipoChave
            , IDadosTransferenciaPix dadosPix)
        {
            Pagamentos.Detalhes.PixPaymentDetails subPaymentOperationData = null;
            if (Enum.IsDefined(typeof(BankingPixKeyType), tipoChave))
            {
                switch (tipoChave)
                {
                    case BankingPixKeyType.CPF:
                    case BankingPixKeyType.E_MAIL:
                    case BankingPixKeyType.CELL_PHONE:
                    case BankingPixKeyType.RANDOM:
                    case BankingPixKeyType.COPY_AND_PASTE:
                        subPaymentOperationData = new Pagamentos.Detalhes.PixPaymentDetails
                        {
                            KeyType = dadosPix.꽀(),
                            Key = dadosPix.꽫()
                        };
                        break;

                    case BankingPixKeyType.CREDIT_ACCOUNT:
                        var creditAccount = new 꽇.PixCreditAccountCounterparty
                        {
                            꼳꼨 = dadosPix.꼻(),
                            꼳꽫 = dadosPix.꼨()
                            ,
                            꼳꼻 = dadosPix.꽒(),
                            꼳꽒 = dadosPix.꾈()
                        };
                        subPaymentOperationData = new Pagamentos.Detalhes.PixPaymentDetails
                        {
                            KeyType = dadosPix.꽀(),
                            Key = dadosPix.꽫(),
                            Counterparty = creditAccount
                        };
                        break;
                }

                var pixKeyType = new Pagamentos.Detalhes.PixPaymentMethod
                {
                    Type = PaymentMethodType.Pix,
                    Details = subPaymentOperationData
                };

                return pixKeyType;
            }

            return null;
        }
    }
}
