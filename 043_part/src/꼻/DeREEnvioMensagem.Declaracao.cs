/*
 * Interprets the XML reply to a transmitted DeRE message and records its outcome. TratarRetorno
 * parses XmlResposta and reads an overall response code. For the two codes that carry events, it
 * passes each event element through ProcessarRetornos, ProcessarEvento and TratarEvento, which
 * apply per-code updaters, load occurrences for errors and run a DeREEvento1199 handler for
 * successes. NodeResposta and EventosSucesso are state shared across those calls: the first must
 * be set before an event is handled, and the second collects successful events so TratarRetorno
 * can decide on a follow-up call. VerificarEnvioEmProcessamento and AtualizarEventos are separate
 * entry points that query or update stored events directly.
 */
using atendimento.Enums;
using atendimento.Transmissao.DeRE;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;

namespace 꼻
{
    /// <summary>
    /// Holds one message's context for handling a reply; EventosSucesso is only ever added to, so
    /// handling a second reply on the same instance keeps the first reply's successful events.
    /// </summary>
    public class DeREEnvioMensagem
    {
        #region Accessors

        /// <summary> Conexão para leitura e gravação no banco de dados</summary>
        private MultiConexaoSybase Conexao { get; set; }
        private 꽀.LogGrupo Log { get; set; }
        private 꽀.ControleDestino Configuracao { get; set; }
        public EnvioDeRE MensagemTransmitir { get; private set; }
        /// <summary> Lista preenchida com os eventos retornados com sucesso</summary>
        private List<DeREEvento> EventosSucesso { get; set; }
        /// <summary> Representação do Ambiente de envio</summary>
        public string Ambiente { get; private set; }
        /// <summary> Formato de arquivo de Envio</summary>
        public char FormatoArquivoEnvio { get; private set; }
        /// <summary> Representação do Node de resposta</summary>
        private XmlNode NodeResposta { get; set; }
        /// <summary> String xml de resposta</summary>
        public string XmlResposta { get; set; }

        #endregion end accessors

        /// <summary>
        /// EventosSucesso starts empty here; the other values are stored as given, without checks.
        /// </summary>
        public DeREEnvioMensagem(MultiConexaoSybase conexao, 꽀.LogGrupo log, 꽀.ControleDestino configuracao, EnvioDeRE mensagemTransmitir, string ambiente, char formatoArquivoEnvio)
        {
            this.Conexao = conexao;
            this.MensagemTransmitir = mensagemTransmitir;
            this.Configuracao = configuracao;
            this.Log = log;
            this.Ambiente = ambiente;
            this.FormatoArquivoEnvio = formatoArquivoEnvio;
            this.EventosSucesso = new List<DeREEvento>();
        }

        /// <summary>
        /// Realiza o tratamento do Retorno
        /// </summary>
        /// <returns>Retorna um valor <see cref="DeRECdResposta"/></returns>
        public DeRECdResposta TratarRetorno()
        {
            // Stays the result when the reply has no matching element.
            DeRECdResposta retorno = DeRECdResposta.SemTag;

            try
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, loading the reply does not fetch external DTDs or entities.
                document.XmlResolver = null;
                // XmlResposta must be set before this call; unparsable text throws, and the catch
                // below turns that into ErroInterno.
                document.LoadXml(this.XmlResposta);

                // Only the first matching element is read; the XmlNodeList indexer yields null on
                // an empty list, which the check below relies on.
                XmlNode xn = document.GetElementsByTagName(a.gv.꼻꽮())[0];

                if (xn != null)
                {
                    // Enum.Parse accepts a member name or its numeric text; any other value
                    // throws, and the method returns ErroInterno.
                    retorno = (DeRECdResposta)Enum.Parse(typeof(DeRECdResposta), xn[a.gv.꾅꼘()].InnerText);
                    string xMotivo = xn[a.gv.꾅꼣()].InnerText;
                }

                // Only these two codes lead to per-event processing; every other code is returned
                // as parsed.
                if ((retorno == DeRECdResposta.PossuiOcorrenciasEvento || retorno == DeRECdResposta.ProcessadoComSucesso))
                {
                    // May come back as EmProcessamento when processing stops early, but events
                    // handled before the stop are still in EventosSucesso.
                    retorno = this.ProcessarRetornos(document, retorno);

                    // The follow-up call runs when at least one successful event has one of the
                    // codes PossuiEvento checks, e.g. a successful event with code 1001, even if
                    // ProcessarRetornos stopped early.
                    if (this.EventosSucesso.Count > 0 && this.PossuiEvento(1199))
                    {
                        꼻꼷.꽀(this.Conexao, this.Log, this.MensagemTransmitir.꽀(), this.Ambiente);
                    }
                }
                #region "Try/Catch"
            }
            catch (Exception ex)
            {
                // Any exception from parsing or processing is logged with the message id and
                // replaces the result with ErroInterno.
                this.Log.GravarLog(a.gv.꽼꽔() + this.MensagemTransmitir.꽀().ToString() + a.gv.꾅꽺() + ex.Message, 1, 0, SolutionCodes.None);
                retorno = DeRECdResposta.ErroInterno;
            }
            #endregion "Try/Catch"

            return retorno;
        }

        /// <summary>
        /// Retorna se no conjunto de eventos há pelo menos 1 evento relacionado ao tipo informado
        /// </summary>
        /// <param name="idEvento"><see cref="int"/> do evento</param>
        /// <returns><see cref="bool"/> que representa se no conjunto de eventos há pelo menos 1 evento relacionado ao tipo informado</returns>
        private bool PossuiEvento(int idEvento)
        {
            bool retorno = false;
            // Only 1199 is recognised as a group: it matches when any successful event carries one
            // of the six listed codes, and any other argument yields false.
            if (idEvento == 1199)
                retorno = this.EventosSucesso.Any(
                  t => t.꾈() == 1001 ||
                       t.꾈() == 1011 ||
                       t.꾈() == 1101 ||
                       t.꾈() == 1106 ||
                       t.꾈() == 1121 ||
                       t.꾈() == 2101
                  );
            else
                return false;

            return retorno;
        }

        /// <summary>
        /// Returns the incoming code unchanged unless Configuracao.Parado() reports true; that ends
        /// the loop at once with EmProcessamento and leaves the remaining events unread.
        /// </summary>
        private DeRECdResposta ProcessarRetornos(XmlDocument document, DeRECdResposta retorno)
        {
            foreach (XmlNode node in document.GetElementsByTagName(a.gv.꽼꽉()))
            {
                // Must be set before ProcessarEvento, because TratarEvento copies this node's
                // inner XML into each event it builds.
                this.NodeResposta = node;
                foreach (XmlNode evento in this.NodeResposta.FirstChild.ChildNodes)
                {
                    if (!this.Configuracao.Parado())
                    {
                        // Children whose name does not start with the prefix from a.gv.꽼꼷() are
                        // skipped, compared ordinally and so case-sensitively.
                        if (evento.Name.StartsWith(a.gv.꽼꼷(), StringComparison.Ordinal))
                        {
                            this.ProcessarEvento(evento);
                        }
                    }
                    else
                    {
                        return DeRECdResposta.EmProcessamento;
                    }
                }
            }

            return retorno;
        }

        /// <summary>
        /// Isolates each event: a failure in TratarEvento is logged, the loop moves on to the next
        /// event, and the result is Success either way.
        /// </summary>
        private GeneralReturns ProcessarEvento(XmlNode node)
        {
            try
            {
                this.TratarEvento(node);
            }
            #region "Try/Catch"
            catch (Exception ex)
            {
                this.Log.GravarLog(a.gv.꽼꼼() + this.MensagemTransmitir.꽀().ToString() + a.gv.꾅꽺() + ex.Message, 1, 0, SolutionCodes.None);
            }
            #endregion "Try/Catch"

            return GeneralReturns.Success;
        }

        private bool TratarEvento(XmlNode node)
        {
            // Each event is built from the shared message and the current response node before its
            // own fields are parsed.
            DeREEvento evento = new DeREEvento(this.Conexao, this.Log, this.MensagemTransmitir);
            evento.꽇(this.NodeResposta.InnerXml);
            evento.꼻(this.MensagemTransmitir.꽫());
            evento.꼻(this.MensagemTransmitir.꼻());
            // The outcome code is parsed by name or number from a nested element; a missing
            // element or an unknown value throws, which ProcessarEvento logs.
            evento.꽀((DeRECdRetorno)Enum.Parse(typeof(DeRECdRetorno), node[a.gv.꽼꽚()][a.gv.꼻꼪()].InnerText));
            evento.꽀(node.Attributes[a.gv.꽍꽂()].InnerText);

            XmlNode xnInfoEvento = node[a.gv.꽼꽓()];

            #region Try Parsers

            // The info element and each of its two children are optional; when one is absent, the
            // matching setter is not called.
            if (xnInfoEvento != null && xnInfoEvento[a.gv.꾖()] != null)
            {
                evento.꼨(xnInfoEvento[a.gv.꾖()].InnerText);
            }
            if (xnInfoEvento != null && xnInfoEvento[a.gv.꼲꾈()] != null)
            {
                evento.꾈(xnInfoEvento[a.gv.꼲꾈()].InnerText);
            }

            #endregion

            // Nothing further happens for an event unless evento.꽰 returns true for the current
            // environment.
            if (evento.꽰(this.Ambiente))
            {
                evento.꼴();
                evento.꽮();
                // Runs before the outcome switch, so the per-code updaters apply to error and
                // success outcomes alike.
                this.ProcessarTipoEvento(evento);

                switch (evento.꼲())
                {
                    case DeRECdRetorno.Erro:
                        // The error branch gives the event a fresh empty list before occurrences
                        // are loaded into it.
                        evento.꽀(new List<DeREOcorrencia>());
                        this.CarregarOcorrencias(node, ref evento);
                        evento.꽼();
                        break;

                    case DeRECdRetorno.Sucesso:
                        this.ProcessarEventoSucesso(node, evento);
                        // Added whatever ProcessarEventoSucesso returns, since that method logs
                        // its own failures instead of throwing.
                        this.EventosSucesso.Add(evento);
                        break;

                    default:
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Only code 1199 has a handler; any other code leaves implementingObject null and returns
        /// true. A handler exception is logged and the result stays true.
        /// </summary>
        private bool ProcessarEventoSucesso(XmlNode node, DeREEvento evento)
        {
            bool retorno = true;
            try
            {
                DeREEventoRetorno implementingObject = null;

                if (evento.꾈() == 1199)
                {
                    implementingObject = new 꽷.DeREEvento1199(this.Conexao, this.Log, node, evento);
                }

                if (implementingObject != null)
                {
                    retorno = implementingObject.Processar();
                }

            }
            #region "Try/Catch"
            catch (Exception ex)
            {
                this.Log.GravarLog(a.gv.꽼꽨() + this.MensagemTransmitir.꽀().ToString() + a.gv.꾅꽺() + ex.Message, 1, 0, SolutionCodes.None);
            }
            #endregion "Try/Catch"

            return retorno;
        }

        private bool ProcessarTipoEvento(DeREEvento evento)
        {
            // Codes 1001 and 1121 run their updater and any other code does nothing; the result is
            // always true.
            switch (evento.꾈())
            {
                case 1001:
                    DeREAtualizador1001 de001 = new DeREAtualizador1001(this.Conexao, this.Log, evento);
                    de001.꼨();
                    break;
                case 1121:
                    DeREAtualizador1121 de121 = new DeREAtualizador1121(this.Conexao, this.Log, evento);
                    de121.꼨();
                    break;
            }

            return true;
        }

        /// <summary>
        /// Builds one DeREOcorrencia for each matching element that has child nodes under the
        /// event's nested element, all sharing the event's attribute value as Chave.
        /// </summary>
        private bool CarregarOcorrencias(XmlNode node, ref DeREEvento evento)
        {
            try
            {
                string xChave = node.Attributes[a.gv.꽍꽂()].InnerText;
                foreach (XmlNode component in node[a.gv.꽼꽚()].GetElementsByTagName(a.gv.꾅꾗()))
                {
                    if (component.HasChildNodes)
                    {
                        DeREOcorrencia po001 = new DeREOcorrencia();
                        po001.Chave = xChave;
                        po001.Tipo = a.gv.꽼꼮();
                        foreach (XmlNode xitem in component.ChildNodes)
                        {
                            if (xitem.Name == a.gv.꽷꼚())
                            {
                                string xProtocolo = xitem.InnerText.ToString();
                                // The code is the number in the last four characters, e.g. text
                                // ending in 0123 gives 123. Text shorter than four characters, or
                                // not numeric, throws; the catch logs it, keeps the occurrences
                                // already added and skips the rest.
                                int codeProtocolo = Convert.ToInt32(xProtocolo.Substring(xProtocolo.Length - 4));
                                po001.Codigo = codeProtocolo;
                            }
                            if (xitem.Name == a.gv.꾅꼢())
                            {
                                po001.Mensagem = xitem.InnerText;
                            }
                        }
                        // An occurrence whose children match neither name is still added, with
                        // Codigo 0 and a null Mensagem.
                        evento.꽩().Add(po001);
                    }
                }
            }
            #region "Try/Catch"
            catch (Exception ex)
            {
                this.Log.GravarLog(a.gv.꽼꽅() + this.MensagemTransmitir.꽀().ToString() + a.gv.꾅꽺() + ex.Message, 1, 0, SolutionCodes.None);
            }
            #endregion "Try/Catch"
            return true;
        }

        /// <summary>
        /// Rotina para buscar se tem registros enviados na situação em processamento
        /// </summary>
        /// <returns>True quando não há registro ou a situação encontrada é a situação padrão.</returns>
        public bool VerificarEnvioEmProcessamento()
        {
            // This default is kept when no row is found or the query fails.
            string xSituacao = a.gv.꽓();

            string cmdTexto = 꼻꼛.꾈();

            ODBCManager odbc = new ODBCManager
            {
                CommandModel = cmdTexto,
                TableName = a.gv.꽼꽜()
            };
            odbc.AddArgumentsValue(a.gv.꾃꾏(), this.MensagemTransmitir.꽀());
            odbc.AddArgumentsValue(a.gv.꽼꼳(), this.Ambiente);
            // The situation is passed as the enum's integer value.
            odbc.AddArgumentsValue(a.gv.꼨꼟(), Convert.ToInt32(DeRESituacaoEnvioArquivos.Processando));

            try
            {
                using (DataTable dt = this.Conexao.GetDataTable(odbc, false))
                {
                    if (dt.Rows.Count > 0)
                    {
                        // Only the first row is examined.
                        xSituacao = dt.Rows[0][a.gv.꽫꽌()].ToString();
                    }
                }
            }
            #region "Try/Catch"
            catch (Exception ex)
            {
                // A query failure is only logged, so the method then returns true, as if nothing
                // were in processing.
                this.Log.GravarLog(a.gv.꽼꽧() + this.Ambiente + a.gv.꽼꼽() + this.MensagemTransmitir.꽀().ToString() + a.gv.꾅꽺() + ex.Message, 1, 0, SolutionCodes.None);
            }
            #endregion "Try/Catch"

            return xSituacao == a.gv.꽓();
        }

        /// <summary>
        /// Returns false when no stored events exist for the environment, or when any event's
        /// update reports failure. Every event is attempted: with three events where the second
        /// fails, the third still runs and the result is false.
        /// </summary>
        public bool AtualizarEventos(string valor)
        {
            bool retorno = true;
            DeREEvento de = new DeREEvento(this.Conexao, this.Log, this.MensagemTransmitir);
            List<DeREEvento> listaEventos = de.꼲(this.Ambiente);

            if (listaEventos.Count == 0)
            {
                this.Log.GravarLog(a.gv.꽼꾁() + this.Ambiente + a.gv.꽼꼽() + this.MensagemTransmitir.꽀().ToString() + a.gv.꽼꼭(), 1, 0, SolutionCodes.None);
                return false;
            }

            foreach (DeREEvento item in listaEventos)
            {
                if (!item.꾅(valor))
                {
                    retorno = false;
                }
            }
            return retorno;
        }
    }

    /// <summary>
    /// One error detail of an event; CarregarOcorrencias never sets Sequencia, so it stays 0 there.
    /// </summary>
    public class DeREOcorrencia
    {
        public int Sequencia { get; set; }
        public int Codigo { get; set; }
        public string Mensagem { get; set; }
        public string Chave { get; set; }
        public string Tipo { get; set; }

        public DeREOcorrencia()
        {
        }
    }

    /// <summary>
    /// Base for the per-code success handlers chosen in ProcessarEventoSucesso; the default
    /// Processar does nothing and reports true.
    /// </summary>
    public class DeREEventoRetorno
    {
        protected MultiConexaoSybase Conexao { get; set; }
        protected 꽀.LogGrupo Log { get; set; }
        protected DeREEvento Evento { get; set; }
        protected XmlNode Node { get; set; }

        public DeREEventoRetorno(MultiConexaoSybase conexao, 꽀.LogGrupo log, XmlNode node, DeREEvento evento)
        {
            this.Conexao = conexao;
            this.Log = log;
            this.Node = node;
            this.Evento = evento;
        }

        public virtual bool Processar()
        {
            return true;
        }
    }
}
