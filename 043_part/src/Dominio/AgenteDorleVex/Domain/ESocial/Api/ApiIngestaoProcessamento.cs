namespace Dominio.AgenteDorleVex.Domain.ESocial.Api
{
    /// <summary>
    /// Rotina de envio dos eventos pendentes das empresas para a api do e-social.
    /// </summary>
    internal static class ApiIngestaoProcessamento
    {
        /// <summary>
        /// Situação da empresa pendente de processamento.
        /// </summary>
        private const int SituacaoPendente = 0;

        /// <summary>
        /// Situação da empresa em processamento.
        /// </summary>
        private const int SituacaoProcessando = 1;

        /// <summary>
        /// Situação da empresa com o processamento concluído.
        /// </summary>
        private const int SituacaoConcluida = 2;

        /// <summary>
        /// Situação da empresa com erro no processamento.
        /// </summary>
        private const int SituacaoErro = 3;

        /// <summary>
        /// Quantidade de tentativas a partir da qual a empresa fica com erro.
        /// </summary>
        private const int MaximoTentativas = 5;

        /// <summary>
        /// Indicador ativo.
        /// </summary>
        private const int IndicadorAtivo = 1;

        /// <summary>
        /// Situação do evento pendente de envio.
        /// </summary>
        private const int EventoPendente = 0;

        /// <summary>
        /// Situação do evento com erro no envio.
        /// </summary>
        private const int EventoComErro = 2;

        /// <summary>
        /// Quantidade máxima de eventos buscados por empresa.
        /// </summary>
        private const int LimiteEventos = 5000;

        /// <summary>
        /// Hora do dia que inicia um novo ciclo de envio.
        /// </summary>
        private const int HoraCorte = 19;

        /// <summary>
        /// Monta o filtro das empresas pendentes ou em processamento.
        /// </summary>
        /// <param name="coluna">Coluna do código da empresa.</param>
        /// <returns>Trecho do comando SQL.</returns>
        public static string FiltroEmpresaEmProcessamento(string coluna)
        {
            // Produces a filter on the given column for companies in the pending (0) or processing
            // (1) state. The state values are concatenated into the SQL.
            return a.gv.꽋꽴() + coluna + a.gv.꽋꾕() + SituacaoPendente.ToString() + a.gv.꽎() + SituacaoProcessando.ToString() + a.gv.꽋꽬();
        }

        /// <summary>
        /// Processa o envio dos eventos de todas as empresas pendentes.
        /// </summary>
        /// <param name="conexao">Conexão do banco de dados.</param>
        public static void Processar(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            // Exits without touching anything when there is no connection, when the eSocial
            // restrictions block the run, or when ingestion is disabled.
            if (conexao == null || global::Atendimento.FiltrosSql.DeveIgnorarIngestao(conexao) || !global::Dominio.AgenteDorleVex.Domain.ESocial.Ingestao.IngestaoESocial.Habilitada(conexao))
            {
                return;
            }

            // The summary is written even when no company is found, so every run leaves a record.
            ResumoProcessamento resumo = new ResumoProcessamento();
            // Clearing the control records comes before the company search, so the search runs
            // against tables that have been tidied. A failure here is logged and does not stop the
            // run.
            LimparRegistros(conexao);
            // The cut-off is calculated once per run and shared by every company, so all of them
            // are judged against the same cycle start.
            System.DateTime dataCorte = BuscarDataCorte();
            System.Collections.Generic.List<int> empresas = BuscarEmpresas(conexao, dataCorte);
            if (empresas.Count == 0)
            {
                resumo.Registrar(conexao);
                return;
            }

            // A single client, and so a single token cache, is shared by all companies in the run.
            ApiIngestaoESocial api = new ApiIngestaoESocial(new Autenticacao.ApiAutenticacaoJwt(conexao));
            foreach (int empresa in empresas)
            {
                // Each company handles its own exceptions, so one failure does not stop the
                // companies that follow.
                ProcessarEmpresa(conexao, api, empresa, resumo, dataCorte);
            }

            resumo.Registrar(conexao);
        }

        /// <summary>
        /// Busca a data e hora de início do ciclo de envio atual.
        /// </summary>
        /// <returns>Data de corte.</returns>
        private static System.DateTime BuscarDataCorte()
        {
            System.DateTime agora = System.DateTime.Now;
            // The cycle starts at 19:00. At 20:30 the cut-off is today at 19:00. At 08:00 it is
            // yesterday at 19:00.
            if (agora.Hour >= HoraCorte)
            {
                return agora.Date.AddHours(HoraCorte);
            }

            // Before 19:00 the current cycle is the one that started at 19:00 the day before.
            return agora.Date.AddDays(-1d).AddHours(HoraCorte);
        }

        /// <summary>
        /// Limpa os registros de controle do processamento.
        /// </summary>
        /// <param name="conexao">Conexão do banco de dados.</param>
        private static void LimparRegistros(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            try
            {
                ConexoesDBODBC.Util.ODBCManager comando = new ConexoesDBODBC.Util.ODBCManager() { CommandModel = a.gv.꽋꽕(), TableName = a.gv.꽋꼶() };
                ComandoBanco.Executar(conexao, comando);
            }
            catch (System.Exception ex)
            {
                // A new Guid is used as the identifier, so each failure appears as a separate log
                // entry.
                global::꽀.EventLogServico.IncluirLog(a.gv.꽋꼟() + ex.Message, a.gv.꽋꾒(), System.Guid.NewGuid().ToString(), a.gv.꼢(), (ConexoesDBODBC.Sybase.MultiConexaoSybase)null);
            }
        }

        /// <summary>
        /// Busca as empresas com eventos a enviar.
        /// </summary>
        /// <param name="conexao">Conexão do banco de dados.</param>
        /// <param name="dataCorte">Data de início do ciclo de envio.</param>
        /// <returns>Códigos das empresas.</returns>
        private static System.Collections.Generic.List<int> BuscarEmpresas(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, System.DateTime dataCorte)
        {
            System.Collections.Generic.List<int> empresas = new System.Collections.Generic.List<int>();
            // The configuration flag changes the second company filter, which is why it is read
            // before the SQL is built.
            bool configuracao = ConfiguracaoESocial.Verificar(conexao);
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append(a.gv.꽋꽞());
            sql.Append(a.gv.꽋꼧());
            // Only companies in the pending (0) or processing (1) state are selected. Finished
            // companies and companies with errors are left out.
            sql.Append(a.gv.꽋꽝()).Append(SituacaoPendente).Append(a.gv.꽎()).Append(SituacaoProcessando).Append(a.gv.꾈꽎());
            sql.Append(a.gv.꽋꼜());
            sql.Append(a.gv.꽋꽠());
            sql.Append(a.gv.꽋꼽());
            sql.Append(a.gv.꽋꼡()).Append(IndicadorAtivo).Append(a.gv.꼻꾕());
            // A company qualifies if it has active events that are pending (0) or failed (2), so
            // failed events are tried again.
            sql.Append(a.gv.꽋꼯()).Append(EventoPendente).Append(a.gv.꼻꾕());
            sql.Append(a.gv.꽋꼿()).Append(EventoComErro).Append(a.gv.꼻꾕());
            sql.Append(a.gv.꽋꽔());
            sql.Append(a.gv.꽋꽉()).Append(global::Atendimento.FiltrosSql.MontarFiltro(a.gv.꽋꼷())).Append(a.gv.꼻꾕());
            sql.Append(a.gv.꽋꽉()).Append(global::Atendimento.FiltrosSql.MontarFiltro(a.gv.꽋꼷(), configuracao)).Append(a.gv.꼻꾕());
            sql.Append(a.gv.꽋꽉()).Append(global::Atendimento.FiltrosSql.MontarFiltroCodigos(a.gv.꽋꼷())).Append(a.gv.꼻꾕());
            sql.Append(a.gv.꽋꼼());

            ConexoesDBODBC.Util.ODBCManager consulta = new ConexoesDBODBC.Util.ODBCManager() { CommandModel = sql.ToString(), TableName = a.gv.꽋꼶() };
            // The cut-off goes in as a parameter, so it is compared with the stored processing
            // date inside the query.
            consulta.AddArgumentsValue(a.gv.꽋꽚(), dataCorte);
            using (System.Data.DataTable tabela = conexao.GetDataTable(consulta, false))
            {
                foreach (System.Data.DataRow linha in tabela.Rows)
                {
                    empresas.Add(System.Convert.ToInt32(linha[a.gv.꽷()]));
                }
            }

            return empresas;
        }

        /// <summary>
        /// Processa o envio dos eventos de uma empresa.
        /// </summary>
        /// <param name="conexao">Conexão do banco de dados.</param>
        /// <param name="api">Cliente da api do e-social.</param>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="resumo">Resumo do processamento.</param>
        /// <param name="dataCorte">Data de início do ciclo de envio.</param>
        private static void ProcessarEmpresa(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, ApiIngestaoESocial api, int empresa, ResumoProcessamento resumo, System.DateTime dataCorte)
        {
            try
            {
                // The new-cycle check must run before the company is marked as processing, because
                // that update can change the date the check reads.
                bool novoCiclo = IniciaNovoCiclo(conexao, empresa, dataCorte);
                // When a new cycle starts, this update also runs an extra SQL clause. That resets
                // the cycle's control data for the company.
                MarcarEmProcessamento(conexao, empresa, novoCiclo);
                if (novoCiclo)
                {
                    // Events are reset only when a new cycle begins. Within the same cycle, an
                    // event's state carries over from one run to the next.
                    ReiniciarEventos(conexao, empresa);
                }

                System.Collections.Generic.List<global::Dominio.AgenteDorleVex.Domain.ESocial.Ingestao.EventoIngestao> eventos = BuscarEventos(conexao, empresa);
                // With no events to send, the request is skipped, but the state update still runs.
                // That lets a company with nothing pending be marked as finished.
                if (eventos.Count > 0)
                {
                    EnvioEventosIngestao.Enviar(conexao, api, eventos, resumo, true);
                }

                AtualizarSituacao(conexao, empresa, resumo);
            }
            catch (System.Exception ex)
            {
                // Logs the company code with the message. The company keeps its previous state and
                // is picked up again on the next run.
                global::꽀.EventLogServico.IncluirLog(a.gv.꽋꼪() + empresa.ToString() + a.gv.꽷꼲() + ex.Message, a.gv.꽋꾒(), System.Guid.NewGuid().ToString(), a.gv.꼢(), (ConexoesDBODBC.Sybase.MultiConexaoSybase)null);
            }
        }

        /// <summary>
        /// Marca a empresa como em processamento.
        /// </summary>
        /// <param name="conexao">Conexão do banco de dados.</param>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="novoCiclo">Indica se inicia um novo ciclo de envio.</param>
        private static void MarcarEmProcessamento(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, int empresa, bool novoCiclo)
        {
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append(a.gv.꽋꽓());
            sql.Append(a.gv.꽋꽨()).Append(SituacaoProcessando).Append(a.gv.꾈꽦());
            if (novoCiclo)
            {
                sql.Append(a.gv.꽋꽅());
            }

            sql.Append(a.gv.꽋꽧());
            sql.Append(a.gv.꽋꾁());
            sql.Append(a.gv.꽋꼭());
            ConexoesDBODBC.Util.ODBCManager comando = new ConexoesDBODBC.Util.ODBCManager() { CommandModel = sql.ToString(), TableName = a.gv.꽋꼶() };
            comando.AddArgumentsValue(a.gv.꽷(), empresa);
            ComandoBanco.Executar(conexao, comando);
        }

        /// <summary>
        /// Verifica se a empresa inicia um novo ciclo de envio.
        /// </summary>
        /// <param name="conexao">Conexão do banco de dados.</param>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="dataCorte">Data de início do ciclo de envio.</param>
        /// <returns>Verdadeiro caso o último processamento seja anterior à data de corte.</returns>
        private static bool IniciaNovoCiclo(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, int empresa, System.DateTime dataCorte)
        {
            ConexoesDBODBC.Util.ODBCManager consulta = new ConexoesDBODBC.Util.ODBCManager() { CommandModel = a.gv.꽋꼛(), TableName = a.gv.꽋꼶() };
            consulta.AddArgumentsValue(a.gv.꽷(), empresa);
            using (System.Data.DataTable tabela = conexao.GetDataTable(consulta, false))
            {
                // A missing row or a null date counts as a new cycle, so a company that has never
                // been processed starts a fresh cycle.
                if (tabela.Rows.Count == 0 || tabela.Rows[0][a.gv.꽋꽚()] == System.DBNull.Value)
                {
                    return true;
                }

                // The cycle is new only if the last processing date is strictly earlier than the
                // cut-off. A date exactly at 19:00 belongs to the current cycle.
                return System.Convert.ToDateTime(tabela.Rows[0][a.gv.꽋꽚()]) < dataCorte;
            }
        }

        /// <summary>
        /// Reinicia os eventos da empresa para um novo ciclo de envio.
        /// </summary>
        /// <param name="conexao">Conexão do banco de dados.</param>
        /// <param name="empresa">Código da empresa.</param>
        private static void ReiniciarEventos(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, int empresa)
        {
            ConexoesDBODBC.Util.ODBCManager comando = new ConexoesDBODBC.Util.ODBCManager() { CommandModel = a.gv.꽋꼸(), TableName = a.gv.꽋꾆() };
            comando.AddArgumentsValue(a.gv.꽷(), empresa);
            ComandoBanco.Executar(conexao, comando);
        }

        /// <summary>
        /// Busca os eventos a enviar da empresa.
        /// </summary>
        /// <param name="conexao">Conexão do banco de dados.</param>
        /// <param name="empresa">Código da empresa.</param>
        /// <returns>Eventos a enviar.</returns>
        private static System.Collections.Generic.List<global::Dominio.AgenteDorleVex.Domain.ESocial.Ingestao.EventoIngestao> BuscarEventos(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, int empresa)
        {
            System.Collections.Generic.List<global::Dominio.AgenteDorleVex.Domain.ESocial.Ingestao.EventoIngestao> eventos = new System.Collections.Generic.List<global::Dominio.AgenteDorleVex.Domain.ESocial.Ingestao.EventoIngestao>();
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            // Fetches at most 5000 events per company in each run. Anything left over stays
            // pending for the next run.
            sql.Append(a.gv.꽋꽁()).Append(LimiteEventos).Append(a.gv.꼻꾕());
            sql.Append(a.gv.꽋꽳()).Append(a.gv.꼻꾕());
            sql.Append(a.gv.꽋꽛());
            sql.Append(a.gv.꽋꽑());
            sql.Append(a.gv.꽋꽂()).Append(IndicadorAtivo).Append(a.gv.꼻꾕());
            // Both pending (0) and failed (2) events are selected, so failed events are resent
            // within the same cycle.
            sql.Append(a.gv.꽋꾄()).Append(EventoPendente).Append(a.gv.꼻꾕());
            sql.Append(a.gv.꽋꼬()).Append(EventoComErro).Append(a.gv.꼻꾕());
            sql.Append(a.gv.꽋꽭());
            sql.Append(a.gv.꽋꽱());
            sql.Append(a.gv.꽋꾖());
            ConexoesDBODBC.Util.ODBCManager consulta = new ConexoesDBODBC.Util.ODBCManager() { CommandModel = sql.ToString(), TableName = a.gv.꽋꾆() };
            consulta.AddArgumentsValue(a.gv.꽷(), empresa);
            using (System.Data.DataTable tabela = conexao.GetDataTable(consulta, false))
            {
                foreach (System.Data.DataRow linha in tabela.Rows)
                {
                    eventos.Add(global::Dominio.AgenteDorleVex.Domain.ESocial.Ingestao.EventoIngestaoConversor.Converter(linha));
                }
            }

            return eventos;
        }

        /// <summary>
        /// Atualiza a situação da empresa conforme os eventos restantes e as tentativas.
        /// </summary>
        /// <param name="conexao">Conexão do banco de dados.</param>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="resumo">Resumo do processamento.</param>
        private static void AtualizarSituacao(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, int empresa, ResumoProcessamento resumo)
        {
            int pendentes = ContarEventosPendentes(conexao, empresa);
            // No active events left in pending (0) or failed (2) means the company is finished for
            // this cycle.
            if (pendentes == 0)
            {
                GravarSituacao(conexao, empresa, SituacaoConcluida, a.gv.꽋꾎());
                resumo.IncrementarConcluidas();
                return;
            }

            int tentativas = BuscarTentativas(conexao, empresa);
            // At 5 or more attempts the company is set to the error state, which removes it from
            // the pending or processing search. Below 5 it stays in processing and is tried again
            // on the next run.
            if (tentativas >= MaximoTentativas)
            {
                // The message records both the attempt count and the number of events still
                // pending.
                GravarSituacao(conexao, empresa, SituacaoErro, a.gv.꽋꾌() + tentativas.ToString() + a.gv.꽋꼤() + pendentes.ToString() + a.gv.꽋꽙());
                resumo.IncrementarComErro();
            }
        }

        /// <summary>
        /// Conta os eventos da empresa ainda não enviados.
        /// </summary>
        /// <param name="conexao">Conexão do banco de dados.</param>
        /// <param name="empresa">Código da empresa.</param>
        /// <returns>Quantidade de eventos.</returns>
        private static int ContarEventosPendentes(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, int empresa)
        {
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append(a.gv.꽋꾀());
            sql.Append(a.gv.꽋꽛());
            sql.Append(a.gv.꽋꽑());
            sql.Append(a.gv.꽋꽂()).Append(IndicadorAtivo).Append(a.gv.꼻꾕());
            sql.Append(a.gv.꽋꽺()).Append(EventoPendente).Append(a.gv.꽎()).Append(EventoComErro).Append(a.gv.꼻꽴());
            ConexoesDBODBC.Util.ODBCManager consulta = new ConexoesDBODBC.Util.ODBCManager() { CommandModel = sql.ToString(), TableName = a.gv.꽋꾆() };
            consulta.AddArgumentsValue(a.gv.꽷(), empresa);
            using (System.Data.DataTable tabela = conexao.GetDataTable(consulta, false))
            {
                // A missing row or a null count is treated as 0 pending. That counts as finished,
                // which makes a failed count look like success.
                if (tabela.Rows.Count > 0 && tabela.Rows[0][a.gv.꽋꼞()] != System.DBNull.Value)
                {
                    return System.Convert.ToInt32(tabela.Rows[0][a.gv.꽋꼞()]);
                }
            }

            return 0;
        }

        /// <summary>
        /// Busca a quantidade de tentativas de envio da empresa.
        /// </summary>
        /// <param name="conexao">Conexão do banco de dados.</param>
        /// <param name="empresa">Código da empresa.</param>
        /// <returns>Quantidade de tentativas.</returns>
        private static int BuscarTentativas(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, int empresa)
        {
            ConexoesDBODBC.Util.ODBCManager consulta = new ConexoesDBODBC.Util.ODBCManager() { CommandModel = a.gv.꽋꼢(), TableName = a.gv.꽋꼶() };
            consulta.AddArgumentsValue(a.gv.꽷(), empresa);
            using (System.Data.DataTable tabela = conexao.GetDataTable(consulta, false))
            {
                // A missing row or a null value is treated as 0 attempts, so that company never
                // reaches the error limit.
                if (tabela.Rows.Count > 0 && tabela.Rows[0][a.gv.꽋꼞()] != System.DBNull.Value)
                {
                    return System.Convert.ToInt32(tabela.Rows[0][a.gv.꽋꼞()]);
                }
            }

            return 0;
        }

        /// <summary>
        /// Grava a situação e a mensagem do processamento da empresa.
        /// </summary>
        /// <param name="conexao">Conexão do banco de dados.</param>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="situacao">Situação do processamento.</param>
        /// <param name="mensagem">Mensagem do processamento.</param>
        private static void GravarSituacao(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, int empresa, int situacao, string mensagem)
        {
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append(a.gv.꽋꽓());
            sql.Append(a.gv.꽋꽨()).Append(situacao).Append(a.gv.꾈꽦());
            sql.Append(a.gv.꽋꾏());
            sql.Append(a.gv.꽋꽈());
            sql.Append(a.gv.꽋꼭());
            ConexoesDBODBC.Util.ODBCManager comando = new ConexoesDBODBC.Util.ODBCManager() { CommandModel = sql.ToString(), TableName = a.gv.꽋꼶() };
            // The message is passed as a parameter, not concatenated, so text containing quotes
            // does not break the SQL.
            comando.AddArgumentsValue(a.gv.꽫꽸(), mensagem);
            comando.AddArgumentsValue(a.gv.꽷(), empresa);
            ComandoBanco.Executar(conexao, comando);
        }
    }
}
