/*
 * Loads the notes of one batch from the database, together with their note data, events, couriers
 * and linked documents, and then takes each note through sending, receipt recording, repeated
 * consultation and completion, logging the steps. The constructor does all of this work. It sets
 * up the connection, fills the notes list from either a selected set of sequences or the batch's
 * pending rows, and calls Processar when at least one note was loaded. Processar loops over the
 * notes and branches on each note's Acao, calling EnviarNota, ConsultarNota or ConcluirNota. Those
 * methods open, commit and roll back transactions on the shared Banco connection and update the
 * note rows through commands built by the repository helper. Between steps, ContinuarProcessamento
 * checks the controller's interruption state, the Cancelado property and the interromper flag, so
 * a stop request ends the loops early.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using DorleVex.Controller;
using DorleVex.Recursos;
using DorleVex.Util;
namespace DorleVex.Conversao
{
    /// <summary>
    /// Classe sendo responsavel por processar e manipular as informações do xml de atendimento
    /// </summary>
    class ProcessamentoLote
    {
        /// <summary>
        /// Responsavel pelo banco de manipulações
        /// </summary>
        private MultiConexaoSybase banco;
        /// <summary>
        /// Objeto de configurações
        /// </summary>
        private PropriedadesConversao propriedades;
        /// <summary>
        /// Objeto do controlador do serviço
        /// </summary>
        public ControladorServico Controlador;
        /// <summary>
        /// Objeto do lote
        /// </summary>
        private Lote lote;
        /// <summary>
        /// Responsavel por fazer o log de manipulações
        /// </summary>
        private LogConversao log;
        /// <summary>
        /// Controle para saber se o lote sai do processamento
        /// </summary>
        private bool interromper = false;
        /// <summary>
        /// Objeto do banco
        /// </summary>
        public MultiConexaoSybase Banco
        {
            get { return this.banco; }
            set { this.banco = value; }
        }
        /// <summary>
        /// Objeto de propriedades
        /// </summary>
        public PropriedadesConversao Propriedades
        {
            get { return this.propriedades; }
            set { this.propriedades = value; }
        }
        /// <summary>
        /// Objeto do lote
        /// </summary>
        public Lote Lote
        {
            get { return this.lote; }
            set { this.lote = value; }
        }
        /// <summary>
        /// Objeto de log
        /// </summary>
        public LogConversao Log
        {
            get { return this.log; }
            set { this.log = value; }
        }
        /// <summary>
        /// Objeto de helper de repositorio
        /// </summary>
        private RepositorioHelper repositorio = new RepositorioHelper();
        /// <summary>
        /// Lista de notas
        /// </summary>
        private List<Nota> notas = new List<Nota>();
        /// <summary>
        /// Runs the whole batch during construction, so creating an instance is enough to process
        /// it. The properties are assigned first because ConfigurarConexao, both loaders and
        /// Processar read them. A non-null, non-empty notasSelecionadas list takes the
        /// selected-note path; a null or empty list falls back to CarregarNotasLote. Processar runs
        /// only when the list ended up with at least one note, so an empty batch returns without
        /// sending anything.
        /// </summary>
        public ProcessamentoLote(MultiConexaoSybase banco, PropriedadesConversao propriedades, ControladorServico controlador, Lote lote, LogConversao log, List<string> notasSelecionadas = null)
        {
            this.Banco = banco;
            this.Propriedades = propriedades;
            this.Controlador = controlador;
            this.Lote = lote;
            this.Log = log;
            // Called before any note is loaded, so whatever Conexao.ConfigurarConexao does with
            // Banco and the repository helper is in place before the first query runs.
            this.ConfigurarConexao();
            if (notasSelecionadas != null && notasSelecionadas.Any())
            {
                this.notas.AddRange(this.ObterNotasSelecionadas(notasSelecionadas));
            }
            else
            {
                // The boolean returned by CarregarNotasLote is not used here; the Any check below
                // reads the list itself.
                this.CarregarNotasLote();
            }
            if (this.notas.Any())
            {
                this.Processar();
            }
        }
        /// <summary>
        /// Função para setar a conexão
        /// </summary>
        private void ConfigurarConexao()
        {
            // This Conexao receives the current instance as its fourth argument, whereas the one
            // built in MontarEventos is created without it.
            Conexao conexao = new Conexao(this.Banco, this.repositorio, this.Log, this);
            conexao.ConfigurarConexao();
        }
        /// <summary>
        /// Função para obter as notas selecionadas do lote
        /// </summary>
        private List<Nota> ObterNotasSelecionadas(List<string> notasSelecionadas)
        {
            // The repository builds the query text from the selected sequences, so only the batch
            // id is bound as an argument below. The table name is the contingency batch table
            // suffixed with the company code.
            string consulta = this.repositorio.ConsultaNotasSelecionadas(notasSelecionadas);
            ODBCManager comando = new ODBCManager
            {
                CommandModel = consulta.ToString(),
                TableName = Constantes.Tabelas.TABELA_LOTE_CONTINGENCIA + this.Propriedades.CodigoEmpresa.ToString()
            };
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_LOTE, this.Lote.Id);
            using (DataTable tabela = this.Banco.GetDataTable(comando, false))
            {
                // With no rows this returns an empty list.
                if (tabela.Rows.Count <= 0)
                {
                    return new List<Nota>();
                }
                // One Nota is built for each returned row, in the order the query returns them,
                // and that order is the order Processar later follows.
                List<Nota> notasLote = new List<Nota>();
                foreach (DataRow linha in tabela.Rows)
                {
                    int idLote = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.ID_LOTE]);
                    int sequenciaNota = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.SEQUENCIA_NOTA]);
                    int documento = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.DOCUMENTO]);
                    // Every selected note is given Acao 2, whatever value is stored, so Processar
                    // sends it straight to consultation. Events are read with the contingency flag
                    // set. Events, note data and linked documents each cost one more query per
                    // row, so n selected notes take at least 3n+1 queries before any per-event
                    // lookups for couriers, companies and return types.
                    Nota nota = new Nota
                    {
                        ID = idLote,
                        SequenciaNota = sequenciaNota,
                        Documento = documento,
                        IdDocumento = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.ID_DOCUMENTO]),
                        Acao = 2,
                        Eventos = this.ObterEventos(idLote, sequenciaNota, true),
                        DadosNota = this.ObterDadosNota(idLote, sequenciaNota),
                        NotasVinculadas = this.ObterNotasVinculadas(documento, idLote),
                        Lote = this.Lote,
                        TipoDocumento = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.TIPO_DOCUMENTO]),
                        CodigoRetornoPrevio = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.CODIGO_RETORNO_PREVIO]),
                        EventosATransferir = Convert.ToBoolean(linha[Constantes.Tabelas.Colunas.EVENTOS_A_TRANSFERIR]),
                        ModoConversaoContigencia = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.MODO_CONVERSAO]),
                        TipoConversao = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.TIPO_CONVERSAO])
                    };
                    notasLote.Add(nota);
                }
                return notasLote;
            }
        }
        /// <summary>
        /// Função para obter as notas do lote e processar as informações dele
        /// </summary>
        public bool CarregarNotasLote()
        {
            // Becomes true as soon as one row is turned into a note. The constructor ignores this
            // result and tests the notes list instead.
            bool possuiNotas = false;
            // A TipoProcessamento of 1 selects the paged form of the query, which needs three
            // extra arguments that are added further down.
            bool paginado = this.Lote.TipoProcessamento == 1;
            this.Log.Registrar(Mensagens.MENSAGEM_189 + this.Lote.Id.ToString() + Constantes.Strings.FINAL, false);
            string consulta = this.repositorio.ConsultaNotasLote(paginado);
            ODBCManager comando = new ODBCManager
            {
                CommandModel = consulta.ToString(),
                TableName = Constantes.Tabelas.TABELA_LOTE_FORMATACAO + this.Propriedades.CodigoEmpresa.ToString()
            };
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_LOTE, this.Lote.Id);
            // The three situation values 4, 6 and 7 are bound as separate arguments. Which rows
            // they admit depends on the query the repository returns.
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SITUACAO_1, 4);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SITUACAO_2, 6);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SITUACAO_3, 7);
            if (paginado)
            {
                // ModoExecucao 0 maps to modo 1 and any other value to modo 2. The terminal is
                // CodigoTerminal only when ModoExecucao is positive, and 0 otherwise. Example:
                // ModoExecucao 1 with CodigoTerminal 12 binds modo 2 and 12 to both SITUACAO and
                // TERMINAL_EXECUCAO. A negative ModoExecucao binds modo 2 with terminal 0.
                int modo = this.Propriedades.ModoExecucao == 0 ? 1 : 2;
                int terminal = this.Propriedades.ModoExecucao > 0 ? this.Propriedades.CodigoTerminal : 0;
                comando.AddArgumentsValue(Constantes.Tabelas.Colunas.MODO_EXECUCAO, modo);
                comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SITUACAO, terminal);
                comando.AddArgumentsValue(Constantes.Tabelas.Colunas.TERMINAL_EXECUCAO, terminal);
            }
            // The note query runs before the pending check, so its rows are fetched even when
            // ExisteProcessamentoPendente then causes them to be skipped.
            using (DataTable tabela = this.Banco.GetDataTable(comando, false))
            {
                // If processing is still pending for this batch or its origin batch, no note is
                // loaded and only MENSAGEM_191 is logged. A failure inside the check counts as not
                // pending, so loading goes ahead.
                if (!this.ExisteProcessamentoPendente())
                {
                    foreach (DataRow linha in tabela.Rows)
                    {
                        // The stop check runs before each row. Notes added before a stop stay in
                        // the list, and the constructor still hands them to Processar, which
                        // checks again before each note.
                        if (!this.ContinuarProcessamento())
                        {
                            this.Log.Registrar(Mensagens.MENSAGEM_188 + this.Lote.Id.ToString() + Constantes.Strings.FINAL, false);
                            break;
                        }
                        int idLote = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.ID_LOTE]);
                        int sequenciaNota = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.SEQUENCIA_NOTA]);
                        int documento = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.DOCUMENTO]);
                        // Without a company certificate, the note is loaded with Acao 8, an empty
                        // event list, no linked documents and EventosATransferir false.
                        // Processar's Acao 8 branch then concludes it, and ConcluirNota records a
                        // default return because the certificate is missing.
                        if (this.Lote.Empresa.Certificado == null)
                        {
                            this.notas.Add(new Nota
                            {
                                ID = idLote,
                                SequenciaNota = sequenciaNota,
                                Documento = documento,
                                IdDocumento = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.ID_DOCUMENTO]),
                                Acao = 8,
                                Eventos = new List<DadosEvento>(),
                                DadosNota = this.ObterDadosNota(idLote, sequenciaNota),
                                Lote = this.Lote,
                                TipoDocumento = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.TIPO_DOCUMENTO]),
                                CodigoRetornoPrevio = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.CODIGO_RETORNO_PREVIO]),
                                EventosATransferir = false,
                                ModoConversaoContigencia = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.MODO_CONVERSAO]),
                                TipoConversao = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.TIPO_CONVERSAO])
                            });
                            possuiNotas = true;
                        }
                        else
                        {
                            // With a certificate, the stored ACAO column is used, and the events,
                            // note data and linked documents are read. Events use the
                            // non-contingency query here, unlike the selected-note path.
                            this.notas.Add(new Nota
                            {
                                ID = idLote,
                                SequenciaNota = sequenciaNota,
                                Documento = documento,
                                IdDocumento = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.ID_DOCUMENTO]),
                                Acao = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.ACAO]),
                                Eventos = this.ObterEventos(idLote, sequenciaNota, false),
                                DadosNota = this.ObterDadosNota(idLote, sequenciaNota),
                                NotasVinculadas = this.ObterNotasVinculadas(documento, idLote),
                                Lote = this.Lote,
                                TipoDocumento = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.TIPO_DOCUMENTO]),
                                CodigoRetornoPrevio = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.CODIGO_RETORNO_PREVIO]),
                                EventosATransferir = Convert.ToBoolean(linha[Constantes.Tabelas.Colunas.EVENTOS_A_TRANSFERIR]),
                                ModoConversaoContigencia = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.MODO_CONVERSAO]),
                                TipoConversao = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.TIPO_CONVERSAO])
                            });
                            possuiNotas = true;
                        }
                    }
                }
                else
                {
                    this.Log.Registrar(Mensagens.MENSAGEM_191 + this.Lote.Id.ToString() + Constantes.Strings.FINAL, false);
                }
            }
            // The logged count is the size of the whole list. CarregarNotasLote is public, so a
            // second call would append to notes that are already there.
            this.Log.Registrar(Mensagens.MENSAGEM_193 + this.Lote.Id.ToString() + Constantes.Strings.SEPARADOR + this.notas.Count.ToString() + Constantes.Strings.FINAL, false);
            return possuiNotas;
        }
        /// <summary>
        /// Função para retornar as informações da nota
        /// </summary>
        public DadosNota ObterDadosNota(int idLote, int sequenciaNota)
        {
            // Only the first returned row is read. With no rows the method returns null, and
            // Processar handles that by registering a disagreement or concluding the note and then
            // leaving its loop.
            string consulta = Constantes.Strings.EMPTY;
            DadosNota dadosNota = null;
            consulta = this.repositorio.ConsultaDadosNota();
            ODBCManager comando = new ODBCManager
            {
                CommandModel = consulta.ToString(),
                TableName = Constantes.Tabelas.TABELA_NOTA_FORMATACAO + this.Propriedades.CodigoEmpresa.ToString()
            };
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_LOTE, idLote);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SEQUENCIA_NOTA, sequenciaNota);
            using (DataTable tabela = this.Banco.GetDataTable(comando, false))
            {
                // Convert.ToInt32 and Convert.ToDateTime throw on DBNull values, so a null in any
                // of these columns makes the call fail instead of returning partial data.
                if (tabela.Rows.Count > 0)
                {
                    dadosNota = new DadosNota();
                    dadosNota.ID = Convert.ToInt32(tabela.Rows[0][Constantes.Tabelas.Colunas.ID_LOTE]);
                    dadosNota.SequenciaNota = Convert.ToInt32(tabela.Rows[0][Constantes.Tabelas.Colunas.SEQUENCIA_NOTA]);
                    dadosNota.IdNota = Convert.ToInt32(tabela.Rows[0][Constantes.Tabelas.Colunas.ID_NOTA]);
                    dadosNota.XmlEnvio = tabela.Rows[0][Constantes.Tabelas.Colunas.XML_ENVIO].ToString();
                    dadosNota.CodigoRetornoEnvio = Convert.ToInt32(tabela.Rows[0][Constantes.Tabelas.Colunas.CODIGO_RETORNO_ENVIO]);
                    dadosNota.MensagemRetornoEnvio = tabela.Rows[0][Constantes.Tabelas.Colunas.MENSAGEM_RETORNO_ENVIO].ToString();
                    dadosNota.DataEnvio = Convert.ToDateTime(tabela.Rows[0][Constantes.Tabelas.Colunas.DATA_ENVIO]);
                    dadosNota.Recibo = tabela.Rows[0][Constantes.Tabelas.Colunas.RECIBO].ToString();
                    dadosNota.CodigoRetornoConsulta = Convert.ToInt32(tabela.Rows[0][Constantes.Tabelas.Colunas.CODIGO_RETORNO_CONSULTA]);
                    dadosNota.MensagemRetornoConsulta = tabela.Rows[0][Constantes.Tabelas.Colunas.MENSAGEM_RETORNO_CONSULTA].ToString();
                    dadosNota.DataConsulta = Convert.ToDateTime(tabela.Rows[0][Constantes.Tabelas.Colunas.DATA_CONSULTA]);
                    dadosNota.XmlRetornoConsulta = tabela.Rows[0][Constantes.Tabelas.Colunas.XML_RETORNO_CONSULTA].ToString();
                    dadosNota.XmlRetornoEnvio = tabela.Rows[0][Constantes.Tabelas.Colunas.XML_RETORNO_ENVIO].ToString();
                }
            }
            return dadosNota;
        }
        /// <summary>
        /// Função para retornar a lista de eventos
        /// </summary>
        public List<DadosEvento> ObterEventos(int idLote, int sequenciaNota, bool contingencia = false)
        {
            string consulta = Constantes.Strings.EMPTY;
            List<DadosEvento> eventos = new List<DadosEvento>();
            // ConsultaEventos is always asked for its first form (true) together with the
            // contingency flag. The arguments fix ID_FONTE to 0, both situation arguments to 8 and
            // the page number to 1.
            consulta = this.repositorio.ConsultaEventos(true, contingencia);
            ODBCManager comando = new ODBCManager
            {
                CommandModel = consulta.ToString(),
                TableName = Constantes.Tabelas.TABELA_NOTA_FORMATACAO + this.Propriedades.CodigoEmpresa.ToString()
            };
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_LOTE, idLote);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SEQUENCIA_NOTA, sequenciaNota);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_FONTE, 0);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SITUACAO_1, 8);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SITUACAO_2, 8);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.NUMERO_PAGINA, 1);
            using (DataTable tabela = this.Banco.GetDataTable(comando, false))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    // The values read here feed the derived fields further down: the history flag,
                    // the company lookup and the return type.
                    int idLoteEvento = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.ID_LOTE]);
                    int sequencia = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.SEQUENCIA]);
                    int documento = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.DOCUMENTO]);
                    int status = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.STATUS]);
                    string chave = linha[Constantes.Tabelas.Colunas.CHAVE].ToString();
                    string xml = linha[Constantes.Tabelas.Colunas.XML].ToString();
                    // An event is marked as history only when the batch's Historico is 1, the
                    // event status is 1, and the document is neither 1000 nor 1020. Example:
                    // Historico 1, status 1 and documento 2200 give true; the same values with
                    // documento 1020 give false.
                    bool historico = this.Lote.Historico == 1 && status == 1 && documento != 1000 && !(documento == 1020);
                    // Each event triggers further queries while it is built. ObterEntregadores
                    // runs for every event. ObterEmpresa queries only for documents 3000 and 3500.
                    // ObterTipoRetorno queries only for status 1 with a non-empty key and one of
                    // the documents it lists.
                    eventos.Add(new DadosEvento
                    {
                        ID = idLoteEvento,
                        Sequencia = sequencia,
                        Descricao = linha[Constantes.Tabelas.Colunas.DESCRICAO].ToString(),
                        Documento = documento,
                        Situacao = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.SITUACAO]),
                        Identificador = linha[Constantes.Tabelas.Colunas.IDENTIFICADOR].ToString(),
                        Chave = chave,
                        Numero = linha[Constantes.Tabelas.Colunas.NUMERO].ToString(),
                        Xml = xml,
                        Cnpj = linha[Constantes.Tabelas.Colunas.CNPJ].ToString(),
                        CodigoRetorno = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.CODIGO_RETORNO]),
                        MensagemRetorno = linha[Constantes.Tabelas.Colunas.MENSAGEM_RETORNO].ToString(),
                        IdFonte = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.ID_FONTE]),
                        Terminal = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.TERMINAL]),
                        SequenciaNota = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.SEQUENCIA_NOTA]),
                        Entregadores = this.ObterEntregadores(idLoteEvento, sequencia),
                        Empresa = this.ObterEmpresa(xml, documento),
                        DataCriacao = Convert.ToDateTime(linha[Constantes.Tabelas.Colunas.DATA_CRIACAO]),
                        DataTransmissao = Convert.ToDateTime(linha[Constantes.Tabelas.Colunas.DATA_TRANSMISSAO]),
                        Hora = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.HORA]),
                        TipoTransmissao = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.TIPO_TRANSMISSAO]),
                        Status = status,
                        TipoRetorno = this.ObterTipoRetorno(documento, status, chave),
                        DataAlteracao = Convert.ToDateTime(linha[Constantes.Tabelas.Colunas.DATA_ALTERACAO]),
                        Historico = historico
                    });
                }
            }
            return eventos;
        }
        /// <summary>
        /// Função para retornar os entregadores do evento
        /// </summary>
        public List<DadosEntregador> ObterEntregadores(int idLote, int sequencia)
        {
            string consulta = Constantes.Strings.EMPTY;
            List<DadosEntregador> entregadores = new List<DadosEntregador>();
            // Couriers are matched by the event's batch id and event sequence, not by the note
            // sequence. A missing row gives an empty list rather than null.
            consulta = this.repositorio.ConsultaEntregadores();
            ODBCManager comando = new ODBCManager
            {
                CommandModel = consulta.ToString(),
                TableName = Constantes.Tabelas.TABELA_LOTE_FORMATACAO_ENTREGADOR + this.Propriedades.CodigoEmpresa.ToString()
            };
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_LOTE, idLote);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SEQUENCIA, sequencia);
            using (DataTable tabela = this.Banco.GetDataTable(comando, false))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    entregadores.Add(new DadosEntregador
                    {
                        ID = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.ID_LOTE]),
                        Sequencia = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.SEQUENCIA]),
                        IdNota = Convert.ToInt32(linha[Constantes.Tabelas.Colunas.ID_NOTA]),
                        Identificador = linha[Constantes.Tabelas.Colunas.IDENTIFICADOR].ToString(),
                        Chave = linha[Constantes.Tabelas.Colunas.CHAVE].ToString()
                    });
                }
            }
            return entregadores;
        }
        /// <summary>
        /// Função para retornar os dados da empresa a partir do xml do evento
        /// </summary>
        public DorleVexCTe ObterEmpresa(string xml, int documento)
        {
            // Returns null for any document other than 3000 or 3500, and also when any step
            // throws. For those two documents, when the XML has no CNPJ, the result is a
            // DorleVexCTe with its defaults rather than null. Processar only accepts these
            // documents when the first event's Empresa is non-null.
            DorleVexCTe empresa = null;
            try
            {
                if (documento == 3000 || documento == 3500)
                {
                    empresa = new DorleVexCTe();
                    // Parses the event XML. Malformed or empty XML makes LoadXml throw, and the
                    // catch below turns that into a null result.
                    string cnpj = this.ObterCnpj(xml);
                    if (cnpj != null && cnpj != Constantes.Strings.EMPTY)
                    {
                        string consulta = Constantes.Strings.EMPTY;
                        consulta = this.repositorio.ConsultaEstabelecimento();
                        ODBCManager comando = new ODBCManager
                        {
                            CommandModel = consulta.ToString(),
                            TableName = Constantes.Tabelas.TABELA_ESTABELECIMENTO_FORMATACAO + cnpj
                        };
                        comando.AddArgumentsValue(Constantes.Tabelas.Colunas.CNPJ, cnpj);
                        // Rows[0] throws when no establishment matches the CNPJ. The catch below
                        // then discards the object and logs MENSAGEM_536.
                        using (DataTable tabela = this.Banco.GetDataTable(comando, false))
                        {
                            empresa.ID = Convert.ToInt32(tabela.Rows[0][Constantes.Tabelas.Colunas.ID_LOTE]);
                            empresa.SequenciaNota = Convert.ToInt32(tabela.Rows[0][Constantes.Tabelas.Colunas.SEQUENCIA]);
                            empresa.Documento = Convert.ToInt32(tabela.Rows[0][Constantes.Tabelas.Colunas.DOCUMENTO]);
                            empresa.Identificador = tabela.Rows[0][Constantes.Tabelas.Colunas.IDENTIFICADOR].ToString();
                            empresa.Chave = tabela.Rows[0][Constantes.Tabelas.Colunas.CHAVE].ToString();
                            // Software and CodigoDocumento are both set to 0 here, so the document
                            // lookup below runs exactly when DOCUMENTO_PADRAO equals 0.
                            empresa.Software = 0;
                            empresa.Cnpj = cnpj;
                            empresa.CodigoDocumento = 0;
                        }
                        if (empresa != null && empresa.CodigoDocumento == Constantes.Documento.DOCUMENTO_PADRAO)
                        {
                            // The predicates are built from Software and CodigoDocumento. Each one
                            // is then bound as a command argument in list order.
                            List<PredicateValue> predicados = UtilConversao.MontarPredicados(this.Banco, empresa.Software, empresa.CodigoDocumento, Constantes.Tabelas.Colunas.ID_EMPRESA, false);
                            consulta = this.repositorio.ConsultaDocumento(empresa.CodigoDocumento, predicados);
                            ODBCManager comandoDocumento = new ODBCManager
                            {
                                CommandModel = consulta.ToString(),
                                TableName = Constantes.Tabelas.TABELA_DOCUMENTO_FORMATACAO + empresa.SequenciaNota.ToString()
                            };
                            predicados.ForEach(predicado => comandoDocumento.AddArgumentsValue(predicado.Predicate, predicado.Value));
                            using (DataTable tabelaDocumento = this.Banco.GetDataTable(comandoDocumento, false))
                            {
                                // The first row's CODIGO_DOCUMENTO replaces the 0 set above. An
                                // empty result throws and ends in the catch.
                                empresa.CodigoDocumento = Convert.ToInt32(tabelaDocumento.Rows[0][Constantes.Tabelas.Colunas.CODIGO_DOCUMENTO]);
                            }
                        }
                    }
                }
            }
            catch (Exception erro)
            {
                // Any failure, including a missing row or malformed XML, discards the partly
                // filled object, so callers see either a fully read company or null.
                empresa = null;
                this.Log.Registrar(Mensagens.MENSAGEM_536 + erro.Message, false);
            }
            return empresa;
        }
        /// <summary>
        /// Função para retornar o cnpj que recebe no xml do processar
        /// </summary>
        private string ObterCnpj(string xml)
        {
            // Only the first TAG_EMPRESA element is used. The XmlNodeList indexer gives null when
            // there is none, so the method returns the EMPTY constant, and ObterEmpresa then skips
            // the establishment query.
            string cnpj = Constantes.Strings.EMPTY;
            XmlDocument documento = new XmlDocument();
            documento.LoadXml(xml);
            XmlNode no = documento.GetElementsByTagName(Constantes.XML.TAG_EMPRESA)[0];
            if (no != null)
            {
                cnpj = this.ObterValorTag(no, Constantes.XML.TAG_CNPJ, Constantes.Strings.EMPTY);
            }
            return cnpj;
        }
        /// <summary>
        /// Função para retornar os documentos vinculados, incluindo o próprio documento
        /// </summary>
        public List<int> ObterNotasVinculadas(int documento, int idLote)
        {
            string consulta = Constantes.Strings.EMPTY;
            List<int> documentos = new List<int>();
            // The query selects the documents linked to the given document, filtered with the
            // active parameter set to 1. The idLote argument is not bound here.
            consulta = this.repositorio.ConsultaNotasVinculadas();
            ODBCManager comando = new ODBCManager
            {
                CommandModel = consulta.ToString(),
                TableName = Constantes.Tabelas.TABELA_NOTAS_VINCULADAS + this.Propriedades.CodigoEmpresa.ToString()
            };
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.PARAMETRO_DOCUMENTO, documento);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.PARAMETRO_ATIVO, 1);
            using (DataTable tabela = this.Banco.GetDataTable(comando, false))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    documentos.Add(Convert.ToInt32(linha[Constantes.Tabelas.Colunas.DOCUMENTO]));
                }
            }
            // The note's own document is appended after the linked ones, so the list always has at
            // least one entry. If the query also returns that document, it appears twice.
            documentos.Add(documento);
            return documentos;
        }
        /// <summary>
        /// Função para verificar se existe processamento pendente para o lote
        /// </summary>
        public bool ExisteProcessamentoPendente()
        {
            // Defaults to false, so a query failure is logged with the error flag and treated as
            // no pending work.
            bool pendente = false;
            string consulta = Constantes.Strings.EMPTY;
            try
            {
                ODBCManager comando = new ODBCManager();
                comando.TableName = Constantes.Tabelas.TABELA_PROCESSAMENTO + this.Propriedades.CodigoEmpresa.ToString();
                // A batch that is its own origin uses the per-batch query with five arguments. A
                // derived batch uses the general query keyed twice by the origin batch id, with
                // ten arguments in the order that query expects.
                if (this.Lote.IdLoteOrigem == this.Lote.Id)
                {
                    consulta = this.repositorio.ConsultaEmProcessamentoLote();
                    comando.CommandModel = consulta;
                    comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_LOTE, this.Lote.Id);
                    comando.AddArgumentsValue(Constantes.Tabelas.Colunas.DOCUMENTO, 1000);
                    comando.AddArgumentsValue(Constantes.Tabelas.Colunas.PARAMETRO_RETORNO, 1);
                    comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ACAO, 3);
                    comando.AddArgumentsValue(Constantes.Tabelas.Colunas.TIPO_TRANSMISSAO, 1);
                }
                else
                {
                    consulta = this.repositorio.ConsultaEmProcessamentoGeral();
                    comando.CommandModel = consulta;
                    comando.AddArgumentsValue(Constantes.Tabelas.Colunas.PARAMETRO_ID_LOTE, this.Lote.IdLoteOrigem);
                    comando.AddArgumentsValue(Constantes.Tabelas.Colunas.PARAMETRO_DOCUMENTO_1, 1000);
                    comando.AddArgumentsValue(Constantes.Tabelas.Colunas.PARAMETRO_RETORNO_1, 1);
                    comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SITUACAO_1, 3);
                    comando.AddArgumentsValue(Constantes.Tabelas.Colunas.PARAMETRO_TIPO_TRANSMISSAO, 1);
                    comando.AddArgumentsValue(Constantes.Tabelas.Colunas.PARAMETRO_ID_LOTE_1, this.Lote.IdLoteOrigem);
                    comando.AddArgumentsValue(Constantes.Tabelas.Colunas.PARAMETRO_DOCUMENTO_2, 1000);
                    comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SITUACAO, 3);
                    comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_FONTE, 0);
                    comando.AddArgumentsValue(Constantes.Tabelas.Colunas.PARAMETRO_TIPO_TRANSMISSAO_1, 1);
                }
                using (DataTable tabela = this.Banco.GetDataTable(comando, false))
                {
                    // The first row's QUANTIDADE is parsed as a long, and any positive count means
                    // pending. Example: a count of 0 returns false and a count of 3 returns true.
                    // An empty result throws and is caught, which gives false.
                    pendente = long.Parse(tabela.Rows[0][Constantes.Tabelas.Colunas.QUANTIDADE].ToString()) > 0L;
                }
            }
            catch (Exception erro)
            {
                this.Log.Registrar(Mensagens.MENSAGEM_150 + this.Lote.Id.ToString() + Constantes.Strings.SEPARADOR + erro.Message, true);
            }
            return pendente;
        }
        /// <summary>
        /// Função que pega o tipo de retorno do processar de acordo com o documento qe está sendo processado
        /// </summary>
        public string ObterTipoRetorno(int documento, int status, string chave)
        {
            // Returns the EMPTY constant unless the status is 1, the key is non-empty and the
            // document is one of the eight listed in the switch. The result is later placed
            // between the event fragments in MontarEventos and stored in history by InserirEvento.
            string tipoRetorno = Constantes.Strings.EMPTY;
            string consulta = Constantes.Strings.EMPTY;
            List<PredicateValue> predicados = new List<PredicateValue>();
            if (status == 1 && !string.IsNullOrEmpty(chave))
            {
                try
                {
                    switch (documento)
                    {
                        case 2190:
                        case 2200:
                        case 2298:
                        case 2300:
                            {
                                // For 2190, 2200, 2298 and 2300, the predicates come from the key
                                // together with DOCUMENTO_PADRAO, and the ID_CHAVE column of the
                                // first row is returned.
                                predicados = UtilConversao.MontarPredicados(this.Banco, chave, Constantes.Documento.DOCUMENTO_PADRAO, Constantes.Tabelas.Colunas.ID_EMPRESA, false);
                                consulta = this.repositorio.ConsultaChave(predicados);
                                ODBCManager comandoChave = new ODBCManager
                                {
                                    CommandModel = consulta.ToString(),
                                    TableName = Constantes.Tabelas.TABELA_PROCESSAR + Guid.NewGuid().ToString()
                                };
                                predicados.ForEach(predicado => comandoChave.AddArgumentsValue(predicado.Predicate, predicado.Value));
                                using (DataTable tabela = this.Banco.GetDataTable(comandoChave, false))
                                {
                                    tipoRetorno = tabela.Rows[0][Constantes.Tabelas.Colunas.ID_CHAVE].ToString();
                                }
                                break;
                            }
                        case 1005:
                        case 2205:
                        case 2206:
                        case 2306:
                            {
                                // For 1005, 2205, 2206 and 2306, the key column comes from
                                // UtilConversao.ColunaChave for the document, and the
                                // ID_CHAVE_TENANT_ID column is returned instead.
                                predicados = UtilConversao.MontarPredicados(this.Banco, chave, UtilConversao.ColunaChave(documento), Constantes.Tabelas.Colunas.ID_EMPRESA, false);
                                consulta = this.repositorio.ConsultaDocumento(documento, predicados);
                                ODBCManager comandoDocumento = new ODBCManager
                                {
                                    CommandModel = consulta.ToString(),
                                    TableName = Constantes.Tabelas.TABELA_PROCESSAR + Guid.NewGuid().ToString()
                                };
                                predicados.ForEach(predicado => comandoDocumento.AddArgumentsValue(predicado.Predicate, predicado.Value));
                                using (DataTable tabela = this.Banco.GetDataTable(comandoDocumento, false))
                                {
                                    tipoRetorno = tabela.Rows[0][Constantes.Tabelas.Colunas.ID_CHAVE_TENANT_ID].ToString();
                                }
                                break;
                            }
                    }
                }
                catch
                {
                    // Any failure, including an empty result, logs ERRO_BUSCAR_TIPO_RETORNO with
                    // the error flag. tipoRetorno is only assigned after the row is read, so it
                    // stays at the EMPTY constant.
                    this.Log.Registrar(Mensagens.ERRO_BUSCAR_TIPO_RETORNO, true);
                }
            }
            return tipoRetorno;
        }
        /// <summary>
        /// Função para avisar se processo continua em execução
        /// </summary>
        public bool ContinuarProcessamento()
        {
            // The source of the stop signal depends on the mode. Mode 0 uses the controller's
            // interruption state, and any other mode uses the Cancelado property. In both modes
            // interromper forces false. Only MontarEventos sets interromper, and nothing resets
            // it, so one failed validation stops every later step of this instance.
            bool continuar = true;
            if (this.Propriedades.ModoExecucao == 0)
            {
                continuar = !this.Controlador.Execucao.Interrompida() && !this.interromper;
            }
            else
            {
                continuar = !this.Propriedades.Cancelado && !this.interromper;
            }
            // Every check is logged. The boolean text is rewritten through the TRUE/TRUE1 and
            // FALSE/FALSE1 constant pairs before it is appended.
            this.Log.Registrar(Mensagens.MENSAGEM_151 + continuar.ToString().Replace(Constantes.Strings.TRUE, Constantes.Strings.TRUE1).Replace(Constantes.Strings.FALSE, Constantes.Strings.FALSE1), false);
            return continuar;
        }
        /// <summary>
        /// Função para retornar a descrição da ação da nota
        /// </summary>
        private string ObterDescricaoAcao(int acao)
        {
            // Action values outside the switch, such as 6 or 7, give the EMPTY constant as their
            // description.
            string descricao = Constantes.Strings.EMPTY;
            switch (acao)
            {
                case 1:
                    descricao = Constantes.Acoes.DESCRICAO_ACAO_1;
                    break;
                case 4:
                    descricao = Constantes.Acoes.DESCRICAO_ACAO_4;
                    break;
                case 3:
                    descricao = Constantes.Acoes.DESCRICAO_ACAO_3;
                    break;
                case 5:
                    descricao = Constantes.Acoes.DESCRICAO_ACAO_5;
                    break;
                case 2:
                    descricao = Constantes.Acoes.DESCRICAO_ACAO_2;
                    break;
                case 8:
                    descricao = Constantes.Acoes.DESCRICAO_ACAO_8;
                    break;
                case 9:
                    descricao = Constantes.Acoes.DESCRICAO_ACAO_9;
                    break;
            }
            return descricao;
        }
        /// <summary>
        /// Função para executar o processo, Emissão, Eventos, consultas, atualizar o banco de dados e gerar os arquivos
        /// </summary>
        public void Processar()
        {
            // continuar starts true. VerificarContingencia can turn it off or back on, and a note
            // that ends at Acao 2 turns it off; once it is false, later notes are only logged with
            // MENSAGEM_202. parar ends the loop after the current note. loteInformado makes the
            // predefined-batch message appear only once per run.
            bool continuar = true;
            bool parar = false;
            bool loteInformado = false;
            this.Log.Registrar(Mensagens.MENSAGEM_211 + this.notas.Count.ToString() + Mensagens.MENSAGEM_240, false);
            foreach (Nota nota in this.notas)
            {
                if (!this.ContinuarProcessamento())
                {
                    this.Log.Registrar(Mensagens.MENSAGEM_168, false);
                    break;
                }
                // A note with events to transfer gets the previous return code 201 before anything
                // else. With a nonzero previous code, MontarEventos, EnviarNota,
                // TratarRetornoEnvio, ConsultarRetorno and TratarRetornoConsulta skip the web
                // service and build their results locally.
                if (nota.EventosATransferir)
                {
                    nota.CodigoRetornoPrevio = 201;
                }
                this.Log.Registrar(nota, Mensagens.MENSAGEM_236 + this.ObterDescricaoAcao(nota.Acao), false);
                // For a predefined conversion, a note already at Acao 9 ends the whole loop.
                // Otherwise its events are moved to history in their own transaction, and the
                // note's action is set to 9 in memory only, so the switch below takes the 8/9
                // branch.
                if (nota.ConversaoPredefinida)
                {
                    if (nota.Acao == 9)
                    {
                        this.Log.Registrar(nota, Mensagens.MENSAGEM_169, false);
                        break;
                    }
                    else
                    {
                        if (!loteInformado)
                        {
                            loteInformado = true;
                            this.Log.Registrar(string.Format(Mensagens.MENSAGEM_LOTE_PREDEFINIDO, nota.ID), true);
                        }
                        this.SincronizarEventos(nota);
                        nota.Acao = 9;
                    }
                }
                if (continuar)
                {
                    // A note whose data was not found (ObterDadosNota returned null) falls to the
                    // else branch further down, which handles it and then leaves the loop.
                    if (nota.DadosNota != null)
                    {
                        // Documents 3000 and 3500 go to the action switch only when they have at
                        // least one event and the first event's Empresa was resolved. Otherwise
                        // the note is concluded, and the error flag returned by ConcluirNota
                        // becomes parar. Example: documento 3500 with one event whose Empresa is
                        // null goes to that else branch.
                        if ((nota.Documento != 3000 && nota.Documento != 3500) || ((nota.Documento == 3000 || nota.Documento == 3500) && (nota.Eventos.Count > 0 && nota.Eventos[0].Empresa != null)))
                        {
                            // An action outside 8, 9, 1, 5 and 2 matches no case, so the note
                            // passes through unchanged to the checks after the switch.
                            switch (nota.Acao)
                            {
                                // Actions 8 and 9 only conclude notes with no events. A note that
                                // still has events is left as it is, and the loop moves on to the
                                // next one.
                                case 8:
                                case 9:
                                    {
                                        if (nota.Eventos == null || nota.Eventos.Count == 0)
                                        {
                                            this.ConcluirNota(nota);
                                        }
                                        break;
                                    }
                                case 1:
                                case 5:
                                    {
                                        // A false result from EnviarNota stops the loop, and that
                                        // includes the case where a stop request cut the send
                                        // short.
                                        if (this.EnviarNota(nota, false))
                                        {
                                            // The pause happens only when the note really went to
                                            // the service, and it comes before the consultation.
                                            // With more than one event the wait is 15 seconds,
                                            // otherwise 5. Aguardar returns early if a stop is
                                            // requested.
                                            if (nota.CodigoRetornoPrevio == 0)
                                            {
                                                if (nota.Eventos.Count > 1)
                                                {
                                                    this.Log.Registrar(nota, Mensagens.MENSAGEM_173, false);
                                                    this.Aguardar(15);
                                                }
                                                else
                                                {
                                                    this.Log.Registrar(nota, Mensagens.MENSAGEM_174, false);
                                                    this.Aguardar(5);
                                                }
                                            }
                                            // A send that moved the note to Acao 2 is consulted at
                                            // once. A failed consultation sets parar and ends the
                                            // loop after this note.
                                            if (nota.Acao == 2 && !this.ConsultarNota(nota))
                                            {
                                                parar = true;
                                            }
                                        }
                                        else
                                        {
                                            parar = true;
                                        }
                                        break;
                                    }
                                case 2:
                                    {
                                        // Action 2 consults again, with one exception: document
                                        // 1210 with no events and a stored consultation code of
                                        // 501 is concluded directly, and the ConcluirNota error
                                        // flag becomes parar.
                                        if ((nota.Eventos == null || nota.Eventos.Count == 0) && nota.DadosNota.CodigoRetornoConsulta == 501 && nota.Documento == 1210)
                                        {
                                            parar = this.ConcluirNota(nota);
                                            this.Log.Registrar(nota, Mensagens.MENSAGEM_11 + nota.ID.ToString() + Mensagens.MENSAGEM_45 + nota.SequenciaNota.ToString(), false);
                                        }
                                        else if (!this.ConsultarNota(nota))
                                        {
                                            this.Log.Registrar(nota, Mensagens.MENSAGEM_101, false);
                                            parar = true;
                                        }
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            parar = this.ConcluirNota(nota);
                            this.Log.Registrar(nota, Mensagens.MENSAGEM_123 + nota.ID.ToString() + Mensagens.MENSAGEM_45 + nota.SequenciaNota.ToString(), false);
                        }
                    }
                    else
                    {
                        // Without note data, a note that has events gets a disagreement
                        // registered, and one without events is concluded. In both cases the break
                        // that follows ends the loop, so later notes are not processed in this
                        // run.
                        if (nota.Eventos.Count > 0)
                        {
                            this.RegistrarDesacordo(nota);
                            this.Log.Registrar(nota, Mensagens.MENSAGEM_201, false);
                        }
                        else
                        {
                            this.ConcluirNota(nota);
                            this.Log.Registrar(nota, Mensagens.MENSAGEM_200, false);
                        }
                        this.Log.Registrar(nota, Mensagens.MENSAGEM_198, false);
                        break;
                    }
                }
                else
                {
                    this.Log.Registrar(nota, Mensagens.MENSAGEM_202, false);
                }
                // parar is checked before the contingency check, so a failed note never changes
                // continuar.
                if (parar)
                {
                    this.Log.Registrar(nota, Mensagens.MENSAGEM_199, false);
                    break;
                }
                // The contingency check applies only to notes with data and at least one event. It
                // may switch continuar and mark linked batches as processed.
                if (nota.DadosNota != null && nota.Eventos != null && nota.Eventos.Count > 0)
                {
                    this.VerificarContingencia(nota, ref continuar);
                }
                // Runs after VerificarContingencia, so a note still at Acao 2 turns off continuar
                // even when the check had just set it to true. All following notes are then only
                // logged.
                if (nota.Acao == 2)
                {
                    continuar = false;
                    this.Log.Registrar(Mensagens.MENSAGEM_208, true);
                }
                this.Log.Registrar(nota, Mensagens.MENSAGEM_206 + this.ObterDescricaoAcao(nota.Acao), false);
            }
        }
        /// <summary>
        /// Função que sincroniza os eventos da nota e atualiza o lote
        /// </summary>
        private void SincronizarEventos(Nota nota)
        {
            // All of the note's events are inserted into history and removed from pending, and the
            // batch row is then marked as synchronized, all in one transaction. Any exception
            // rolls the whole group back, so no event is left half moved.
            bool sucesso = true;
            try
            {
                if (nota != null && ((ConexaoDBODBC)this.Banco).BeginTransaction())
                {
                    // Each InserirEvento runs two commands. An exception in one event stops the
                    // ForEach, and the remaining events are not touched before the rollback.
                    nota.Eventos.ForEach(evento => this.InserirEvento(nota, evento));
                    string consulta = this.repositorio.AtualizaLoteSincronizado();
                    ODBCManager comando = new ODBCManager
                    {
                        CommandModel = consulta,
                        TableName = Constantes.Tabelas.TABELA_LOTE_FORMATACAO
                    };
                    // The batch row is identified by the note's id and sequence. The TableName
                    // here has no company-code suffix, unlike the loaders above.
                    comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_LOTE, nota.ID);
                    comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SEQUENCIA_NOTA, nota.SequenciaNota);
                    ((ConexaoDBODBC)this.Banco).ExecuteCommand(comando, true);
                }
            }
            catch (Exception erro)
            {
                sucesso = false;
                this.Log.Registrar(nota, Mensagens.MENSAGEM_133 + erro.Message, false);
            }
            finally
            {
                if (sucesso)
                {
                    ((ConexaoDBODBC)this.Banco).CommitTransaction();
                }
                else
                {
                    ((ConexaoDBODBC)this.Banco).RollbackTransaction();
                }
            }
        }
        /// <summary>
        /// Função que grava o evento no histórico e remove o evento pendente
        /// </summary>
        private void InserirEvento(Nota nota, DadosEvento evento)
        {
            // Inserts the history row with user -1, the predefined-batch message as its
            // observation and an empty complement. It then deletes the pending row by batch id and
            // event sequence. Both commands run inside the caller's transaction, so a failure
            // between them is undone by the caller's rollback.
            string consulta = this.repositorio.InsereEvento();
            ODBCManager comando = new ODBCManager
            {
                CommandModel = consulta,
                TableName = Constantes.Tabelas.TABELA_EVENTO_HISTORICO
            };
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_LOTE, evento.ID);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SEQUENCIA, evento.Sequencia);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.DESCRICAO, evento.Descricao);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.DOCUMENTO, evento.Documento);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.TIPO_RETORNO, evento.TipoRetorno);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.STATUS_EVENTO, evento.Status);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_USUARIO, -1);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.OBSERVACAO, string.Format(Mensagens.MENSAGEM_LOTE_PREDEFINIDO, nota.ID));
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.COMPLEMENTO, Constantes.Strings.EMPTY);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SITUACAO_EVENTO, evento.Situacao);
            ((ConexaoDBODBC)this.Banco).ExecuteCommand(comando, true);
            string exclusao = this.repositorio.ExcluiEventoPendente();
            ODBCManager comandoExclusao = new ODBCManager
            {
                CommandModel = exclusao,
                TableName = Constantes.Tabelas.TABELA_EVENTO_PENDENTE
            };
            comandoExclusao.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_LOTE, evento.ID);
            comandoExclusao.AddArgumentsValue(Constantes.Tabelas.Colunas.SEQUENCIA, evento.Sequencia);
            ((ConexaoDBODBC)this.Banco).ExecuteCommand(comandoExclusao, true);
        }
        /// <summary>
        /// Função que conclui a nota, retorna verdadeiro caso ocorra erro
        /// </summary>
        private bool ConcluirNota(Nota nota)
        {
            // Returns true only when an exception occurred. A failed AtualizarAcao rolls back but
            // returns false, and Processar keeps going in that case.
            bool erro = false;
            ((ConexaoDBODBC)this.Banco).BeginTransaction();
            // A new Guid labels this transaction in the begin, commit and rollback log messages,
            // so the three entries can be matched in the log.
            string transacao = Guid.NewGuid().ToString();
            this.Log.Registrar(nota, Mensagens.MENSAGEM_197 + transacao, false);
            try
            {
                // Without a company certificate, a default return with code 0 and operation type 1
                // is inserted inside the same transaction, before the action update.
                if (this.Lote.Empresa.Certificado == null)
                {
                    this.InserirRetorno(nota, 0, Mensagens.MENSAGEM_RETORNO_PADRAO, Constantes.Strings.EMPTY, 1);
                }
                // Moves the stored action to 4. AtualizarAcao catches its own exceptions and
                // returns false, which is why this path rolls back without reaching the catch.
                if (this.AtualizarAcao(nota, 4))
                {
                    ((ConexaoDBODBC)this.Banco).CommitTransaction();
                    this.Log.Registrar(nota, Mensagens.MENSAGEM_218 + transacao, false);
                }
                else
                {
                    ((ConexaoDBODBC)this.Banco).RollbackTransaction();
                    this.Log.Registrar(nota, Mensagens.MENSAGEM_205 + transacao, false);
                }
            }
            catch (Exception excecao)
            {
                erro = true;
                ((ConexaoDBODBC)this.Banco).RollbackTransaction();
                this.Log.Registrar(nota, Mensagens.MENSAGEM_205 + transacao + Mensagens.MENSAGEM_35 + excecao.Message, false);
            }
            return erro;
        }
        /// <summary>
        /// Método que registra o desacordo da nota
        /// </summary>
        private bool RegistrarDesacordo(Nota nota)
        {
            // Commits only when the update touched at least one row. Zero affected rows becomes an
            // exception, so that case shares the rollback and the failure log. Processar does not
            // read the returned flag.
            bool sucesso = true;
            ((ConexaoDBODBC)this.Banco).BeginTransaction();
            string transacao = Guid.NewGuid().ToString();
            this.Log.Registrar(nota, Mensagens.MENSAGEM_209 + transacao, false);
            try
            {
                string consulta = this.repositorio.AtualizaDesacordo();
                ODBCManager comando = new ODBCManager
                {
                    CommandModel = consulta.ToString()
                };
                // The batch id and the sequence are each bound twice, under the plain and the _1
                // parameter names, matching the placeholders in the repository's statement.
                comando.AddArgumentsValue(Constantes.Tabelas.Colunas.PARAMETRO_ID_LOTE, nota.ID);
                comando.AddArgumentsValue(Constantes.Tabelas.Colunas.PARAMETRO_SEQUENCIA_NOTA, nota.SequenciaNota);
                comando.AddArgumentsValue(Constantes.Tabelas.Colunas.PARAMETRO_ID_LOTE_1, nota.ID);
                comando.AddArgumentsValue(Constantes.Tabelas.Colunas.PARAMETRO_SEQUENCIA_NOTA_1, nota.SequenciaNota);
                if (((ConexaoDBODBC)this.Banco).ExecuteCommand(comando, true) > 0)
                {
                    ((ConexaoDBODBC)this.Banco).CommitTransaction();
                }
                else
                {
                    // An exception with no message is thrown so the zero-rows case takes the same
                    // rollback path as a database error.
                    throw new Exception();
                }
                this.Log.Registrar(nota, Mensagens.MENSAGEM_215 + transacao, false);
            }
            catch (Exception erro)
            {
                sucesso = false;
                ((ConexaoDBODBC)this.Banco).RollbackTransaction();
                this.Log.Registrar(nota, Mensagens.MENSAGEM_214 + transacao + Mensagens.MENSAGEM_35 + erro.Message, false);
            }
            return sucesso;
        }
        /// <summary>
        /// Função que retorna a variavel de controle de acordo com a ação da nota principal do lote
        /// </summary>
        private void VerificarContingencia(Nota nota, ref bool continuar)
        {
            // Only the origin note of its batch affects continuar: IdLoteOrigem must equal the
            // note's id, with document 1000, TipoDocumento 1 and a first event in Situacao 1. For
            // any other note continuar is left unchanged.
            if (nota.Lote.IdLoteOrigem == nota.ID && nota.Documento == 1000 && nota.TipoDocumento == 1
                && nota.Eventos.Count > 0
                && nota.Eventos[0].Situacao == 1)
            {
                // For the origin note, Acao 3 keeps processing, Acao 4 marks the linked batches as
                // processed and stops, and any other action stops. Example: an origin note at Acao
                // 8 sets continuar to false.
                switch (nota.Acao)
                {
                    case 3:
                        continuar = true;
                        return;
                    case 4:
                        this.ProcessarLotesVinculados(nota);
                        continuar = false;
                        return;
                }
                continuar = false;
            }
        }
        /// <summary>
        /// Função para atualizar os lotes vinculados ao lote da nota
        /// </summary>
        private void ProcessarLotesVinculados(Nota nota)
        {
            // The note's own id is added to the list returned by LotesVinculados, so it is marked
            // as processed together with the linked batches.
            List<int> lotes = nota.Lote.LotesVinculados;
            lotes.Add(nota.ID);
            foreach (int idLote in lotes)
            {
                // Each batch id gets its own transaction, so one failed update does not undo the
                // others. When BeginTransaction returns false, that id is skipped without a log
                // entry.
                if (((ConexaoDBODBC)this.Banco).BeginTransaction())
                {
                    string transacao = Guid.NewGuid().ToString();
                    this.Log.Registrar(Mensagens.MENSAGEM_228 + transacao, false);
                    if (this.AtualizarLoteProcessado(idLote))
                    {
                        ((ConexaoDBODBC)this.Banco).CommitTransaction();
                        this.Log.Registrar(Mensagens.MENSAGEM_219 + transacao, false);
                    }
                    else
                    {
                        ((ConexaoDBODBC)this.Banco).RollbackTransaction();
                        this.Log.Registrar(Mensagens.MENSAGEM_221 + transacao, false);
                    }
                }
            }
        }
        /// <summary>
        /// Função para aguardar o tempo informado em segundos enquanto o processo não for interrompido
        /// </summary>
        public void Aguardar(int segundos)
        {
            // Counts whole seconds, sleeping one second per pass, so Aguardar(5) sleeps about five
            // seconds unless stopped. The checks run before each sleep, so a stop is noticed
            // within about a second, and Aguardar(0) returns without sleeping.
            long limite = segundos;
            long decorrido = 0;
            while (true)
            {
                // In mode 0 the method leaves when the limit is reached or the controller reports
                // an interruption. It also returns when the controller is no longer executing. In
                // other modes only the limit and Cancelado end the wait.
                if (this.Propriedades.ModoExecucao == 0)
                {
                    if (decorrido >= limite || this.Controlador.Execucao.Interrompida())
                    {
                        break;
                    }
                    if (!this.Controlador.EmExecucao)
                    {
                        return;
                    }
                }
                else if (decorrido >= limite || this.Propriedades.Cancelado)
                {
                    break;
                }
                decorrido++;
                Thread.Sleep(1000);
            }
        }
        /// <summary>
        /// Função responsavel por enviar a nota:
        /// gera o xml de envio, envia para o atendimento e processa o xml de retorno
        /// </summary>
        private bool EnviarNota(Nota nota, bool emTransacao = false)
        {
            // Returns true when TratarRetornoEnvio yields action 2. It also returns true when the
            // note has no events, in which case the note is completed with action 4 without
            // contacting the service.
            int codigoProcessamento = 0;
            bool enviada = false;
            bool sucesso = true;
            string xmlRetorno = Constantes.Strings.EMPTY;
            string xmlEnviado = Constantes.Strings.EMPTY;
            string transacao = Constantes.Strings.EMPTY;
            XmlRetorno processador = new XmlRetorno(this.Log);
            // When emTransacao is false, this call owns the transaction: it begins one here and
            // commits or rolls it back at the end. EnviarContingencia passes true because it runs
            // inside the transaction ConsultarNota opened.
            if (!emTransacao)
            {
                ((ConexaoDBODBC)this.Banco).BeginTransaction();
                transacao = Guid.NewGuid().ToString();
                this.Log.Registrar(nota, Mensagens.MENSAGEM_222 + transacao, false);
            }
            try
            {
                if (nota.Eventos.Count > 0)
                {
                    // The stop check is repeated between building the events and building the
                    // envelope. If any step is false the send is skipped, sucesso stays true, the
                    // transaction commits with nothing sent, and the method returns false, which
                    // makes Processar stop.
                    if (this.ContinuarProcessamento() && this.MontarEventos(nota) && this.ContinuarProcessamento() && this.MontarXmlEnvio(nota))
                    {
                        // With a previous return code the processor is not called, so
                        // codigoProcessamento stays 0 and TratarRetornoEnvio builds the result
                        // locally.
                        if (nota.CodigoRetornoPrevio == 0)
                        {
                            this.Log.Registrar(nota, Mensagens.MENSAGEM_224 + nota.ID.ToString() + Mensagens.MENSAGEM_45 + nota.SequenciaNota.ToString() + Mensagens.MENSAGEM_225 + nota.Eventos.Count.ToString() + Mensagens.MENSAGEM_226 + this.Propriedades.ServicoEnvio + Constantes.Strings.FINAL, false);
                            nota.DadosNota.DataEnvio = DateTime.Now;
                            // The processor is called with ServicoEnvio and the value 1;
                            // ConsultarRetorno uses ServicoConsulta and 2. It fills xmlRetorno and
                            // xmlEnviado by reference, and xmlEnviado replaces the stored
                            // envelope, which AtualizarRetornoEnvio later saves.
                            codigoProcessamento = processador.Processar(nota.DadosNota.XmlEnvio, this.Propriedades.ServicoEnvio, 1, ref xmlRetorno, ref xmlEnviado, nota);
                            nota.DadosNota.XmlEnvio = xmlEnviado;
                        }
                        if (codigoProcessamento == 0)
                        {
                            // TratarRetornoEnvio saves the new action itself. Only action 2 counts
                            // as sent, so a code that leads to action 8 returns false.
                            int acao = this.TratarRetornoEnvio(xmlRetorno, nota, emTransacao);
                            enviada = acao == 2;
                            if (enviada)
                            {
                                this.Log.Registrar(nota, Mensagens.MENSAGEM_227 + nota.DadosNota.Recibo + Constantes.Strings.FINAL, false);
                            }
                            else
                            {
                                this.Log.Registrar(nota, Mensagens.MENSAGEM_220 + acao.ToString() + Constantes.Strings.FINAL, false);
                            }
                        }
                        else
                        {
                            this.Log.Registrar(nota, Mensagens.MENSAGEM_212 + codigoProcessamento.ToString() + Constantes.Strings.FINAL, false);
                            sucesso = false;
                        }
                    }
                }
                else
                {
                    // A note without events skips the service entirely. It is marked action 4 both
                    // in memory and in the database, and counts as sent.
                    this.Log.Registrar(nota, Mensagens.MENSAGEM_203, false);
                    enviada = true;
                    nota.Acao = 4;
                    this.AtualizarAcao(nota, 4);
                }
            }
            catch (Exception erro)
            {
                // An error with codigoProcessamento still 0 is logged with the error flag set. One
                // raised after a nonzero code is logged without it. Either way the transaction is
                // rolled back when this call owns it.
                if (codigoProcessamento == 0)
                {
                    this.Log.Registrar(nota, Mensagens.MENSAGEM_242 + nota.SequenciaNota.ToString() + Mensagens.MENSAGEM_50 + nota.ID.ToString() + Mensagens.MENSAGEM_51 + erro.Message, true);
                }
                else
                {
                    this.Log.Registrar(nota, Mensagens.MENSAGEM_242 + nota.SequenciaNota.ToString() + Mensagens.MENSAGEM_50 + nota.ID.ToString() + Mensagens.MENSAGEM_51 + erro.Message, false);
                }
                sucesso = false;
            }
            if (!emTransacao)
            {
                if (sucesso)
                {
                    ((ConexaoDBODBC)this.Banco).CommitTransaction();
                    this.Log.Registrar(nota, Mensagens.MENSAGEM_210 + transacao, false);
                }
                else
                {
                    ((ConexaoDBODBC)this.Banco).RollbackTransaction();
                    this.Log.Registrar(nota, Mensagens.MENSAGEM_243 + transacao, false);
                }
            }
            return enviada;
        }
        /// <summary>
        /// Função que valida os eventos da nota e monta o xml dos eventos para envio
        /// </summary>
        private bool MontarEventos(Nota nota)
        {
            // With a previous return code, the stored XmlEnvio is kept as loaded and no event is
            // validated.
            if (nota.CodigoRetornoPrevio != 0)
            {
                this.Log.Registrar(nota, Mensagens.MENSAGEM_216, false);
                return true;
            }
            Conexao conexao = new Conexao(this.Banco, this.repositorio, this.Log);
            // XmlEnvio is cleared and reused as the accumulator for the event fragments.
            // MontarXmlEnvio reads it next and overwrites it with the full envelope.
            nota.DadosNota.XmlEnvio = Constantes.Strings.EMPTY;
            this.Log.Registrar(nota, Mensagens.MENSAGEM_229 + nota.Eventos.Count.ToString() + Mensagens.MENSAGEM_63, false);
            foreach (DadosEvento evento in nota.Eventos)
            {
                // When a stop is requested during the loop, the remaining events are skipped and
                // the method still returns true. The caller's next ContinuarProcessamento check is
                // what prevents the send.
                if (this.ContinuarProcessamento())
                {
                    // A failed validation sets interromper, so every later ContinuarProcessamento
                    // returns false and the whole batch stops after this note.
                    if (conexao.ValidarEvento(evento, UtilConversao.DadosEnvio(nota)))
                    {
                        // Each event adds three pieces to XmlEnvio: the opening fragment with the
                        // event key, the event's TipoRetorno text, and the closing fragment. The
                        // UTF-8 round trip gives back the same text for strings without unpaired
                        // surrogates.
                        byte[] bytesAbertura = Encoding.UTF8.GetBytes(Constantes.XML.XML_ABRE_EVENTO + evento.Chave + Constantes.XML.XML_FECHA_ATRIBUTO);
                        string abertura = Encoding.UTF8.GetString(bytesAbertura);
                        byte[] bytesFechamento = Encoding.UTF8.GetBytes(Constantes.XML.XML_FECHA_EVENTO);
                        string fechamento = Encoding.UTF8.GetString(bytesFechamento);
                        nota.DadosNota.XmlEnvio = nota.DadosNota.XmlEnvio + abertura;
                        nota.DadosNota.XmlEnvio = nota.DadosNota.XmlEnvio + evento.TipoRetorno;
                        nota.DadosNota.XmlEnvio = nota.DadosNota.XmlEnvio + fechamento;
                    }
                    else
                    {
                        this.interromper = true;
                        this.Log.Registrar(nota, Mensagens.MENSAGEM_230 + evento.Chave + Constantes.Strings.FINAL, false);
                        return false;
                    }
                }
            }
            this.Log.Registrar(nota, Mensagens.MENSAGEM_213, false);
            return true;
        }
        /// <summary>
        /// Função que monta o xml de envio com os dados da empresa e os eventos da nota
        /// </summary>
        private bool MontarXmlEnvio(Nota nota)
        {
            // montado is not changed after this line, so the method returns true even when a catch
            // below logs an error.
            bool montado = true;
            // eventos keeps the fragments built by MontarEventos before XmlEnvio is overwritten
            // with the whole envelope.
            string eventos = nota.DadosNota.XmlEnvio;
            StringBuilder xml = new StringBuilder();
            DadosParaEnvio dadosEnvio = UtilConversao.DadosEnvio(nota);
            this.Log.Registrar(nota, Mensagens.MENSAGEM_231, false);
            try
            {
                string codigo, uf;
                // For documents the batch configuration authorizes, the destination code and UF
                // come from the note through UtilConversao with the log context. For other
                // documents they come from DadosEnvio.
                if (UtilConversao.DocumentosAutorizados(nota.Lote.Configuracoes).Contains(nota.Documento))
                {
                    codigo = UtilConversao.CodigoEmpresa(nota, this.Log.Contexto).ToString();
                    uf = UtilConversao.UfEmpresa(nota, this.Log.Contexto);
                }
                else
                {
                    codigo = dadosEnvio.Codigo.ToString();
                    uf = dadosEnvio.Uf.ToString();
                }
                try
                {
                    xml.Length = 0;
                    // The envelope is assembled in a fixed order: header, document id, emitter,
                    // destination, events, then the header close and the footer. Nothing is
                    // appended between the footer's opening and closing constants.
                    xml.Append(Constantes.XML.XML_ABRE_ENVIO);
                    xml.Append(Constantes.XML.XML_DECLARACAO);
                    xml.Append(Constantes.XML.XML_ABRE_CABECALHO);
                    xml.Append(Constantes.XML.XML_ABRE_TAG_DOCUMENTO + nota.IdDocumento.ToString() + Constantes.XML.XML_FECHA_ATRIBUTO);
                    xml.Append(Constantes.XML.XML_ABRE_EMITENTE);
                    // The emitter block always uses the batch's own Codigo and Uf, while the
                    // destination block below uses the values chosen above.
                    xml.Append(Constantes.XML.XML_ABRE_TAG_CODIGO + nota.Lote.Codigo.ToString() + Constantes.XML.XML_FECHA_TAG_CODIGO);
                    xml.Append(Constantes.XML.XML_ABRE_TAG_UF + nota.Lote.Uf.ToString() + Constantes.XML.XML_FECHA_TAG_UF);
                    xml.Append(Constantes.XML.XML_FECHA_EMITENTE);
                    xml.Append(Constantes.XML.XML_ABRE_DESTINATARIO);
                    xml.Append(Constantes.XML.XML_ABRE_TAG_CODIGO + codigo + Constantes.XML.XML_FECHA_TAG_CODIGO);
                    xml.Append(Constantes.XML.XML_ABRE_TAG_UF + uf + Constantes.XML.XML_FECHA_TAG_UF);
                    xml.Append(Constantes.XML.XML_FECHA_DESTINATARIO);
                    xml.Append(Constantes.XML.XML_ABRE_EVENTOS);
                    xml.Append(eventos);
                    xml.Append(Constantes.XML.XML_FECHA_EVENTOS);
                    xml.Append(Constantes.XML.XML_FECHA_CABECALHO);
                    xml.Append(Constantes.XML.XML_ABRE_RODAPE);
                    xml.Append(Constantes.XML.XML_FECHA_RODAPE);
                    xml.Append(Constantes.XML.XML_FECHA_ENVIO);
                    // The full envelope replaces the event fragments. If an append fails, XmlEnvio
                    // keeps only the fragments.
                    nota.DadosNota.XmlEnvio = xml.ToString();
                }
                catch (Exception erro)
                {
                    this.Log.Registrar(nota, Mensagens.MENSAGEM_239 + nota.SequenciaNota.ToString() + Mensagens.MENSAGEM_50 + nota.ID.ToString() + Mensagens.MENSAGEM_51 + erro.Message, true);
                }
            }
            catch (Exception erro)
            {
                // The outer catch covers failures while choosing the destination code and UF, in
                // which case the envelope is not built at all.
                this.Log.Registrar(nota, Mensagens.MENSAGEM_244 + nota.ID.ToString() + Mensagens.MENSAGEM_51 + erro.Message, true);
            }
            this.Log.Registrar(nota, Mensagens.MENSAGEM_232, false);
            return montado;
        }
        /// <summary>
        /// Faz a tratativa do xml de retorno do envio e devolve a nova ação da nota
        /// </summary>
        private int TratarRetornoEnvio(string xmlRetorno, Nota nota, bool emTransacao = false)
        {
            // Starts from the note's current action, so a response that cannot be read returns it
            // unchanged.
            int acao = nota.Acao;
            int codigoRetorno = 0;
            string mensagem = Constantes.Strings.EMPTY;
            this.Log.Registrar(nota, Mensagens.MENSAGEM_241, false);
            XmlDocument documento = new XmlDocument();
            // Only a real service response is parsed. With a previous code the document stays
            // empty and LerRetorno supplies code 201. LoadXml throws on empty or malformed text,
            // and EnviarNota catches that and rolls back.
            if (nota.CodigoRetornoPrevio == 0)
            {
                documento.LoadXml(xmlRetorno);
            }
            if (this.LerRetorno(documento, ref codigoRetorno, ref mensagem, nota))
            {
                if (this.AtualizarRetornoEnvio(nota, codigoRetorno, mensagem, xmlRetorno))
                {
                    // Code 201 records a receipt. Code 202 records a receipt and, outside an outer
                    // transaction, the errors listed in the response. Any other code sets action 8
                    // and, outside an outer transaction, records the errors, falling back to a
                    // single return row with the code and the quoted message when none are listed.
                    switch (codigoRetorno)
                    {
                        case 201:
                            this.GravarRecibo(documento, nota, ref acao);
                            break;
                        case 202:
                            this.GravarRecibo(documento, nota, ref acao);
                            if (!emTransacao)
                            {
                                this.GravarErros(documento, nota, 1);
                            }
                            break;
                        default:
                            acao = 8;
                            this.Log.Registrar(nota, Mensagens.MENSAGEM_235 + codigoRetorno.ToString() + Mensagens.MENSAGEM_233 + mensagem + Mensagens.MENSAGEM_237, false);
                            if (!emTransacao && !this.GravarErros(documento, nota, 1))
                            {
                                this.InserirRetorno(nota, codigoRetorno, Constantes.Strings.ASPAS_SIMPLES + mensagem.ToString() + Constantes.Strings.ASPAS_SIMPLES, Constantes.Strings.VAZIO, 1);
                            }
                            break;
                    }
                }
                else
                {
                    this.Log.Registrar(nota, Mensagens.MENSAGEM_204 + codigoRetorno.ToString() + Constantes.Strings.FINAL, false);
                }
                // The action is saved even when AtualizarRetornoEnvio failed, in which case it is
                // still the starting action.
                this.AtualizarAcao(nota, acao);
                this.Log.Registrar(nota, Mensagens.MENSAGEM_217 + codigoRetorno.ToString(), false);
            }
            else
            {
                this.Log.Registrar(nota, Mensagens.MENSAGEM_195, false);
            }
            return acao;
        }
        /// <summary>
        /// Função que grava o recibo do envio e altera a ação da nota para consulta
        /// </summary>
        private void GravarRecibo(XmlDocument documento, Nota nota, ref int acao)
        {
            if (nota.CodigoRetornoPrevio == 0)
            {
                // With a real response, the receipt is the text of the third child node of the
                // first TAG_RECIBO element. When that element is missing nothing changes and the
                // action stays as it was.
                XmlNode no = documento.GetElementsByTagName(Constantes.XML.TAG_RECIBO)[0];
                if (no != null)
                {
                    string recibo = no.ChildNodes[2].InnerText;
                    // Action 2 and the receipt are copied to the note only after AtualizarRecibo
                    // succeeds, so memory never holds a receipt the database lacks.
                    if (this.AtualizarRecibo(nota, recibo))
                    {
                        acao = 2;
                        nota.Acao = acao;
                        nota.DadosNota.Recibo = recibo;
                    }
                }
            }
            else
            {
                // Without a service response, a local receipt is built from the batch id and
                // sequence, the FINAL constant, and the current DATA_HORA timestamp with the colon
                // and dash constants removed. Example: batch 12 with sequence 3 starts the receipt
                // with "123".
                string recibo = nota.ID.ToString() + nota.SequenciaNota.ToString() + Constantes.Strings.FINAL + DateTime.Now.ToString(Constantes.Formatos.DATA_HORA).Replace(Constantes.Strings.DOIS_PONTOS, Constantes.Strings.EMPTY).Replace(Constantes.Strings.TRACO, Constantes.Strings.EMPTY);
                if (this.AtualizarRecibo(nota, recibo))
                {
                    acao = 2;
                    nota.Acao = acao;
                    nota.DadosNota.Recibo = recibo;
                }
            }
        }
        /// <summary>
        /// Função que grava os erros encontrados no xml de retorno
        /// </summary>
        private bool GravarErros(XmlDocument documento, Nota nota, int tipo)
        {
            // Writes one return row per TAG_ERRO element, wrapping the message and the correction
            // in single quotes. It returns true when at least one element was found, and callers
            // use that to decide whether to add a fallback row. tipo is 1 from the send path and 2
            // from the consultation path.
            bool gravou = false;
            foreach (XmlNode no in documento.GetElementsByTagName(Constantes.XML.TAG_ERRO))
            {
                // A missing error code falls back to the ZERO constant. A non-numeric code makes
                // Convert.ToInt32 throw out of this method.
                int codigo = Convert.ToInt32(this.ObterValorTag(no, Constantes.XML.TAG_CODIGO_ERRO, Constantes.Strings.ZERO));
                string mensagem = Constantes.Strings.ASPAS_SIMPLES + this.ObterValorTag(no, Constantes.XML.TAG_MENSAGEM_ERRO, Constantes.Strings.EMPTY) + Constantes.Strings.ASPAS_SIMPLES;
                string correcao = Constantes.Strings.ASPAS_SIMPLES + this.ObterValorTag(no, Constantes.XML.TAG_CORRECAO, Constantes.Strings.EMPTY) + Constantes.Strings.ASPAS_SIMPLES;
                this.InserirRetorno(nota, codigo, mensagem.ToString(), correcao.ToString(), tipo);
                gravou = true;
            }
            return gravou;
        }
        /// <summary>
        /// Função que consulta o retorno do recibo da nota
        /// </summary>
        private bool ConsultarRetorno(Nota nota, bool selecionadas = false)
        {
            // Returns true only when the response was handled and the action saved. A stop
            // request, a nonzero processor code or an exception during handling leaves it false,
            // and ConsultarNota then rolls back.
            bool consultou = false;
            int codigoProcessamento = 0;
            string xmlRetorno = Constantes.Strings.EMPTY;
            string xmlConsulta = Constantes.Strings.EMPTY;
            this.Log.Registrar(nota, Mensagens.MENSAGEM_245 + nota.DadosNota.Recibo.ToString(), false);
            if (this.ContinuarProcessamento())
            {
                // With a previous return code the service is not called, and TratarRetornoConsulta
                // builds the result from the note alone.
                if (nota.CodigoRetornoPrevio == 0)
                {
                    XmlRetorno processador = new XmlRetorno(this.Log);
                    codigoProcessamento = processador.Processar(nota.DadosNota.Recibo, this.Propriedades.ServicoConsulta, 2, ref xmlRetorno, ref xmlConsulta, nota);
                }
                // For notes at action 1 or 5, the consultation request text from the processor
                // replaces XmlEnvio.
                if (nota.Acao == 1 || nota.Acao == 5)
                {
                    nota.DadosNota.XmlEnvio = xmlConsulta;
                }
                if (codigoProcessamento == 0)
                {
                    try
                    {
                        // The result of AtualizarAcao is not checked; consultou becomes true once
                        // TratarRetornoConsulta has returned.
                        nota.Acao = this.TratarRetornoConsulta(xmlRetorno, nota, selecionadas);
                        this.AtualizarAcao(nota, nota.Acao);
                        consultou = true;
                    }
                    catch (Exception erro)
                    {
                        this.Log.Registrar(nota, Mensagens.MENSAGEM_246 + nota.SequenciaNota.ToString() + Mensagens.MENSAGEM_50 + nota.ID.ToString() + Constantes.Strings.SEPARADOR + erro.Message, true);
                    }
                }
                else
                {
                    this.Log.Registrar(nota, Mensagens.MENSAGEM_247 + codigoProcessamento.ToString() + Constantes.Strings.FINAL, false);
                }
            }
            return consultou;
        }
        /// <summary>
        /// Faz a tratativa do xml de retorno da consulta e devolve a nova ação da nota
        /// </summary>
        private int TratarRetornoConsulta(string xmlRetorno, Nota nota, bool selecionadas = false)
        {
            // Starts from the note's current action, which is returned unchanged when the response
            // cannot be read or saved.
            int acao = nota.Acao;
            int codigoRetorno = 0;
            string mensagem = Constantes.Strings.EMPTY;
            bool semRetorno = false;
            XmlDocument documento = new XmlDocument();
            // There are three paths: a real response is read from the service XML, a previous code
            // of 101 is only recorded, and any other previous code is treated as a 201 built
            // locally.
            if (nota.CodigoRetornoPrevio == 0)
            {
                documento.LoadXml(xmlRetorno);
                if (this.LerRetorno(documento, ref codigoRetorno, ref mensagem, nota))
                {
                    nota.DadosNota.CodigoRetornoConsulta = codigoRetorno;
                    nota.DadosNota.MensagemRetornoConsulta = mensagem;
                    nota.DadosNota.DataConsulta = DateTime.Now;
                    // A response containing TAG_SEM_RETORNO is stored as empty consultation XML.
                    // The same flag later decides whether a 501 on document 1210 triggers
                    // contingency.
                    semRetorno = xmlRetorno.Contains(Constantes.XML.TAG_SEM_RETORNO);
                    if (semRetorno)
                    {
                        nota.DadosNota.XmlRetornoConsulta = Constantes.Strings.EMPTY;
                    }
                    else
                    {
                        nota.DadosNota.XmlRetornoConsulta = xmlRetorno;
                    }
                    if (this.AtualizarRetornoConsulta(nota))
                    {
                        this.Log.Registrar(nota, Mensagens.MENSAGEM_248 + codigoRetorno.ToString(), false);
                        switch (codigoRetorno)
                        {
                            // Code 101 keeps the action unchanged, so ConsultarNota's loop tries
                            // again. It also moves DataConsulta forward by the wait time read from
                            // the response and saves it again. Example: a wait of 30 shifts a
                            // consultation at 10:00:00 to 10:00:30, and when there is no wait tag
                            // the shift is 0.
                            case 101:
                                {
                                    int segundos = 0;
                                    this.ObterTempoEspera(documento, ref segundos);
                                    nota.DadosNota.DataConsulta = nota.DadosNota.DataConsulta.AddSeconds(segundos);
                                    this.AtualizarRetornoConsulta(nota);
                                    break;
                                }
                            // For selected notes, a 201 ends the note with action 4 directly.
                            // Otherwise Conexao.ProcessarRetorno decides the action from the
                            // response.
                            case 201:
                                if (selecionadas)
                                {
                                    acao = 4;
                                }
                                else
                                {
                                    acao = this.ProcessarRetorno(documento, nota);
                                }
                                break;
                            // Same rule as 201, except that outside the selected path the errors
                            // listed in the response are also stored with operation type 2.
                            case 202:
                                if (selecionadas)
                                {
                                    acao = 4;
                                }
                                else
                                {
                                    acao = this.ProcessarRetorno(documento, nota);
                                    this.GravarErros(documento, nota, 2);
                                }
                                break;
                            // A 501 sets action 8 and records the errors or a fallback row. For
                            // document 1210 with the no-return marker, the note is resent through
                            // EnviarContingencia inside the current transaction, and the action it
                            // leaves on the note is used.
                            case 501:
                                acao = 8;
                                this.Log.Registrar(nota, Mensagens.MENSAGEM_249 + codigoRetorno.ToString() + Mensagens.MENSAGEM_233 + mensagem + Mensagens.MENSAGEM_250, false);
                                if (!this.GravarErros(documento, nota, 2))
                                {
                                    this.InserirRetorno(nota, codigoRetorno, Constantes.Strings.ASPAS_SIMPLES + mensagem + Constantes.Strings.ASPAS_SIMPLES, Constantes.Strings.VAZIO, 2);
                                }
                                if (nota.Documento == 1210 && semRetorno)
                                {
                                    this.EnviarContingencia(nota);
                                    acao = nota.Acao;
                                }
                                break;
                            default:
                                acao = 8;
                                this.Log.Registrar(nota, Mensagens.MENSAGEM_251 + codigoRetorno.ToString() + Mensagens.MENSAGEM_233 + mensagem + Mensagens.MENSAGEM_252, false);
                                if (!this.GravarErros(documento, nota, 2))
                                {
                                    this.InserirRetorno(nota, codigoRetorno, Constantes.Strings.ASPAS_SIMPLES + mensagem + Constantes.Strings.ASPAS_SIMPLES, Constantes.Strings.VAZIO, 2);
                                }
                                break;
                        }
                        this.Log.Registrar(nota, Mensagens.MENSAGEM_253, false);
                    }
                    else
                    {
                        this.Log.Registrar(nota, Mensagens.MENSAGEM_254, false);
                    }
                }
                else
                {
                    this.Log.Registrar(nota, Mensagens.MENSAGEM_255, false);
                }
            }
            else if (nota.CodigoRetornoPrevio == 101)
            {
                // A previous code of 101 only records that code with MENSAGEM_256 and keeps the
                // action; nothing else is processed.
                nota.DadosNota.CodigoRetornoConsulta = nota.CodigoRetornoPrevio;
                nota.DadosNota.MensagemRetornoConsulta = Mensagens.MENSAGEM_256;
                this.AtualizarRetornoConsulta(nota);
            }
            else
            {
                // Any other previous code is recorded as a 201 consultation, with a message chosen
                // by EventosATransferir. ProcessarRetorno then receives the empty XmlDocument,
                // because nothing was loaded on this path.
                nota.DadosNota.CodigoRetornoConsulta = 201;
                if (nota.EventosATransferir)
                {
                    nota.DadosNota.MensagemRetornoConsulta = Mensagens.MENSAGEM_CONSULTA_TRANSPORTADORA;
                }
                else
                {
                    nota.DadosNota.MensagemRetornoConsulta = Mensagens.MENSAGEM_CONSULTA_BANCO_DE_DADOS;
                }
                nota.DadosNota.DataConsulta = DateTime.Now;
                if (this.AtualizarRetornoConsulta(nota))
                {
                    acao = this.ProcessarRetorno(documento, nota);
                }
            }
            return acao;
        }
        /// <summary>
        /// Função que processa o xml de retorno da nota na conexão
        /// </summary>
        private int ProcessarRetorno(XmlDocument documento, Nota nota)
        {
            // This Conexao is built with the current instance, and its ProcessarRetorno result
            // becomes the note's new action.
            Conexao conexao = new Conexao(this.Banco, this.repositorio, this.Log, this);
            return conexao.ProcessarRetorno(nota, documento);
        }
        /// <summary>
        /// Função responsavel por achar as tags de retorno no xml retorno do processar
        /// </summary>
        private bool LerRetorno(XmlDocument documento, ref int codigoRetorno, ref string mensagem, Nota nota)
        {
            // Reads the code and message from the named children of the first TAG_RETORNO element.
            // When that element is missing the method returns false and both ref values stay as
            // they were.
            bool encontrado = false;
            if (nota.CodigoRetornoPrevio == 0)
            {
                XmlNode no = documento.GetElementsByTagName(Constantes.XML.TAG_RETORNO)[0];
                if (no != null)
                {
                    codigoRetorno = Convert.ToInt32(no[Constantes.XML.TAG_CODIGO_RETORNO].InnerText);
                    mensagem = no[Constantes.XML.TAG_MENSAGEM_RETORNO].InnerText;
                    encontrado = true;
                }
            }
            else
            {
                // Without a service response the code is fixed at 201, with a message chosen by
                // EventosATransferir, so both send and consultation follow their success paths.
                codigoRetorno = 201;
                if (nota.EventosATransferir)
                {
                    mensagem = Mensagens.MENSAGEM_ERRO_TRANSPORTADORA;
                }
                else
                {
                    mensagem = Mensagens.MENSAGEM_ERRO_BANCO_DE_DADOS;
                }
                encontrado = true;
            }
            return encontrado;
        }
        /// <summary>
        /// Função que busca no xml de retorno o tempo de espera para a próxima consulta
        /// </summary>
        private bool ObterTempoEspera(XmlDocument documento, ref int segundos)
        {
            // Having more than two children under the return element is taken as the presence of
            // the wait tag. The caller ignores the boolean and uses segundos, which stays 0 when
            // the tag is absent.
            bool encontrado = false;
            XmlNode no = documento.GetElementsByTagName(Constantes.XML.TAG_RETORNO)[0];
            segundos = 0;
            if (no != null)
            {
                encontrado = no.ChildNodes.Count > 2;
                if (encontrado)
                {
                    segundos = Convert.ToInt32(no[Constantes.XML.TAG_TEMPO_ESPERA].InnerText);
                }
            }
            return encontrado;
        }
        /// <summary>
        /// Metodo para pegar o que está escrito dentro de uma tag no xml
        /// </summary>
        private string ObterValorTag(XmlNode no, string tagFilho, string valorPadrao)
        {
            // Looks only at direct children and compares names case-insensitively. When several
            // children match, the last one wins. Single quotes in the value are replaced with the
            // VAZIO constant, and valorPadrao is returned when nothing matches.
            string valor = valorPadrao;
            foreach (XmlNode filho in no.ChildNodes)
            {
                if (filho.Name.ToLower().ToString() == tagFilho.ToLower())
                {
                    valor = filho.InnerText.Replace(Constantes.Strings.ASPAS_SIMPLES, Constantes.Strings.VAZIO);
                }
            }
            return valor;
        }
        /// <summary>
        /// Função que atualiza a ação da nota no banco
        /// </summary>
        public bool AtualizarAcao(Nota nota, int acao)
        {
            bool sucesso;
            string consulta;
            int valor;
            // Action 3 is stored as 4, with the VALOR_WHERE argument set to 1. Any other action is
            // stored as given, with 0. Example: AtualizarAcao(nota, 3) binds 4 and 1, while
            // AtualizarAcao(nota, 8) binds 8 and 0.
            if (acao == 3)
            {
                acao = 4;
                valor = 1;
            }
            else
            {
                valor = 0;
            }
            consulta = this.repositorio.AtualizaStatusNota();
            ODBCManager comando = new ODBCManager
            {
                CommandModel = consulta.ToString()
            };
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ACAO, acao);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.VALOR_WHERE, valor);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_LOTE, nota.ID);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SEQUENCIA_NOTA, nota.SequenciaNota);
            // The command runs inside whatever transaction the caller opened. Exceptions are
            // logged with the error flag and reported as false rather than thrown.
            try
            {
                ((ConexaoDBODBC)this.Banco).ExecuteCommand(comando, true);
                sucesso = true;
            }
            catch (Exception erro)
            {
                this.Log.Registrar(nota, Mensagens.MENSAGEM_257 + nota.SequenciaNota.ToString() + Mensagens.MENSAGEM_50 + nota.ID.ToString() + Mensagens.MENSAGEM_51 + erro.Message, true);
                sucesso = false;
            }
            return sucesso;
        }
        /// <summary>
        /// Função que atualiza a tabela do dorlevex após a emissão
        /// </summary>
        private bool AtualizarRetornoEnvio(Nota nota, int codigoRetorno, string mensagem, string xmlRetorno)
        {
            bool sucesso = true;
            string consulta = this.repositorio.AtualizaRetornoEnvio();
            // Single quotes in the response XML are replaced before it is stored, while the sent
            // envelope is stored after passing through EncodeBase64.EncodeString.
            string xml = xmlRetorno.Replace(Constantes.Strings.ASPAS_SIMPLES, Constantes.Strings.VAZIO);
            EncodeBase64 codificador = new EncodeBase64();
            ODBCManager comando = new ODBCManager
            {
                CommandModel = consulta.ToString()
            };
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.CODIGO_RETORNO_ENVIO, codigoRetorno);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.MENSAGEM_RETORNO_ENVIO, mensagem);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.XML_RETORNO_ENVIO, xml);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.XML_ENVIO, codificador.EncodeString(nota.DadosNota.XmlEnvio));
            // DataEnvio is formatted with DATA_HORA and parsed back, so any precision the format
            // leaves out is dropped before it is stored. The row keys come from DadosNota rather
            // than from the Nota itself.
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.DATA_ENVIO, DateTime.Parse(nota.DadosNota.DataEnvio.ToString(Constantes.Formatos.DATA_HORA)));
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_LOTE, nota.DadosNota.ID);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SEQUENCIA_NOTA, nota.DadosNota.SequenciaNota);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_NOTA, nota.DadosNota.IdNota);
            try
            {
                ((ConexaoDBODBC)this.Banco).ExecuteCommand(comando, true);
            }
            catch (Exception erro)
            {
                sucesso = false;
                this.Log.Registrar(nota, Mensagens.MENSAGEM_223 + nota.DadosNota.SequenciaNota.ToString() + Mensagens.MENSAGEM_50 + nota.DadosNota.ID.ToString() + Mensagens.MENSAGEM_51 + erro.Message, true);
            }
            return sucesso;
        }
        /// <summary>
        /// Função que grava o recibo da nota
        /// </summary>
        private bool AtualizarRecibo(Nota nota, string recibo)
        {
            bool sucesso = true;
            // Stores the receipt for the row identified by the batch id, note sequence and note id
            // from DadosNota. Errors are logged and returned as false, and GravarRecibo then
            // leaves the action unchanged.
            string consulta = this.repositorio.AtualizaRecibo();
            ODBCManager comando = new ODBCManager
            {
                CommandModel = consulta.ToString()
            };
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.RECIBO, recibo);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_LOTE, nota.DadosNota.ID);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SEQUENCIA_NOTA, nota.DadosNota.SequenciaNota);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_NOTA, nota.DadosNota.IdNota);
            try
            {
                ((ConexaoDBODBC)this.Banco).ExecuteCommand(comando, true);
            }
            catch (Exception erro)
            {
                sucesso = false;
                this.Log.Registrar(nota, Mensagens.MENSAGEM_100 + nota.DadosNota.SequenciaNota.ToString() + Mensagens.MENSAGEM_50 + nota.DadosNota.ID.ToString() + Mensagens.MENSAGEM_51 + erro.Message, true);
            }
            return sucesso;
        }
        /// <summary>
        /// Função que grava um retorno da nota
        /// </summary>
        private bool InserirRetorno(Nota nota, int codigoRetorno, string mensagem, string correcao, int tipo)
        {
            // Reads its keys from DadosNota, so it needs note data. The batch id, sequence, note
            // id and operation type are each bound twice, under the plain and the PARAMETRO_
            // names, as the insert statement expects.
            bool sucesso = true;
            DadosNota dadosNota = nota.DadosNota;
            string consulta = this.repositorio.InsereRetorno();
            ODBCManager comando = new ODBCManager
            {
                CommandModel = consulta.ToString()
            };
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_LOTE, dadosNota.ID);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SEQUENCIA_NOTA, dadosNota.SequenciaNota);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_NOTA, dadosNota.IdNota);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.TIPO_OPERACAO, tipo);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.PARAMETRO_ID_LOTE, dadosNota.ID);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.PARAMETRO_SEQUENCIA_NOTA, dadosNota.SequenciaNota);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.PARAMETRO_ID_NOTA, dadosNota.IdNota);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.PARAMETRO_TIPO_OPERACAO, tipo);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.CODIGO_RETORNO, codigoRetorno);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.MENSAGEM_RETORNO, mensagem);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.CORRECAO, correcao);
            try
            {
                ((ConexaoDBODBC)this.Banco).ExecuteCommand(comando, true);
            }
            catch (Exception erro)
            {
                sucesso = false;
                this.Log.Registrar(nota, Mensagens.MENSAGEM_258 + nota.SequenciaNota.ToString() + Mensagens.MENSAGEM_50 + nota.ID.ToString() + Mensagens.MENSAGEM_51 + erro.Message, true);
            }
            return sucesso;
        }
        /// <summary>
        /// Função que atualiza a tabela do dorlevex após a consulta
        /// </summary>
        private bool AtualizarRetornoConsulta(Nota nota)
        {
            bool sucesso = true;
            DadosNota dadosNota = nota.DadosNota;
            EncodeBase64 codificador = new EncodeBase64();
            string consulta = this.repositorio.AtualizaRetornoConsulta();
            // Single quotes in the stored consultation XML are replaced and the result is encoded
            // before binding. DataConsulta then goes through the same format-and-parse step as
            // DataEnvio.
            string xml = codificador.EncodeString(dadosNota.XmlRetornoConsulta.Replace(Constantes.Strings.ASPAS_SIMPLES, Constantes.Strings.VAZIO));
            ODBCManager comando = new ODBCManager
            {
                CommandModel = consulta.ToString()
            };
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.CODIGO_RETORNO_CONSULTA, dadosNota.CodigoRetornoConsulta);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.MENSAGEM_RETORNO_CONSULTA, dadosNota.MensagemRetornoConsulta);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.XML_RETORNO_CONSULTA, xml);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.DATA_CONSULTA, DateTime.Parse(dadosNota.DataConsulta.ToString(Constantes.Formatos.DATA_HORA)));
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_LOTE, dadosNota.ID);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.SEQUENCIA_NOTA, dadosNota.SequenciaNota);
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.ID_NOTA, dadosNota.IdNota);
            try
            {
                ((ConexaoDBODBC)this.Banco).ExecuteCommand(comando, true);
            }
            catch (Exception erro)
            {
                sucesso = false;
                this.Log.Registrar(nota, Mensagens.MENSAGEM_259 + nota.SequenciaNota.ToString() + Mensagens.MENSAGEM_50 + nota.ID.ToString() + Constantes.Strings.SEPARADOR + erro.Message, true);
            }
            return sucesso;
        }
        /// <summary>
        /// Função que marca o lote como processado
        /// </summary>
        private bool AtualizarLoteProcessado(int idLote)
        {
            bool sucesso = true;
            // Marks a single batch id as processed. ProcessarLotesVinculados calls it once per id,
            // each time inside its own transaction.
            string consulta = this.repositorio.AtualizaLoteProcessado();
            ODBCManager comando = new ODBCManager
            {
                CommandModel = consulta.ToString()
            };
            comando.AddArgumentsValue(Constantes.Tabelas.Colunas.PARAMETRO_ID_LOTE_PROCESSADO, idLote);
            try
            {
                ((ConexaoDBODBC)this.Banco).ExecuteCommand(comando, true);
            }
            catch (Exception erro)
            {
                sucesso = false;
                this.Log.Registrar(Mensagens.MENSAGEM_157 + idLote.ToString() + Constantes.Strings.SEPARADOR + erro.Message, true);
            }
            return sucesso;
        }
        /// <summary>
        /// Função que consulta a nota repetidamente de acordo com o modo de execução
        /// </summary>
        private bool ConsultarNota(Nota nota)
        {
            // Each attempt runs in a new transaction, which is committed when ConsultarRetorno
            // succeeds and rolled back otherwise. With automatic mode and no selected notes there
            // is only one attempt. Otherwise attempts repeat while the note stays at action 2,
            // with 60-second waits between them.
            int tentativasMaximas = 20;
            int tentativa = 0;
            string transacao = Constantes.Strings.EMPTY;
            bool sucesso;
            try
            {
                bool modoManual = this.Propriedades.ModoExecucao != 0;
                // The selection is read from Propriedades, not from the list given to the
                // constructor. Having any entry raises the limit to 30 and makes every 201 or 202
                // end the note directly.
                bool selecionadas = this.Propriedades.NotasSelecionadas.Any();
                bool encerrado = false;
                if (selecionadas)
                {
                    tentativasMaximas = 30;
                }
                do
                {
                    tentativa++;
                    transacao = Guid.NewGuid().ToString();
                    ((ConexaoDBODBC)this.Banco).BeginTransaction();
                    this.Log.Registrar(nota, Mensagens.MENSAGEM_260 + transacao, false);
                    if (this.ConsultarRetorno(nota, selecionadas))
                    {
                        ((ConexaoDBODBC)this.Banco).CommitTransaction();
                        this.Log.Registrar(nota, Mensagens.MENSAGEM_261 + transacao, false);
                    }
                    else
                    {
                        ((ConexaoDBODBC)this.Banco).RollbackTransaction();
                        this.Log.Registrar(nota, Mensagens.MENSAGEM_262 + transacao, false);
                    }
                    // Automatic mode without a selection makes a single attempt, whatever the
                    // result.
                    if (!(modoManual || selecionadas))
                    {
                        encerrado = true;
                        break;
                    }
                    // Leaving action 2 ends the loop. MENSAGEM_263 is logged only when that
                    // happened after a retry.
                    if (nota.Acao != 2)
                    {
                        if (tentativa > 1)
                        {
                            this.Log.Registrar(nota, Mensagens.MENSAGEM_263, true);
                        }
                        encerrado = true;
                        break;
                    }
                    // tentativa is checked after it has been counted, so a limit of 20 allows 21
                    // consultations before MENSAGEM_264 is logged.
                    if (tentativa > tentativasMaximas)
                    {
                        this.Log.Registrar(nota, Mensagens.MENSAGEM_264, true);
                        encerrado = true;
                        break;
                    }
                    // With selected notes, the second attempt follows the first without waiting.
                    // continue in a do-while jumps to the while condition, so the stop check still
                    // runs first.
                    if (selecionadas && tentativa == 1)
                    {
                        if (this.ContinuarProcessamento())
                        {
                            continue;
                        }
                        this.Log.Registrar(nota, Mensagens.MENSAGEM_265, true);
                        encerrado = true;
                        break;
                    }
                    this.Log.Registrar(nota, Mensagens.MENSAGEM_266 + tentativa.ToString() + Mensagens.MENSAGEM_54 + tentativasMaximas.ToString() + Constantes.Strings.FINAL, true);
                    // Aguardar returns early on a stop request, and the while condition then ends
                    // the loop without setting encerrado.
                    this.Aguardar(60);
                } while (this.ContinuarProcessamento());
                // encerrado is false only when the loop ended because ContinuarProcessamento
                // returned false.
                if (!encerrado)
                {
                    this.Log.Registrar(nota, Mensagens.MENSAGEM_267, true);
                }
                // true means only that no exception escaped. A note still at action 2 after the
                // last attempt also gives true, and Processar then stops further notes through
                // continuar.
                sucesso = true;
            }
            catch
            {
                // Rolls back the current attempt's transaction. Consultation failures that
                // ConsultarRetorno handles itself never reach this catch.
                sucesso = false;
                ((ConexaoDBODBC)this.Banco).RollbackTransaction();
                this.Log.Registrar(nota, Mensagens.MENSAGEM_268 + transacao, false);
            }
            return sucesso;
        }
        /// <summary>
        /// Função para enviar a contingencia apenas para as notas que possuem eventos
        /// </summary>
        private void EnviarContingencia(Nota nota)
        {
            // Only notes with events are resent. Otherwise MENSAGEM_102 is logged and the note's
            // action is left as TratarRetornoConsulta set it.
            if (nota.Eventos != null && nota.Eventos.Count > 0)
            {
                this.Log.Registrar(nota, Mensagens.MENSAGEM_170, false);
                // Resends inside the caller's transaction, so EnviarNota neither begins nor
                // commits, and it skips storing errors from the send response. Its boolean is
                // ignored, and the caller reads nota.Acao afterwards.
                this.EnviarNota(nota, true);
                // The same pause as in Processar follows: 15 seconds for more than one event,
                // otherwise 5.
                if (nota.Eventos.Count > 1)
                {
                    this.Log.Registrar(nota, Mensagens.MENSAGEM_173, false);
                    this.Aguardar(15);
                }
                else
                {
                    this.Log.Registrar(nota, Mensagens.MENSAGEM_174, false);
                    this.Aguardar(5);
                }
            }
            else
            {
                this.Log.Registrar(nota, Mensagens.MENSAGEM_102, false);
            }
        }
    }
}
