/*
 * Loads pending termination decisions from the database and hands them to a queue-backed
 * processor, but only when the ingestion check and the time window allow it. Executar first checks
 * these gates and then opens a load-control record. CarregarDecisoes builds the command text and
 * maps every returned row into a DecisaoDesligamentoEsocial. The list then goes to
 * FilaDecisoesDesligamento.Enfileirar. The control object is opened before loading and closed on
 * both the empty and the non-empty path.
 */
using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽫
{
    /// <summary>
    /// Tarefa de carga das decisões de desligamento para a fila local de transmissão eSocial.
    /// </summary>
    internal static class CargaDesligamentoEsocial
    {
        private const int TipoEnvio = 0;
        /// <summary>
        /// Written into the command text right after its first piece, so the literal 500 appears in
        /// CommandModel.
        /// </summary>
        private const int LimiteRegistros = 500;
        private const int HoraInicioJanela = 19;
        private const int HoraFimJanela = 7;

        /// <summary>
        /// Executa a carga de desligamento e repassa as decisões encontradas ao processamento.
        /// </summary>
        public static void Executar(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            // The null test comes first so that short-circuiting keeps a null connection away from
            // the other two checks. Any failing gate ends the run before a control record is
            // opened.
            if (conexao == null || global::Atendimento.FiltrosSql.DeveIgnorarIngestao(conexao) || !PodeExecutar(conexao))
            {
                return;
            }

            global::꽀.ControleCargaDesligamento controle = new global::꽀.ControleCargaDesligamento();
            global::꽀.AberturaControleCargaDesligamento.Abrir(conexao, controle);

            System.Collections.Generic.List<DecisaoDesligamentoEsocial> decisoes = CarregarDecisoes(conexao);

            if (decisoes.Count == 0)
            {
                // With no rows the control record is still closed, so opening and closing stay
                // paired on this path too.
                controle.Fechar(conexao);
                return;
            }

            global::꽀.ProcessadorDecisoesDesligamento processador = new global::꽀.ProcessadorDecisoesDesligamento(new global::꽷.RepositorioDesligamentoEsocial(conexao));
            // The processor wraps a repository built on the same connection, so queuing works
            // against the connection the load used.
            global::꽀.FilaDecisoesDesligamento.Enfileirar(conexao, processador, decisoes, controle, false);

            controle.Fechar(conexao);
        }

        /// <summary>
        /// Permite a execução quando a verificação prévia autorizar; caso contrário, apenas no período noturno
        /// (a partir das 19h até as 7h).
        /// </summary>
        public static bool PodeExecutar(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            if (global::꽀.ConfiguracaoCargaDesligamento.LiberadaForaHorario(conexao))
            {
                return true;
            }

            // Local clock hour, 0 to 23. Example: 18 gives false, 19 and 23 give true, 6 gives
            // true and 7 gives false. The configuration check above bypasses this window entirely.
            int hora = System.DateTime.Now.Hour;
            return hora >= HoraInicioJanela || hora < 7;
        }

        private static System.Collections.Generic.List<DecisaoDesligamentoEsocial> CarregarDecisoes(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            System.Collections.Generic.List<DecisaoDesligamentoEsocial> decisoes = new System.Collections.Generic.List<DecisaoDesligamentoEsocial>();
            // Read once per load and passed only to the second MontarFiltro overload.
            bool opcao = global::꽀.ConfiguracaoCargaDesligamento.ModoEnvioAlternativo(conexao);

            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append(a.gv.꽋꽁()).Append(LimiteRegistros).Append(a.gv.꼻꾕());
            sql.Append(a.gv.꽋꽳()).Append(a.gv.꼻꾕());
            sql.Append(a.gv.꽋꽛());
            sql.Append(a.gv.꽰꼬()).Append(TipoEnvio).Append(a.gv.꼻꾕());
            sql.Append(a.gv.꽋꼬()).Append(2).Append(a.gv.꼻꾕());
            sql.Append(a.gv.꽰꼢());
            sql.Append(a.gv.꽋꽭());
            sql.Append(a.gv.꽋꽱());
            sql.Append(a.gv.꽋꽉()).Append(global::Atendimento.FiltrosSql.MontarFiltro(a.gv.꽰꽭())).Append(a.gv.꼻꾕());
            sql.Append(a.gv.꽋꽉()).Append(global::Atendimento.FiltrosSql.MontarFiltro(a.gv.꽰꽭(), opcao)).Append(a.gv.꼻꾕());
            sql.Append(a.gv.꽋꽉()).Append(global::Atendimento.FiltrosSql.MontarFiltroCodigos(a.gv.꽰꽭())).Append(a.gv.꼻꾕());
            sql.Append(a.gv.꽋꽉()).Append(global::Dominio.AgenteDorleVex.Domain.ESocial.Api.ApiIngestaoProcessamento.FiltroEmpresaEmProcessamento(a.gv.꽰꽭())).Append(a.gv.꼻꾕());
            sql.Append(a.gv.꽰꾏());

            ConexoesDBODBC.Util.ODBCManager manager = new ODBCManager()
            {
                CommandModel = sql.ToString(),
                TableName = a.gv.꽋꾆()
            };

            // Runs the text built above. The table is disposed once every row has been mapped, and
            // an empty table yields the empty list that Executar tests.
            using (System.Data.DataTable tabela = conexao.GetDataTable(manager, false))
            {
                foreach (System.Data.DataRow linha in tabela.Rows)
                {
                    decisoes.Add(MapeadorDecisaoDesligamento.Mapear(linha));
                }
            }

            return decisoes;
        }
    }
}
