/*
 * Writes the outcome of one returned event as a send status through a main update and through
 * per-tabela updates for two values from Constantes. Atualizar maps the event's return code to a
 * status, and the event's indicator character picks the plain or alteration variant of each
 * update, which then run in a fixed order. Every update method binds status, sequence and
 * responsible from the same event into an ODBCManager command built from a 꼻꾓 text, then executes
 * it on the shared connection. Ordinary failures are logged and swallowed, so later updates still
 * run, while concurrency failures are rethrown and stop the remaining updates.
 */
using 꼻;
using 꽀;
using atendimento.Enums;
using atendimento.Transmissao.Reinf;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Data;
using System.Security.Cryptography;

namespace atendimento.Transmissao.Reinf.Retorno
{
    internal class ReinfAtualizadorR1070
    {
        private MultiConexaoSybase conexao;
        private LogGrupo log;
        private ReinfEnvioLote evento;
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
        private ReinfEnvioLote GetEvento()
        {
            return this.evento;
        }
        private void SetEvento(ReinfEnvioLote valor)
        {
            this.evento = valor;
        }

        /// <summary>
        /// Keeps the connection, log and event as given; every update reads the event through
        /// GetEvento, so one instance serves exactly one event.
        /// </summary>
        public ReinfAtualizadorR1070(MultiConexaoSybase conexao, LogGrupo log, ReinfEnvioLote evento)
        {
            this.SetConexao(conexao);
            this.SetLog(log);
            this.SetEvento(evento);
        }
        public GeneralReturns Atualizar()
        {
            // Processando remains the status when the return code matches none of the three cases.
            ReinfSituacaoEnvioArquivos situacao = ReinfSituacaoEnvioArquivos.Processando;

            switch (this.GetEvento().GetCdRetorno())
            {
                case ReinfCdRetorno.Sucesso:
                    situacao = ReinfSituacaoEnvioArquivos.Sucesso;
                    break;
                case ReinfCdRetorno.Erro:
                    situacao = ReinfSituacaoEnvioArquivos.Invalidado;
                    break;
                case ReinfCdRetorno.EmProcessamento:
                    situacao = ReinfSituacaoEnvioArquivos.Processando;
                    break;
            }

            switch (this.GetEvento().GetIndicador())
            {
                case 'I':
                    this.AtualizarSituacao(situacao);
                    break;
                // 'A' never calls AtualizarSituacao; it runs the alteration command and then the
                // tabela alteration for each of the two constants, in that order, all with the
                // mapped status.
                case 'A':
                    this.AtualizarSituacaoAlteracao(situacao);
                    this.AtualizarSituacaoTabelaAlteracao(Constantes.꼹꽥(), situacao);
                    this.AtualizarSituacaoTabelaAlteracao(Constantes.꼹꽸(), situacao);
                    break;
                case 'E':
                    // 'E' writes only after a successful return, and then records NaoEnviado for
                    // the main command and for both tabela values; Erro or EmProcessamento with
                    // 'E' change nothing.
                    if (situacao == ReinfSituacaoEnvioArquivos.Sucesso)
                    {
                        situacao = ReinfSituacaoEnvioArquivos.NaoEnviado;
                        this.AtualizarSituacao(situacao);
                        this.AtualizarSituacaoTabela(Constantes.꼹꽥(), situacao);
                        this.AtualizarSituacaoTabela(Constantes.꼹꽸(), situacao);
                    }
                    break;
            }

            return GeneralReturns.Success;
        }

        /// <summary>
        /// Binds the status twice, under the keys Constantes.꼨꼟() and Constantes.꼹꼚(), together
        /// with sequence and responsible, for the 꼻꾓.꽆() text; unlike the alteration variants, it
        /// binds no send date.
        /// </summary>
        private GeneralReturns AtualizarSituacao(ReinfSituacaoEnvioArquivos situacao)
        {
            try
            {
                string sDataBase = 꼻꾓.꽆();

                ODBCManager odbc = new ODBCManager();
                odbc.CommandModel = sDataBase.ToString();
                odbc.AddArgumentsValue(Constantes.꼨꼟(), Convert.ToInt32(situacao));
                odbc.AddArgumentsValue(Constantes.꼹꼚(), Convert.ToInt32(situacao));
                odbc.AddArgumentsValue(Constantes.꾃꽱(), this.GetEvento().GetSequencial());
                odbc.AddArgumentsValue(Constantes.꼹꽹(), this.GetEvento().GetResponsavel());
                this.GetConexao().ExecuteCommand(odbc, false);
            }
            catch (DBConcurrencyException)
            {
                // Rethrown as a new instance, the exception passes through Atualizar, so the
                // tabela updates Atualizar would call next are skipped.
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                // Other failures are logged with responsible, company value and message, and
                // Success is still returned, so Atualizar moves on to the next update.
                this.GetLog().GravarLog(Constantes.꼹꽵() + this.GetEvento().GetResponsavel() + Constantes.꽼꽻() + this.GetEvento().GetEmpresa().꽀().ToString() + Constantes.꽷꼲() + ex.Message, 1, 0, SolutionCodes.None);
            }

            return GeneralReturns.Success;
        }


        /// <summary>
        /// Uses the same four bindings as AtualizarSituacao, but the command text comes from
        /// 꼻꾓.꽀(tabela), and Atualizar calls it once per constant.
        /// </summary>
        private GeneralReturns AtualizarSituacaoTabela(string tabela, ReinfSituacaoEnvioArquivos situacao)
        {
            try
            {
                string sDataBase = 꼻꾓.꽀(tabela);

                ODBCManager odbc = new ODBCManager();
                odbc.CommandModel = sDataBase.ToString();
                odbc.AddArgumentsValue(Constantes.꼨꼟(), Convert.ToInt32(situacao));
                odbc.AddArgumentsValue(Constantes.꼹꼚(), Convert.ToInt32(situacao));
                odbc.AddArgumentsValue(Constantes.꾃꽱(), this.GetEvento().GetSequencial());
                odbc.AddArgumentsValue(Constantes.꼹꽹(), this.GetEvento().GetResponsavel());
                this.GetConexao().ExecuteCommand(odbc, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                this.GetLog().GravarLog(Constantes.꼹꽵() + this.GetEvento().GetResponsavel() + Constantes.꽼꽻() + this.GetEvento().GetEmpresa().꽀().ToString() + Constantes.꽷꼲() + ex.Message, 1, 0, SolutionCodes.None);
            }

            return GeneralReturns.Success;

        }

        /// <summary>
        /// Binds the status only once, under Constantes.꼹꼚(), plus sequence and responsible (three
        /// values in all) for the 꼻꾓.꽏() text.
        /// </summary>
        private GeneralReturns AtualizarSituacaoAlteracao(ReinfSituacaoEnvioArquivos situacao)
        {
            try
            {
                string sDataBase = 꼻꾓.꽏();

                ODBCManager odbc = new ODBCManager();
                odbc.CommandModel = sDataBase.ToString();
                odbc.AddArgumentsValue(Constantes.꼹꼚(), Convert.ToInt32(situacao));
                odbc.AddArgumentsValue(Constantes.꾃꽱(), this.GetEvento().GetSequencial());
                odbc.AddArgumentsValue(Constantes.꼹꽹(), this.GetEvento().GetResponsavel());
                this.GetConexao().ExecuteCommand(odbc, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                this.GetLog().GravarLog(Constantes.꼹꽵() + this.GetEvento().GetResponsavel() + Constantes.꽼꽻() + this.GetEvento().GetEmpresa().꽀().ToString() + Constantes.꽷꼲() + ex.Message, 1, 0, SolutionCodes.None);
            }

            return GeneralReturns.Success;
        }

        /// <summary>
        /// Binds five values: the status under Constantes.꼹꼚(), sequence, responsible, and the
        /// event's send date twice under two different keys; the command text comes from
        /// 꼻꾓.꽫(tabela).
        /// </summary>
        private GeneralReturns AtualizarSituacaoTabelaAlteracao(string tabela, ReinfSituacaoEnvioArquivos situacao)
        {
            try
            {
                string sDataBase = 꼻꾓.꽫(tabela);

                ODBCManager odbc = new ODBCManager();
                odbc.CommandModel = sDataBase.ToString();
                odbc.AddArgumentsValue(Constantes.꼹꼚(), Convert.ToInt32(situacao));
                odbc.AddArgumentsValue(Constantes.꾃꽱(), this.GetEvento().GetSequencial());
                odbc.AddArgumentsValue(Constantes.꼹꽹(), this.GetEvento().GetResponsavel());
                odbc.AddArgumentsValue(Constantes.꼹꽜(), this.GetEvento().GetDataEnvio());
                odbc.AddArgumentsValue(Constantes.꼹꽾(), this.GetEvento().GetDataEnvio());
                this.GetConexao().ExecuteCommand(odbc, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                this.GetLog().GravarLog(Constantes.꼹꽵() + this.GetEvento().GetResponsavel() + Constantes.꽼꽻() + this.GetEvento().GetEmpresa().꽀().ToString() + Constantes.꽷꼲() + ex.Message, 1, 0, SolutionCodes.None);
            }

            return GeneralReturns.Success;
        }
    }
}
