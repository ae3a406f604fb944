/*
 * Base for service routines that drive their work over one Sybase connection, which is shared by
 * the log, status writer, helper and every loaded task. Iniciar takes a ControleDestino and
 * registers the thread. It then calls Executar once, or, in failure-control mode, repeatedly with
 * AguardarCiclo between calls until Parado(). Executar connects and stamps the group on status and
 * log. It then loads task rows into Tarefas and runs ProcessarTarefas once or in a loop. Finally
 * it records the group's end status and disconnects. Subclasses supply the pass and the waits,
 * while the helpers build tasks, write logs, compare service versions and build the connection
 * identification string.
 */
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using 꽀;

namespace 꽫
{
    public abstract class RotinaBase
    {

        #region Constantes
        protected const int RetornoSucesso = 1;
        protected const int RetornoAlerta = 2;
        protected const int RetornoErro = 3;
        #endregion

        #region Propriedades
        /// <summary>
        /// Set true in the constructor; AguardarProcessamento passes it to
        /// DefinirIntegracaoNotificada.
        /// </summary>
        public bool Ativo;
        /// <summary>
        /// Null until Iniciar assigns it; Executar, Conectar, GravarLog(String) and most helpers
        /// dereference it, so Iniciar must run first.
        /// </summary>
        public ControleDestino Controle;
        public MultiConexaoSybase Conexao;
        /// <summary>
        /// Rebuilt by CarregarTarefas(String, Object) and read by ListarTabelas, ObterTabelas and
        /// ObterTarefa.
        /// </summary>
        protected List<DadosTabelaServico> Tarefas;
        /// <summary>
        /// Group and table set on this shared logger persist between GravarLog calls.
        /// </summary>
        protected LogGrupo Log;
        protected StatusGruposServico StatusGrupo;
        protected VerificacaoVersao VerificadorServicos;
        protected InteracaoBancoServico Auxiliar;
        #endregion

        #region Métodos abstratos
        protected abstract GeneralReturns ProcessarTarefas();
        protected abstract void AguardarIntervalo();
        protected abstract void AguardarCiclo();
        #endregion

        #region Construtor
        /// <summary>
        /// Log, StatusGrupo and Auxiliar receive the same MultiConexaoSybase instance, so the
        /// single Conectar call in Executar serves all of them.
        /// </summary>
        public RotinaBase()
        {
            Ativo = true;
            Log = new LogGrupo();
            Conexao = new MultiConexaoSybase();
            VerificadorServicos = new VerificacaoVersao();
            Auxiliar = new InteracaoBancoServico();
            Tarefas = new List<DadosTabelaServico>();
            StatusGrupo = new StatusGruposServico();
            StatusGrupo.Conexao = Conexao;
            Log.DefinirConexao(Conexao);
            Auxiliar.DefinirConexao(Conexao);
        }
        #endregion

        #region Métodos públicos
        /// <summary>
        /// parametros must be a ControleDestino; any other type throws InvalidCastException before anything runs.
        /// </summary>
        public void Iniciar(Object parametros)
        {
            this.Controle = (ControleDestino)parametros;
            Int32 identificador = global::꽷.ThreadNameRegistry.GetCurrentThreadId();
            this.Controle.RegistroThreads().TryRegister(identificador, this.Controle.DescricaoControle());

            // Before each attempt the loop checks IntegracaoNotificada, which
            // AguardarProcessamento sets from Ativo. Parado() is checked only after the attempt,
            // so Executar runs at least once unless the notified flag is already set.
            if (this.Controle.ControleFalha())
            {
                while (true)
                {
                    if (!this.Controle.IntegracaoNotificada())
                    {
                        this.Executar();
                    }

                    if (this.Controle.Parado())
                    {
                        break;
                    }

                    this.AguardarCiclo();
                }
            }
            else
            {
                // Single call; Executar's own loop then runs passes until Parado().
                this.Executar();
            }

            // Resets the flag once more after all passes; Executar's finally has already reset it
            // after each call.
            this.Controle.DefinirIntegracaoEnviada(false);
        }

        protected virtual void Executar()
        {
            // If Parado() is already true in loop mode, ProcessarTarefas never runs and this
            // Success leads FinalizarExecucao to set Stopped.
            GeneralReturns retorno = GeneralReturns.Success;
            try
            {
                // When Conectar returns false, only the finally block runs: no log entry and no
                // status change.
                if (this.Conectar())
                {
                    // Runs first so StatusGrupo and Log carry the group before any status update
                    // or log entry below.
                    this.ValidarExecucao();
                    this.CarregarTarefas();

                    if (this.Controle.ControleFalha())
                    {
                        retorno = this.ProcessarTarefas();
                    }
                    else
                    {
                        while (true)
                        {
                            if (this.Controle.Parado())
                            {
                                break;
                            }

                            retorno = this.ProcessarTarefas();
                        }
                    }

                    // In loop mode only the last pass's result reaches FinalizarExecucao.
                    this.FinalizarExecucao(retorno);
                    this.Conexao.Desconectar();
                }
            }
            catch (Exception erro)
            {
                // Any exception from validation, task loading or a pass marks the group WithError
                // and is logged; the finally then disconnects.
                this.StatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.WithError);
                this.GravarLog(a.gv.꼠꾇() + erro.Message);
            }
            finally
            {
                this.Conexao.Desconectar();
                this.Controle.DefinirIntegracaoEnviada(false);
            }
        }
        #endregion

        #region Métodos auxiliares

        //Conecta no Banco de Dados
        protected bool Conectar()
        {
            try
            {
                // The session identification comes from ObterIdentificacao with the group's
                // integer value; any exception turns into false without a log entry.
                this.Conexao.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), this.ObterIdentificacao((Int32)this.Controle.GrupoExecucao()));

                this.Conexao.IsDataCenter = global::꽀.EventLogServico.DataCenter;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //Seleciona o CommandCode com base no tipo de execução
        protected void CarregarTarefas()
        {
            this.CarregarTarefas(this.Controle.GrupoExecucao());
        }
        protected void CarregarTarefas(ExecutionGroup grupo)
        {
            String comando = a.gv.꽵();

            // This assignment overwrites the initial value, so only the result of SelectsServico.꽀 is used as
            // the command.
            comando = SelectsServico.SelectTabelasGruposAtivos();

            // Boxing keeps the enum's runtime type, which CarregarTarefas(String, Object) tests by
            // name to choose the query parameter.
            this.CarregarTarefas(comando, (Object)grupo);
        }
        protected void CarregarTarefas(TransferTables tabela)
        {
            String comando = a.gv.꽵();

            comando = SelectsServico.SelectCarregarTabela(tabela);

            this.CarregarTarefas(comando, (Object)tabela);
        }
        protected void CarregarTarefas(String comando, Object filtro)
        {
            // Cleared before querying, so the previous task list is gone even when the query then
            // fails.
            this.Tarefas.Clear();

            ConexoesDBODBC.Util.ODBCManager consulta = new ConexoesDBODBC.Util.ODBCManager()
            {
                CommandModel = comando,
                TableName = a.gv.꼠꽴()
            };

            // A TransferTables filter binds the table code and an ExecutionGroup filter binds the
            // group code. Any other type is logged, and the query then runs with no argument.
            String tipo = filtro.GetType().Name;
            if (tipo == a.gv.꼠꾕())
            {
                consulta.AddArgumentsValue(a.gv.꾔(), (Int32)(TransferTables)filtro);
            }
            else if (tipo == a.gv.꼠꽬())
            {
                consulta.AddArgumentsValue(a.gv.꽷꽹(), (Int32)(ExecutionGroup)filtro);
            }
            else
            {
                this.GravarLog(a.gv.꼠꽕() + filtro.ToString());
            }

            this.PreencherTarefas(consulta);
        }
        private void PreencherTarefas(ConexoesDBODBC.Util.ODBCManager consulta)
        {
            try
            {
                // An exception from the query or from CriarTarefa on any row is logged and
                // swallowed; rows already added stay, so Tarefas can be partial.
                using (DataTable tabela = this.Conexao.GetDataTable(consulta, false))
                {
                    foreach (DataRow linha in tabela.Rows)
                    {
                        DadosTabelaServico tarefa = this.CriarTarefa(linha);

                        this.Tarefas.Add(tarefa);
                    }
                }
            }
            catch (Exception erro)
            {
                this.GravarLog(a.gv.꼠꼶() + erro.Message);
            }
        }
        /// <summary>
        /// Convert.ToInt32 and Convert.ToBoolean throw InvalidCastException on a DBNull cell, which
        /// ends the load in PreencherTarefas; string columns go through ToString and turn DBNull
        /// into an empty string.
        /// </summary>
        protected DadosTabelaServico CriarTarefa(DataRow linha)
        {
            DadosTabelaServico tarefa = new DadosTabelaServico();

            tarefa.DefinirGrupo((ExecutionGroup)Convert.ToInt32(linha[a.gv.꽷꽹()]));
            tarefa.DefinirTabela((TransferTables)Convert.ToInt32(linha[a.gv.꾔()]));
            tarefa.DefinirNomeTabela(linha[a.gv.꽋꼲()].ToString());
            tarefa.DefinirCriador(linha[a.gv.꽋꽿()].ToString());
            tarefa.DefinirNomeXml(linha[a.gv.꽋꾉()].ToString());
            tarefa.DefinirTagPaiXmlRecebimento(linha[a.gv.꽋꽄()].ToString());

            tarefa.DefinirPossuiTabelaAuxiliar(Convert.ToBoolean(linha[a.gv.꼠꼟()]));
            tarefa.DefinirCodigoTabelaBaixar(Convert.ToInt32(linha[a.gv.꽋꽜()]));
            tarefa.DefinirComandoCargaInicial(linha[a.gv.꼠꾒()].ToString());
            tarefa.DefinirOrdem(Convert.ToInt32(linha[a.gv.꼠꽞()]));
            tarefa.DefinirTagIdXml(Convert.ToInt32(linha[a.gv.꽫꼴()]));
            tarefa.DefinirVersaoXml(Convert.ToInt32(linha[a.gv.꼠꼧()]));

            tarefa.DefinirEndPoint(linha[a.gv.꼠꽝()].ToString());
            tarefa.DefinirLoginPorUsuario(Convert.ToBoolean(linha[a.gv.꼠꼜()]));
            tarefa.DefinirBuscaRegistroPorGuid(Convert.ToBoolean(linha[a.gv.꼠꽠()]));
            tarefa.DefinirUsaMetodoPost(Convert.ToBoolean(linha[a.gv.꼠꼽()]));
            tarefa.DefinirExcluirRegistrosNaoRecebidos(Convert.ToBoolean(linha[a.gv.꼠꼡()]));
            tarefa.DefinirTipoRetorno((ReturnBodyType)Convert.ToInt32(linha[a.gv.꼠꼯()]));
            // Reads the same column as DefinirEndPoint, so both settings receive the same value.
            tarefa.DefinirEndPointGarvelia(linha[a.gv.꼠꽝()].ToString());
            tarefa.DefinirTabelaBlocoInformacoes(Convert.ToInt32(linha[a.gv.꼠꼿()]));
            tarefa.DefinirSincroniaOnvioConcluida(Convert.ToBoolean(linha[a.gv.꼠꽔()]));
            tarefa.DefinirFiltroConsulta(linha[a.gv.꼠꽉()].ToString());
            tarefa.DefinirFiltroConsultaPosWhere(linha[a.gv.꼠꼷()].ToString());
            tarefa.DefinirEnvioAssincrono(Convert.ToBoolean(linha[a.gv.꼠꼼()]));
            tarefa.DefinirNomeTabelaBlocoInformacoes(linha[a.gv.꼠꽚()].ToString());
            tarefa.DefinirUploadStaticFiles(Convert.ToInt32(linha[a.gv.꼠꼪()]));
            tarefa.DefinirDescricao(linha[a.gv.꼠꽓()].ToString());

            // Optional column: when the result set lacks it, the task gets false instead of an
            // exception.
            if (linha.Table.Columns.Contains(a.gv.꼠꽨()))
            {
                tarefa.DefinirPossuiCampoControle(Convert.ToBoolean(linha[a.gv.꼠꽨()]));
            }
            else
            {
                tarefa.DefinirPossuiCampoControle(false);
            }

            // The API configuration column is read only for tasks of the API group.
            if (tarefa.Grupo() == ExecutionGroup.API)
            {
                tarefa.DefinirConfiguracaoApi(linha[a.gv.꼠꽅()].ToString());
            }

            // The task and its log share the routine's connection; the log is tagged with group,
            // table and the control's OrdemPreferencia value.
            tarefa.DefinirConexao(this.Conexao);
            tarefa.Log.DefinirConexao(tarefa.Conexao());
            tarefa.Log.DefinirGrupo(tarefa.Grupo());
            tarefa.Log.DefinirTabela(tarefa.Tabela());
            tarefa.Log.DefinirIdThread(this.Controle.OrdemPreferencia());

            // These loads run last, after the connection and log have been assigned to the task.
            tarefa.CarregarColunas();

            if (tarefa.PossuiTabelaAuxiliar())
            {
                tarefa.CarregarTabelaAuxiliar();
            }

            return tarefa;
        }
        /// <summary>
        /// Tasks for tables 3 and 7 give "3", the separator, then "7"; an empty task list gives an
        /// empty string.
        /// </summary>
        protected String ListarTabelas()
        {
            StringBuilder texto = new StringBuilder();
            Int64 contador = 0;
            foreach (DadosTabelaServico tarefa in this.Tarefas)
            {
                if (contador > 0)
                {
                    texto.Append(a.gv.꽎());
                }

                texto.Append((Int32)tarefa.Tabela());
                contador++;
            }

            return texto.ToString();
        }
        /// <summary>
        /// Codes come out in Tarefas order, duplicates included.
        /// </summary>
        protected List<Int32> ObterTabelas()
        {
            List<Int32> tabelas = new List<Int32>();

            this.Tarefas.ForEach(
                delegate (DadosTabelaServico tarefa)
                {
                    tabelas.Add((int)tarefa.Tabela());
                });

            return tabelas;
        }
        /// <summary>
        /// Returns the first task with that table, or null when none matches, so callers must
        /// check.
        /// </summary>
        protected DadosTabelaServico ObterTarefa(TransferTables tabela)
        {
            DadosTabelaServico encontrada = null;
            foreach (DadosTabelaServico tarefa in this.Tarefas)
            {
                if (tarefa.Tabela() == tabela)
                {
                    encontrada = tarefa;
                    break;
                }
            }

            return encontrada;
        }

        /// <summary>
        /// Group and table remain set on the shared Log after this call.
        /// </summary>
        protected void GravarLog(String mensagem, ExecutionGroup grupo, TransferTables tabela)
        {
            this.Log.DefinirGrupo(grupo);
            this.Log.DefinirTabela(tabela);
            this.Log.GravarLog(mensagem, 1L, 0L, SolutionCodes.None);
        }
        /// <summary>
        /// Only the group is reset, so a table set earlier by the three-argument overload still
        /// applies.
        /// </summary>
        protected void GravarLog(String mensagem)
        {
            this.Log.DefinirGrupo(this.Controle.GrupoExecucao());
            this.Log.GravarLog(mensagem, 1L, 0L, SolutionCodes.None);
        }
        #endregion

        #region Métodos auxiliares da base

        //Testes para aguardar todos os serviços serem parados
        protected Boolean ServicosParados()
        {
            Int32 resultado;
            Boolean parados = false;

            // While the process-wide incompatibility flag is set, the comparison is skipped and
            // false is returned.
            if (!EstadoProcesso.VersaoIncompativel())
            {
                this.VerificadorServicos.BancoControle = this.Conexao;
                String mensagem;
                resultado = this.VerificadorServicos.Comparar(this.Controle.ControleFalha(), out String detalhe);

                // A result of 1 means parados is true and the flag is cleared. A result of -3 logs
                // the version message and sets the flag. Every other value sets the flag without a
                // log entry.
                if (resultado == 1)
                {
                    parados = true;
                    EstadoProcesso.DefinirVersaoIncompativel(false);
                }
                else
                {
                    parados = false;

                    if (resultado == -3)
                    {
                        mensagem = this.VerificadorServicos.MensagemVersao(resultado);
                        this.Log.GravarLog(mensagem, 1L, 0L, SolutionCodes.None);
                    }

                    EstadoProcesso.DefinirVersaoIncompativel(true);
                }
            }

            return parados;
        }

        //Intervalo de tempo para processar
        protected void AguardarProcessamento()
        {
            // Normal mode waits here; failure-control mode does not wait but stores Ativo as the
            // notified flag that Iniciar's loop reads before each Executar.
            if (!this.Controle.ControleFalha())
            {
                this.AguardarIntervalo();
            }
            else
            {
                this.Controle.DefinirIntegracaoNotificada(this.Ativo);
            }
        }

        //Grava o nível de isolamento na Sessao
        protected void DefinirNivelIsolamento(SybaseIsolationLevel nivel)
        {
            // The command text is a prefix followed by the level's integer value (a level of 1
            // appends "1") and is executed on the shared connection.
            String comando = a.gv.꼠꽧() + ((Int32)nivel).ToString();

            var consulta = new ConexoesDBODBC.Util.ODBCManager()
            {
                CommandModel = comando,
            };

            this.Conexao.ExecuteCommand(consulta, false);
        }

        //Faz validações anteriores ao 'Executar' as TASKs
        protected virtual void ValidarExecucao()
        {
            this.StatusGrupo.DefinirGrupo(this.Controle.GrupoExecucao());
            this.StatusGrupo.DefinirDestino(this.Controle.TipoDestino());
            this.Log.DefinirGrupo(this.Controle.GrupoExecucao());
        }

        //Atribui o status de finalizado nos registro utilizados na execução, no final do processo de tarefas dos serviços
        protected virtual void FinalizarExecucao(GeneralReturns retorno)
        {
            // WithError needs both an Error result and a send group type; Error on any other group
            // type, or any other result, gives Stopped.
            if ((retorno == GeneralReturns.Error) && (this.Controle.TipoGrupoExecucao() == ExecutionGroupType.send))
            {

                this.StatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.WithError);
            }
            else
            {
                this.StatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.Stopped);
            }
        }

        protected String ObterIdentificacao(Int32 codigo)
        {
            // Prefix, group code and normalized description are concatenated; a 300-character
            // result keeps only its first 255 characters.
            String identificacao = a.gv.꼠꾁() + codigo.ToString() + this.NormalizarTexto(this.Controle.DescricaoControle());

            if (identificacao.Length > 255)
            {
                identificacao = identificacao.Substring(0, 255);
            }

            return identificacao;
        }

        /// <summary>
        /// Null or empty text returns a.gv.꽵() with no prefix. Otherwise the replacements run in
        /// order, each on the previous result, and several source strings map onto the same
        /// replacement.
        /// </summary>
        private String NormalizarTexto(String texto)
        {
            if (String.IsNullOrEmpty(texto))
            {
                return a.gv.꽵();
            }

            texto = texto.Replace(a.gv.꼠꼭(), a.gv.꼠꼛());
            texto = texto.Replace(a.gv.꼠꼸(), a.gv.꼠꼛());
            texto = texto.Replace(a.gv.꼠꾆(), a.gv.꼠꼛());
            texto = texto.Replace(a.gv.꼠꽁(), a.gv.꼠꼛());
            texto = texto.Replace(a.gv.꼠꽳(), a.gv.꼠꽛());
            texto = texto.Replace(a.gv.꼠꽑(), a.gv.꼠꽛());
            texto = texto.Replace(a.gv.꼠꽂(), a.gv.꼠꾄());
            texto = texto.Replace(a.gv.꼠꼬(), a.gv.꼠꾄());
            texto = texto.Replace(a.gv.꼠꽭(), a.gv.꼠꽱());
            texto = texto.Replace(a.gv.꼠꾖(), a.gv.꼠꽱());
            texto = texto.Replace(a.gv.꼠꾎(), a.gv.꼠꽱());
            texto = texto.Replace(a.gv.꼠꾌(), a.gv.꼠꽱());
            texto = texto.Replace(a.gv.꼠꼤(), a.gv.꼠꽙());
            texto = texto.Replace(a.gv.꼠꾀(), a.gv.꼠꽙());
            texto = texto.Replace(a.gv.꼠꽺(), a.gv.꼠꽙());
            texto = texto.Replace(a.gv.꼠꼞(), a.gv.꼠꼢());
            texto = texto.Replace(a.gv.꼠꾏(), a.gv.꼠꼢());
            texto = texto.Replace(a.gv.꼠꽈(), a.gv.꼠꼢());
            texto = texto.Replace(a.gv.꼠꾓(), a.gv.꼠꼢());
            texto = texto.Replace(a.gv.꽍꽀(), a.gv.꽍꽫());
            texto = texto.Replace(a.gv.꽍꼻(), a.gv.꽍꽫());
            texto = texto.Replace(a.gv.꽍꼨(), a.gv.꽍꽒());
            texto = texto.Replace(a.gv.꽍꾈(), a.gv.꽍꽒());
            texto = texto.Replace(a.gv.꽍꽷(), a.gv.꽍꽇());
            texto = texto.Replace(a.gv.꽍꽋(), a.gv.꽍꽇());
            texto = texto.Replace(a.gv.꽍꽰(), a.gv.꽍꽇());
            texto = texto.Replace(a.gv.꽍꾅(), a.gv.꽍꽇());
            texto = texto.Replace(a.gv.꽍꼲(), a.gv.꽍꽿());
            texto = texto.Replace(a.gv.꽍꾉(), a.gv.꽍꽿());
            texto = texto.Replace(a.gv.꽍꽄(), a.gv.꽍꼵());
            texto = texto.Replace(a.gv.꽍꾐(), a.gv.꽍꽪());
            texto = texto.Replace(a.gv.꽍꼰(), a.gv.꼠꽛());
            texto = texto.Replace(a.gv.꽍꾃(), a.gv.꽍꽫());
            // a.gv.꼻꼝() is replaced here before the regex step, whose matches are then replaced by
            // that same string.
            texto = texto.Replace(a.gv.꼻꼝(), a.gv.꽵());
            texto = Regex.Replace(texto, a.gv.꽍꽩(), a.gv.꼻꼝());

            // Trim removes leading and trailing white space before the prefix is added, so the
            // prefix itself is kept.
            texto = a.gv.꼻꼝() + texto.Trim();

            return texto;
        }
        #endregion
    }
}
