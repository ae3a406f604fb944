/*
 * Records the outcome of a transmission event in two stores. Executar maps the event's return code
 * to a send status. It then writes that status, the registro number and the transmission time
 * through two parameterized ODBC commands, STA first and MPREV second. Both writers share the
 * connection, logger and event given to the constructor. A concurrency exception propagates, so
 * one in STA keeps MPREV from running. Any other error is only logged, and Executar still returns
 * Success.
 */
using System;
using System.Data;

using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using a;
using atendimento.Transmissao.DeRE;
using atendimento.Enums;

namespace 꼻
{
    class DeReEnviarArquivosSituacao
    {
        private MultiConexaoSybase conexao;
        private 꽀.LogGrupo log;
        private DeREEvento retorno;

        MultiConexaoSybase Conexao() { return conexao; }
        void Conexao(MultiConexaoSybase _) { conexao = _; }

        꽀.LogGrupo Log() { return log; }
        void Log(꽀.LogGrupo _) { log = _; }

        DeREEvento Retorno() { return retorno; }
        void Retorno(DeREEvento _) { retorno = _; }

        public DeReEnviarArquivosSituacao(MultiConexaoSybase conexaoSybase, 꽀.LogGrupo logger, DeREEvento retornoTransmissao)
        {
            Conexao(conexaoSybase);
            Log(logger);
            Retorno(retornoTransmissao);
        }

        public GeneralReturns Executar()
        {
            // A return code outside the three cases below leaves this default, so an unrecognized
            // code is written as Processando.
            DeRESituacaoEnvioArquivos Situacao = DeRESituacaoEnvioArquivos.Processando;

            switch (Retorno().꼲())
            {
                case DeRECdRetorno.Sucesso:
                    Situacao = DeRESituacaoEnvioArquivos.Sucesso;
                    break;

                case DeRECdRetorno.Erro:
                    Situacao = DeRESituacaoEnvioArquivos.Invalidado;
                    break;

                case DeRECdRetorno.EmProcessamento:
                    Situacao = DeRESituacaoEnvioArquivos.Processando;
                    break;
            }

            // Both writers get the same status and time, so the two stores receive matching
            // values.
            STA(Situacao, Retorno().꼨());
            MPREV(Situacao, Retorno().꼨());

            return GeneralReturns.Success;
        }

        private GeneralReturns STA(DeRESituacaoEnvioArquivos Situacao, int TransmissionDateTime)
        {
            try
            {
                String localString = 꼻꼛.꽮();
                var localODBC = new ODBCManager() { CommandModel = localString.ToString() };

                // The enum is sent as its integer value.
                localODBC.AddArgumentsValue(gv.꼨꼟(), Convert.ToInt32(Situacao));
                localODBC.AddArgumentsValue(gv.꾃꽱(), Retorno().꼻().꽀());
                // Once these parameters are added, the connection is cast to ConexaoDBODBC to run
                // the command. A failed cast happens inside the try, so it is caught and logged
                // like any other error.
                localODBC.AddArgumentsValue(gv.꽎꽂(), TransmissionDateTime);

                ((ConexaoDBODBC)Conexao()).ExecuteCommand(localODBC, false);
            }
            catch (DBConcurrencyException)
            {
                // The concurrency conflict is rethrown so it reaches the caller of Executar
                // instead of being logged here.
                throw new DBConcurrencyException();
            }
            catch (Exception Erro)
            {
                // This logs the event's 꽋() value, the registro number and the error message, then
                // falls through to return Success, so the caller cannot detect the failed update.
                Log().GravarLog(string.Concat("Erro DeRE STA (ProtocoloTransmissao) - ", Retorno().꽋(), " - RegistroNum[", Retorno().꼻().꽀().ToString(), "] - Detalhes do Erro: ", Erro.Message), 1, 0, SolutionCodes.None);
            }

            return GeneralReturns.Success;
        }

        private GeneralReturns MPREV(DeRESituacaoEnvioArquivos Situacao, int TransmissionDateTime)
        {
            try
            {
                // MPREV uses the same three parameters as STA, but its command text comes from
                // 꼻꼛.꽣().
                String localString = 꼻꼛.꽣();
                var localODBC = new ODBCManager() { CommandModel = localString.ToString() };

                localODBC.AddArgumentsValue(gv.꼨꼟(), Convert.ToInt32(Situacao));
                localODBC.AddArgumentsValue(gv.꾃꽱(), Retorno().꼻().꽀());
                localODBC.AddArgumentsValue(gv.꽎꽂(), TransmissionDateTime);

                ((ConexaoDBODBC)Conexao()).ExecuteCommand(localODBC, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception Erro)
            {
                // As in STA, the error is logged and swallowed, and Success is returned.
                Log().GravarLog(string.Concat("Erro DeRE MPREV (ProtocoloTransmissao) - ", Retorno().꽋(), " - RegistroNum[", Retorno().꼻().꽀().ToString(), "] - Detalhes do Erro: ", Erro.Message), 1, 0, SolutionCodes.None);
            }

            return GeneralReturns.Success;
        }
    }
}
