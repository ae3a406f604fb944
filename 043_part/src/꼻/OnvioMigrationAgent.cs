/*
 * Runs one pass of a staged migration handshake between a local database and a remote service. The
 * pass connects, passes the login gate and posts an XML request to read the service's current
 * stage (runGetGorXml). It then opens a transaction in which updateQueue reconciles that stage
 * with the single local queue row. That can mean running sync checks, writing the row, reporting
 * the agent stage back and executing a stage-specific command (touchQueueLog), before committing
 * or rolling back. When a stage change is committed, NeedRunX may stop and re-initialise the
 * hosting worker. Every log line goes through Context, so Context must be assigned before Execute.
 * The query helpers share and reassign the dbManager field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Xml;
using atendimento.Enums;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// One instance is meant to be driven repeatedly through Execute. It keeps two values between
    /// passes, the retry flag and the last stage that needed a run check, so a failed worker
    /// restart is retried on the next pass.
    /// </summary>
    public class OnvioMigrationAgent
    {
        private const string SITUACAO_ATUALIZAR_TAG = "%SITUACAO_ATUALIZAR%";

        private const string ENVIO_ERRO_TAG = "%ENVIO_ERRO%";

        private const string XML_HEADER = "<?xml version=\"1.0\" encoding=\"iso-8859-1\"?>";

        private const string XML_ATTRIBUTES =
            "sequencial=\"0\" idgrupo=\"4\" idsequencial=\"0\" idprotocolo=\"0\" idoperacao=\"0\"";

        private const string XML_SITUACAO_MIGRACAO =
            "<?xml version=\"1.0\" encoding=\"iso-8859-1\"?><root><SITUACAO_MIGRACAO_ONVIO idtag=\"81\" sequencial=\"0\" idgrupo=\"4\" idsequencial=\"0\" idprotocolo=\"0\" idoperacao=\"0\"></SITUACAO_MIGRACAO_ONVIO></root>";

        private const string XML_ATUALIZAR_SITUACAO =
            "<?xml version=\"1.0\" encoding=\"iso-8859-1\"?><root><ATUALIZAR_SITUACAO_MIGRACAO_ONVIO idtag=\"82\" situacao=\"%SITUACAO_ATUALIZAR%\" sequencial=\"0\" idgrupo=\"4\" idsequencial=\"0\" idprotocolo=\"0\" idoperacao=\"0\"></ATUALIZAR_SITUACAO_MIGRACAO_ONVIO></root>";

        private const string XML_ERROS_AGENTE =
            "<?xml version=\"1.0\" encoding=\"iso-8859-1\"?><root><ERROS_AGENTE_MIGRACAO_ONVIO idtag=\"83\" sequencial=\"0\" idgrupo=\"4\" idsequencial=\"0\" idprotocolo=\"0\" idoperacao=\"0\"><ERRO><![CDATA[%ENVIO_ERRO%]]></ERRO></ERROS_AGENTE_MIGRACAO_ONVIO></root>";

        private const string XML_ULTIMO_SEQUENCIAL =
            "<?xml version=\"1.0\" encoding=\"iso-8859-1\"?><root><NFE_ULTIMO_SEQUENCIAL_CATALOGO  idtag=\"84\" sequencial=\"0\" idgrupo=\"4\" idsequencial=\"0\" idprotocolo=\"0\" idoperacao=\"0\"></NFE_ULTIMO_SEQUENCIAL_CATALOGO></root>";

        private const int RETORNO_SUCESSO = 1;
        private const int RETORNO_ROLLBACK = 2;
        private const int RETORNO_ALTERNATIVO = 3;
        private const int RETORNO_ERRO = -1;
        private const int ROLLBACK_AGENTE_FINALIZADO = 2;
        private const int CONTROLE_ROLLBACK_ATIVO = 1;

        /// <summary>
        /// Log sink used by touchDb and NeedRunX. It is only set through the Context property; the
        /// constructor leaves it null.
        /// </summary>
        private 꽀.LogGrupo contextHelperX;
        /// <summary>
        /// Created once in the constructor and reused for every pass; Execute connects it at the
        /// start and disconnects it in its finally block.
        /// </summary>
        private MultiConexaoSybase dbConnection;
        /// <summary>
        /// Shared command holder overwritten by most query helpers. RunDaSync replaces only its
        /// CommandModel and keeps whatever else the previous helper set.
        /// </summary>
        private ODBCManager dbManager;
        private 꽀.IntegrationWorkerManager serviceHelperX;
        /// <summary>
        /// Set when NeedRunX fails to re-initialise the worker, so the next Execute repeats the
        /// check even without a new stage change.
        /// </summary>
        private bool isAgentRequestCheckExecuteX;
        /// <summary>
        /// Last stage that came back from updateQueue with code 1; reused by retries driven by
        /// isAgentRequestCheckExecuteX.
        /// </summary>
        private Estagio lastNeedRunStageX;
        /// <summary>
        /// Provides StopRequested, which NeedRunX checks before stopping and before re-initialising
        /// the worker.
        /// </summary>
        private global::TorreTro.OnvioStatusMonitor _loggerX;

        public 꽀.LogGrupo Context
        {
            get { return contextHelperX; }
            set { contextHelperX = value; }
        }

        /// <summary>
        /// The context argument is cast directly, so anything that is not an
        /// IntegrationWorkerManager throws InvalidCastException here. The logger is stored as
        /// given.
        /// </summary>
        public OnvioMigrationAgent(object context, global::TorreTro.OnvioStatusMonitor logger)
        {
            dbConnection = new MultiConexaoSybase();
            serviceHelperX = (꽀.IntegrationWorkerManager)context;
            _loggerX = logger;
        }

        /// <summary>
        /// Order matters. The remote stage is read before the transaction opens, so the HTTP round
        /// trip is not held inside it. The local writes and reports in updateQueue are then
        /// committed or rolled back as one unit, and the worker restart check runs only after the
        /// outcome is known.
        /// </summary>
        public void Execute()
        {
            꽀.ResultadoOperacao localReturnX = new 꽀.ResultadoOperacao();
            try
            {
                // Short-circuit evaluation: the login gate is consulted only after a successful
                // connect, and a refused login skips the whole pass silently.
                if (dbConnect() &&
                    global::꽀.LoginServico.VerificarThreadPodeLogar(DestinationType.DorleVex, dbConnection))
                {
                    localReturnX = runGetGorXml();
                    if (localReturnX.Sucesso())
                    {
                        // A failed BeginTransaction turns the result into a failure, so
                        // updateQueue is not run without a transaction.
                        localReturnX.DefinirSucesso(((ConexaoDBODBC)dbConnection).BeginTransaction());
                    }

                    if (localReturnX.Sucesso())
                    {
                        MigrationQueue queue = (MigrationQueue)localReturnX.Dados();
                        localReturnX = updateQueue(queue);
                        if (localReturnX.Sucesso())
                        {
                            // The commit or rollback outcome overwrites the success flag from
                            // updateQueue. For example, a failed updateQueue followed by a
                            // successful rollback leaves Sucesso true.
                            localReturnX.DefinirSucesso(((ConexaoDBODBC)dbConnection).CommitTransaction());
                        }
                        else
                        {
                            localReturnX.DefinirSucesso(((ConexaoDBODBC)dbConnection).RollbackTransaction());
                        }
                    }

                    // && binds tighter than ||, so this reads (success and code 1) or retry
                    // pending. A fresh committed stage change or an earlier failed
                    // re-initialisation both lead to NeedRunX.
                    if (localReturnX.Sucesso() && localReturnX.Codigo() == 1L || isAgentRequestCheckExecuteX)
                    {
                        // The payload is the queue.Stage that updateQueue stores together with
                        // code 1; a retry without a new stage change reuses the last stage.
                        if (localReturnX.Sucesso() && localReturnX.Codigo() == 1L && localReturnX.Dados() is Estagio)
                        {
                            lastNeedRunStageX = (Estagio)localReturnX.Dados();
                        }

                        localReturnX.DefinirSucesso(NeedRunX(lastNeedRunStageX));
                        // A false result from NeedRunX only happens when worker initialisation
                        // fails, and that arms the retry for the next pass.
                        isAgentRequestCheckExecuteX = !localReturnX.Sucesso();
                    }
                }
            }
            catch (Exception e)
            {
                localReturnX.DefinirSucesso(false);
                // Any exception, from XML parsing, enum parsing or a query that returned no rows,
                // is logged with its message. The transaction is rolled back only if one is still
                // valid.
                touchDb(a.gv.꽦꼲() + e.Message, Estagio.SemMigracaoCadastrada);
                if (dbConnection != null && ((ConexaoDBODBC)dbConnection).IsTransactionValid())
                {
                    localReturnX.DefinirSucesso(((ConexaoDBODBC)dbConnection).RollbackTransaction());
                }
            }
            finally
            {
                // Runs on every path, including an early exit after a failed connect, where
                // dbDisconnect swallows any error.
                dbDisconnect();
            }
        }

        /// <summary>
        /// Reads the queue row without the update flag and reports whether its stage lies in the
        /// forward path from IniciarMigracaoDAOnvio through SincronizacaoCodigosSwiftErro (values
        /// 1, 2, 3, 5, 10, 11, 15, 20, 21, 25). For example, stage 20 gives true and stage 41 gives
        /// false. A missing row, more than one row or a read error gives null and so false.
        /// </summary>
        public bool CheckMigrationStatus(MultiConexaoSybase conn)
        {
            bool alreadyExecuted = false;
            MigrationQueue migrationStatus =
                CheckQueueMigrationMethod(conn, false);
            if (migrationStatus != null)
            {
                alreadyExecuted = migrationStatus.Stage ==
                                  Estagio.IniciarMigracaoDAOnvio || migrationStatus.Stage ==
                                  Estagio.SincronizacaoDAIniciada || migrationStatus.Stage ==
                                  Estagio.SincronizacaoDAFinalizada || migrationStatus.Stage ==
                                  Estagio.SincronizacaoDAErro || migrationStatus.Stage ==
                                  Estagio.MigracaoSwiftIniciada || migrationStatus.Stage ==
                                  Estagio.MigracaoSwiftFinalizada || migrationStatus.Stage ==
                                  Estagio.MigracaoSwiftComErro || migrationStatus.Stage ==
                                  Estagio.SincronizacaoCodigosSwiftIniciada || migrationStatus.Stage ==
                                  Estagio.SincronizacaoCodigosSwiftFinalizada || migrationStatus.Stage ==
                                  Estagio.SincronizacaoCodigosSwiftErro;
            }

            return alreadyExecuted;
        }

        /// <summary>
        /// Like CheckMigrationStatus, but true only when the stored stage is one of the rollback
        /// stages accepted by stepIsDaSync; false when no row is read.
        /// </summary>
        public bool shouldRunX(MultiConexaoSybase conn)
        {
            bool alreadyExecuted = false;
            MigrationQueue migrationStatus =
                CheckQueueMigrationMethod(conn, false);
            if (migrationStatus != null)
                alreadyExecuted =
                    stepIsDaSync(migrationStatus.Stage);

            return alreadyExecuted;
        }

        /// <summary>
        /// Stages after which NeedRunX stops and possibly re-initialises the worker. For example,
        /// SincronizacaoDAFinalizada (3) qualifies, while SincronizacaoDAIniciada (2) and the error
        /// stages 5 and 25 do not.
        /// </summary>
        public static bool isCompleteStep(Estagio queueStage)
        {
            if (queueStage == Estagio.SincronizacaoDAFinalizada
                || queueStage == Estagio.SincronizacaoCodigosSwiftIniciada
                || queueStage == Estagio.SincronizacaoCodigosSwiftFinalizada
                || queueStage == Estagio.SwiftInterromperProcessoMigracaoFinalizado
                || queueStage == Estagio.SwiftRollbackIniciado
                || queueStage == Estagio.SwiftRollbackFinalizado
                || queueStage == Estagio.SwiftRollbackErro)
                return true;

            return false;
        }

        /// <summary>
        /// True for the rollback stages 50, 51, 55, 60 and 65. AgenteRollbackFinalizado (61) is not
        /// included.
        /// </summary>
        public static bool stepIsDaSync(Estagio stage)
        {
            return stage == Estagio.SwiftRollbackIniciado
                   || stage == Estagio.SwiftRollbackFinalizado
                   || stage == Estagio.SwiftRollbackErro
                   || stage == Estagio.AgenteRollbackIniciado
                   || stage == Estagio.AgenteRollbackErro;
        }

        /// <summary>
        /// True only for the two sync error stages, 5 and 25.
        /// </summary>
        public bool shouldRunAgain(Estagio queueStage)
        {
            return queueStage == Estagio.SincronizacaoDAErro
                   || queueStage == Estagio.SincronizacaoCodigosSwiftErro;
        }

        /// <summary>
        /// Joins the five fixed numbers with the same separator, so the result is identical on
        /// every call. touchQueueLog embeds it in several places of the command it builds.
        /// </summary>
        private string sendSyncByX()
        {
            return 21.ToString() +
                   a.gv.꾈꽦() + 29.ToString() +
                   a.gv.꾈꽦() + 22.ToString() +
                   a.gv.꾈꽦() + 27.ToString() +
                   a.gv.꾈꽦() + 37.ToString();
        }

        /// <summary>
        /// Posts one XML request to the service and classifies the reply. Success leaves the
        /// reply's body node in Dados for callers to read child nodes from. On an expired or
        /// invalid token, the method forces a session renewal and calls itself again, so each such
        /// reply costs one more renewal and one more post. Any other code, or a code that does not
        /// map to XmlReturns, becomes a failure whose message carries the numeric code and the
        /// server text.
        /// </summary>
        private 꽀.ResultadoOperacao createTableXml(string xmlModel)
        {
            XmlReturns returnCode;
            string msgReturned;
            string returned;
            꽀.ResultadoOperacao localReturn = new 꽀.ResultadoOperacao();
            // The session is ensured before every post; if that fails, nothing is sent and the
            // result is a failure with its own message.
            localReturn.DefinirSucesso(syncRun());
            if (localReturn.Sucesso())
            {
                꽷.RequisicaoOnvioServico localContext = new 꽷.RequisicaoOnvioServico();
                localContext.꽀(Context);
                localContext.DefinirAgente(global::꽫.꽫꽈.꽀());

                // The body is a session prefix, the current session id and the XML model
                // concatenated in that order.
                returned = localContext.EnviarPost(
                    global::꽀.DadosSessaoServico.UrlAtendimento,
                    a.gv.꽦꽿() + global::꽀.DadosSessaoServico.SessionId + a.gv.꽦꾉() + xmlModel,
                    true, false);

                // Pessimistic default: only the Success branch sets the result back to true, so an
                // empty reply, a missing body node or an unknown code all end as failures.
                localReturn.DefinirSucesso(false);
                if (!string.IsNullOrEmpty(returned))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // A malformed reply throws XmlException here. It is not caught in this method
                    // and reaches the catch in Execute, which rolls the pass back.
                    xmlDoc.LoadXml(returned);

                    XmlNode nodeBody =
                        xmlDoc.SelectSingleNode(a.gv.꽷꽖()).SelectSingleNode(a.gv.꽷꾔());

                    if (nodeBody != null)
                    {
                        long executeReturned =
                            Convert.ToInt64(nodeBody.Attributes[a.gv.꽦꽄()].Value.ToString());
                        msgReturned = nodeBody.SelectSingleNode(a.gv.꽷꽢()).InnerText;
                        if (ConversorXmlReturns.꽀(executeReturned, out returnCode))
                        {
                            switch (returnCode)
                            {
                                case XmlReturns.TokenExpired:
                                case XmlReturns.InvalidToken:
                                    // Marking the session for renewal makes syncRun discard it
                                    // before asking for a new one.
                                    global::꽀.EstadoProcesso.DefinirSessaoRenovar(true);
                                    localReturn.DefinirSucesso(syncRun());
                                    if (!localReturn.Sucesso())
                                        break;

                                    // The retried call's whole result replaces this one, including
                                    // its Dados and message.
                                    localReturn = createTableXml(xmlModel);
                                    break;
                                case XmlReturns.Success:
                                    localReturn.DefinirSucesso(true);
                                    localReturn.DefinirDados(nodeBody);
                                    break;
                                default:
                                    localReturn.DefinirMensagem(a.gv.꽦꼵() + ((int)returnCode).ToString() +
                                                  a.gv.꽦꾐() + msgReturned);
                                    break;
                            }
                        }
                        else
                        {
                            localReturn.DefinirMensagem(a.gv.꽦꼵() + executeReturned.ToString() +
                                          a.gv.꽦꾐() + msgReturned);
                        }
                    }
                }
                else
                {
                    localReturn.DefinirMensagem(a.gv.꽦꽪());
                }
            }
            else
            {
                localReturn.DefinirMensagem(a.gv.꽦꼰());
            }

            return localReturn;
        }

        /// <summary>
        /// Fetches the service-side stage and its timestamp. The stage attribute is parsed
        /// case-insensitively and may be a name or a number; for example "20" and
        /// "sincronizacaocodigosswiftiniciada" both give SincronizacaoCodigosSwiftIniciada. The
        /// date must match the expected format exactly under the invariant culture, or
        /// FormatException propagates.
        /// </summary>
        private 꽀.ResultadoOperacao runGetGorXml()
        {
            꽀.ResultadoOperacao returnedDX = createTableXml(a.gv.꽦꾃());
            if (returnedDX.Sucesso())
            {
                XmlNode xmlNode = (XmlNode)returnedDX.Dados();

                xmlNode = xmlNode.SelectSingleNode(a.gv.꽦꽩());

                Estagio returnedEnumX = (Estagio)Enum.Parse(
                    typeof(Estagio), xmlNode.Attributes[a.gv.꽦꼠()].Value.ToString(),
                    true);

                DateTime returnedDateX =
                    DateTime.ParseExact(
                        xmlNode.SelectSingleNode(a.gv.꽦꽍()).InnerText, a.gv.꽦꼴(),
                        CultureInfo.InvariantCulture);

                MigrationQueue returnedQueueX = new MigrationQueue();
                returnedQueueX.Stage = returnedEnumX;
                // AgentStage starts equal to Stage. updateQueue overwrites it only for the stages
                // it handles, so for any other stage the agent simply mirrors the service.
                // SequenceId and RollbackControl stay 0 here; updateQueue copies them from the
                // local row.
                returnedQueueX.AgentStage = returnedEnumX;
                returnedQueueX.StageDate = returnedDateX;

                returnedDX.DefinirDados(returnedQueueX);
            }

            return returnedDX;
        }

        /// <summary>
        /// Reports a stage to the service by replacing a placeholder with the stage's numeric
        /// value; for example, AgenteRollbackErro becomes "65". For the three error stages, each
        /// entry in errors is then posted as its own request. The loop stops at the first failed
        /// post and returns that failure. Any other stage sends only the first request.
        /// </summary>
        private 꽀.ResultadoOperacao touchQueueLogXml(Estagio stage, List<ErroMigracao> errors = null)
        {
            string xmlModel = a.gv.꽦꽗().Replace(a.gv.꽦꽮(),
                Convert.ToInt32(stage).ToString());

            꽀.ResultadoOperacao returnedDX = createTableXml(xmlModel);
            if (returnedDX.Sucesso())
            {
                switch (stage)
                {
                    case Estagio.SincronizacaoDAErro:
                    case Estagio.SincronizacaoCodigosSwiftErro:
                    case Estagio.AgenteRollbackErro:
                        foreach (ErroMigracao errorModel in errors)
                        {
                            string xmlError = errorModel.꽀();
                            // When the entry's second value is non-empty, it is prefixed to the
                            // main text with a separator, so both reach the service in one error
                            // element.
                            if (!string.IsNullOrEmpty(errorModel.꽫()))
                            {
                                xmlError = errorModel.꽫() + a.gv.꽫꼶() + errorModel.꽀();
                            }

                            xmlModel = a.gv.꽦꽣().Replace(a.gv.꽦꽃(), xmlError);

                            returnedDX = createTableXml(xmlModel);
                            if (!returnedDX.Sucesso())
                                break;
                        }

                        break;
                }
            }

            return returnedDX;
        }

        /// <summary>
        /// Reads a numeric child of the reply body into Codigo. Through syncDataCheck this becomes
        /// the new SequenceId. Non-numeric text throws FormatException.
        /// </summary>
        private 꽀.ResultadoOperacao getLastCatalogSequence()
        {
            꽀.ResultadoOperacao returnedDX = createTableXml(a.gv.꽦꽦());
            if (returnedDX.Sucesso())
            {
                long idReturned =
                    Convert.ToInt64(((XmlNode)returnedDX.Dados())
                        .SelectSingleNode(a.gv.꽦꽎())
                        .InnerText);
                returnedDX.DefinirCodigo(idReturned);
            }

            return returnedDX;
        }

        /// <summary>
        /// Decides the agent's next step from the service stage in queue. A result with code 1 and
        /// the stage in Dados tells Execute that a stage change was persisted. When the local row
        /// cannot be read, no transition is attempted and the freshly created result is returned
        /// unchanged.
        /// </summary>
        private 꽀.ResultadoOperacao updateQueue(MigrationQueue queue)
        {
            bool isToUpdateDatabase;
            long rollbackControlId;
            꽀.ResultadoOperacao localReturnX = new 꽀.ResultadoOperacao();
            꽀.ResultadoOperacao stepReturnX;
            MigrationQueue dbQueueDX;

            List<ErroMigracao> errorReturned = null;

            isToUpdateDatabase = false;

            // The local row is read with the update flag, inside the transaction that Execute
            // opened.
            touchDb(a.gv.꽦꽼(), queue.Stage);
            dbQueueDX = CheckMigrationStatus();
            if (dbQueueDX != null)
            {
                // The queue built from the service reply carries 0 for these fields. Copying them
                // keeps the later row write from resetting them, unless a case below assigns new
                // values.
                queue.SequenceId = dbQueueDX.SequenceId;
                queue.RollbackControl = dbQueueDX.RollbackControl;

                // isToUpdateDatabase marks cases whose new agent stage must also be reported to
                // the service. Stages without a case keep AgentStage equal to the service stage
                // and only get written locally if they differ from the row.
                switch (queue.Stage)
                {
                    case Estagio.IniciarMigracaoDAOnvio:
                        isToUpdateDatabase = true;
                        stepReturnX = syncDataCheck();
                        if (stepReturnX.Sucesso())
                        {
                            // The rollback control value is read from the reply body that
                            // syncDataCheck's last request left in Dados. A value of 1 only
                            // selects a different log line; the value is stored either way.
                            rollbackControlId = Convert.ToInt64(((XmlNode)stepReturnX.Dados())
                                .SelectSingleNode(a.gv.꽦꽵())
                                .InnerText);

                            if (rollbackControlId == 1L)
                            {
                                touchDb(a.gv.꽦꼹(), queue.Stage);
                            }
                            else
                            {
                                touchDb(a.gv.꽦꼺(), queue.Stage);
                            }

                            queue.AgentStage = Estagio.SincronizacaoDAIniciada;
                            // Codigo here is the catalog sequence read by getLastCatalogSequence.
                            queue.SequenceId = stepReturnX.Codigo();
                            queue.RollbackControl = rollbackControlId;
                        }
                        else
                        {
                            queue.AgentStage = Estagio.SincronizacaoDAErro;
                            errorReturned = (List<ErroMigracao>)stepReturnX.Dados();
                        }

                        break;
                    case Estagio.SincronizacaoDAIniciada:
                        // Without pending data, the agent finishes the sync stage. With pending
                        // data, it runs the destination check; success leaves AgentStage
                        // unchanged, so the stage is retried on a later pass.
                        if (!CheckSyncPendencies())
                        {
                            touchDb(a.gv.꽦꼥(), queue.Stage);
                            queue.AgentStage = Estagio.SincronizacaoDAFinalizada;
                            isToUpdateDatabase = true;
                        }
                        else
                        {
                            touchDb(a.gv.꽦꼦(), queue.Stage);
                            // A failure here means the query returned destination rows; their list
                            // becomes the errors reported with SincronizacaoDAErro.
                            stepReturnX = RunDaSync(DestinationType.DorleVex);
                            if (!stepReturnX.Sucesso())
                            {
                                touchDb(a.gv.꽦꽆(), queue.Stage);
                                queue.AgentStage = Estagio.SincronizacaoDAErro;
                                isToUpdateDatabase = true;
                                errorReturned = (List<ErroMigracao>)stepReturnX.Dados();
                            }
                        }

                        break;
                    case Estagio.SincronizacaoDAFinalizada:
                        queue.AgentStage = Estagio.MigracaoSwiftIniciada;
                        isToUpdateDatabase = true;
                        break;
                    case Estagio.MigracaoSwiftFinalizada:
                        queue.AgentStage = Estagio.SincronizacaoCodigosSwiftIniciada;
                        isToUpdateDatabase = true;
                        break;
                    case Estagio.SincronizacaoCodigosSwiftIniciada:
                        // Same pattern as the sync stage above, but for the other destination type
                        // and the code-sync stages 20, 21 and 25.
                        if (!CheckIfThereAreSwiftDbToSync())
                        {
                            queue.AgentStage = Estagio.SincronizacaoCodigosSwiftFinalizada;
                            isToUpdateDatabase = true;
                        }
                        else
                        {
                            stepReturnX = RunDaSync(DestinationType
                                .AtendimentoOnvio);
                            if (!stepReturnX.Sucesso())
                            {
                                queue.AgentStage = Estagio.SincronizacaoCodigosSwiftErro;
                                isToUpdateDatabase = true;
                                errorReturned = (List<ErroMigracao>)stepReturnX.Dados();
                            }
                        }

                        break;
                    case Estagio.SwiftRollbackFinalizado:
                        queue.AgentStage = Estagio.AgenteRollbackIniciado;
                        isToUpdateDatabase = true;
                        break;
                }

                // Nothing is written unless the service stage or the agent stage differs from the
                // local row. For example, a local row of stage 10 with agent stage 3 and a service
                // stage of 10 gives an agent stage of 10, which differs, so the row is written.
                if (queue.Stage != dbQueueDX.Stage
                    || queue.AgentStage != dbQueueDX.AgentStage)
                {
                    localReturnX = touchQueueRevert(queue, dbQueueDX,
                        isToUpdateDatabase, errorReturned);
                    if (localReturnX.Sucesso())
                    {
                        // The stage command runs only on a real change of the service stage, and
                        // lastStage is the previous local stage that touchQueueLog uses to avoid
                        // repeating rollback steps.
                        if (queue.Stage != dbQueueDX.Stage)
                        {
                            localReturnX = touchQueueLog(queue.Stage, dbQueueDX.Stage);
                            if (localReturnX.Sucesso())
                            {
                                // Code 2 is only set by touchQueueLog after the
                                // AgenteRollbackIniciado command runs. The agent then records
                                // AgenteRollbackFinalizado and forces it to be written and
                                // reported.
                                if (localReturnX.Codigo() == 2L)
                                {
                                    queue.AgentStage = Estagio.AgenteRollbackFinalizado;
                                    localReturnX = touchQueueRevert(queue, dbQueueDX,
                                        true, errorReturned);
                                }

                                if (localReturnX.Sucesso())
                                {
                                    // Only this path returns code 1, which is what makes Execute
                                    // evaluate NeedRunX.
                                    localReturnX.DefinirCodigo(1L);
                                    localReturnX.DefinirDados((object)queue.Stage);
                                }
                            }
                            else if (localReturnX.Codigo() == -1L)
                            {
                                queue.AgentStage = Estagio.AgenteRollbackErro;
                                errorReturned = (List<ErroMigracao>)localReturnX.Dados();
                                localReturnX = touchQueueRevert(queue, dbQueueDX,
                                    true, errorReturned);
                            }
                        }
                    }
                }
                else
                {
                    // Nothing differs, so the pass succeeds without writes. Codigo is not set to
                    // 1, so NeedRunX runs only if a retry is pending.
                    localReturnX.DefinirSucesso(true);
                }
            }

            // Logs the final success flag and the service stage on every path, including when the
            // local row could not be read.
            touchDb(a.gv.꽦꽏() + localReturnX.Sucesso().ToString() +
                    a.gv.꽫꼶(), queue.Stage);
            return localReturnX;
        }

        /// <summary>
        /// Writes all five queue fields to the local row, then optionally reports the agent stage
        /// to the service. The report happens only if requested and the agent stage differs from
        /// actualQueue, which is always the row as read at the start of updateQueue. Without a
        /// report, the result reflects only the row write; with a report, the report's result
        /// replaces it.
        /// </summary>
        private 꽀.ResultadoOperacao touchQueueRevert(MigrationQueue newQueue, MigrationQueue actualQueue,
            bool isToUpdateDatabase, List<ErroMigracao> errorReturned)
        {
            touchDb(a.gv.꽦꾑() + getStageDesc(newQueue.AgentStage) +
                    a.gv.꽦꼱() + getStageDesc(newQueue.Stage), Estagio.SemMigracaoCadastrada);
            꽀.ResultadoOperacao localReturnX = new 꽀.ResultadoOperacao();
            localReturnX.DefinirSucesso(touchQueue(newQueue));
            if (localReturnX.Sucesso())
            {
                if (isToUpdateDatabase && actualQueue.AgentStage != newQueue.AgentStage)
                {
                    touchDb(a.gv.꽦꾊(), newQueue.AgentStage);
                    localReturnX = touchQueueLogXml(newQueue.AgentStage, errorReturned);
                    if (localReturnX.Sucesso())
                    {
                        touchDb(a.gv.꽦꽟(), Estagio
                            .SemMigracaoCadastrada);
                    }
                    else
                    {
                        touchDb(a.gv.꽦꽌() + localReturnX.Mensagem(),
                            Estagio.SemMigracaoCadastrada);
                    }
                }
            }

            return localReturnX;
        }

        /// <summary>
        /// Returns true unless the worker is re-initialised and answers anything other than
        /// Success. Stages outside isCompleteStep do nothing. For a complete step, the worker is
        /// stopped unless a stop is already requested. It is initialised again only when
        /// hasNeedRunChecked is true and no stop was requested meanwhile; otherwise it stays
        /// stopped and the method still returns true.
        /// </summary>
        private bool NeedRunX(Estagio stage)
        {
            bool isNeedRun = true;
            if (isCompleteStep(stage))
            {
                if (!_loggerX.StopRequested)
                {
                    touchDb(a.gv.꽦꼫(), stage);
                    serviceHelperX.Stop();
                    if (hasNeedRunChecked())
                    {
                        if (!_loggerX.StopRequested)
                        {
                            touchDb(a.gv.꽦꽤(), stage);
                            // Initialisation reuses the connection that Execute opened for this
                            // pass.
                            isNeedRun = serviceHelperX.Initialize(dbConnection)
                                .Equals(InitializationReturn.Success);
                            touchDb(a.gv.꽦꾂() + isNeedRun.ToString(), Estagio.SemMigracaoCadastrada);
                        }
                        else
                        {
                            Context.GravarLog(a.gv.꽦꽖(),
                                1L, 0L,
                                SolutionCodes.None);
                        }
                    }
                }
                else
                {
                    Context.GravarLog(a.gv.꽦꾔(), 1L, 0L,
                        SolutionCodes.None);
                }
            }

            return isNeedRun;
        }

        /// <summary>
        /// Builds and executes one database command for a newly reached service stage. The five use
        /// flags (0 or 1) choose which parts of the command are active, and stageMsg appends
        /// stage-specific text. Stages without a case, and rollback stages already covered by an
        /// earlier rollback stage, succeed without running anything. Only AgenteRollbackIniciado
        /// sets a code: 2 after success and -1 with an error list after a failure.
        /// </summary>
        private 꽀.ResultadoOperacao touchQueueLog(Estagio stage, Estagio lastStage)
        {
            bool logIt;
            int useDestinationLog;
            int useStageDestinationLog;
            int useTableLog;
            int useStageLog;
            int useSequenceLog;
            StringBuilder xmlModel = new StringBuilder();
            StringBuilder xmlTable = new StringBuilder();
            StringBuilder stageMsg = new StringBuilder();

            xmlModel.Length = 0;
            stageMsg.Length = 0;
            useDestinationLog = 0;
            useStageDestinationLog = 0;
            useTableLog = 0;
            useStageLog = 0;
            useSequenceLog = 0;

            logIt = true;

            꽀.ResultadoOperacao localReturnX = new 꽀.ResultadoOperacao();

            switch (stage)
            {
                case Estagio.SemMigracaoCadastrada:
                    useDestinationLog = 1;
                    useTableLog = 1;
                    useStageDestinationLog = 1;
                    useStageLog = 1;
                    break;
                case Estagio.IniciarMigracaoDAOnvio:
                    useDestinationLog = 1;
                    useTableLog = 1;
                    useSequenceLog = 1;
                    useStageDestinationLog = 1;
                    useStageLog = 1;

                    stageMsg.Length = 0;
                    stageMsg.Append(a.gv.꽦꽢());

                    break;

                case Estagio.SincronizacaoDAFinalizada:
                    useTableLog = 1;
                    useSequenceLog = 1;
                    useStageLog = 1;

                    break;
                case Estagio.SincronizacaoCodigosSwiftIniciada:
                    useTableLog = 1;
                    useSequenceLog = 1;
                    useStageLog = 1;

                    stageMsg.Length = 0;
                    stageMsg.Append(a.gv.꽦꾋());
                    stageMsg.Append(
                        a.gv.꽦꽐() + 5.ToString() +
                        a.gv.꽦꼾() + 28.ToString() + a.gv.꽇꽶());
                    break;

                case Estagio.SincronizacaoCodigosSwiftFinalizada:
                    useTableLog = 1;
                    useSequenceLog = 1;
                    useStageLog = 1;

                    stageMsg.Length = 0;
                    stageMsg.Append(a.gv.꽦꼩());
                    stageMsg.Append(
                        a.gv.꽦꽐() + 5.ToString() +
                        a.gv.꽦꼾() + 28.ToString() + a.gv.꽇꽶());
                    break;

                case Estagio.SwiftInterromperProcessoMigracaoFinalizado:
                    useDestinationLog = 1;
                    useTableLog = 1;
                    useStageDestinationLog = 1;
                    useStageLog = 1;

                    stageMsg.Length = 0;
                    stageMsg.Append(
                        a.gv.꽦꼘());
                    stageMsg.Append(
                        a.gv.꽦꼣() + 0.ToString() +
                        a.gv.꽦꼮() + 5.ToString() + a.gv.꽇꽶());

                    break;

                // The rollback stages run their command only once across the chain 41, 50, 51, 55.
                // For example, reaching SwiftRollbackFinalizado from SwiftRollbackIniciado skips
                // it, while reaching it from stage 11 runs it.
                case Estagio.SwiftRollbackIniciado:
                    if (lastStage !=
                        Estagio.SwiftInterromperProcessoMigracaoFinalizado)
                    {
                        useDestinationLog = 1;
                        useTableLog = 1;
                        useStageDestinationLog = 1;
                        useStageLog = 1;

                        stageMsg.Length = 0;
                        stageMsg.Append(
                            a.gv.꽦꼘());
                        stageMsg.Append(
                            a.gv.꽦꼣() + 0.ToString() +
                            a.gv.꽦꼮() + 5.ToString() + a.gv.꽇꽶());
                    }
                    else
                    {
                        localReturnX.DefinirSucesso(true);
                        logIt = false;
                    }

                    break;
                case Estagio.SwiftRollbackFinalizado:

                    switch (lastStage)
                    {
                        case Estagio
                            .SwiftInterromperProcessoMigracaoFinalizado:
                        case Estagio.SwiftRollbackIniciado:
                            localReturnX.DefinirSucesso(true);
                            logIt = false;
                            break;
                        default:

                            useDestinationLog = 1;
                            useTableLog = 1;
                            useStageDestinationLog = 1;
                            useStageLog = 1;

                            stageMsg.Length = 0;
                            stageMsg.Append(
                                a.gv.꽦꼘());
                            stageMsg.Append(
                                a.gv.꽦꼣() + 0.ToString() +
                                a.gv.꽦꼮() + 5.ToString() + a.gv.꽇꽶());
                            break;
                    }

                    break;
                case Estagio.SwiftRollbackErro:
                    switch (lastStage)
                    {
                        case Estagio.SwiftInterromperProcessoMigracaoFinalizado:
                        case Estagio.SwiftRollbackIniciado:
                        case Estagio.SwiftRollbackFinalizado:
                            localReturnX.DefinirSucesso(true);
                            logIt = false;
                            break;
                        default:
                            useDestinationLog = 1;
                            useTableLog = 1;
                            useStageDestinationLog = 1;
                            useStageLog = 1;

                            stageMsg.Length = 0;
                            stageMsg.Append(
                                a.gv.꽦꼘());
                            stageMsg.Append(
                                a.gv.꽦꼣() + 0.ToString() +
                                a.gv.꽦꼮() + 5.ToString() + a.gv.꽇꽶());
                            break;
                    }

                    break;
                case Estagio.AgenteRollbackIniciado:
                    useDestinationLog = 1;
                    useTableLog = 1;
                    useStageDestinationLog = 1;
                    useStageLog = 1;

                    stageMsg.Append(a.gv.꽦꾗());
                    // The command text for this stage also includes a list of per-table fragments
                    // from buildTablesXml, so its size depends on the configured table rows.
                    stageMsg.Append(a.gv.꽦꽯() + sendSyncByX() + a.gv.꽦꽻());
                    stageMsg.Append(a.gv.꽦꽥() + sendSyncByX() + a.gv.꽦꽻());
                    stageMsg.Append(a.gv.꽦꽸());
                    stageMsg.Append(a.gv.꽦꼚());
                    stageMsg.Append(a.gv.꽦꽹());
                    stageMsg.Append(a.gv.꽦꽜());
                    stageMsg.Append(a.gv.꽦꽾());
                    stageMsg.Append(a.gv.꽦꾍());
                    stageMsg.Append(a.gv.꽦꼳());
                    stageMsg.Append(a.gv.꽦꼙());
                    stageMsg.Append(buildTablesXml());

                    break;

                default:
                    localReturnX.DefinirSucesso(true);
                    logIt = false;
                    break;
            }

            // The command is a table part, built from the flags and the fixed numbers, followed by
            // stageMsg. It runs on the current connection inside Execute's transaction.
            if (logIt)
            {
                try
                {
                    xmlTable.Length = 0;
                    xmlTable.Append(
                        a.gv.꽦꽡() + useTableLog.ToString() + a.gv.꽦꽽() +
                        useDestinationLog.ToString() + a.gv.꽦꽐() + 1.ToString() +
                        a.gv.꽇꽶());
                    xmlTable.Append(
                        a.gv.꽦꽡() + useSequenceLog.ToString() + a.gv.꽦꽘());
                    xmlTable.Append(
                        a.gv.꽦꽐() + 5.ToString());
                    xmlTable.Append(
                        a.gv.꽦꼝() + sendSyncByX() + a.gv.꽷꾗());
                    xmlTable.Append(
                        a.gv.꽦꽡() + useStageLog.ToString() + a.gv.꽦꽽() +
                        useStageDestinationLog.ToString());
                    xmlTable.Append(
                        a.gv.꽦꽐() + 5.ToString());
                    xmlTable.Append(
                        a.gv.꽦꽶() + sendSyncByX() + a.gv.꽦꽊());
                    xmlModel.Length = 0;
                    xmlModel.Append(xmlTable.ToString() + stageMsg.ToString());

                    touchDb(a.gv.꽦꽲(), stage);
                    ODBCManager odbcM = new ODBCManager
                    {
                        CommandModel = xmlModel.ToString()
                    };
                    ((ConexaoDBODBC)dbConnection).ExecuteCommand(odbcM, true);

                    touchDb(a.gv.꾇(),
                        Estagio.SemMigracaoCadastrada);

                    localReturnX.DefinirSucesso(true);
                    if (stage == Estagio.AgenteRollbackIniciado)
                    {
                        localReturnX.DefinirCodigo(2L);
                    }
                }
                catch (Exception e)
                {
                    // For stages other than AgenteRollbackIniciado, the exception is only logged,
                    // and this method never sets the result's success flag to true on that path.
                    touchDb(a.gv.꽦꽴() + e.Message,
                        Estagio.SemMigracaoCadastrada);
                    if (stage == Estagio.AgenteRollbackIniciado)
                    {
                        localReturnX.DefinirCodigo(-1L);
                        localReturnX.DefinirDados(new List<ErroMigracao>() { new ErroMigracao(a.gv.꽦꾕() + e.Message) });
                    }
                }
            }
            else
            {
                touchDb(a.gv.꽦꽬(), stage);
            }

            return localReturnX;
        }

        /// <summary>
        /// Produces one text fragment per configured sync table, for use in the
        /// AgenteRollbackIniciado command. When isParserCompany is true, EmpresasSincronizacao rows
        /// are skipped. Body types other than the three handled ones contribute nothing, so an
        /// empty table list yields an empty string.
        /// </summary>
        private string buildTablesXml()
        {
            TransferTables tableTransfer;
            ReturnBodyType returnBodyType;
            StringBuilder xmlBuilder = new StringBuilder();

            xmlBuilder.Length = 0;
            new 꽀.InteracaoBancoServico(dbConnection);

            string tableName;
            string commandText;
            string deletePath;
            bool isParserCompanyMode =
                isParserCompany();

            commandText =
                global::꽀.SelectsServico.SelectCarregarTabelas(ExecutionGroup.OnvioMigrationSync);

            dbManager =
                new ODBCManager
                {
                    CommandModel = commandText,
                    TableName = a.gv.꽦꽕()
                };

            DataTable tablesToMigrate =
                dbConnection.GetDataTable(dbManager, true);
            try
            {
                foreach (DataRow tableToMigrate in tablesToMigrate.Rows)
                {
                    tableTransfer =
                        (TransferTables)Convert.ToInt32(
                            tableToMigrate[a.gv.꾔()]);
                    if (tableTransfer ==
                        TransferTables.EmpresasSincronizacao &&
                        isParserCompanyMode)
                        continue;

                    tableName = tableToMigrate[a.gv.꽋꼲()].ToString();
                    returnBodyType =
                        (ReturnBodyType)Convert.ToInt32(tableToMigrate[a.gv.꼠꼯()]);

                    // Only EmpresaBoxeSincronizacao uses the alternate delete path. It appears
                    // twice in the fragment, around a body-type-specific middle part.
                    if (tableTransfer ==
                        TransferTables.EmpresaBoxeSincronizacao)
                        deletePath = a.gv.꽦꼶();
                    else
                        deletePath = a.gv.꼨꽣();

                    switch (returnBodyType)
                    {
                        case ReturnBodyType.SimpleDtoWithId:
                            xmlBuilder.Append(a.gv.꽦() + tableName +
                                              a.gv.꾐꾔() + deletePath +
                                              a.gv.꽦꼟() + deletePath +
                                              a.gv.꽦꾒());
                            break;
                        case ReturnBodyType.SimpleDtoWithIdAndDeletePath:
                        case ReturnBodyType.SimpleDtoWithIdAndDeletePathAndWarningMessage:
                            xmlBuilder.Append(a.gv.꽦() + tableName +
                                              a.gv.꾐꾔() + deletePath +
                                              a.gv.꽦꽞() + deletePath +
                                              a.gv.꽦꾒());
                            break;
                    }
                }
            }
            finally
            {
                // The DataTable is disposed even if a row has a non-numeric column and Convert
                // throws.
                if (tablesToMigrate != null)
                    tablesToMigrate.Dispose();
            }

            return xmlBuilder.ToString();
        }

        /// <summary>
        /// Reads the queue row with the update flag set, as the step before any write in
        /// updateQueue.
        /// </summary>
        private MigrationQueue CheckMigrationStatus()
        {
            return
                CheckQueueMigrationMethod(dbConnection, true);
        }

        /// <summary>
        /// Maps the single queue row to a MigrationQueue. Exactly one row is required; zero or
        /// several rows give null. Empty columns keep their defaults, so an empty stage column
        /// reads as SemMigracaoCadastrada (0). Unlike runGetGorXml, stage names are parsed
        /// case-sensitively. Any exception is logged and turned into null.
        /// </summary>
        private MigrationQueue CheckQueueMigrationMethod(MultiConexaoSybase conn, bool update = true)
        {
            string queueSyncByCommand;
            MigrationQueue migrationReturnX = null;
            try
            {
                queueSyncByCommand =
                    global::꽀.SelectsServico.SelectDadosEscritorio();

                dbManager = new ODBCManager
                {
                    CommandModel = queueSyncByCommand,
                    TableName = a.gv.꽃꾈()
                };
                DataTable tables =
                    dbConnection.GetDataTable(dbManager, update);

                try
                {
                    if (tables.Rows.Count == 1)
                    {
                        DataRow row = tables.Rows[0];

                        migrationReturnX = new MigrationQueue();

                        if (!string.IsNullOrEmpty(row[a.gv.꽦꼧()].ToString()))
                            migrationReturnX.Stage = (Estagio)Enum.Parse(
                                typeof(Estagio), row[a.gv.꽦꼧()].ToString());

                        if (!string.IsNullOrEmpty(row[a.gv.꽦꽝()].ToString()))
                            migrationReturnX.AgentStage = (Estagio)Enum.Parse(
                                typeof(Estagio), row[a.gv.꽦꽝()].ToString());

                        if (!string.IsNullOrEmpty(row[a.gv.꽦꼜()].ToString()))
                            migrationReturnX.StageDate =
                                DateTime.Parse(row[a.gv.꽦꼜()].ToString());

                        if (!string.IsNullOrEmpty(row[a.gv.꽦꽠()].ToString()))
                            migrationReturnX.SequenceId =
                                Convert.ToInt64(row[a.gv.꽦꽠()].ToString());

                        if (!string.IsNullOrEmpty(row[a.gv.꽦꼽()].ToString()))
                            migrationReturnX.RollbackControl =
                                Convert.ToInt64(row[a.gv.꽦꼽()].ToString());
                    }
                }
                finally
                {
                    if (tables != null)
                        tables.Dispose();
                }
            }
            catch (Exception e)
            {
                migrationReturnX = null;
                touchDb(a.gv.꽦꼡() + e.Message,
                    Estagio.SemMigracaoCadastrada);
            }

            return migrationReturnX;
        }

        /// <summary>
        /// Re-reads the queue row and overwrites its five columns from queue in one table update.
        /// It returns true only when exactly one row was found and the update did not throw. A
        /// missing row returns false without a log line.
        /// </summary>
        private bool touchQueue(MigrationQueue queue)
        {
            bool resultX = false;

            try
            {
                string queueSyncByCommand =
                    global::꽀.SelectsServico.SelectDadosEscritorio();

                dbManager = new ODBCManager
                {
                    CommandModel = queueSyncByCommand,
                    TableName = a.gv.꽃꾈()
                };
                using (DataTable tables =
                    dbConnection.GetDataTable(dbManager, true))
                {
                    if (tables.Rows.Count == 1)
                    {
                        DataRow row = tables.Rows[0];

                        row[a.gv.꽦꼧()] = queue.Stage;
                        row[a.gv.꽦꽝()] = queue.AgentStage;
                        row[a.gv.꽦꼜()] = queue.StageDate;
                        row[a.gv.꽦꽠()] = queue.SequenceId;
                        row[a.gv.꽦꼽()] = queue.RollbackControl;

                        ((ConexaoDBODBC)dbConnection).UpdateDataTable(tables,
                            dbManager, true);

                        resultX = true;

                        touchDb(a.gv.꽦꼯(), Estagio.SemMigracaoCadastrada);
                    }
                }
            }
            catch (Exception e)
            {
                touchDb(a.gv.꽦꼿() + e.Message, Estagio.SemMigracaoCadastrada);
            }

            return resultX;
        }

        /// <summary>
        /// Chains three checks, each running only after the previous one succeeds. First comes the
        /// local data check, then the destination check, then the catalog sequence read. On
        /// success, Codigo holds the sequence and Dados the reply body. On failure, Dados holds the
        /// error list that updateQueue reports with SincronizacaoDAErro.
        /// </summary>
        private 꽀.ResultadoOperacao syncDataCheck()
        {
            꽀.ResultadoOperacao returnX = new 꽀.ResultadoOperacao();
            returnX.DefinirSucesso(checkLocalData());
            if (returnX.Sucesso())
            {
                returnX = RunDaSync(DestinationType.DorleVex);
                if (returnX.Sucesso())
                {
                    returnX = getLastCatalogSequence();
                    if (!returnX.Sucesso())
                    {
                        // Replaces the failed sequence reply with a single error entry, so the
                        // caller always finds a list in Dados on failure.
                        returnX.DefinirDados(new List<ErroMigracao>() { new ErroMigracao(a.gv.꽦꽔()) });
                    }
                }
            }
            else
            {
                returnX.DefinirDados(new List<ErroMigracao>() { new ErroMigracao(a.gv.꽦꽉()) });
            }

            return returnX;
        }

        /// <summary>
        /// Both exception types are logged and reported as false; the first one's message is
        /// rewritten by a text replacement before logging.
        /// </summary>
        private bool checkLocalData()
        {
            bool resultX = false;
            try
            {
                resultX = global::꽫.GarveLiaApi.ObterValoresGarveLiaBlueMoon();
            }
            catch (global::꽫.GarveLiaIntegrationException e)
            {
                touchDb(e.Message.Replace(a.gv.꾃꽼(), a.gv.꾃꽧()),
                    Estagio.SemMigracaoCadastrada);
            }
            catch (Exception e)
            {
                touchDb(a.gv.꽦꼷() + e.Message,
                    Estagio.SemMigracaoCadastrada);
            }

            return resultX;
        }

        /// <summary>
        /// Succeeds only when the destination query returns no rows. Each returned row becomes one
        /// error built from two of its columns; for example, three rows give a failure carrying
        /// three errors. It relies on dbManager having been created by an earlier query in the same
        /// pass; updateQueue always reads the queue row first.
        /// </summary>
        private 꽀.ResultadoOperacao RunDaSync(DestinationType destiny = DestinationType.DorleVex)
        {
            꽀.ResultadoOperacao returnX = new 꽀.ResultadoOperacao(true);
            List<ErroMigracao> queueCreateTable = new List<ErroMigracao>();
            string commandText =
                global::꽀.SelectsServico.SelectTabelasDestino(destiny);
            dbManager.CommandModel = commandText;
            using (DataTable tables =
                dbConnection.GetDataTable(dbManager, true))
            {
                foreach (DataRow table in tables.Rows)
                {
                    returnX.DefinirSucesso(false);
                    queueCreateTable.Add(
                        new ErroMigracao(table[a.gv.꼨꽕()].ToString(),
                            table[a.gv.꽦꼼()].ToString()));
                }

                returnX.DefinirDados(queueCreateTable);
            }

            return returnX;
        }

        /// <summary>
        /// Wraps the database check that decides whether NeedRunX re-initialises the stopped
        /// worker.
        /// </summary>
        private bool hasNeedRunChecked()
        {
            꽀.InteracaoBancoServico swiftEnabled =
                new 꽀.InteracaoBancoServico(dbConnection);
            return swiftEnabled.EmMigracaoComDados();
        }

        /// <summary>
        /// True when the first row's count column is above 0. With no legacy pending data, it falls
        /// back to CheckCanceledCteAndMdfe, which can still report pending work. The query must
        /// return at least one row, or Rows[0] throws.
        /// </summary>
        private bool CheckSyncPendencies()
        {
            string commandText;
            bool isHavingPending = false;
            commandText =
                global::꽀.SelectsServico.SelectDadosPendentesAtendimentoLegado();
            dbManager = new ODBCManager
            {
                CommandModel = commandText,
                TableName = a.gv.꾂()
            };
            using (DataTable tables =
                dbConnection.GetDataTable(dbManager, true))
            {
                isHavingPending =
                    Convert.ToInt32(tables.Rows[0][a.gv.꽗꽫()]) > 0;

                if (isHavingPending)
                    touchDb(a.gv.꽦꽚(), Estagio.SincronizacaoDAIniciada);
            }

            if (!isHavingPending)
            {
                touchDb(a.gv.꽦꼪(), Estagio.SincronizacaoDAIniciada);
                isHavingPending = CheckCanceledCteAndMdfe();
            }

            return isHavingPending;
        }

        /// <summary>
        /// Same count pattern as CheckSyncPendencies, with no fallback: a count of 0 lets the
        /// code-sync stage finish.
        /// </summary>
        private bool CheckIfThereAreSwiftDbToSync()
        {
            string commandText;
            bool isHavingPending = false;
            commandText =
                global::꽀.SelectsServico.SelectTabelasPendentesSincroniaOnvio();
            dbManager = new ODBCManager
            {
                CommandModel = commandText,
                TableName = a.gv.꾂()
            };
            using (DataTable tables =
                dbConnection.GetDataTable(dbManager, true))
            {
                isHavingPending =
                    Convert.ToInt32(tables.Rows[0][a.gv.꽗꽫()]) > 0;
            }

            return isHavingPending;
        }

        /// <summary>
        /// Two-stage pending check. If the queue row's rollback control column is 1, the result is
        /// whether the first numeric column is smaller than the column that also holds SequenceId;
        /// for example, 3 and 5 give true. When that gives false, or control is not 1, a second
        /// query's first cell above 0 decides.
        /// </summary>
        private bool CheckCanceledCteAndMdfe()
        {
            bool resultX;
            string commandText =
                global::꽀.SelectsServico.SelectDadosEscritorio();
            dbManager = new ODBCManager
            {
                CommandModel = commandText,
                TableName = a.gv.꽃꾈()
            };

            long intervalHour;
            using (DataTable tables =
                dbConnection.GetDataTable(dbManager, true))
            {
                if (Convert.ToInt64(tables.Rows[0][a.gv.꽦꼽()]) == 1L)
                {
                    touchDb(a.gv.꽦꽓(),
                        Estagio.SincronizacaoDAIniciada);

                    long lastExecutionDate = Convert.ToInt64(tables.Rows[0][a.gv.꽦꽨()]);
                    intervalHour = Convert.ToInt64(tables.Rows[0][a.gv.꽦꽠()]);

                    resultX = lastExecutionDate < intervalHour;

                    if (resultX)
                    {
                        touchDb(a.gv.꽦꽅(),
                            Estagio.SincronizacaoDAIniciada);
                    }
                }
                else
                {
                    touchDb(a.gv.꽦꽧(),
                        Estagio
                            .SincronizacaoDAIniciada);
                    resultX = false;
                }
            }

            if (!resultX)
            {
                commandText =
                    a.gv.꽦꾁();
                dbManager = new ODBCManager
                {
                    CommandModel = commandText,
                    TableName = a.gv.꾉()
                };
                using (DataTable tables =
                    dbConnection.GetDataTable(dbManager, true))
                {
                    resultX = Convert.ToInt64(tables.Rows[0][0]) > 0L;

                    if (resultX)
                        touchDb(a.gv.꽦꼭(),
                            Estagio.SincronizacaoDAIniciada);
                }
            }

            return resultX;
        }

        /// <summary>
        /// Prepares a request client bound to this connection and Context. It drops the session
        /// when renewal is flagged and then asks for a session. Success is judged only by the
        /// global renewal flag being clear afterwards.
        /// </summary>
        private bool syncRun()
        {
            꽷.RequisicaoOnvioServico syncRun = new 꽷.RequisicaoOnvioServico();
            ((꽫.ClienteRestIntegracaoBase)syncRun).꽀(dbConnection);
            syncRun.꽀(Context);
            if (global::꽀.EstadoProcesso.SessaoRenovar())
                syncRun.DescartarSessao();
            syncRun.GarantirSessao();

            return !global::꽀.EstadoProcesso.SessaoRenovar();
        }

        /// <summary>
        /// Any connection error just makes Execute skip the pass; the exception itself is not
        /// logged.
        /// </summary>
        private bool dbConnect()
        {
            try
            {
                dbConnection.Conectar(global::꽀.FonteDadosServico.NomeConexao(),
                    꼻꼟.꽀(), 꼻꼟.꽫(),
                    a.gv.꽦꼛());

                dbConnection.IsDataCenter = global::꽀.EventLogServico.DataCenter;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Errors while disconnecting are swallowed; the returned flag is ignored by Execute.
        /// </summary>
        private bool dbDisconnect()
        {
            try
            {
                ((ConexaoDBODBC)dbConnection).Desconectar();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True when either of the first two columns of the first row equals 1. The query must
        /// return a row with at least two columns.
        /// </summary>
        private bool isParserCompany()
        {
            bool isParserCompanyX = false;
            string commandText =
                a.gv.꼨꽉();

            dbManager = new ODBCManager
            {
                CommandModel = commandText,
                TableName = a.gv.꽦꼸()
            };
            using (DataTable tables =
                dbConnection.GetDataTable(dbManager, true))
            {
                isParserCompanyX =
                    Convert.ToInt16(tables.Rows[0][0]) == 1 ||
                    Convert.ToInt16(tables.Rows[0][1]) == 1;
            }

            return isParserCompanyX;
        }

        /// <summary>
        /// Every log line gets the stage description appended; the default stage adds nothing.
        /// </summary>
        private void touchDb(string message, Estagio stage = Estagio.SemMigracaoCadastrada)
        {
            Context.GravarLog(message + getStageDesc(stage),
                1L, 0L,
                SolutionCodes.None);
        }

        /// <summary>
        /// Empty for SemMigracaoCadastrada; otherwise the numeric value, a separator and the name.
        /// For example, stage 20 gives "20", the separator and "SincronizacaoCodigosSwiftIniciada".
        /// </summary>
        private string getStageDesc(Estagio stage = Estagio.SemMigracaoCadastrada)
        {
            StringBuilder localReturnX = new StringBuilder();
            if (stage != Estagio.SemMigracaoCadastrada)
            {
                localReturnX.Append(Convert.ToInt16(stage).ToString() +
                                    a.gv.꽫꼶() +
                                    stage.ToString());
            }

            return localReturnX.ToString();
        }

        /// <summary>
        /// In-memory copy of the queue row. Stage follows the service, and AgentStage records how
        /// far this agent has got.
        /// </summary>
        private class MigrationQueue
        {
            public Estagio Stage { get; set; }

            public Estagio AgentStage { get; set; }

            public DateTime StageDate { get; set; }

            public long SequenceId { get; set; }

            public long RollbackControl { get; set; }
        }

        /// <summary>
        /// Values are grouped in tens, with x0 for started, x1 for finished and x5 for error within
        /// a block; for example, 50, 51 and 55. The first block uses 1, 2, 3 and 5.
        /// </summary>
        public enum Estagio
        {
            SemMigracaoCadastrada = 0,
            IniciarMigracaoDAOnvio = 1,
            SincronizacaoDAIniciada = 2,
            SincronizacaoDAFinalizada = 3,
            SincronizacaoDAErro = 5,
            MigracaoSwiftIniciada = 10,
            MigracaoSwiftFinalizada = 11,
            MigracaoSwiftComErro = 15,
            SincronizacaoCodigosSwiftIniciada = 20,
            SincronizacaoCodigosSwiftFinalizada = 21,
            SincronizacaoCodigosSwiftErro = 25,
            SwiftEnviarEmailIniciado = 30,
            SwiftEnviarEmailFinalizado = 31,
            SwiftEnviarEmailErro = 35,
            SwiftInterromperProcessoMigracaoIniciado = 40,
            SwiftInterromperProcessoMigracaoFinalizado = 41,
            SwiftInterromperProcessoMigracaoErro = 45,
            SwiftRollbackIniciado = 50,
            SwiftRollbackFinalizado = 51,
            SwiftRollbackErro = 55,
            AgenteRollbackIniciado = 60,
            AgenteRollbackFinalizado = 61,
            AgenteRollbackErro = 65
        }
    }
}
