/*
 * Turns one response code into a sending status and, only when the response's origin character
 * passes a check, writes that status, the record number from Retorno().꼻().꽀() and a DateTime
 * through one ODBC command. The constructor stores the connection, logger and response in private
 * fields, which Executar and STA then read through the one-line accessors. Executar maps the code,
 * tests the origin, then calls STA, whose return value it ignores.
 */
using System;
using System.Data;

using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

using atendimento.Transmissao.DeRE;
using atendimento.Enums;
using a;

namespace 꼻
{
    /// <summary>
    /// Stores the status with the signing time, and only for origins 'A' and 'I'.
    /// </summary>
    class DeReEnviarArquivosSituacaoAssinatura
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

        /// <summary>
        /// Arguments are stored as given; a null response surfaces only when Executar calls
        /// Retorno().꼲(), outside any try.
        /// </summary>
        public DeReEnviarArquivosSituacaoAssinatura(MultiConexaoSybase conexaoSybase, 꽀.LogGrupo logger, DeREEvento retornoTransmissao)
        {
            Conexao(conexaoSybase);
            Log(logger);
            Retorno(retornoTransmissao);
        }

        public GeneralReturns Executar()
        {
            // Unhandled response codes fall back to Processando, as in the transmission variant.
            DeRESituacaoEnvioArquivos Situacao = DeRESituacaoEnvioArquivos.Processando;

            // Example: a code of Erro becomes Invalidado, so STA stores
            // Convert.ToInt32(Invalidado).
            DeRECdRetorno CdRetorno = Retorno().꼲();
            switch (CdRetorno)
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

            // The comparison is case-sensitive, so 'a' or 'i' skip the write like any other
            // character.
            char IdOrigem = Retorno().꽇();
            // For any other origin nothing is written, yet Success is still returned.
            if( IdOrigem == 'A' || IdOrigem == 'I' )
            {
                STA(Situacao, Retorno().꽒());
            }

            return GeneralReturns.Success;
        }

        /// <summary>
        /// Only a concurrency exception propagates; other errors are logged with the record number
        /// and swallowed.
        /// </summary>
        private GeneralReturns STA(DeRESituacaoEnvioArquivos Situacao, DateTime AssinaturaDateTime)
        {
            try
            {
                String localString = 꼻꼛.꽗();
                // The command text comes from 꼻꼛.꽗(), not the 꽮() or 꽣() used by the transmission
                // class.
                var localODBC = new ODBCManager() { CommandModel = localString.ToString() };

                localODBC.AddArgumentsValue(gv.꼨꼟(), Convert.ToInt32(Situacao));
                localODBC.AddArgumentsValue(gv.꾃꽱(), Retorno().꼻().꽀());
                // The status and record number use the same gv keys as the transmission class, but
                // here the third argument is a DateTime keyed by gv.꽼꽸 rather than an int under
                // gv.꽎꽂.
                localODBC.AddArgumentsValue(gv.꽼꽸(), AssinaturaDateTime);

                ((ConexaoDBODBC)Conexao()).ExecuteCommand(localODBC, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception Erro)
            {
                Log().GravarLog(string.Concat("Erro DeRE STA (ProtocoloAssinatura) - ", Retorno().꽋(), " - RegistroNum[", Retorno().꼻().꽀().ToString(), "] - Detalhes do Erro: ", Erro.Message), 1, 0, SolutionCodes.None);
            }

            return GeneralReturns.Success;
        }

    }
}
