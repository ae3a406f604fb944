/*
 * Keeps the agent's version in step with the database. It reads VERSAO_DESEJADA from the
 * GEVERSAO_AGENTE row with CODIGO 1 and compares it with the compiled VERSAO_ATUAL constant,
 * producing one of the status codes below. retornaMensagemVersao turns a negative code into user
 * text, and atualizaVersaoAtual writes the running version back once checks pass.
 */
using System;
using System.Data;

namespace atendimento
{
    public class ControleVersao
    {
        /// <summary>
        /// The parameterless constructor leaves this null, so it must be assigned before any method
        /// that reads or writes GEVERSAO_AGENTE is called.
        /// </summary>
        public ConexoesDBODBC.MultiConexaoSybase iConexao;

        public const String VERSAO_ATUAL = "9.21";
        /// <summary>
        /// The negative codes are errors that retornaMensagemVersao maps to text;
        /// VERIFICACAO_VERSAO_CORRETA is the only positive result.
        /// </summary>
        public const int ERRO_VERSAO_DESATUALIZADA_AGENTE = -1;
        public const int ERRO_VERSAO_DESATUALIZADA_SERVICO = -2;
        public const int ERRO_VERSAO_BANCO_DESATUALIZADA = -3;
        public const int VERIFICACAO_VERSAO_CORRETA = 1;

        public ControleVersao()
        {
        }

        public ControleVersao( ConexoesDBODBC.MultiConexaoSybase aConexao )
        {
            iConexao = aConexao;
        }

        /// <summary>
        /// Compara duas versões numericamente por parte ("10.0" é maior que "9.21"); se alguma não
        /// for uma versão, compara o texto.
        /// </summary>
        internal static int comparaVersao( string asVersaoA, string asVersaoB )
        {
            Version lvVersaoA;
            Version lvVersaoB;
            // Version.TryParse needs at least major.minor. For "9.21" versus "9.3", the minor
            // parts 21 and 3 are compared as integers, so 9.21 is the greater. A single number
            // such as "9" fails to parse and falls back to string comparison.
            if ( Version.TryParse( asVersaoA, out lvVersaoA ) && Version.TryParse( asVersaoB, out lvVersaoB ) )
            {
                return lvVersaoA.CompareTo( lvVersaoB );
            }
            // The fallback comparison is culture-sensitive text ordering, so numeric order is not
            // kept when either string fails to parse.
            return asVersaoA.CompareTo( asVersaoB );
        }


        public void atualizaVersaoAtualAgente()
        {
            try
            {
                string lsUpdate = @"UPDATE BETHADBA.GEVERSAO_AGENTE SET VERSAO_ATUAL = '9.21' WHERE CODIGO = 1";
                // Failures are logged and swallowed, so the caller cannot tell whether the update
                // happened.
                this.iConexao.executaSQL( lsUpdate );
            }
            catch ( Exception e )
            {
                atendimento.ControleEventLog.of_incluir_log("Erro ao atualizar a versão atual do Agente de Comunicação :" + e.Message, "Erro");
            }
        }

        public void atualizaVersaoAtualServico()
        {
            try
            {
                string lsUpdate = @"UPDATE BETHADBA.GEVERSAO_AGENTE SET VERSAO_ATUAL_SERVICO = '9.21' WHERE CODIGO = 1";
                this.iConexao.executaSQL( lsUpdate );
            }
            catch ( Exception e )
            {
                atendimento.ControleEventLog.of_incluir_log("Erro ao atualizar a versão atual do Serviço do Agente de Comunicação :" + e.Message, "Erro");
            }
        }

        /// <summary>
        /// The agent version is always written; the service version is written only for remote or
        /// data-center connections.
        /// </summary>
        public void atualizaVersaoAtual()
        {
            // Todas as verificações passaram, então atualiza as versões.
            atualizaVersaoAtualAgente();

            // Se o Cliente é Remoto ou DataCenter, atualiza também a versão atual do Serviço.
            if ( this.iConexao.ibConexaoRemota || this.iConexao.ibDataCenter )
            {
                atualizaVersaoAtualServico();
            }
        }

        /// <summary>
        /// Expects a row with CODIGO 1; with no rows, Rows[0] throws and nothing is caught here.
        /// asVersaoDesejada is assigned before the comparison so the caller can show it.
        /// </summary>
        public int realizaVerificacoesVersaoAgente( Boolean abServico, out String asVersaoDesejada)
        {
            string lsSelect = "";
            string lsVersaoDesejada = "";
            int retorno = VERIFICACAO_VERSAO_CORRETA;
            long HasDiference;

            lsSelect = @"SELECT VERSAO_DESEJADA FROM BETHADBA.GEVERSAO_AGENTE WHERE CODIGO = 1";

            using ( DataTable ldtDados = this.iConexao.getDadosSelect( lsSelect, "GEVersaoAgente" ) )
            {
                lsVersaoDesejada = ldtDados.Rows[ 0 ][ "VERSAO_DESEJADA" ].ToString();
                asVersaoDesejada = lsVersaoDesejada;

                // Versions are compared numerically by component, so "10.0" compares above "9.21".
                HasDiference = comparaVersao( lsVersaoDesejada, VERSAO_ATUAL );

                // For example, desired "9.30" against current "9.21" is positive, so this agent is
                // behind; desired "9.20" is negative, so the database is behind.
                if ( HasDiference == 0 )
                {
                    retorno = VERIFICACAO_VERSAO_CORRETA;
                }
                else if ( HasDiference < 0 )
                {
                    retorno = ERRO_VERSAO_BANCO_DESATUALIZADA;
                }
                else
                {
                    // abServico only picks which "outdated" code is returned; the comparison
                    // itself is the same.
                    if ( abServico )
                    {
                        retorno = ERRO_VERSAO_DESATUALIZADA_SERVICO;
                    }
                    else
                    {
                        retorno = ERRO_VERSAO_DESATUALIZADA_AGENTE;
                    }
                }
            }
            return retorno;
        }

        /// <summary>
        /// Runs the query even for codes that have no message. VERIFICACAO_VERSAO_CORRETA or any
        /// unknown code returns an empty string.
        /// </summary>
        public String retornaMensagemVersao( int ai_codigo )
        {
            string lsMensagem = "";
            string lsSelect = "";
            string lsVersaoDesejada = "";

            lsSelect = @"SELECT VERSAO_DESEJADA FROM BETHADBA.GEVERSAO_AGENTE WHERE CODIGO = 1";
            // The table name includes the code, so each message type gets its own table name.
            using ( DataTable ldtDados = this.iConexao.getDadosSelect( lsSelect, "versao_desejada" + ai_codigo.ToString() ) )
            {
                lsVersaoDesejada = ldtDados.Rows[ 0 ][ "VERSAO_DESEJADA" ].ToString();

                switch ( ai_codigo )
                {
                    case ERRO_VERSAO_DESATUALIZADA_AGENTE:
                        lsMensagem = @"Existe uma nova versão do Agente de Comunicação, para que seja possível se conectar ao Domínio Atendimento o Agente de Comunicação deve ser atualizado para a versão " + lsVersaoDesejada + @". Após parar o Agente de Comunicação, execute o arquivo de atualização da versão marcando a opção 'Agente de Comunicação' e ao término da atualização inicie o Agente de Comunicação novamente.";
                        break;
                    case ERRO_VERSAO_DESATUALIZADA_SERVICO:
                        lsMensagem = "O Agente de Comunicação deve ser atualizado para a versão " + lsVersaoDesejada + @". Encerre o Agente de Comunicação, execute o arquivo de atualização da versão marcando a opção 'Agente de Comunicação' e ao término da atualização inicie o Agente de Comunicação novamente.";
                        break;
                    case ERRO_VERSAO_BANCO_DESATUALIZADA:
                        lsMensagem = @"Para iniciar o agente de comunicação é necessário que o banco de dados seja atualizado para a versão atual.";
                        break;
                }
            }
            return lsMensagem;
        }
    }
}
