using ConexoesDBODBC;
using System;
using System.Collections.Generic;
using System.Data;
using atendimento.Enums;
using atendimento.AtendimentoSolbenor;

namespace atendimento.AtendimentoOnvio
{
	public class ControleSessoesOnvio
    {
        //Lista é estático para manter usuários do global e comercial na mesma instância
        public static List<SolbenorCredentialsUsuario> listaUsuarios;

        //Este também é estático para manter a lista entre os serviços, e evitar criar outra lista para carregar os mesmos usuários
        public static List<SolbenorCredentialsUsuario> listaUsuariosDALegado;

        /// <summary>
        /// Both lists exist before any instance is made, so every subclass shares them.
        /// </summary>
        static ControleSessoesOnvio() {
            listaUsuarios = new List<SolbenorCredentialsUsuario>();
            listaUsuariosDALegado = new List<SolbenorCredentialsUsuario>();
        }

        /// <summary>
        /// Carrega os usuários responsáveis pela integração. Usuários com acessos necessário para realizar todas as operações
        /// </summary>
        public GeneralReturns carregarUsuarios(MultiConexaoSybase aConexao, int aiCodigoUsuario = 0)
        {
            int liCodigoUsuario;
            byte[] lbChave = new byte[40]; // KEY_PLACEHOLDER
            GeneralReturns retorno = GeneralReturns.None;
            // The key is set on the shared static Criptografia, so it holds for every later call
            // there.
            Criptografia.ibytes = lbChave;

            string sSelect = getSelectUsuarios(aiCodigoUsuario);
            int liCodigoEscritorio = new InteracaoBanco(aConexao).getCodigoClienteEscritorio();
            using (DataTable loTabelaUsuarios = aConexao.getDadosSelect(sSelect, "Usuarios"))
            {
                foreach (DataRow dr in loTabelaUsuarios.Rows)
                {
                    liCodigoUsuario = Convert.ToInt32(dr["I_CONFUSUARIO"].ToString());
                    string lsUsuario = dr[getColunaUsuario()].ToString();
                    string lsSenha = dr[getColunaSenha()].ToString();
                    Boolean lbSupervisor = Convert.ToBoolean(dr["SUPERVISOR"].ToString());
                    Boolean lbCredenciaisValidadas = Convert.ToBoolean(dr[getColunaLoginValido()].ToString());

                    // Passwords are compared and stored decrypted, so stored values must be
                    // encrypted with the same key.
                    lsSenha = Criptografia.descriptografar(lsSenha);

                    //Verifica se o usuário já está na lista. Pode ter sido carregado em alguma execução anterior
                    SolbenorCredentialsUsuario loUsuario = getUsuario(liCodigoUsuario);

                    if (loUsuario != null)
                    {
                        if (!loUsuario.User.Equals(lsUsuario, StringComparison.InvariantCulture) ||
                            !loUsuario.Password.Equals(lsSenha, StringComparison.InvariantCulture) ||
                            loUsuario.validCredentials != lbCredenciaisValidadas)
                        {
                            //Caso usuário já exista na lista, se as credenciais foram modificadas deve remover o usuário e inserir novamente um objeto com as informações criadas
                            getLista().Remove(loUsuario);
                            // A new object replaces the old one, so callers still holding the old
                            // instance keep the outdated credentials.
                            getLista().Add(new SolbenorCredentialsUsuario(lsUsuario, lsSenha, liCodigoUsuario, lbSupervisor, lbCredenciaisValidadas, liCodigoEscritorio.ToString()));
                        }
                    }
                    else
                    {
                        getLista().Add(new SolbenorCredentialsUsuario(lsUsuario, lsSenha, liCodigoUsuario, lbSupervisor, lbCredenciaisValidadas, liCodigoEscritorio.ToString()));
                    }

                    retorno = GeneralReturns.Success;
                }
            }

            return retorno;
        }

        protected virtual string getColunaUsuario() {
            return "USUARIO_MODULO_WEB";
        }

        protected virtual string getColunaSenha()
        {
            return "SENHA_MODULO_WEB";
        }

        protected virtual string getColunaLoginValido()
        {
            return "LOGIN_ONVIO_VALIDO";
        }

        /// <summary>
        /// Subclasses override this and the column getters to read a different user set into a
        /// different static list.
        /// </summary>
        protected virtual List<SolbenorCredentialsUsuario> getLista()
        {
            return listaUsuarios;
        }

        protected virtual string getSelectUsuarios(int aiCodigoUsuario)
        {
            return Selects.getSelectUsuarios( aiCodigoUsuario);
        }

        /// <summary>
        /// Returns the first user flagged as manager, or null when none is loaded.
        /// </summary>
        public SolbenorCredentialsUsuario getUsuarioSupervisor()
        {
            SolbenorCredentialsUsuario loUserManager = null;
            foreach (SolbenorCredentialsUsuario loUsuario in getLista())
            {
                if (loUsuario.userManager)
                {
                    loUserManager = loUsuario;
                    break;
                }
            }

            return loUserManager;
        }

        /// <summary>
        /// Returns null when the code has not been loaded into the current list.
        /// </summary>
        public SolbenorCredentialsUsuario getUsuario(int aiCodigoUsuario)
        {
            SolbenorCredentialsUsuario loUsuario = null;

            foreach (SolbenorCredentialsUsuario loUsuarioProcura in getLista())
            {
                if (loUsuarioProcura.userCode == aiCodigoUsuario)
                {
                    loUsuario = loUsuarioProcura;
                    break;
                }
            }

            return loUsuario;
        }

        public void marcarUsuarioErroLogin(MultiConexaoSybase aConexao, SolbenorCredentialsUsuario aUsuario)
        {
            if (aUsuario != null)
            {
                String lsSQL = "";

                //Remove a credencial para não ser usada novamente
                aUsuario.validCredentials = false;

                //Marca o usuário no banco de dados como erro de login, assim não usa mais para os próximos envios
                lsSQL = getSelectUsuarios( aUsuario.userCode);
                using (DataTable ldtTabela = aConexao.getDadosSelect(lsSQL, "Usuarios"))
                {
                    if (ldtTabela.Rows.Count > 0)
                    {
                        // When the user row no longer exists, the update still runs with nothing
                        // changed.
                        ldtTabela.Rows[0][getColunaLoginValido()] = false;
                    }

                    // The update is written with the same select used to read the row, so that
                    // select must identify a single updatable table.
                    aConexao.updateDataTable(ldtTabela, lsSQL);
                }
            }
        }
    }
}
