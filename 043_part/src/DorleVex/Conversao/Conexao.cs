using System;
using System.Xml;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using DorleVex.Recursos;
using DorleVex.Util;

namespace DorleVex.Conversao
{
    /// <summary>
    /// The conversion's work on the database around a note (ProcessamentoLote). Written from its
    /// caller: ConfigurarConexao sets the connection up for the run (its settings statement);
    /// ValidarEvento tells whether an event can go (it has its key, the attribute of its fragment,
    /// and there is a receiver to send it to); ProcessarRetorno writes each event's return from the
    /// consult's answer (the event element with its key; an answer without one, as the locally
    /// resolved notes have, accepts it with code 201) and gives the note's new action, concluded (4).
    /// The run's interruption stops it between events, leaving the note's action as it was. The
    /// statements, tags and texts are read from the hidden tables or are values the project does
    /// not have, and fail there.
    /// </summary>
    internal class Conexao
    {
        private readonly MultiConexaoSybase banco;
        private readonly RepositorioHelper repositorio;
        private readonly LogConversao log;
        private readonly ProcessamentoLote processamento;

        public Conexao(MultiConexaoSybase banco, RepositorioHelper repositorio, LogConversao log, ProcessamentoLote processamento = null)
        {
            this.banco = banco;
            this.repositorio = repositorio;
            this.log = log;
            this.processamento = processamento;
        }

        public void ConfigurarConexao()
        {
            ((ConexaoDBODBC)this.banco).ExecuteCommand(new ODBCManager { CommandModel = this.repositorio.ConfiguraConexao() }, false);
        }

        public bool ValidarEvento(DadosEvento evento, DadosParaEnvio dadosEnvio)
        {
            return evento != null && !string.IsNullOrEmpty(evento.Chave) && dadosEnvio != null;
        }

        public int ProcessarRetorno(Nota nota, XmlDocument documento)
        {
            foreach (DadosEvento evento in nota.Eventos)
            {
                if (this.processamento != null && !this.processamento.ContinuarProcessamento())
                {
                    return nota.Acao;
                }
                int codigo = 201;
                string mensagem = Constantes.Strings.EMPTY;
                foreach (XmlNode no in documento.GetElementsByTagName(Constantes.XML.TAG_EVENTO_RETORNO))
                {
                    XmlNode chave = no[Constantes.XML.TAG_CHAVE_EVENTO];
                    if (chave != null && chave.InnerText == evento.Chave)
                    {
                        codigo = Convert.ToInt32(no[Constantes.XML.TAG_CODIGO_RETORNO].InnerText);
                        mensagem = no[Constantes.XML.TAG_MENSAGEM_RETORNO].InnerText;
                    }
                }
                evento.CodigoRetorno = codigo;
                evento.MensagemRetorno = mensagem;
                ODBCManager comando = new ODBCManager { CommandModel = this.repositorio.AtualizaRetornoEvento() };
                comando.AddArgumentsValue(Constantes.Tabelas.Colunas.CODIGO_RETORNO, codigo);
                comando.AddArgumentsValue(Constantes.Tabelas.Colunas.MENSAGEM_RETORNO, mensagem);
                comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_LOTE, evento.ID);
                comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SEQUENCIA, evento.Sequencia);
                ((ConexaoDBODBC)this.banco).ExecuteCommand(comando, true);
                this.log.Registrar(nota, Mensagens.MENSAGEM_RETORNO_EVENTO + evento.Chave + Constantes.Strings.SEPARADOR + codigo.ToString(), false);
            }
            return 4;
        }
    }
}
