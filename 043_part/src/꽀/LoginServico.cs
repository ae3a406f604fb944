using System;
using System.Data;
using atendimento;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽀
{
    /// <summary>
    /// The login of the workers to their destinations: the service's counterpart of the window's
    /// ControleLogin (058), with the same queries over the service's connection.
    /// </summary>
    public static class LoginServico
    {
        /// <summary>
        /// Loads the web user and password of the manager (GERENTE) into the session (DadosSessao);
        /// None when the office has no such row.
        /// </summary>
        public static GeneralReturns CarregarUsuarioSenhaDA(MultiConexaoSybase conexao)
        {
            using (DataTable dados = Consultar(conexao, Selects.getSelectSenhaAtendimento(), "SENHA_DA"))
            {
                if (dados.Rows.Count == 0)
                {
                    return GeneralReturns.None;
                }
                // The password is kept encrypted with the agent's key (40 zero bytes, as the window
                // uses it).
                atendimento.Criptografia.ibytes = new byte[40];
                DadosSessao.isSenha = atendimento.Criptografia.descriptografar(dados.Rows[0]["SENHA_MODULO_WEB"].ToString());
                DadosSessao.isUsuario = dados.Rows[0]["USUARIO_MODULO_WEB"].ToString();
                DadosSessao.ibLoginGerenteValido = Convert.ToBoolean(dados.Rows[0]["LOGIN_ONVIO_VALIDO"].ToString());
                return GeneralReturns.Success;
            }
        }

        /// <summary>
        /// Whether a worker of the destination may log in (ControleLogin.verificaThreadPodeLogar):
        /// the office must use the destination's service; any other destination may not.
        /// </summary>
        public static bool VerificarThreadPodeLogar(DestinationType destino, MultiConexaoSybase conexao)
        {
            switch (destino)
            {
                case DestinationType.DorleVex:
                case DestinationType.AtendimentoOnvio:
                    return Existe(conexao, Selects.getSelectUsaDorleVex());
                case DestinationType.Integra:
                    using (DataTable integra = Consultar(conexao, Selects.getSelectDadosIntegra(), "TABELA_INTEGRA"))
                    {
                        return integra.Rows.Count > 0 && integra.Rows[0]["GERAR_CADSTRO_EMPRESA_TR"].ToString().Equals("S");
                    }
                case DestinationType.Garvelia:
                    return Existe(conexao, Selects.getSelectUsaGarvelia());
                case DestinationType.AuditorAsis:
                    return Existe(conexao, "SELECT CODIGO_CONTROLE_APLICACAO, CODIGO_CONTROLE_ASIS, SITUACAO_CONTRATO FROM BETHADBA.GEDADOS_AUDITOR");
                case DestinationType.OnvioViaOperations:
                    using (DataTable onvio = Consultar(conexao, "SELECT DSDBA.FG_IS_ATENDIMENTO_ONVIO(), DSDBA.FG_IS_USUARIO_GERENTE_CONFIGURADO_ONVIO() FROM DSDBA.DUMMY", "ONVIO"))
                    {
                        return Convert.ToInt16(onvio.Rows[0][0]) == 1 || Convert.ToInt16(onvio.Rows[0][1]) == 1;
                    }
                default:
                    return false;
            }
        }

        private static bool Existe(MultiConexaoSybase conexao, string sql)
        {
            using (DataTable tabela = Consultar(conexao, sql, "EXISTE"))
            {
                return tabela.Rows.Count > 0;
            }
        }

        private static DataTable Consultar(MultiConexaoSybase conexao, string sql, string nome)
        {
            return conexao.GetDataTable(new ODBCManager { CommandModel = sql, TableName = nome }, false);
        }
    }
}
