/*
 * Turns the return code of one processed event into a send status and writes it through the shared
 * connection. Atualizar maps the event's return code to a ReinfSituacaoEnvioArquivos value, and
 * the event's indicator character then decides which of the two update methods run and with what
 * status. Both update methods bind values taken from the same event into an ODBCManager command
 * and execute it. They log and swallow ordinary failures but rethrow concurrency failures to the
 * caller.
 */
using 꼻;
using 꽀;
using atendimento.Enums;
using atendimento.Transmissao.Reinf;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Security.Cryptography;

namespace atendimento.Transmissao.Reinf.Retorno
{
    public class ReinfAtualizadorR1050
    {
        #region Propriedades
        private MultiConexaoSybase conexao;
        private 꽀.LogGrupo log;
        private ReinfEnvioLote evento;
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
        private ReinfEnvioLote GetEvento()
        {
            return this.evento;
        }
        private void SetEvento(ReinfEnvioLote valor)
        {
            this.evento = valor;
        }

        /// <summary>
        /// Stores the three collaborators as given, with no null checks; every later step reads the
        /// event and connection through these fields.
        /// </summary>
        public ReinfAtualizadorR1050(MultiConexaoSybase conexao, LogGrupo log, ReinfEnvioLote evento)
        {
            #region Propriedades
            this.SetConexao(conexao);
            this.SetLog(log);
            this.SetEvento(evento);
            #endregion
        }
        public GeneralReturns Atualizar()
        {
            // Processando is the fallback, so a return code outside the three cases below still
            // writes Processando, for example under indicator 'I'.
            ReinfSituacaoEnvioArquivos situacao = ReinfSituacaoEnvioArquivos.Processando;

            switch (this.GetEvento().GetCdRetorno())
            {
                case ReinfCdRetorno.Sucesso:
                    {
                        situacao = ReinfSituacaoEnvioArquivos.Sucesso;
                        break;
                    }
                case ReinfCdRetorno.Erro:
                    {
                        situacao = ReinfSituacaoEnvioArquivos.Invalidado;
                        break;
                    }
                case ReinfCdRetorno.EmProcessamento:
                    {
                        situacao = ReinfSituacaoEnvioArquivos.Processando;
                        break;
                    }
            }

            // Any indicator other than 'I', 'A' or 'E' writes nothing and still returns Success.
            switch (this.GetEvento().GetIndicador())
            {
                case 'I':
                    {
                        this.AtualizarSituacao(situacao);
                        break;
                    }
                case 'A':
                    {
                        // For 'A' the main status is written first, then the alteration command
                        // runs with the same status; for example, Erro gives Invalidado in both.
                        this.AtualizarSituacao(situacao);
                        this.AtualizarSituacaoAlteracao(situacao);
                        break;
                    }
                case 'E':
                    {
                        // 'E' writes only after a successful return, and it records NaoEnviado
                        // instead of Sucesso in both updates; Erro or EmProcessamento leave the
                        // rows untouched.
                        if (situacao == ReinfSituacaoEnvioArquivos.Sucesso)
                        {
                            situacao = ReinfSituacaoEnvioArquivos.NaoEnviado;

                            this.AtualizarSituacao(situacao);
                            this.AtualizarSituacaoAlteracao(situacao);
                        }
                        break;
                    }
            }

            return GeneralReturns.Success;
        }
        /// <summary>
        /// Runs the command text from 꼻꾓.꼺() with four bound values: the status as its enum number,
        /// then the event's sequence, send date and responsible.
        /// </summary>
        private GeneralReturns AtualizarSituacao(ReinfSituacaoEnvioArquivos situacao)
        {
            try
            {
                string sDataBase = 꼻꾓.꼺();

                ODBCManager odbc = new ODBCManager();
                odbc.CommandModel = sDataBase.ToString();
                odbc.AddArgumentsValue(Constantes.꼨꼟(), Convert.ToInt32(situacao));
                odbc.AddArgumentsValue(Constantes.꾃꽱(), this.GetEvento().GetSequencial());
                odbc.AddArgumentsValue(Constantes.꽼꽸(), this.GetEvento().GetDataEnvio());
                odbc.AddArgumentsValue(Constantes.꼹꾍(), this.GetEvento().GetResponsavel());
                this.GetConexao().ExecuteCommand(odbc, false);
            }
            catch (System.Data.DBConcurrencyException)
            {
                // The concurrency failure is rethrown as a new instance, so it leaves Atualizar
                // and reaches the caller instead of being logged here.
                throw new System.Data.DBConcurrencyException();
            }
            catch (System.Exception ex)
            {
                // Any other failure is logged with the responsible, the company value and the
                // message, and the method still returns Success.
                this.GetLog().GravarLog(Constantes.꼹꼳() + this.GetEvento().GetResponsavel() + Constantes.꽼꽻() + this.GetEvento().GetEmpresa().꽀().ToString() + Constantes.꽷꼲() + ex.Message, 1, 0, SolutionCodes.None);
            }

            return GeneralReturns.Success;
        }


        /// <summary>
        /// NaoEnviado selects the 꼻꾓.꼦() text with the four common values; any other status selects
        /// 꼻꾓.꼥() and binds two more values from the send date. Example: 'A' with Sucesso binds six
        /// values, while 'E' with Sucesso becomes NaoEnviado and binds four.
        /// </summary>
        private GeneralReturns AtualizarSituacaoAlteracao(ReinfSituacaoEnvioArquivos situacao)
        {
            try
            {
                string sDataBase;

                if (situacao != ReinfSituacaoEnvioArquivos.NaoEnviado)
                {
                    sDataBase = 꼻꾓.꼥();
                }
                else
                {
                    sDataBase = 꼻꾓.꼦();
                }

                ODBCManager odbc = new ODBCManager();
                odbc.CommandModel = sDataBase.ToString();
                odbc.AddArgumentsValue(Constantes.꼨꼟(), Convert.ToInt32(situacao));
                odbc.AddArgumentsValue(Constantes.꾃꽱(), this.GetEvento().GetSequencial());
                odbc.AddArgumentsValue(Constantes.꽼꽸(), this.GetEvento().GetDataEnvio());
                odbc.AddArgumentsValue(Constantes.꼹꾍(), this.GetEvento().GetResponsavel());

                // Repeats the test above, so the two extra send-date values go only with the
                // 꼻꾓.꼥() command.
                if (situacao != ReinfSituacaoEnvioArquivos.NaoEnviado)
                {
                    odbc.AddArgumentsValue(Constantes.꼹꽜(), this.GetEvento().GetDataEnvio());
                    odbc.AddArgumentsValue(Constantes.꼹꽾(), this.GetEvento().GetDataEnvio());
                }

                this.GetConexao().ExecuteCommand(odbc, false);
            }
            catch (System.Data.DBConcurrencyException)
            {
                throw new System.Data.DBConcurrencyException();
            }
            catch (Exception ex)
            {
                this.GetLog().GravarLog(Constantes.꼹꼳() + this.GetEvento().GetResponsavel() + Constantes.꽼꽻() + this.GetEvento().GetEmpresa().꽀().ToString() + Constantes.꽷꼲() + ex.Message, 1, 0, SolutionCodes.None);
            }

            return GeneralReturns.Success;
        }
    }
}
