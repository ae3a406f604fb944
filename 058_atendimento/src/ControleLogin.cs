/*
 * Loads the stored web-module login into the shared session and decides whether a worker for a
 * given destination type may log in by checking that destination's configuration in the database.
 * Each private check runs one query through the supplied Sybase connection and reduces the result
 * to a flag. verificaThreadPodeLogar chooses which check to run. carregarUsuarioSenhaDA reads the
 * first row of the password query, decrypts the password and publishes user, password and
 * login-validity flag through DadosSessao.
 */
using atendimento.Enums;
using ConexoesDBODBC;
using System;
using System.Data;

namespace atendimento
{
    public static class ControleLogin
    {

        #region Methods
        /// <summary>
        /// Returns Success only when the query yields at least one row. With no rows it returns
        /// None and leaves DadosSessao unchanged, so earlier session values stay in place.
        /// </summary>
        public static GeneralReturns carregarUsuarioSenhaDA(MultiConexaoSybase aconexao)
        {
            MultiConexaoSybase lConexao = aconexao;
            String lsSql = "";
            String lsSenha;
            String lsUsuario;

            bool lbStatusLogin;

            GeneralReturns aiRetorno = GeneralReturns.None;

            // Chave usada para criptografar a senha do DA e manter sincronizado login
            byte[] lbChaveCriptografia = new byte[40];

            lsSql = Selects.getSelectSenhaAtendimento();

            using (DataTable ldtDados = lConexao.getDadosSelect(lsSql, "SenhaDA"))
            {
                if (ldtDados.Rows.Count > 0)
                {
                    lsUsuario = ldtDados.Rows[0]["USUARIO_MODULO_WEB"].ToString();
                    lsSenha = ldtDados.Rows[0]["SENHA_MODULO_WEB"].ToString();
                    // Convert.ToBoolean on a string accepts only "True" or "False"
                    // (case-insensitive). Any other stored text, such as "1", throws a
                    // FormatException out of this method.
                    lbStatusLogin = Convert.ToBoolean(ldtDados.Rows[0]["LOGIN_ONVIO_VALIDO"].ToString());
                    // The key is set on Criptografia before descriptografar runs, because
                    // decryption reads it from there. Moving this assignment below the call would
                    // decrypt with whatever key was set before.
                    Criptografia.ibytes = lbChaveCriptografia;
                    lsSenha = Criptografia.descriptografar(lsSenha);
                    DadosSessao.isSenha = lsSenha;
                    DadosSessao.isUsuario = lsUsuario;
                    DadosSessao.ibLoginGerenteValido = lbStatusLogin;
                    aiRetorno = GeneralReturns.Success;
                }
            }
            return aiRetorno;
        }

        /// <summary>
        /// classe para verificar se algum usuário utiliza atendimento dominio
        /// </summary>
        /// <param name="aconexao">objeto qie controla o banco qie está sendo utilizado naquele momento</param>
        /// <returns>retorna um int referente a utilização ou não do atendimento dominio</returns>
        private static bool utilizaDorleVex(MultiConexaoSybase aconexao)
        {
            // The result is true as soon as the query returns any row. The row's contents are not
            // inspected.
            bool lbRetorno = false;
            String lsSql = Selects.getSelectUsaDorleVex();
            MultiConexaoSybase lConexao = aconexao;
            using (DataTable ldtRetorno = lConexao.getDadosSelect(lsSql, "UsuarioUsaAtendimento"))
            {
                if (ldtRetorno.Rows.Count > 0)
                    lbRetorno = true;
            }
            return lbRetorno;
        }

        /// <summary>
        /// Delegates to InteracaoBanco, which runs its own query on the same connection.
        /// </summary>
        private static Boolean UtilizaOnvio(MultiConexaoSybase aconexao)
        {
            InteracaoBanco obj = new InteracaoBanco(aconexao);
            return obj.isAtendimentoOnvioUsuarioGerente();
        }

        /// <summary>
        /// classe para verificar se algum usuário utiliza integra atendimento
        /// </summary>
        /// <param name="aconexao">objeto qie controla o banco qie está sendo utilizado naquele momento</param>
        /// <returns>retorna um int referente a utilização ou não do integra</returns>
        private static bool utilizaIntegra(MultiConexaoSybase aconexao)
        {
            // The result is true only when the first row's flag is exactly "S". A lowercase "s" or
            // an empty result gives false.
            bool lbRetorno = false;
            String lsSql = "";
            MultiConexaoSybase lConexao = aconexao;
            lsSql = Selects.getSelectDadosIntegra();
            using (DataTable ldtConsulta = lConexao.getDadosSelect(lsSql, "tabela_integra"))
            {
                if (ldtConsulta.Rows.Count > 0)
                {
                    lbRetorno = ldtConsulta.Rows[0]["GERAR_CADSTRO_EMPRESA_TR"].ToString().Equals("S");
                }
            }
            return lbRetorno;
        }

        /// <summary>
        /// Classe que verifica se utiliza garvelia
        /// </summary>
        /// <param name="aconexao">conexao</param>
        /// <returns>true ou false</returns>
        private static bool UtilizaGarvelia(MultiConexaoSybase aconexao)
        {
            bool utiliza = false;
            using (DataTable ldtUtiliza = aconexao.getDadosSelect(Selects.getSelectUsaGarvelia(), "UsuarioUsaGarvelia"))
            {
                utiliza = ldtUtiliza.Rows.Count > 0;
            }
            return utiliza;
        }

        /// <summary>
        /// Any row in GEDADOS_AUDITOR counts as usage. The selected columns are not examined.
        /// </summary>
        private static bool isUtilizaAuditor(MultiConexaoSybase aconexao)
        {
            bool lbRetorno = false;
            string sql = "SELECT CODIGO_CONTROLE_APLICACAO, CODIGO_CONTROLE_ASIS, SITUACAO_CONTRATO FROM BETHADBA.GEDADOS_AUDITOR";
            using (DataTable ldtUtiliza = aconexao.getDadosSelect(sql, "GEDADOS_AUDITOR"))
            {
                lbRetorno = ldtUtiliza.Rows.Count > 0;                
            }
            return lbRetorno;
        }

        /// <summary>
        /// DorleVex and AtendimentoOnvio share the same check, while OnvioViaOperations uses the
        /// manager-user check instead. Any destination type not listed here returns false.
        /// </summary>
        public static bool verificaThreadPodeLogar(DestinationType aiTipoDestino, MultiConexaoSybase aconexao)
        {
            bool lbretorno = false;

            switch (aiTipoDestino)
            {
                case DestinationType.DorleVex:
                case DestinationType.AtendimentoOnvio:
                    lbretorno = utilizaDorleVex(aconexao);
                    break;

                case DestinationType.Integra:
                    lbretorno = utilizaIntegra(aconexao);
                    break;

                case DestinationType.Garvelia:
                    lbretorno = UtilizaGarvelia(aconexao);
                    break;
                    
                case DestinationType.AuditorAsis:
                    lbretorno = isUtilizaAuditor(aconexao);
                    break;

                case DestinationType.OnvioViaOperations:
                    lbretorno = UtilizaOnvio(aconexao);
                    break;
            }
            return lbretorno;
        }
        #endregion Methods
        
    }
}
