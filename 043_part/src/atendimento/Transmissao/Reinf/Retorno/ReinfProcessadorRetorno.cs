/*
 * Reads an XML answer to a batch and writes each returned event to the database. ProcessarRetorno
 * parses the text set through SetXmlRetorno and reads the overall response code. Only for the two
 * codes that carry events does it hand the document to ProcessarEventos, which walks the event
 * nodes and calls GravarEvento for each matching child. GravarEvento builds a ReinfEnvioLote,
 * matches it by protocol, records the result and dispatches it to a per-code updater, then to a
 * totalizer on success or to occurrence loading on error. The successful events are collected in a
 * list that decides which follow-up calls on 꼻꽱 run, and the current event node is state shared
 * between ProcessarEventos and GravarEvento.
 */
using 꼻;
using 꽀;
using 꽇;
using atendimento.Enums;
using atendimento.Transmissao.Reinf;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;

namespace atendimento.Transmissao.Reinf.Retorno
{
    public class ReinfProcessadorRetorno
    {
        /// <summary>
        /// The protocol is the key CarregarPorProtocolo later uses to match each event. The event
        /// list starts empty, and SetXmlRetorno must be called before ProcessarRetorno.
        /// </summary>
        public ReinfProcessadorRetorno(MultiConexaoSybase conexao, LogGrupo log, ControleDestino controle, EnvioReinf envio, string protocolo)
        {
            #region Propriedades
            this.conexao = conexao;
            this.eventos = new List<ReinfEnvioLote>();
            this.envio = envio;
            this.controle = controle;
            this.log = log;
            this.protocolo = protocolo;
            #endregion
        }

        #region Propriedades
        private MultiConexaoSybase conexao;
        private LogGrupo log;
        private ControleDestino controle;
        private EnvioReinf envio;
        private List<ReinfEnvioLote> eventos;
        private string protocolo;
        /// <summary>
        /// ProcessarEventos sets this to the first child of the current event node, and
        /// GravarEvento stores its InnerXml, so it is meaningful only inside that loop.
        /// </summary>
        private XmlNode noEvento;
        private string xmlRetorno;
        #endregion
        private MultiConexaoSybase GetConexao()
        {
            return this.conexao;
        }
        private void SetConexao(MultiConexaoSybase valor)
        {
            this.conexao = valor;
        }
        private LogGrupo GetLog()
        {
            return this.log;
        }
        private void SetLog(LogGrupo valor)
        {
            this.log = valor;
        }
        private ControleDestino GetControle()
        {
            return this.controle;
        }
        private void SetControle(ControleDestino valor)
        {
            this.controle = valor;
        }
        public EnvioReinf GetEnvio()
        {
            return this.envio;
        }
        private void SetEnvio(EnvioReinf valor)
        {
            this.envio = valor;
        }
        private List<ReinfEnvioLote> GetEventos()
        {
            return this.eventos;
        }
        private void SetEventos(List<ReinfEnvioLote> valor)
        {
            this.eventos = valor;
        }
        public string GetProtocolo()
        {
            return this.protocolo;
        }
        private void SetProtocolo(string valor)
        {
            this.protocolo = valor;
        }
        private XmlNode GetNoEvento()
        {
            return this.noEvento;
        }
        private void SetNoEvento(XmlNode valor)
        {
            this.noEvento = valor;
        }
        public string GetXmlRetorno()
        {
            return this.xmlRetorno;
        }
        public void SetXmlRetorno(string valor)
        {
            this.xmlRetorno = valor;
        }
        public ReinfCdResposta ProcessarRetorno()
        {
            // SemTag comes back if the XML fails to load, the response tag is absent or its code
            // fails to parse, because each of those leaves this value untouched.
            ReinfCdResposta resposta = ReinfCdResposta.SemTag;

            try
            {
                XmlDocument documento = new XmlDocument();
                documento.LoadXml(this.GetXmlRetorno());

                XmlNodeList lista = documento.GetElementsByTagName(Constantes.꼻꽮());
                // XmlNodeList yields null for an index past the end, so a document without the tag
                // reaches the null check instead of throwing.
                XmlNode noResposta = lista[0];

                if (noResposta != null)
                {
                    resposta = (ReinfCdResposta)Enum.Parse(typeof(ReinfCdResposta), noResposta[Constantes.꾅꼘()].InnerText);
                    string sDescResposta = noResposta[Constantes.꾅꼣()].InnerText;
                }

                // Only these two codes lead to per-event processing, and any other parsed code is
                // returned as is. ProcessarEventos may replace the code with EmProcessamento when
                // the control reports a stop.
                if (resposta == ReinfCdResposta.PossuiOcorrenciasEvento || resposta == ReinfCdResposta.ProcessadoComSucesso)
                {
                    resposta = this.ProcessarEventos(documento, resposta);

                    // The list holds only events returned as Sucesso, so a batch where every event
                    // failed triggers no follow-up call.
                    if (this.GetEventos().Count > 0)
                    {
                        bool possuiEventosTabela = this.PossuiEventosNaFaixa(1000);
                        bool possuiEventosPeriodicos = this.PossuiEventosNaFaixa(2000);
                        bool possuiEventosRetencao = this.PossuiEventosNaFaixa(4000);

                        // Codes in the 1000 range trigger both calls, 2000 codes only the one with
                        // 2, and 4000 codes only the one with 4. Example: a lone successful 2010
                        // makes only the call with 2, while a 1070 makes both.
                        if (possuiEventosTabela || possuiEventosPeriodicos)
                        {
                            꼻꽱.꽀(this.GetConexao(), this.GetLog(), this.GetEnvio().꽀(), this.GetProtocolo(), 2);
                        }
                        if (possuiEventosTabela || possuiEventosRetencao)
                        {
                            꼻꽱.꽀(this.GetConexao(), this.GetLog(), this.GetEnvio().꽀(), this.GetProtocolo(), 4);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.GetLog().GravarLog(Constantes.꼹꼫() + this.GetEnvio().꽀().ToString() + Constantes.꾅꽺() + ex.Message, 1, 0, SolutionCodes.None);
            }

            return resposta;
        }

        /// <summary>
        /// Turns a range start into an inclusive minimum and an exclusive maximum and tests the
        /// collected events; any other argument returns false. Example: 2010 counts because 2000
        /// &lt;= 2010 &lt; 2098.
        /// </summary>
        private bool PossuiEventosNaFaixa(int nCdEvento)
        {
            int nEventoMin = 0;
            int nEventoMax = 0;
            switch (nCdEvento)
            {
                case 1000:
                    nEventoMin = 1000;
                    nEventoMax = 1099;
                    break;
                case 2000:
                    nEventoMin = 2000;
                    nEventoMax = 2098;
                    break;
                case 4000:
                    nEventoMin = 4000;
                    nEventoMax = 4099;
                    break;
                default:
                    return false;
            }

            return this.GetEventos().Any(evento => evento.GetCodigoTransmissao() >= nEventoMin && evento.GetCodigoTransmissao() < nEventoMax);
        }


        /// <summary>
        /// Takes the first child of every Constantes.꽼꽉() element as the event node and scans the
        /// children of that node's first child; only children named by one of four Constantes
        /// values are processed.
        /// </summary>
        private ReinfCdResposta ProcessarEventos(XmlDocument documento, ReinfCdResposta resposta)
        {
            XmlNodeList nos = documento.GetElementsByTagName(Constantes.꽼꽉());
            foreach (XmlNode no in nos)
            {
                this.SetNoEvento(no.FirstChild);

                foreach (XmlNode filho in this.GetNoEvento().FirstChild.ChildNodes)
                {
                    // The stop flag is checked before each child, so a stop abandons all remaining
                    // children and nodes and reports EmProcessamento, while events already
                    // processed stay written.
                    if (this.GetControle().Parado() == false)
                    {
                        if (filho.Name == Constantes.꼹꽤() || filho.Name == Constantes.꼹꾂() || filho.Name == Constantes.꼹꽖() || filho.Name == Constantes.꼹꾔())
                        {
                            this.ProcessarEvento(filho);
                        }
                    }
                    else
                    {
                        return ReinfCdResposta.EmProcessamento;
                    }
                }
            }

            return resposta;
        }

        #region Métodos Privados
        /// <summary>
        /// An exception from one event is logged with the envio value, and the loop continues with
        /// the next child.
        /// </summary>
        private GeneralReturns ProcessarEvento(XmlNode no)
        {
            try
            {
                this.GravarEvento(no);
            }
            catch (Exception ex)
            {
                this.GetLog().GravarLog(Constantes.꼹꽢() + this.GetEnvio().꽀().ToString() + Constantes.꾅꽺() + ex.Message, 1, 0, SolutionCodes.None);
            }

            return GeneralReturns.Success;
        }

        private bool GravarEvento(XmlNode no)
        {
            // The code taken from the envio is overwritten below by the event's own code, which is
            // the one every later step uses.
            ReinfEnvioLote evento = new ReinfEnvioLote(this.GetConexao(), this.GetLog(), this.GetEnvio());
            evento.SetXmlRetorno(this.GetNoEvento().InnerXml);
            evento.SetTipoRetorno(this.GetEnvio().꽫());
            evento.SetCodigoTransmissao(this.GetEnvio().꼻());

            evento.SetCdRetorno((ReinfCdRetorno)Enum.Parse(typeof(ReinfCdRetorno), no[Constantes.꼹꾋()][Constantes.꽼꽚()][Constantes.꽼꼪()].InnerText));

            string sEvento = no[Constantes.꽼꽓()][Constantes.꼹꽐()].InnerText;
            // Keeps the last four characters: text ending in 1070 gives 1070, which makes
            // AtualizarTabela pick ReinfAtualizadorR1070. Text shorter than four characters makes
            // Substring throw, and ProcessarEvento logs that.
            evento.SetCodigoTransmissao(Convert.ToInt32(sEvento.Substring(sEvento.Length - 4)));

            evento.SetIdentificadorLote(no[Constantes.꽼꽓()][Constantes.꼹꼾()].InnerText);
            evento.SetDescricaoResposta(no[Constantes.꽼꽓()][Constantes.꾖()].InnerText);

            // The message element is optional, so it is read only when present.
            if (no[Constantes.꽼꽓()][Constantes.꼹꼩()] != null)
            {
                evento.SetMensagemRetorno(no[Constantes.꽼꽓()][Constantes.꼹꼩()].InnerText);
            }

            //Verificando se o registro é valido
            if (evento.CarregarPorProtocolo(this.GetProtocolo()))
            {
                // Only an event that loads by protocol is written; otherwise the parsed data is
                // dropped. Status and return are recorded before the per-code table update.
                evento.AtualizarSituacaoRetorno();
                evento.GravarRetorno();

                this.AtualizarTabela(evento);

                // Sucesso feeds the totalizer and the success list. Erro starts a fresh occurrence
                // list, so only this answer's occurrences are written. EmProcessamento stops after
                // the table update.
                switch (evento.GetCdRetorno())
                {
                    case ReinfCdRetorno.Sucesso:
                        this.GravarTotalizadores(no, evento);
                        this.GetEventos().Add(evento);
                        break;
                    case ReinfCdRetorno.Erro:
                        evento.SetOcorrencias(new List<ReinfOcorrencia>());
                        this.CarregarOcorrencias(no, ref evento);
                        evento.GravarOcorrencias();
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Only codes 1050, 1070 and 3010 have an updater, so every other code leaves the tables
        /// untouched.
        /// </summary>
        private bool AtualizarTabela(ReinfEnvioLote evento)
        {
            switch (evento.GetCodigoTransmissao())
            {
                case 1050:
                    {
                        ReinfAtualizadorR1050 atualizadorR1050 = new ReinfAtualizadorR1050(this.GetConexao(), this.GetLog(), evento);
                        atualizadorR1050.Atualizar();
                    }
                    break;
                case 1070:
                    {
                        ReinfAtualizadorR1070 atualizadorR1070 = new ReinfAtualizadorR1070(this.GetConexao(), this.GetLog(), evento);
                        atualizadorR1070.Atualizar();
                    }
                    break;
                case 3010:
                    {
                        ReinfAtualizadorR3010 atualizadorR3010 = new ReinfAtualizadorR3010(this.GetConexao(), this.GetLog(), evento);
                        atualizadorR3010.꼨();
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Reads the attribute named by Constantes.꽍꽂() and adds one ReinfOcorrencia for each
        /// occurrence element that has children. Fields are matched by name, and for the
        /// Constantes.꼹꼮() field only the last four characters are kept, as an integer.
        /// </summary>
        private bool CarregarOcorrencias(XmlNode no, ref ReinfEnvioLote evento)
        {
            try
            {
                string sId = no.Attributes[Constantes.꽍꽂()].InnerText;

                XmlNodeList lista = no[Constantes.꼹꾋()][Constantes.꽼꽚()].GetElementsByTagName(Constantes.꼹꼘());
                foreach (XmlNode noOcorrencia in lista)
                {
                    if (noOcorrencia.HasChildNodes)
                    {
                        ReinfOcorrencia ocorrencia = new ReinfOcorrencia();

                        ocorrencia.꼻(sId);
                        ocorrencia.꼨(Constantes.꽼꼮());

                        foreach (XmlNode campo in noOcorrencia.ChildNodes)
                        {
                            if (campo.Name == Constantes.꼹꼣())
                            {
                                ocorrencia.꽫(campo.InnerText);
                            }
                            if (campo.Name == Constantes.꼹꼮())
                            {
                                string sEvento = campo.InnerText.ToString();
                                int nEvento = Convert.ToInt32(sEvento.Substring(sEvento.Length - 4));
                                ocorrencia.꽫(nEvento);
                            }
                            if (campo.Name == Constantes.꼹꾗())
                            {
                                ocorrencia.꽀(campo.InnerText);
                            }
                        }

                        evento.GetOcorrencias().Add(ocorrencia);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure stops the loop, but occurrences added before it stay in the list and
                // are still written by GravarOcorrencias, because the exception is logged here and
                // not passed on.
                this.GetLog().GravarLog(Constantes.꼹꽯() + this.GetEnvio().꽀().ToString() + Constantes.꾅꽺() + ex.Message, 1, 0, SolutionCodes.None);
            }

            return true;
        }

        /// <summary>
        /// Picks an ImportadorXml subclass by code and hands it the raw event node; a code with no
        /// case leaves it null and returns true.
        /// </summary>
        private bool GravarTotalizadores(XmlNode no, ReinfEnvioLote evento)
        {
            bool bv = true;

            try
            {
                MigracaoDocumentos.ImportadorXml totalizador = null;

                switch (evento.GetCodigoTransmissao())
                {
                    case 2010:
                        totalizador = new MigracaoDocumentos.Importadores.ImportadorGrupos(this.GetConexao(), this.GetLog(), no, evento);
                        break;
                    case 2020:
                        totalizador = new MigracaoDocumentos.Importadores.ImportadorItens(this.GetConexao(), this.GetLog(), no, evento);
                        break;
                    case 2040:
                        totalizador = new MigracaoDocumentos.Importadores.ImportadorLancamentos(this.GetConexao(), this.GetLog(), no, evento);
                        break;
                    case 2050:
                        totalizador = new MigracaoDocumentos.Importadores.ImportadorValores(this.GetConexao(), this.GetLog(), no, evento);
                        break;
                    case 2055:
                        totalizador = new TotalizadorReinf2055(this.GetConexao(), this.GetLog(), no, evento);
                        break;
                    case 2060:
                        totalizador = new TotalizadorReinf2060(this.GetConexao(), this.GetLog(), no, evento);
                        break;
                    case 2099:
                        totalizador = new TotalizadorReinf2099(this.GetConexao(), this.GetLog(), no, evento);
                        break;
                    case 3010:
                        totalizador = new TotalizadorReinf3010(this.GetConexao(), this.GetLog(), no, evento);
                        break;
                    case 4099:
                        totalizador = new TotalizadorReinf4099(this.GetConexao(), this.GetLog(), no, evento);
                        break;
                }

                if (totalizador != null)
                {
                    bv = totalizador.Processar();
                }
            }
            catch (Exception ex)
            {
                this.GetLog().GravarLog(Constantes.꼹꽻() + this.GetEnvio().꽀().ToString() + Constantes.꾅꽺() + ex.Message, 1, 0, SolutionCodes.None);
            }

            // The result is true unless Processar returned false; an exception is logged and still
            // yields true.
            return bv;
        }
        #endregion
    }
}
