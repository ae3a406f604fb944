/*
 * Defines a history record for automatic deletions of receipt-invoice audit data and two worker
 * threads built on ServicoThreadBase. Each thread's constructor registers a service and a client,
 * and its Executar passes the shared Retorno to ConexoesService().SetDbMaster and to the data
 * command, then runs that command for one destination. EnvioHistoricoExclusaoOnvio also builds a
 * parameterized command filtered by action codes, while ExclusaoAuditoriaReceitaIntegra runs its
 * command once per audit table and stops early on failure or on an incompatible-version state.
 */
using atendimento.Comum;
using atendimento.Enums;
using atendimento.Recursos;
using atendimento.Servicos;
using atendimento.Servicos.Onvio;
using atendimento.Transmissao.Threads.Auditoria.Models;
using ConexoesDBODBC;
using ConexoesDBODBC.Util;
using System;
using atendimento.Auditoria.ExcluirAuditorias;
using System.ComponentModel.DataAnnotations.Schema;

namespace atendimento.Auditoria.ExcluirAuditorias
{
    public class ModelHistoricoNFReceitaAutoExcluir
    {
        private int _sequencial;
        [Column("SEQUENCIAL")]
        public int Sequencial { get { return _sequencial; } set { _sequencial = value; } }

        /// <summary>
        /// Defaults to the construction time, so a record whose DataHora is never set carries the
        /// moment it was created.
        /// </summary>
        private DateTime _dataHora = DateTime.Now;
        [Column("DATA_HORA")]
        public DateTime DataHora { get { return _dataHora; } set { _dataHora = value; } }

        private DateTime _dataInicial;
        [Column("DATA_INICIAL")]
        public DateTime DataInicial { get { return _dataInicial; } set { _dataInicial = value; } }

        private DateTime _dataFinal;
        [Column("DATA_FINAL")]
        public DateTime DataFinal { get { return _dataFinal; } set { _dataFinal = value; } }

        private string _usuario;
        [Column("USUARIO")]
        public string Usuario { get { return _usuario; } set { _usuario = value; } }

        private int _quantidade;
        [Column("QUANTIDADE")]
        public int Quantidade { get { return _quantidade; } set { _quantidade = value; } }

        /// <summary>
        /// Defaults to Automatica; another deletion type is recorded only when set explicitly.
        /// </summary>
        private ExclusaoAuditoriaTipo _tipoExclusao = ExclusaoAuditoriaTipo.Automatica;
        [Column("TIPO_EXCLUSAO")]
        public ExclusaoAuditoriaTipo TipoExclusao { get { return _tipoExclusao; } set { _tipoExclusao = value; } }
    }
}

namespace atendimento.Threads
{
    public class EnvioHistoricoExclusaoOnvio : ServicoThreadBase
    {
        public EnvioHistoricoExclusaoOnvio()
        {
            Adicionar(new ServicoEnvioHistoricoExclusao());
            Adicionar(new ClienteHistoricoExclusao());
        }

        protected override ODBCManager ObterComando(int value, long empId = 0)
        {
            // A one-element ActionStatus array holds the enum's default zero value, so the built
            // filter has exactly one action placeholder, bound to 0.
            return MontarComando(value, new ActionStatus[1], Textos.TagHistoricoExclusao(), empId);
        }

        /// <summary>
        /// Builds the placeholder list and the bound values in two passes that must agree by
        /// position: with actions {2, 5} the text gets "P, P" between the filter opening and
        /// closing, and arguments PREFIX0=2 and PREFIX1=5 are added, where P and PREFIX are the
        /// texts from Textos.
        /// </summary>
        protected ODBCManager MontarComando(int value, ActionStatus[] actions, string tag, long empId)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            var values = new System.Collections.Generic.List<int>();
            int index = 0;
            foreach (var action in actions)
            {
                values.Add((int)action);
            }

            sb.Append(Textos.SelectHistoricoExclusao());
            sb.Append(Textos.FromHistoricoExclusao());
            sb.Append(Textos.FiltroAcoes());
            values.ForEach(it =>
            {
                if (index > 0)
                    sb.Append(", ");

                sb.Append(Textos.ParametroAcao());
                index++;
            });

            sb.Append(Textos.FechamentoFiltroAcoes());

            var odbc = new ODBCManager
            {
                CommandModel = sb.ToString(),
                TableName = Textos.TabelaHistoricoExclusao()
            };

            // Both lambdas share the captured index, which the first pass left at the action
            // count; resetting it makes the argument names start at 0 again.
            index = 0;
            values.ForEach(it =>
            {
                odbc.AddArgumentsValue(Textos.PrefixoParametroAcao() + index, it);
                index++;
            });

            return odbc;
        }

        protected override GeneralReturns Executar()
        {
            // Reports the result returned by the service run.
            var result = 1;

            ConexoesService().SetDbMaster(Retorno);
            GetDataCommand().Retorno = Retorno;
            // Executar's GeneralReturns value is cast to int and back, so the initial 1 is always
            // replaced.
            result = (int)GetDataCommand().Executar(DestinationType.AtendimentoOnvio);

            return (GeneralReturns)result;
        }
    }

    public class ExclusaoAuditoriaReceitaIntegra : ServicoThreadBase
    {
        public ExclusaoAuditoriaReceitaIntegra()
        {
            Adicionar(new ServicoExclusaoAuditoriaReceita());
            Adicionar(new ClienteReceitaIntegra());
        }

        protected override GeneralReturns Executar()
        {
            GeneralReturns result = GeneralReturns.Success;
            ConexoesService().SetDbMaster(Retorno);
            GetDataCommand().Retorno = Retorno;

            // Each table gets a fresh ConfiguracaoOnvio set from it and its own Retorno, falling
            // back to the thread's; an empty collection returns Success untouched.
            foreach (TabelaAuditoria tabela in TabelaAuditoriaAssincCollection)
            {
                ServicoBase servico = GetDataCommand();
                Configuracao configuracao = new ConfiguracaoOnvio();
                configuracao.Definir(tabela);
                servico.ConfiguracaoServico = configuracao;

                GetDataCommand().Retorno = tabela.Retorno ?? Retorno;
                result = GetDataCommand().Executar(DestinationType.ReceitaIntegra);

                if (result != GeneralReturns.Success)
                {
                    break;
                }

                // Checked only after a successful table, so a version mismatch halts the loop
                // while the last Success result is still returned.
                if (global::꽀.EstadoProcesso.VersaoIncompativel())
                {
                    break;
                }
            }

            return result;
        }
    }
}
