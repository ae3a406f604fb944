using System;
using System.Data;
using System.Xml;
using atendimento;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽀
{
    /// <summary>
    /// Runs one action (Acao) of a group against its destination: the service's counterpart of the
    /// window's ProcessarAcao (058). The worker hands it the action and its helpers; the send and
    /// receive paths dispatch on the action type and destination, and the concrete processors
    /// override the paths they serve. A path this base does not serve answers Error (or None for
    /// a destination without one), as ProcessarAcao's do.
    /// </summary>
    public class ProcessarAcaoServico
    {
        public LogGrupo Log;
        public ControleDestino ControleDestino;
        public DadosAcaoServico Acao;
        public MultiConexaoSybase Conexao;
        public StatusGruposServico StatusGrupos;
        public global::꽷.RequisicaoOnvioServico ClienteServico;
        public global::꽫.꽫꽢 Notificador;
        public RoteadorSolicitacoes Roteador;
        public global::꽷.MontarSelectOnvioServico MontadorSelect;
        public global::꽷.AcaoCargaInicialOnvioServico ProcessadorTransferencia;
        public ControleXmlServico ControleXml;
        public global::꽇.LeitorRespostaApi LeitorRespostaApi;

        /// <summary>The action as the Onvio processors use it.</summary>
        protected global::꽷.DadosAcaoOnvioServico AcaoOnvio()
        {
            return this.Acao as global::꽷.DadosAcaoOnvioServico;
        }

        /// <summary>The action's select builder (the MontadorSelect field).</summary>
        protected global::꽷.MontarSelectOnvioServico MontadorSelectOnvio()
        {
            return this.MontadorSelect;
        }

        /// <summary>
        /// The select of the action's record (ProcessarAcao.montarSelect): FIRST when asked, its
        /// filter built on the given field.
        /// </summary>
        protected string MontarSelect(bool primeiro, string campo)
        {
            return new MontarSelectServico(this.Conexao, this.Acao).MontarSelect(primeiro, campo);
        }

        /// <summary>
        /// The action's document from its select (ProcessarAcao.montarXml), by the destination's
        /// builder, tied to this action's connection, data and log.
        /// </summary>
        protected BuildXMLResult MontarXml(string select, out string xml)
        {
            this.ControleXml.DefinirConexao(this.Conexao);
            this.ControleXml.DefinirAcao(this.Acao);
            this.ControleXml.DefinirLog(this.Log);
            return this.ControleXml.MontarXml(select, out xml);
        }

        /// <summary>The destination's service client.</summary>
        protected global::꽷.RequisicaoOnvioServico ClienteDestino()
        {
            return this.ClienteServico;
        }

        /// <summary>
        /// Sends one action (ProcessarAcao.processarLinhaAcao): inserts and deactivations go through
        /// the send path, deletions through the delete path; an Error is recorded in the errors
        /// table, except for Garvelia, whose processors record it themselves.
        /// </summary>
        public virtual GeneralReturns ProcessarLinhaAcao(DestinationType destino)
        {
            GeneralReturns retorno = GeneralReturns.Error;
            this.Inicializar();
            switch (this.Acao.TipoAcao())
            {
                case ActionType.Insert:
                    retorno = this.ProcessarEnvio(destino);
                    break;
                case ActionType.Delete:
                    retorno = this.ProcessarExclusao(destino);
                    break;
            }
            if (destino != DestinationType.Garvelia && retorno == GeneralReturns.Error)
            {
                this.InserirErro();
            }
            return retorno;
        }

        /// <summary>Receives for the action's table (ProcessarAcao.processarRecebimento).</summary>
        public virtual GeneralReturns ProcessarRecebimento(DestinationType destino)
        {
            this.Inicializar();
            if (destino == DestinationType.AuditorAsis)
            {
                return GeneralReturns.Error;
            }
            return this.ProcessarRecebimentoDA();
        }

        /// <summary>Receive of the office service's data (processarRecebimentoDA).</summary>
        protected virtual GeneralReturns ProcessarRecebimentoDA()
        {
            return GeneralReturns.Error;
        }

        /// <summary>Send path by destination (processaEnvio): None for a destination without one.</summary>
        protected virtual GeneralReturns ProcessarEnvio(DestinationType destino)
        {
            return destino == DestinationType.DorleVex ? this.ProcessarEnvioDA() : GeneralReturns.None;
        }

        /// <summary>Delete path by destination (processaExclusao): None for a destination without one.</summary>
        protected virtual GeneralReturns ProcessarExclusao(DestinationType destino)
        {
            return destino == DestinationType.DorleVex ? this.ProcessarExclusaoDA() : GeneralReturns.None;
        }

        /// <summary>Send to the office service (processaEnvioDA).</summary>
        protected virtual GeneralReturns ProcessarEnvioDA()
        {
            return GeneralReturns.Error;
        }

        /// <summary>Delete in the office service (processaExclusaoDA).</summary>
        protected virtual GeneralReturns ProcessarExclusaoDA()
        {
            return GeneralReturns.Error;
        }

        /// <summary>Whether the group must wait for the priority group (none here).</summary>
        protected virtual bool AguardarGrupoPrincipal()
        {
            return false;
        }

        /// <summary>
        /// Posts an XML to the office service with the session (ControleRequisicao.realizarRequisicao):
        /// success stores the returned protocol in the action; a warning code writes the warning; any
        /// other code, or a failed request, is an Error with the returned message in the action.
        /// </summary>
        protected virtual GeneralReturns EnviarXml(string xml)
        {
            string resposta;
            try
            {
                RequisicaoRestServico requisicao = new RequisicaoRestServico(DadosSessaoServico.UrlAtendimento, RequisicaoRESTFul.EMethod.POST);
                requisicao.SetContentType(RequisicaoRESTFul.MediaType.AppFormUrlEncoded);
                requisicao.SetPostData("ps_sessao=" + DadosSessaoServico.SessionId + "&ps_xml=" + ControleRequisicao.codificaValorPost(xml));
                resposta = requisicao.Enviar(string.Empty).GetConteudo();
            }
            catch (Exception ex)
            {
                this.Acao.DefinirErro(ex.Message);
                return GeneralReturns.Error;
            }

            XmlReturns codigo = XmlReturns.Error;
            string mensagem = string.Empty;
            long protocolo = 0;
            try
            {
                XmlDocument documento = new XmlDocument();
                documento.LoadXml(resposta);
                XmlNode retorno = documento.SelectSingleNode("root/retorno");
                codigo = (XmlReturns)Convert.ToInt64(retorno.SelectSingleNode("numero").InnerText);
                mensagem = retorno.SelectSingleNode("mensagem")?.InnerText ?? string.Empty;
                XmlNode noProtocolo = retorno.SelectSingleNode("protocolo");
                if (noProtocolo != null)
                {
                    protocolo = Convert.ToInt64(noProtocolo.InnerText);
                }
            }
            catch (Exception ex)
            {
                mensagem = ex.Message;
            }

            switch (codigo)
            {
                case XmlReturns.RequestOk:
                    this.Acao.DefinirSequencialRecebimento(protocolo);
                    return GeneralReturns.Success;
                case XmlReturns.WarningOnly:
                case XmlReturns.WarningResendInformation:
                    InteracaoBancoServico avisos = new InteracaoBancoServico(this.Conexao);
                    avisos.Acao = this.Acao;
                    avisos.InserirAviso(DestinationType.DorleVex, codigo == XmlReturns.WarningOnly ? WarningType.OnlyWarning : WarningType.ResendInformation, false, string.Empty, true);
                    return GeneralReturns.Warning;
                default:
                    this.Acao.DefinirErro(mensagem);
                    return GeneralReturns.Error;
            }
        }

        /// <summary>
        /// Records the action's error (ProcessarAcao.inserirErro) in the errors table of the
        /// office service's destination.
        /// </summary>
        public virtual void InserirErro()
        {
            DadosTabelaServico tabela = this.Acao.Tabela();
            ODBCManager comando = new ODBCManager
            {
                CommandModel = "INSERT INTO BETHADBA." + Selects.getNomeTabelaErros(DestinationType.DorleVex)
                    + " (CODIGO_TABELA, CODIGO_ACAO, CODIGO_GRUPO, CODI_EMP, MENSAGEM) VALUES (?, ?, ?, ?, ?)"
            };
            comando.AddArgumentsValue("CODIGO_TABELA", tabela != null ? (int)tabela.Tabela() : 0);
            comando.AddArgumentsValue("CODIGO_ACAO", this.Acao.CodigoAcao());
            comando.AddArgumentsValue("CODIGO_GRUPO", tabela != null ? (int)tabela.Grupo() : 0);
            comando.AddArgumentsValue("CODI_EMP", this.Acao.CodigoEmpresa());
            comando.AddArgumentsValue("MENSAGEM", this.Acao.Erro() ?? string.Empty);
            this.Conexao.ExecuteCommand(comando);
        }

        /// <summary>Starts from an empty action (ProcessarAcao.criarAcaoPadrao).</summary>
        public virtual void CriarAcaoPadrao()
        {
            this.Acao = new DadosAcaoServico();
        }

        /// <summary>
        /// Ties the action's log to the action before each run (ProcessarAcao.inicializa).
        /// </summary>
        public void Inicializar()
        {
            if (this.Acao != null && this.Log != null)
            {
                this.Log.DefinirCodigoAcao(this.Acao.CodigoAcao());
            }
        }
    }
}
