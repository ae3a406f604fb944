/*
 * Runs a polling loop that keeps employee actions stored in a Sybase database in step with a
 * benefits sync client. Each cycle opens the shared connection and creates the sync client and the
 * action recorder on first use. It then flags companies that have an active benefits contract and
 * an initial-load flag still at 0, runs a keepalive query at most once a day, and reads up to 30
 * pending actions, recording success or failure for each. After the batch the connection is closed
 * and the loop waits five minutes or until the external token is cancelled. One MultiConexaoSybase
 * instance is reused across every cycle and handed to both collaborators, and the stop flag is
 * checked at the top of the loop and between rows.
 */
using System;
using System.Data;
using System.Threading;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using 꽀;
using atendimento.Enums;

namespace 꽫
{
    /// <summary>
    /// Holds the state of one worker loop. 꽇 or 꽀 drives it on the calling thread, and it stops
    /// through 꽷 or through the cancellation source passed to the constructor.
    /// </summary>
    internal class 꽫꽦
    {
        /// <summary>
        /// The stop flag read by the main loop, by both row loops and by Aguardar. It is set by 꽷
        /// or when the external token fires. Both entry points reset it to false before the loop
        /// starts, so an instance that was stopped can be run again.
        /// </summary>
        private bool pararSolicitado = false;
        /// <summary>
        /// Public and true only while Executar is running. The finally block clears it even when
        /// the loop ends through an exception, so code outside the class can tell whether the loop
        /// is live.
        /// </summary>
        public bool 꽋꼡 = false;

        /// <summary>
        /// The action query filters NUMERO_TENTATIVAS &lt; 5 with the same number written
        /// literally, so an action whose NUMERO_TENTATIVAS reaches 5 is no longer fetched. Changing
        /// this constant does not change that filter.
        /// </summary>
        public const int 꽋꼯 = 5;
        /// <summary>
        /// Holds the same value, 1, as FLAG_ENVIADO, the local constant that MarcarCargaInicial
        /// writes into ENVIO_CARGA_INICIAL_PORTAL_BENEFICIO.
        /// </summary>
        private const int FlagCargaInicialEnviada = 1;

        /// <summary>
        /// Becomes true only after both preparador and gravador have been built. While it is false,
        /// Processar does no work.
        /// </summary>
        private bool inicializado = false;

        /// <summary>
        /// Same text as the query ProcessarAcoesEmpregados builds inline. The phone columns take
        /// the first non-blank of CELULAR, FONE2 and CONTATO_2 and return the DDD from that same
        /// source, so area code and number always match: with CELULAR blank and FONE2 filled, both
        /// come from FONE2. The e-mail column takes the first non-blank of EMAIL_PORTAL_EMPREGADO,
        /// EMAIL_PORTAL_EMPREGADO_ATIVO, EMAIL and EMAIL_ALTERNATIVO, and is null when all four are
        /// blank. Blank means null or empty after TRIM.
        /// </summary>
        private const string SqlAcoesEmpregados = @"
            SELECT TOP 30
                GE.CODIGO,
                (SELECT TOP 1 COMPANY_ID FROM BETHADBA.GEONVIO_DADOS_SESSAO_COMPANY ORDER BY CHAVE DESC) AS COMPANY_ID,
                GE.CLIENT_ID,
                GE.CODI_EMP,
                GE.I_EMPREGADOS,
                GE.EVENT_TYPE,
                GE.DATA_HORA,
                GE.NUMERO_TENTATIVAS,
                GE.BANKING_EMPLOYEE_ID,
                CASE WHEN GE.EVENT_TYPE = 'DELETE' THEN GE.CPF WHEN GE.CPF <> FO.CPF THEN FO.CPF ELSE GE.CPF END AS CPF,
                FO.TIPO_EPR,
                FO.VINCULO,
                FO.USA_SIST,
                FO.DATA_TRANSF,
                FO.NOME,
                FO.DATA_NASCIMENTO,
                FO.SEXO,
                CASE WHEN FO.CELULAR IS NOT NULL AND LENGTH(TRIM(FO.CELULAR)) > 0 THEN
                   FO.DDD_CELULAR
                ELSE
                   CASE WHEN FO.FONE2 IS NOT NULL AND LENGTH(TRIM(FO.FONE2)) > 0 THEN
	                   FO.DDD_FONE2
                   ELSE
	                   CASE WHEN FO.CONTATO_2 IS NOT NULL AND LENGTH(TRIM(FO.CONTATO_2)) > 0 THEN FO.DDD_CONTATO_2 END
                   END
                END AS DDD_CELULAR,
                CASE WHEN FO.CELULAR IS NOT NULL AND LENGTH(TRIM(FO.CELULAR)) > 0 THEN
                   FO.CELULAR
                ELSE
                   CASE WHEN FO.FONE2 IS NOT NULL AND LENGTH(TRIM(FO.FONE2)) > 0 THEN
	                   FO.FONE2
                   ELSE
	                   CASE WHEN FO.CONTATO_2 IS NOT NULL AND LENGTH(TRIM(FO.CONTATO_2)) > 0 THEN FO.CONTATO_2 END
                   END
                END AS CELULAR,
                FO.EMAIL,
                FO.ADMISSAO,
                FO.I_CARGOS,
                FO.I_SERVICOS,
                FO.I_DEPTO,
                FO.I_CCUSTOS,
                FO.I_SINDICATOS,
                FO.I_JORNADA,
                FO.CATEGORIA,
                CASE WHEN FO.EMAIL_PORTAL_EMPREGADO IS NOT NULL AND LENGTH(TRIM(FO.EMAIL_PORTAL_EMPREGADO)) > 0 THEN 
                   FO.EMAIL_PORTAL_EMPREGADO
                ELSE
	                CASE WHEN FO.EMAIL_PORTAL_EMPREGADO_ATIVO IS NOT NULL AND LENGTH(TRIM(FO.EMAIL_PORTAL_EMPREGADO_ATIVO)) > 0 THEN
		                FO.EMAIL_PORTAL_EMPREGADO_ATIVO
	                ELSE
		                CASE WHEN FO.EMAIL IS NOT NULL AND LENGTH(TRIM(FO.EMAIL)) > 0 THEN
			                FO.EMAIL
		                ELSE
			                CASE WHEN FO.EMAIL_ALTERNATIVO IS NOT NULL AND LENGTH(TRIM(FO.EMAIL_ALTERNATIVO)) > 0 THEN FO.EMAIL_ALTERNATIVO END    
		                END
	                END
                END AS EMAIL_PORTAL_EMPREGADO,
                FO.I_FILIAIS,
                CASE WHEN FO.ENVIAR_CADASTRO_EMPREGADO_ATRAVES_EVENTO_2500 = 1 THEN 89 ELSE COALESCE(TD13.I_AFASTAMENTOS, 1) END AS SITU,
                COALESCE(TTRANSF.MOTIVO, 0) AS I_TRANSFERIDO,
                COALESCE(TD_RESC.DEMISSAO, NULL) AS DATA_DESLIGAMENTO,
                FO.ENVIAR_CADASTRO_EMPREGADO_ATRAVES_EVENTO_2500,
                CAR.NOME AS CARGO_NOME,
                SER.NOME AS SERVICO_DESCRICAO,
                DEP.NOME AS DEPARTAMENTO_NOME,
                CCU.NOME AS CENTRO_CUSTO_DESCRICAO,
                SIN.NOME AS SINDICATO_NOME,
                JOR.NOME AS JORNADA_DESCRICAO,
                FO.CATEGORIA AS CATEGORIA_DESCRICAO,
            CASE 
                    WHEN EXISTS(SELECT 1 FROM BETHADBA.FOAFASTAMENTOS FOAFASTAMENTOS
                               WHERE FOAFASTAMENTOS.CODI_EMP = FO.CODI_EMP
                                 AND FOAFASTAMENTOS.I_EMPREGADOS = FO.I_EMPREGADOS
                                 AND FOAFASTAMENTOS.I_AFASTAMENTOS = 8) 
                    THEN 1 
                    ELSE 0 
                END AS EMPREGADO_INATIVO,
                (SELECT TOP 1 FORESCISOES.DEMISSAO 
                 FROM BETHADBA.FORESCISOES FORESCISOES
                 WHERE FORESCISOES.CODI_EMP = FO.CODI_EMP
                   AND FORESCISOES.I_EMPREGADOS = FO.I_EMPREGADOS
                   AND FORESCISOES.DEMISSAO IS NOT NULL
                 ORDER BY FORESCISOES.DEMISSAO DESC, FORESCISOES.TIPO DESC, FORESCISOES.I_CALCULOS DESC) AS DATA_RESCISAO,
                FIL.NOME AS FILIAL_NOME,
                FO.GUID_ONVIO,
                CASE WHEN GE.BANKING_EMPLOYEE_ID IS NOT NULL 
                      AND FO.GUID_ONVIO IS NOT NULL
                      AND GE.BANKING_EMPLOYEE_ID = FO.GUID_ONVIO 
                      AND FO.GUID_ONVIO <> COALESCE(FO.BANKING_EMPLOYEE_ID, '') THEN 1 ELSE 0 
                END AS IS_DESATIVACAO_DUPLICADO,
                CASE WHEN FO.I_EMPREGADOS IS NULL THEN 1 ELSE 0 END AS EMPREGADO_EXCLUIDO
            FROM BETHADBA.GEBANKING_ACOES_EMPREGADOS GE
            LEFT OUTER JOIN BETHADBA.FOEMPREGADOS FO 
                ON (GE.CODI_EMP = FO.CODI_EMP AND GE.I_EMPREGADOS = FO.I_EMPREGADOS)
            LEFT OUTER JOIN BETHADBA.FOCARGOS CAR
                ON (CAR.CODI_EMP = FO.CODI_EMP AND CAR.I_CARGOS = FO.I_CARGOS)
            LEFT OUTER JOIN BETHADBA.FOSERVICOS SER
                ON (SER.CODI_EMP = FO.CODI_EMP AND SER.I_SERVICOS = FO.I_SERVICOS)
            LEFT OUTER JOIN BETHADBA.FOFILIAIS FIL
                ON (FIL.CODI_EMP = FO.CODI_EMP AND FIL.I_FILIAIS = FO.I_FILIAIS)
            LEFT OUTER JOIN BETHADBA.FODEPTO DEP
                ON (DEP.CODI_EMP = FO.CODI_EMP AND DEP.I_DEPTO = FO.I_DEPTO)
            LEFT OUTER JOIN BETHADBA.FOCCUSTOS CCU
                ON (CCU.CODI_EMP = FO.CODI_EMP AND CCU.I_CCUSTOS = FO.I_CCUSTOS)
            LEFT OUTER JOIN BETHADBA.FOSINDICATOS SIN
                ON (SIN.I_SINDICATOS = FO.I_SINDICATOS)
            LEFT OUTER JOIN BETHADBA.FOJORNADAS JOR
                ON (JOR.CODI_EMP = FO.CODI_EMP AND JOR.I_JORNADA = FO.I_JORNADA)
            LEFT OUTER JOIN
            (SELECT MAX(SUB1.I_AFASTAMENTOS) AS I_AFASTAMENTOS, 
                    SUB1.CODI_EMP, 
                    SUB1.I_EMPREGADOS
               FROM BETHADBA.FOAFASTAMENTOS SUB1
              WHERE SUB1.DATA_REAL_DN = (SELECT MAX(SUB2.DATA_REAL_DN)
                                           FROM BETHADBA.FOAFASTAMENTOS SUB2
                                          WHERE SUB1.CODI_EMP = SUB2.CODI_EMP
                                            AND SUB1.I_EMPREGADOS = SUB2.I_EMPREGADOS)
              GROUP BY SUB1.CODI_EMP, SUB1.I_EMPREGADOS) AS TD13
                ON (TD13.CODI_EMP = FO.CODI_EMP AND TD13.I_EMPREGADOS = FO.I_EMPREGADOS)
            , LATERAL(
                SELECT MAX(SUB.MOTIVO) AS MOTIVO 
                FROM BETHADBA.FORESCISOES AS SUB,
                     BETHADBA.FOAFASTAMENTOS AS FOAFASTAMENTOS
                WHERE SUB.CODI_EMP = FOAFASTAMENTOS.CODI_EMP
                  AND SUB.I_EMPREGADOS = FOAFASTAMENTOS.I_EMPREGADOS
                  AND FOAFASTAMENTOS.CODI_EMP = FO.CODI_EMP
                  AND FOAFASTAMENTOS.I_EMPREGADOS = FO.I_EMPREGADOS
                  AND SUB.MOTIVO IN (6,27,47)
            ) AS TTRANSF
            , LATERAL(
                SELECT MAX(SUB.DEMISSAO) AS DEMISSAO
                FROM BETHADBA.FORESCISOES AS SUB
                WHERE SUB.CODI_EMP = FO.CODI_EMP
                  AND SUB.I_EMPREGADOS = FO.I_EMPREGADOS
            ) AS TD_RESC
            WHERE GE.PROCESSADO = 0
              AND GE.NUMERO_TENTATIVAS < 5
              AND (CASE WHEN GE.CPF <> FO.CPF THEN FO.CPF ELSE GE.CPF END) IS NOT NULL
              AND TRIM(CASE WHEN GE.CPF <> FO.CPF THEN FO.CPF ELSE GE.CPF END) <> ''
            ORDER BY GE.DATA_HORA ASC, GE.CODIGO ASC";

        // Consulta a tabela de sincronização Fintech para detectar empresas com contrato ativo no Portal de Benefícios que ainda não tiveram a carga inicial.
        private const string SqlEmpresasCargaInicial = @"
            SELECT T.CODI_EMP,
                   T.CLIENT_ID,
                   T.PRECISA_CARGA_BENEFICIO
              FROM (
                   SELECT GBF.CODI_EMP,
                          GBF.CLIENT_ID,
                          CASE WHEN COALESCE(GBF.ENVIO_CARGA_INICIAL_PORTAL_BENEFICIO, 0) = 0
                                    AND EXISTS (SELECT 1 FROM BETHADBA.FODOMINIO_BENEFICIOS_CONTRATO_BANKING FB
                                                 WHERE FB.GUID_ONVIO = GBF.CLIENT_ID AND FB.SITUACAO_CONTRATO = 1)
                               THEN 1 ELSE 0 END AS PRECISA_CARGA_BENEFICIO
                     FROM BETHADBA.GEBANKING_DADOS_FINTECH GBF
                    WHERE GBF.CLIENT_ID IS NOT NULL
              ) T
             WHERE T.PRECISA_CARGA_BENEFICIO = 1";

        /// <summary>
        /// Built once in Inicializar on the shared connection. ProcessarAcao passes it each query
        /// row, and SincronizarColaborador returns a tuple of validity flag, JSON body and error
        /// message.
        /// </summary>
        private 꽀.ClienteSincronizacaoColaboradores preparador = null;
        /// <summary>
        /// Built together with preparador from the shared connection and the log context. Every
        /// outcome step in ProcessarAcao, TratarSucesso and TratarFalha is a call on this object.
        /// </summary>
        private 꽀.GravadorAcoesEmpregados gravador = null;

        /// <summary>
        /// Only its Token.WaitHandle is used, in Aguardar. The class never cancels this source
        /// itself.
        /// </summary>
        private System.Threading.CancellationTokenSource cancelamento = null;

        /// <summary>
        /// Configured in the constructor with the execution group, the table, the connection and
        /// the constructing thread's id, then handed to gravador.
        /// </summary>
        private 꽀.LogGrupo contexto;
        /// <summary>
        /// One connection object for the life of the instance. It is connected at the start of each
        /// cycle, disconnected at its end, and shared with preparador, gravador and contexto.
        /// </summary>
        private MultiConexaoSybase conexao = new MultiConexaoSybase();

        /// <summary>
        /// Starts at DateTime.MinValue, so the first ExecutarKeepalive call always runs: Now minus
        /// MinValue is millions of hours, far above the 24-hour threshold.
        /// </summary>
        private System.DateTime ultimoKeepalive = System.DateTime.MinValue;

        /// <summary>
        /// Only stores the token and builds the log context. No connection is opened here; that
        /// first happens in the loop's first cycle.
        /// </summary>
        public 꽫꽦(System.Threading.CancellationTokenSource cancelamentoExterno)
        {
            // Must not be null, because Aguardar reads its Token on every cycle. If the token is
            // already cancelled when the loop starts, the first Aguardar sets the stop flag and
            // the loop ends after one cycle.
            this.cancelamento = cancelamentoExterno;

            this.contexto = new 꽀.LogGrupo();
            this.contexto.DefinirGrupo(ExecutionGroup.BankingBeneficiosEmpregados);
            this.contexto.DefinirTabela(TransferTables.BankingBeneficiosEmpregados);
            this.contexto.DefinirConexao(this.conexao);
            // Records the id of the thread that constructs the object. This need not be the thread
            // that later runs the loop through 꽇 or 꽀.
            this.contexto.DefinirIdThread(Thread.CurrentThread.ManagedThreadId);
        }

        // ==================== CICLO PRINCIPAL ====================

        private void Executar()
        {
            // The try/finally guarantees that 꽋꼡 goes back to false however the loop ends. Four of
            // the five steps catch their own exceptions (all but Aguardar), so the loop normally
            // ends only when pararSolicitado becomes true.
            try
            {
                this.꽋꼡 = true;

                // The flag is tested only here at the top. A stop requested mid-cycle still lets
                // the current row finish and the connection close, after which Aguardar returns at
                // once because the flag is already set.
                while (!this.pararSolicitado)
                {
                    // The order matters. The connection must be open before Inicializar builds the
                    // collaborators on it and before Processar queries, and it is closed before
                    // the wait so it is not held open for five minutes.
                    this.AbrirConexao();
                    this.Inicializar();
                    this.Processar();
                    this.FecharConexao();
                    this.Aguardar();
                }
            }
            finally
            {
                this.꽋꼡 = false;
            }
        }

        // ==================== INICIALIZAÇÃO ====================

        private void Inicializar()
        {
            try
            {
                // Because this guard tests preparador, each collaborator is constructed at most
                // once per instance. Both are reused on later cycles even though the connection is
                // reopened every cycle.
                if (this.preparador == null)
                {
                    // Both collaborators receive the same connection object, so their commands run
                    // on whatever session the current cycle opened.
                    this.preparador = new global::꽀.ClienteSincronizacaoColaboradores(this.conexao);

                    this.gravador = new global::꽀.GravadorAcoesEmpregados(this.conexao, this.contexto);

                    this.inicializado = true;
                }
            }
            catch (Exception en)
            {
                // A failure is logged and leaves inicializado false. Processar then calls this
                // method again before doing any work in the same cycle.
                global::꽀.FieldFormatting.LogDetail("BankingBeneficiosEmpregados - Erro ao inicializar: " + en.Message, 메.싆);
                this.inicializado = false;
            }
        }

        // ==================== PROCESSAMENTO ====================

        private void Processar()
        {
            try
            {
                // This second Inicializar attempt covers a failure from Executar's call in the
                // same cycle. If it fails again, the cycle skips all three steps below.
                if (!this.inicializado)
                {
                    this.Inicializar();

                    if (!this.inicializado)
                        return;
                }

                // Runs in a fixed order: initial-load flags first, then the keepalive, then the
                // action batch. Each of the three catches its own errors, so a failure in one does
                // not keep the next from running.
                this.ProcessarCargaInicial();
                this.ExecutarKeepalive();
                this.ProcessarAcoesEmpregados();
            }
            catch (Exception en)
            {
                global::꽀.FieldFormatting.LogDetail("BankingBeneficiosEmpregados - Erro no processamento: " + en.Message, 메.싆);
            }
        }

        // ==================== CONEXÕES ====================

        private bool AbrirConexao()
        {
            try
            {
                this.conexao.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), 메.싁);
                // Read from EventLogServico.DataCenter again every cycle, after Conectar returns
                // without throwing.
                this.conexao.IsDataCenter = global::꽀.EventLogServico.DataCenter;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Casts to ConexaoDBODBC to reach Desconectar. Any exception is turned into false, which
        /// Executar does not check, so a failed close never stops the loop.
        /// </summary>
        private bool FecharConexao()
        {
            try
            {
                ((ConexaoDBODBC)this.conexao).Desconectar();
                return true;
            }
            catch
            {
                return false;
            }
        }

        // Aguarda 5 minutos ou até o cancelamento externo ser sinalizado.
        private void Aguardar()
        {
            // Returns without waiting when a stop was requested during the cycle, so the loop ends
            // without a five-minute delay.
            if (this.pararSolicitado)
                return;

            System.TimeSpan 시간초 = System.TimeSpan.FromMinutes(5);

            // WaitOne returns true as soon as the external token is cancelled, which makes this
            // the only point where cancellation sets the stop flag. A timeout returns false and
            // leaves the flag as it is.
            if (this.cancelamento.Token.WaitHandle.WaitOne(시간초))
                this.pararSolicitado = true;
        }

        // ==================== DESLIGAMENTO GRACIOSO ====================

        // Sinaliza a parada e fecha a conexão Sybase deste serviço.
        public void 꽷()
        {
            try
            {
                // The flag is set before Desconectar, so it takes effect even if the disconnect
                // throws. This method does not signal the token, so if the loop is already blocked
                // in Aguardar it keeps waiting until the timeout and only then sees the flag at
                // the top of the loop.
                this.pararSolicitado = true;

                ((ConexaoDBODBC)this.conexao).Desconectar();
            }
            catch
            {
                // fecha silencioso: já estamos desligando
            }
        }

        // ==================== ENTRY POINTS ====================

        public void 꽇()
        {
            // Resets the stop flag so that a stopped instance can run again. It then blocks the
            // caller inside Executar until a stop is requested.
            this.pararSolicitado = false;
            this.Executar();
        }

        /// <summary>
        /// Matches the single-object signature used to start a thread with an argument. It
        /// registers the current thread's name under the id from GetCurrentThreadId, passing null
        /// if the thread has no name, and then runs the same loop as 꽇.
        /// </summary>
        public void 꽀(object obj)
        {
            // The object passed in must be a 꽷.ThreadNameRegistry, or the cast throws before the
            // loop starts.
            int source = global::꽷.ThreadNameRegistry.GetCurrentThreadId();
            ((global::꽷.ThreadNameRegistry)obj).TryRegister(source, System.Threading.Thread.CurrentThread.Name);
            this.pararSolicitado = false;
            this.Executar();
        }

        // ==================== KEEPALIVE ====================

        // Executa o keepalive da conexão Sybase no máximo uma vez a cada 24 horas.
        private void ExecutarKeepalive()
        {
            try
            {
                // ultimoKeepalive changes only after ExecuteCommand returns, so a failed keepalive
                // is retried on the next cycle, five minutes later, rather than a day later.
                // Example: after a run at 10:00, a cycle at 09:55 the next day sees 23.9 hours and
                // skips; the next cycle after 10:00 runs it.
                if (System.DateTime.Now.Subtract(this.ultimoKeepalive).TotalHours < 24)
                    return;

                // The query's result is not read. Only whether the command completes without an
                // exception decides if the timestamp moves.
                var cmd = new ODBCManager
                {
                    CommandModel = @"SELECT COUNT(*) FROM ALERTAS_DOMINIO_SOLUCOES..Monitorar_Nomedogupmutex",
                    TableName = "graveguidempregados"
                };
                ((ConexaoDBODBC)this.conexao).ExecuteCommand(cmd, false);

                // Uses DateTime.Now, the same local clock the 24-hour check above compares
                // against.
                this.ultimoKeepalive = System.DateTime.Now;
                global::꽀.FieldFormatting.Log("BankingBeneficiosEmpregados - Keepalive Sybase executado", 메.싆);
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail("BankingBeneficiosEmpregados - Erro no keepalive Sybase: " + ex.Message, 메.싆);
            }
        }

        // ==================== CARGA INICIAL PORTAL DE BENEFÍCIOS ====================

        // Marca as empresas com contrato ativo no Portal de Benefícios que ainda não tiveram
        // a carga inicial registrada (flag 0).
        private void ProcessarCargaInicial()
        {
            try
            {
                // COALESCE turns a null flag into 0. A company is returned only when its flag is 0
                // and a contract row with matching GUID_ONVIO has SITUACAO_CONTRATO = 1. The outer
                // WHERE drops every other row, so PRECISA_CARGA_BENEFICIO is always 1 in the
                // result. Example: null flag with an active contract returns the row; flag 1 or no
                // active contract does not.
                var cmd = new ODBCManager
                {
                    CommandModel = @"SELECT T.CODI_EMP,
                                           T.CLIENT_ID,
                                           T.PRECISA_CARGA_BENEFICIO
                                      FROM (
                                           SELECT GBF.CODI_EMP,
                                                  GBF.CLIENT_ID,
                                                  CASE WHEN COALESCE(GBF.ENVIO_CARGA_INICIAL_PORTAL_BENEFICIO, 0) = 0
                                                            AND EXISTS (SELECT 1 FROM BETHADBA.FODOMINIO_BENEFICIOS_CONTRATO_BANKING FB
                                                                         WHERE FB.GUID_ONVIO = GBF.CLIENT_ID AND FB.SITUACAO_CONTRATO = 1)
                                                       THEN 1 ELSE 0 END AS PRECISA_CARGA_BENEFICIO
                                             FROM BETHADBA.GEBANKING_DADOS_FINTECH GBF
                                            WHERE GBF.CLIENT_ID IS NOT NULL
                                      ) T
                                     WHERE T.PRECISA_CARGA_BENEFICIO = 1",
                    TableName = "GEBANKING_DADOS_FINTECH"
                };
                DataTable dt = this.conexao.GetDataTable(cmd, false);

                // Once a company's flag is 1 it no longer matches the query, so a successful mark
                // takes it out of later cycles. If marking fails, the flag stays 0 and the company
                // is tried again next cycle. A stop request ends the loop between companies.
                foreach (DataRow linha in dt.Rows)
                {
                    if (this.pararSolicitado)
                        break;

                    // CLIENT_ID is non-null because of the query's WHERE clause. Its text form
                    // from ToString is what MarcarCargaInicial later parses back into a Guid.
                    int codigoEmpresa = Convert.ToInt32(linha["CODI_EMP"]);
                    string clientId = linha["CLIENT_ID"].ToString();

                    this.MarcarCargaInicial(codigoEmpresa, clientId);
                }
            }
            catch
            {
                // Erros por linha já são logados em MarcarCargaInicial. Erros inesperados da query principal ignorados — próximo ciclo tenta de novo.
            }
        }

        private void MarcarCargaInicial(int codigoEmpresa, string clientId)
        {
            // Errors for one company are logged with its code and swallowed, so one bad row does
            // not stop the others. This includes a CLIENT_ID text that Guid.Parse rejects with
            // FormatException.
            try
            {
                const int FLAG_ENVIADO = 1;

                var cmd = new ODBCManager
                {
                    CommandModel = @"UPDATE BETHADBA.GEBANKING_DADOS_FINTECH
                                        SET ENVIO_CARGA_INICIAL_PORTAL_BENEFICIO = ?
                                      WHERE CODI_EMP = ?
                                        AND CLIENT_ID = ?",
                    TableName = "GEBANKING_DADOS_FINTECH"
                };

                // The CLIENT_ID argument is bound as a Guid value, not as the text read from the
                // row.
                Guid clientIdGuid = Guid.Parse(clientId);

                cmd.AddArgumentsValue("CODI_EMP", codigoEmpresa);
                cmd.AddArgumentsValue("CLIENT_ID", clientIdGuid);
                cmd.AddArgumentsValue("ENVIO_CARGA_INICIAL_PORTAL_BENEFICIO", FLAG_ENVIADO);

                ((ConexaoDBODBC)this.conexao).ExecuteCommand(cmd, false);

                // Reached only when ExecuteCommand returned without an exception.
                global::꽀.FieldFormatting.Log($"BankingBeneficiosEmpregados - Carga inicial Portal Benefícios marcada | CODI_EMP: {codigoEmpresa} | CLIENT_ID: {clientId} | FLAG: {FLAG_ENVIADO}", 메.싆);
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail($"BankingBeneficiosEmpregados - Falha ao marcar carga inicial Portal Benefícios | CODI_EMP: {codigoEmpresa} | Erro: {ex.Message}", 메.싆);
            }
        }

        // ==================== BUSCAS ====================

        private void ProcessarAcoesEmpregados()
        {
            try
            {
                // The left join to FOEMPREGADOS keeps actions whose employee row is gone; every FO
                // column is then null and EMPREGADO_EXCLUIDO is 1. The query takes only rows with
                // PROCESSADO = 0, fewer than 5 attempts and a non-blank resolved CPF, at most 30,
                // oldest DATA_HORA first with CODIGO breaking ties. For CPF, a DELETE keeps
                // GE.CPF; otherwise a differing FO.CPF wins. With FO missing, GE.CPF <> NULL is
                // unknown, so GE.CPF is kept.
                var cmd = new ODBCManager
                {
                    CommandModel = @"SELECT TOP 30
                                        GE.CODIGO,
                                        (SELECT TOP 1 COMPANY_ID FROM BETHADBA.GEONVIO_DADOS_SESSAO_COMPANY ORDER BY CHAVE DESC) AS COMPANY_ID,
                                        GE.CLIENT_ID,
                                        GE.CODI_EMP,
                                        GE.I_EMPREGADOS,
                                        GE.EVENT_TYPE,
                                        GE.DATA_HORA,
                                        GE.NUMERO_TENTATIVAS,
                                        GE.BANKING_EMPLOYEE_ID,
                                        CASE WHEN GE.EVENT_TYPE = 'DELETE' THEN GE.CPF WHEN GE.CPF <> FO.CPF THEN FO.CPF ELSE GE.CPF END AS CPF,
                                        FO.TIPO_EPR,
                                        FO.VINCULO,
                                        FO.USA_SIST,
                                        FO.DATA_TRANSF,
                                        FO.NOME,
                                        FO.DATA_NASCIMENTO,
                                        FO.SEXO,
                                        CASE WHEN FO.CELULAR IS NOT NULL AND LENGTH(TRIM(FO.CELULAR)) > 0 THEN
                                           FO.DDD_CELULAR
                                        ELSE
                                           CASE WHEN FO.FONE2 IS NOT NULL AND LENGTH(TRIM(FO.FONE2)) > 0 THEN
	                                           FO.DDD_FONE2
                                           ELSE
	                                           CASE WHEN FO.CONTATO_2 IS NOT NULL AND LENGTH(TRIM(FO.CONTATO_2)) > 0 THEN FO.DDD_CONTATO_2 END
                                           END
                                        END AS DDD_CELULAR,
                                        CASE WHEN FO.CELULAR IS NOT NULL AND LENGTH(TRIM(FO.CELULAR)) > 0 THEN
                                           FO.CELULAR
                                        ELSE
                                           CASE WHEN FO.FONE2 IS NOT NULL AND LENGTH(TRIM(FO.FONE2)) > 0 THEN
	                                           FO.FONE2
                                           ELSE
	                                           CASE WHEN FO.CONTATO_2 IS NOT NULL AND LENGTH(TRIM(FO.CONTATO_2)) > 0 THEN FO.CONTATO_2 END
                                           END
                                        END AS CELULAR,
                                        FO.EMAIL,
                                        FO.ADMISSAO,
                                        FO.I_CARGOS,
                                        FO.I_SERVICOS,
                                        FO.I_DEPTO,
                                        FO.I_CCUSTOS,
                                        FO.I_SINDICATOS,
                                        FO.I_JORNADA,
                                        FO.CATEGORIA,
                                        CASE WHEN FO.EMAIL_PORTAL_EMPREGADO IS NOT NULL AND LENGTH(TRIM(FO.EMAIL_PORTAL_EMPREGADO)) > 0 THEN 
                                           FO.EMAIL_PORTAL_EMPREGADO
                                        ELSE
	                                        CASE WHEN FO.EMAIL_PORTAL_EMPREGADO_ATIVO IS NOT NULL AND LENGTH(TRIM(FO.EMAIL_PORTAL_EMPREGADO_ATIVO)) > 0 THEN
		                                        FO.EMAIL_PORTAL_EMPREGADO_ATIVO
	                                        ELSE
		                                        CASE WHEN FO.EMAIL IS NOT NULL AND LENGTH(TRIM(FO.EMAIL)) > 0 THEN
			                                        FO.EMAIL
		                                        ELSE
			                                        CASE WHEN FO.EMAIL_ALTERNATIVO IS NOT NULL AND LENGTH(TRIM(FO.EMAIL_ALTERNATIVO)) > 0 THEN FO.EMAIL_ALTERNATIVO END    
		                                        END
	                                        END
                                        END AS EMAIL_PORTAL_EMPREGADO,
                                        FO.I_FILIAIS,                                        
                                        CASE WHEN FO.ENVIAR_CADASTRO_EMPREGADO_ATRAVES_EVENTO_2500 = 1 THEN 89 ELSE COALESCE(TD13.I_AFASTAMENTOS, 1) END AS SITU,
                                        COALESCE(TTRANSF.MOTIVO, 0) AS I_TRANSFERIDO,
                                        COALESCE(TD_RESC.DEMISSAO, NULL) AS DATA_DESLIGAMENTO,
                                        FO.ENVIAR_CADASTRO_EMPREGADO_ATRAVES_EVENTO_2500,
                                        CAR.NOME AS CARGO_NOME,
                                        SER.NOME AS SERVICO_DESCRICAO,
                                        DEP.NOME AS DEPARTAMENTO_NOME,
                                        CCU.NOME AS CENTRO_CUSTO_DESCRICAO,
                                        SIN.NOME AS SINDICATO_NOME,
                                        JOR.NOME AS JORNADA_DESCRICAO,
                                        FO.CATEGORIA AS CATEGORIA_DESCRICAO,
                                    CASE 
                                            WHEN EXISTS(SELECT 1 FROM BETHADBA.FOAFASTAMENTOS FOAFASTAMENTOS
                                                       WHERE FOAFASTAMENTOS.CODI_EMP = FO.CODI_EMP
                                                         AND FOAFASTAMENTOS.I_EMPREGADOS = FO.I_EMPREGADOS
                                                         AND FOAFASTAMENTOS.I_AFASTAMENTOS = 8) 
                                            THEN 1 
                                            ELSE 0 
                                        END AS EMPREGADO_INATIVO,
                                        (SELECT TOP 1 FORESCISOES.DEMISSAO 
                                         FROM BETHADBA.FORESCISOES FORESCISOES
                                         WHERE FORESCISOES.CODI_EMP = FO.CODI_EMP
                                           AND FORESCISOES.I_EMPREGADOS = FO.I_EMPREGADOS
                                           AND FORESCISOES.DEMISSAO IS NOT NULL
                                         ORDER BY FORESCISOES.DEMISSAO DESC, FORESCISOES.TIPO DESC, FORESCISOES.I_CALCULOS DESC) AS DATA_RESCISAO,
                                        FIL.NOME AS FILIAL_NOME,
                                        FO.GUID_ONVIO,
                                        CASE WHEN GE.BANKING_EMPLOYEE_ID IS NOT NULL 
                                              AND FO.GUID_ONVIO IS NOT NULL
                                              AND GE.BANKING_EMPLOYEE_ID = FO.GUID_ONVIO 
                                              AND FO.GUID_ONVIO <> COALESCE(FO.BANKING_EMPLOYEE_ID, '') THEN 1 ELSE 0 
                                        END AS IS_DESATIVACAO_DUPLICADO,
                                        CASE WHEN FO.I_EMPREGADOS IS NULL THEN 1 ELSE 0 END AS EMPREGADO_EXCLUIDO
                                    FROM BETHADBA.GEBANKING_ACOES_EMPREGADOS GE
                                    LEFT OUTER JOIN BETHADBA.FOEMPREGADOS FO 
                                        ON (GE.CODI_EMP = FO.CODI_EMP AND GE.I_EMPREGADOS = FO.I_EMPREGADOS)
                                    LEFT OUTER JOIN BETHADBA.FOCARGOS CAR
                                        ON (CAR.CODI_EMP = FO.CODI_EMP AND CAR.I_CARGOS = FO.I_CARGOS)
                                    LEFT OUTER JOIN BETHADBA.FOSERVICOS SER
                                        ON (SER.CODI_EMP = FO.CODI_EMP AND SER.I_SERVICOS = FO.I_SERVICOS)
                                    LEFT OUTER JOIN BETHADBA.FOFILIAIS FIL
                                        ON (FIL.CODI_EMP = FO.CODI_EMP AND FIL.I_FILIAIS = FO.I_FILIAIS)
                                    LEFT OUTER JOIN BETHADBA.FODEPTO DEP
                                        ON (DEP.CODI_EMP = FO.CODI_EMP AND DEP.I_DEPTO = FO.I_DEPTO)
                                    LEFT OUTER JOIN BETHADBA.FOCCUSTOS CCU
                                        ON (CCU.CODI_EMP = FO.CODI_EMP AND CCU.I_CCUSTOS = FO.I_CCUSTOS)
                                    LEFT OUTER JOIN BETHADBA.FOSINDICATOS SIN
                                        ON (SIN.I_SINDICATOS = FO.I_SINDICATOS)
                                    LEFT OUTER JOIN BETHADBA.FOJORNADAS JOR
                                        ON (JOR.CODI_EMP = FO.CODI_EMP AND JOR.I_JORNADA = FO.I_JORNADA)
                                    LEFT OUTER JOIN
                                    (SELECT MAX(SUB1.I_AFASTAMENTOS) AS I_AFASTAMENTOS, 
                                            SUB1.CODI_EMP, 
                                            SUB1.I_EMPREGADOS
                                       FROM BETHADBA.FOAFASTAMENTOS SUB1
                                      WHERE SUB1.DATA_REAL_DN = (SELECT MAX(SUB2.DATA_REAL_DN)
                                                                   FROM BETHADBA.FOAFASTAMENTOS SUB2
                                                                  WHERE SUB1.CODI_EMP = SUB2.CODI_EMP
                                                                    AND SUB1.I_EMPREGADOS = SUB2.I_EMPREGADOS)
                                      GROUP BY SUB1.CODI_EMP, SUB1.I_EMPREGADOS) AS TD13
                                        ON (TD13.CODI_EMP = FO.CODI_EMP AND TD13.I_EMPREGADOS = FO.I_EMPREGADOS)
                                    , LATERAL(
                                        SELECT MAX(SUB.MOTIVO) AS MOTIVO 
                                        FROM BETHADBA.FORESCISOES AS SUB,
                                             BETHADBA.FOAFASTAMENTOS AS FOAFASTAMENTOS
                                        WHERE SUB.CODI_EMP = FOAFASTAMENTOS.CODI_EMP
                                          AND SUB.I_EMPREGADOS = FOAFASTAMENTOS.I_EMPREGADOS
                                          AND FOAFASTAMENTOS.CODI_EMP = FO.CODI_EMP
                                          AND FOAFASTAMENTOS.I_EMPREGADOS = FO.I_EMPREGADOS
                                          AND SUB.MOTIVO IN (6,27,47)
                                    ) AS TTRANSF
                                    , LATERAL(
                                        SELECT MAX(SUB.DEMISSAO) AS DEMISSAO
                                        FROM BETHADBA.FORESCISOES AS SUB
                                        WHERE SUB.CODI_EMP = FO.CODI_EMP
                                          AND SUB.I_EMPREGADOS = FO.I_EMPREGADOS
                                    ) AS TD_RESC
                                    WHERE GE.PROCESSADO = 0
                                      AND GE.NUMERO_TENTATIVAS < 5
                                      AND (CASE WHEN GE.CPF <> FO.CPF THEN FO.CPF ELSE GE.CPF END) IS NOT NULL
                                      AND TRIM(CASE WHEN GE.CPF <> FO.CPF THEN FO.CPF ELSE GE.CPF END) <> ''
                                    ORDER BY GE.DATA_HORA ASC, GE.CODIGO ASC",
                    TableName = "GEBANKING_ACOES_EMPREGADOS"
                };

                // SITU is 89 when ENVIAR_CADASTRO_EMPREGADO_ATRAVES_EVENTO_2500 is 1. Otherwise it
                // is the highest I_AFASTAMENTOS among the employee's absences on the latest
                // DATA_REAL_DN, or 1 when there are none: codes 2 and 5 on the latest date give 5.
                // I_TRANSFERIDO is the highest MOTIVO in 6, 27 or 47, counted only if the employee
                // has an absence row, else 0. COMPANY_ID is one value shared by all rows, taken
                // from the row with the highest CHAVE.
                DataTable dt = this.conexao.GetDataTable(cmd, false);

                // Rows are handled one at a time in query order. A stop request ends the batch
                // between rows, and rows not reached are left untouched for a later run.
                foreach (DataRow linha in dt.Rows)
                {
                    if (this.pararSolicitado)
                        break;

                    this.ProcessarAcao(linha);
                }

                // The count is the number of rows fetched. It includes rows that failed and rows
                // skipped because of a stop request.
                if (dt.Rows.Count > 0)
                {
                    global::꽀.FieldFormatting.Log(string.Format("BankingBeneficiosEmpregados - Ciclo OLTP concluído | Registros processados: {0}", dt.Rows.Count), 메.싆);
                }
            }
            catch
            {
                // Erros por linha já são logados em ProcessarAcao. Erros inesperados da query principal ignorados — próximo ciclo tenta de novo.
            }
        }

        private void ProcessarAcao(DataRow linha)
        {
            // These conversions sit before the try. CODIGO, CODI_EMP and I_EMPREGADOS come from
            // the GE side, so they are present even when the employee row is gone. A value that
            // cannot be converted throws into the caller's catch, which ends the rest of the
            // batch.
            int codigoAcao = Convert.ToInt32(linha["CODIGO"]);
            int codigoEmpresa = Convert.ToInt32(linha["CODI_EMP"]);
            int codigoEmpregado = Convert.ToInt32(linha["I_EMPREGADOS"]);
            string tipoEvento = linha["EVENT_TYPE"].ToString();
            // True when the query's IS_DESATIVACAO_DUPLICADO is 1, meaning GE.BANKING_EMPLOYEE_ID
            // equals FO.GUID_ONVIO and that GUID differs from FO.BANKING_EMPLOYEE_ID or the latter
            // is null. TratarSucesso then skips the body handling.
            bool desativacaoDuplicada = Convert.ToInt32(linha["IS_DESATIVACAO_DUPLICADO"]) == 1;

            // An employee row that is gone, with an event other than DELETE (compared
            // case-insensitively through ToUpper), closes the action and logs it as sent.
            // SincronizarColaborador and MarcarEmpregadoConhecido are not called. A DELETE for a
            // missing employee takes the normal sync path below.
            if (Convert.ToInt32(linha["EMPREGADO_EXCLUIDO"]) == 1 && tipoEvento.ToUpper() != "DELETE")
            {
                // These three calls are outside the try, so an exception from them leaves
                // ProcessarAcao and ends the batch in ProcessarAcoesEmpregados' catch.
                this.gravador.FecharAcao(codigoAcao, codigoEmpresa, codigoEmpregado, tipoEvento);
                this.gravador.LimparErro(codigoEmpresa, codigoEmpregado, tipoEvento);
                this.gravador.LogarEnvio(codigoEmpresa, codigoEmpregado, tipoEvento);
                return;
            }

            try
            {
                // An exception here or inside TratarSucesso lands in the catch below and is
                // recorded as a failure with a generic message. A success path that threw partway
                // through, for example after FecharAcao, therefore also gets the failure
                // bookkeeping.
                var resultado = this.preparador.SincronizarColaborador(linha);

                bool valido = resultado.Item1;
                string bodyJson = resultado.Item2;
                string mensagemErro = resultado.Item3;

                // Item1 alone decides the branch. On failure, Item3 becomes the stored error text,
                // so an empty Item3 produces an empty stored error.
                if (valido == true)
                {
                    this.TratarSucesso(codigoAcao, codigoEmpresa, codigoEmpregado, tipoEvento, bodyJson, desativacaoDuplicada);
                }
                else
                {
                    this.TratarFalha(codigoAcao, codigoEmpresa, codigoEmpregado, tipoEvento, mensagemErro);
                }
            }
            catch (Exception)
            {
                this.TratarFalha(codigoAcao, codigoEmpresa, codigoEmpregado, tipoEvento, "Erro inesperado ao processar evento: BankingBeneficiosEmpregados. Verificar logs para mais detalhes.");
            }
        }

        private void TratarSucesso(int codigoAcao, int codigoEmpresa, int codigoEmpregado, string tipoEvento, string bodyJson, bool desativacaoDuplicada)
        {
            // Only non-DELETE events that are not duplicate deactivations need a body. Those must
            // have a non-empty JSON, which is stored before the action is closed. DELETE and
            // duplicate deactivations go straight to the closing calls with nothing stored.
            if (tipoEvento.ToUpper() != "DELETE" && !desativacaoDuplicada)
            {
                if (string.IsNullOrEmpty(bodyJson))
                {
                    // An empty body counts as a failed attempt and returns before FecharAcao. The
                    // action is fetched again next cycle while its attempt count is still below 5.
                    // Example: an UPDATE with body "" is counted, logged and given a stored error.
                    this.gravador.ContarTentativa(codigoAcao);

                    string mensagemErro = "Body JSON vazio ou nulo.";
                    global::꽀.FieldFormatting.LogDetail(mensagemErro +
                            " | Código da empresa: " + codigoEmpresa.ToString() +
                            " | Código do empregado: " + codigoEmpregado.ToString() +
                            " | " + tipoEvento, 
                            메.싆);

                    this.gravador.GravarErro(codigoEmpresa, codigoEmpregado, tipoEvento, mensagemErro);
                    return;
                }

                this.gravador.GravarCorpoEnviado(codigoEmpresa, codigoEmpregado, bodyJson, tipoEvento);
            }

            // Every success path runs these four calls in this order. Compared with the
            // missing-employee branch in ProcessarAcao, only MarcarEmpregadoConhecido is extra.
            this.gravador.FecharAcao(codigoAcao, codigoEmpresa, codigoEmpregado, tipoEvento);
            this.gravador.MarcarEmpregadoConhecido(codigoEmpresa, codigoEmpregado, tipoEvento);
            this.gravador.LimparErro(codigoEmpresa, codigoEmpregado, tipoEvento);
            this.gravador.LogarEnvio(codigoEmpresa, codigoEmpregado, tipoEvento);
        }

        private void TratarFalha(int codigoAcao, int codigoEmpresa, int codigoEmpregado, string tipoEvento, string mensagemErro)
        {
            try
            {
                // The attempt is counted first, so it is recorded even if logging or storing the
                // error fails afterwards. If ContarTentativa itself throws, the later steps in
                // this block are skipped.
                this.gravador.ContarTentativa(codigoAcao);

                 // Produces lines such as "message | Código da empresa: 12 | Código do empregado:
                 // 345 | UPDATE", the same layout as the empty-body log in TratarSucesso.
                 global::꽀.FieldFormatting.LogDetail(mensagemErro +
                            " | Código da empresa: " + codigoEmpresa.ToString() +
                            " | Código do empregado: " + codigoEmpregado.ToString() +
                            " | " + tipoEvento, 
                            메.싆);

                // Keyed by the same company, employee and event that LimparErro uses in the
                // success path, so a later successful sync for that employee and event clears this
                // entry.
                this.gravador.GravarErro(codigoEmpresa, codigoEmpregado, tipoEvento, mensagemErro);
                this.gravador.LogarFalha(codigoEmpresa, codigoEmpregado, tipoEvento, mensagemErro);
            }
            catch
            {
                // marca de auditoria — erros de gravação são silenciosos
            }
        }
    }
}
