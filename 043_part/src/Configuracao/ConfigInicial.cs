using System;
using System.Linq;
using System.Text;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Util;
using Recursos;

namespace Configuracao
{
    /// <summary>
    /// Classe responsável pelo acesso ao cadastro de configuração inicial do atendimento
    /// </summary>
    public class ConfigInicial
    {
        /// <summary>
        /// TIPO INTERFACE PISA
        /// </summary>
        public const int ParamInterfacePisa = 1;

        /// <summary>
        /// LAYOUT PADRÃO 
        /// </summary>
        public const int ParamLayoutPadrao = 2;

        /// <summary>
        /// COR PADRÃO
        /// </summary>
        public const int ParamCorPadrao = 3;

        /// <summary>
        /// GRAVA ASP
        /// </summary>
        public const int ParamGravaAsp = 4;

        /// <summary>
        /// ATIVA MENSAGENS
        /// </summary>
        public const int ParamAtivaMensagens = 5;

        /// <summary>
        /// INTERNET EXPLORE ( FULL, MVC)
        /// </summary>
        public const int ParamInternetExplorer = 6;

        /// <summary>
        /// VIRTUAL KEY BOARD (SIM, NÃO)
        /// </summary>
        public const int ParamTecladoVirtual = 7;


        /// <summary>
        /// VERIFICA SE APAGA O REGISTRO PARA MSX APOS  X DIAS 
        /// </summary>
        public const int ParamExclusaoMsx = 10;


        private MultiConexaoSybase conexao;
        [System.Runtime.CompilerServices.SpecialName]
        public MultiConexaoSybase Conexao() { return conexao; }
        [System.Runtime.CompilerServices.SpecialName]
        public void Conexao(MultiConexaoSybase valor) { conexao = valor; }



        #region CONSTRUTOR
        /// <summary>
        /// Recupera a conexão
        /// </summary>
        /// <param name="iConexao">Objeto de conexão</param>
        public ConfigInicial(MultiConexaoSybase iConexao) {
            this.Conexao(iConexao);
        }
        #endregion

        #region MÉTODOS
        /// <summary>
        /// Recupera e seta uma configuração inicial
        /// </summary>
        public void AtualizaConfiguracoes(int parametro, string valor, string chave) {
            // Wraps the single change in one-element arrays, so it goes through the same
            // read-modify-write path as the batch overload.
            this.AtualizaConfiguracoes(new int[] { parametro }, new string[] { valor }, chave);
        }

        /// <summary>
        /// Método que recupera e seta as configurações iniciais escolhidas
        /// </summary>
        public void AtualizaConfiguracoes(int[] parametros, string[] valores, string chave)
        {
            StringBuilder comando = new StringBuilder();
            // The record starts from the values now stored, so any parameter not named in the call
            // keeps its saved value when Grava rewrites the whole row.
            ConfigInicial.Valores registro = new ConfigInicial.Valores();
            #region PEGA TODOS OS VALORES
            comando.Append(Textos.SelectConfigInicial());
            comando.Append(Textos.ParametrosConfigInicial());
            comando.Append(Textos.FromConfigInicial());
            comando.Append(Textos.WhereConfigInicial());
            // The query is assembled from text fragments with no arguments, so it reads whatever
            // row its stored where clause selects.
            ODBCManager manager = new ODBCManager() { CommandModel = comando.ToString(), TableName = Textos.TabelaConfigInicial() };
            using (DataTable tabela = this.Conexao().GetDataTable(manager, false))
            {
                // Rows[0] is read with no row-count check; an empty table throws here, before
                // anything is written. A null column becomes an empty string, which int.Parse also
                // rejects.
                registro.InterfacePisa(int.Parse(tabela.Rows[0][Textos.CampoInterfacePisa()].ToString()));
                registro.LayoutPadrao(int.Parse(tabela.Rows[0][Textos.CampoLayoutPadrao()].ToString()));
                registro.CorPadrao(int.Parse(tabela.Rows[0][Textos.CampoCorPadrao()].ToString()));
                registro.GravaAsp(int.Parse(tabela.Rows[0][Textos.CampoGravaAsp()].ToString()));
                registro.AtivaMensagens(int.Parse(tabela.Rows[0][Textos.CampoAtivaMensagens()].ToString()));
                // The stored value of the folder column is loaded into Pasta, so if no new value
                // is given it is written back unchanged.
                registro.Pasta(tabela.Rows[0][Textos.CampoPasta()].ToString());
                registro.TecladoVirtual(tabela.Rows[0][Textos.CampoTecladoVirtual()].ToString());
                // The saved RegistroMsx, when the query returns a value for it, is kept, so Grava
                // writes back the stored value.
                if (tabela.Columns.Contains(Textos.CampoRegistroMsx()) && int.TryParse(tabela.Rows[0][Textos.CampoRegistroMsx()].ToString(), out int registroMsx))
                {
                    registro.RegistroMsx(registroMsx);
                }
                registro.ExclusaoMsx(int.Parse(tabela.Rows[0][Textos.CampoExclusaoMsx()].ToString()));
            }

            #endregion

            #region SETA CADA REGISTRO POSITIVO EM VALORES IGUAIS AS POSIÇÕES DOS PARAMETROS
            // Parameters and values are matched by position, so valores must be at least as long
            // as parametros. A shorter array throws IndexOutOfRangeException, and extra values are
            // ignored.
            for (int i = 0; i < parametros.Length; i++)
            {
                // A code with no case, such as 8 or 9, is skipped without an error. A repeated
                // code keeps the value at its last position.
                switch (parametros[i])
                {
                    case ParamInterfacePisa: registro.InterfacePisa(int.Parse(valores[i])); break;
                    case ParamLayoutPadrao: registro.LayoutPadrao(int.Parse(valores[i])); break;
                    case ParamCorPadrao: registro.CorPadrao(int.Parse(valores[i])); break;
                    case ParamGravaAsp: registro.GravaAsp(int.Parse(valores[i])); break;
                    case ParamAtivaMensagens: registro.AtivaMensagens(int.Parse(valores[i])); break;
                    // Parameter 6 (ParamInternetExplorer) writes to the same Pasta field that
                    // holds the folder and the key, so it replaces the stored folder value.
                    case ParamInternetExplorer: registro.Pasta(valores[i]); break;
                    case ParamTecladoVirtual: registro.TecladoVirtual(valores[i]); break;
                    // int.Parse throws FormatException on a non-numeric value. Because the write
                    // happens only after this loop, a bad value means nothing is saved.
                    case ParamExclusaoMsx: registro.ExclusaoMsx(int.Parse(valores[i])); break;

                }
            }
            #endregion


            #region SE A CHAVE DE CRIPTOGRAFIA FOR DIFERENTE DE EMPTY - GRAVAÇÃO DE NOVA CHAVE
            // chave is compared through Equals on the instance, so a null chave throws
            // NullReferenceException. Callers with no new key must pass the same value as
            // Textos.Vazio().
            if (!chave.Equals(Textos.Vazio()))
            {
                // Runs after the parameter loop, so a non-empty key takes priority over any value
                // given for parameter 6 in the same call.
                registro.Pasta(chave);
            }
            #endregion

            #region ENCAPSULA 
            this.Grava(registro);
            #endregion

        }/* Fim do método */



        /// <summary>
        /// Grava configurações iniciais - CASO A PASTA NÃO SEJA PASSADA DEFINE COMO COMPARTILHADA
        /// </summary>
        public void GravaConfiguracaoPadrao(string pasta)
        {
            // Defaults used when the folder is shared: every flag is 1, and ExclusaoMsx is 1,
            // which turns on MSX clean-up.
            ConfigInicial.Valores registro = new ConfigInicial.Valores();

            registro.InterfacePisa(1); //INTERFACE PISA
            registro.LayoutPadrao(1); //LAYOUT PADRÃO
            registro.CorPadrao(1); //COR PADRÃO
            registro.GravaAsp(1); //GRAVA ASP
            registro.AtivaMensagens(1); //ATIVA MENSAGENS
            registro.Pasta(pasta); //INTERNET EXPLORE ( FULL, MVC)
            // RegistroMsx is set to 0 explicitly here and in GravaNovaConfiguracao, and Grava
            // always writes this column.
            registro.RegistroMsx(0); //REGISTRO PARA EXCLUSÃO DA TABELA MSX
            registro.ExclusaoMsx(1); //ATIVA EXCLUSÃO DOS VERIFICACAO PARA MSX

            this.Grava(registro);
        }


        /// <summary>
        /// Grava novas configurações iniciais do sistema
        /// </summary>
        public void GravaNovaConfiguracao(string pasta)
        {
            // Same layout as GravaConfiguracaoPadrao, but every flag is 0, ExclusaoMsx included.
            ConfigInicial.Valores registro = new ConfigInicial.Valores();

            registro.InterfacePisa(0); //INTERFACE PISA
            registro.LayoutPadrao(0); //LAYOUT PADRÃO
            registro.CorPadrao(0); //COR PADRÃO
            registro.GravaAsp(0); //GRAVA ASP
            registro.AtivaMensagens(0); //ATIVA MENSAGENS
            registro.Pasta(pasta); //INTERNET EXPLORE ( FULL, MVC)
            registro.RegistroMsx(0); //REGISTRO PARA EXCLUSÃO DA TABELA MSX
            registro.ExclusaoMsx(0); //ATIVA EXCLUSÃO DOS VERIFICACAO PARA MSX

            this.Grava(registro);
        }



        /// <summary>
        /// Encapsula os valores recebidos e chama a rotina de gravação no banco de dados
        /// </summary>
        public void Grava(ConfigInicial.Valores registro)
        {
            #region PREPARA COMANDO
            StringBuilder comando = new StringBuilder();
            // The delete is placed before the insert in the same command text, so the table is
            // left with one row, rewritten whole. Every field of registro is written, so callers
            // must fill every field first.
            comando.Append(Textos.DeleteConfigInicial()); //DELETE_COMMAND
            comando.Append(Textos.InsertConfigInicial()); //INSERT_COMMAND
            comando.Append(Textos.IdConfigInicial()); //ID_CONFIGURACAO_INICIAL
            comando.Append(Textos.ParametrosConfigInicial()); //PARAMETROS
            comando.Append(Textos.ArgumentosConfigInicial()); //ARGUMENTOS
            comando.Append(Textos.ComplementoConfigInicial());
            comando.Append(Textos.FimComandoConfigInicial()); //END COMMAND
            #endregion

            #region EXECUTA COMANDO

            try
            {
                ODBCManager manager = new ODBCManager() { CommandModel = comando.ToString() };
                // The record id is fixed at 1, so there is only ever one initial-configuration
                // row.
                manager.AddArgumentsValue(Textos.ArgumentoIdConfigInicial(), 1);
                manager.AddArgumentsValue(Textos.CampoInterfacePisa(), registro.InterfacePisa());
                manager.AddArgumentsValue(Textos.CampoLayoutPadrao(), registro.LayoutPadrao());
                manager.AddArgumentsValue(Textos.CampoCorPadrao(), registro.CorPadrao());
                manager.AddArgumentsValue(Textos.CampoGravaAsp(), registro.GravaAsp());
                manager.AddArgumentsValue(Textos.CampoAtivaMensagens(), registro.AtivaMensagens());
                manager.AddArgumentsValue(Textos.CampoPasta(), registro.Pasta());
                manager.AddArgumentsValue(Textos.CampoRegistroMsx(), registro.RegistroMsx()); //REGISTRO PARA EXCLUSÃO DA TABELA MSX
                manager.AddArgumentsValue(Textos.CampoExclusaoMsx(), registro.ExclusaoMsx()); //ATIVA EXCLUSÃO DOS VERIFICACAO PARA MSX

                // Any failure in the delete/insert is swallowed and nothing is returned, so
                // callers cannot tell whether the row was saved.
                this.Conexao().ExecuteCommand(manager, false);
            }
            catch
            {

            }
            #endregion
        }/* Fim do método */



        /// <summary>
        /// Grava configurações iniciais  -- passar diretório definido
        /// </summary>
        public bool GravaDiretorio(string pasta)
        {
            #region ENCAPSULA COMANDO

            StringBuilder comando = new StringBuilder();
            bool gravou = true;
            // Only the five flags and the folder are filled in; ExclusaoMsx keeps its default of 0
            // and is sent as 0 below.
            ConfigInicial.Valores registro = new ConfigInicial.Valores();
            registro.InterfacePisa(0); //INTERFACE PISA
            registro.LayoutPadrao(0); //LAYOUT PADRÃO
            registro.CorPadrao(0); //COR PADRÃO
            registro.GravaAsp(0); //GRAVA ASP
            registro.AtivaMensagens(0); //ATIVA MENSAGENS
            registro.Pasta(pasta); //INTERNET EXPLORE ( FULL, MVC)

            // Uses the Diretorio command fragments rather than the ConfigInicial ones, and does
            // not bind RegistroMsx.
            comando.Append(Textos.DeleteConfigDiretorio()); //DELETE_COMMAND
            comando.Append(Textos.InsertConfigDiretorio()); //INSERT_COMMAND
            comando.Append(Textos.IdConfigDiretorio()); //ID_CONFIGURACAO_INICIAL
            comando.Append(Textos.ParametrosConfigInicial()); //PARAMETROS
            comando.Append(Textos.ArgumentosConfigDiretorio()); //ARGUMENTOS
            comando.Append(Textos.FimComandoConfigDiretorio()); //END COMMAND

            #endregion

            #region EXECUTA COMANDOS
            try
            {
                ODBCManager manager = new ODBCManager() { CommandModel = comando.ToString() };
                // Reuses the id argument name of the initial configuration, with the same fixed id
                // 1.
                manager.AddArgumentsValue(Textos.ArgumentoIdConfigInicial(), 1);
                manager.AddArgumentsValue(Textos.CampoInterfacePisa(), registro.InterfacePisa());
                manager.AddArgumentsValue(Textos.CampoLayoutPadrao(), registro.LayoutPadrao());
                manager.AddArgumentsValue(Textos.CampoCorPadrao(), registro.CorPadrao());
                manager.AddArgumentsValue(Textos.CampoGravaAsp(), registro.GravaAsp());
                manager.AddArgumentsValue(Textos.CampoAtivaMensagens(), registro.AtivaMensagens());
                manager.AddArgumentsValue(Textos.CampoPasta(), registro.Pasta());
                manager.AddArgumentsValue(Textos.CampoExclusaoMsx(), registro.ExclusaoMsx()); //ATIVA EXCLUSÃO DOS VERIFICACAO PARA MSX

                this.Conexao().ExecuteCommand(manager, false);
            }
            catch
            {
                // Unlike Grava, a failure here is reported to the caller as false.
                gravou = false;
            }
            #endregion

            return gravou;
        }/* Fim do método */



        /// <summary>
        /// Grava a chave de criptografia do sistema
        /// </summary>
        public bool GravaChaveCriptografia()
        {
            bool gravou = false;
            string chave = Textos.Vazio();
            // The key being checked is the machine name, so the stored key ties the configuration
            // to this host.
            chave = ConfiguracoesGlobais.NomeMaquina();
            // A matching key is written again. A different key is overwritten only when
            // ExisteRegistro says no row exists; otherwise false is returned and the stored key is
            // kept.
            if (this.ChaveCorreta(chave))
            {
                if (this.GravaDiretorio(chave))
                {
                    gravou = true;
                }
            }
            else
            {
                if (!this.ExisteRegistro())
                {
                    if (this.GravaDiretorio(chave))
                    {
                        gravou = true;
                    }
                }
            }
            return gravou;
        }


        /// <summary>
        /// Chama a rotina de verificação da chave de criptografia recebendo por referência a chave atualizada
        /// </summary>
        public bool GravaChaveCriptografia(ref string chaveAtual)
        {
            bool retorno = false;
            string nomeMaquina = ConfiguracoesGlobais.NomeMaquina();
            string chave = Textos.Vazio();
            // The match result is ignored; the call is made only to read the stored key into
            // chave. If the read fails, chave stays at Textos.Vazio().
            this.ChaveCorreta(nomeMaquina, ref chave);
            // Returns true only when no record exists. chaveAtual is set in either case, and
            // nothing is written despite the method name.
            if (!this.ExisteRegistro())
            {
                retorno = true;
            }
            chaveAtual = chave;
            return retorno;
        }

        /// <summary>
        /// LOGICA PARA VERIFICAÇÃO DA CHAVE DE CRIPTOGRAFIA <para/>
        /// </summary>
        public bool ChaveCorreta(string chave)
        {
            string chaveGravada = Textos.Vazio();
            // Overload that discards the stored key.
            return this.ChaveCorreta(chave, ref chaveGravada);
        }

        /// <summary>
        /// LOGICA PARA VERIFICAÇÃO DA CHAVE DE CRIPTOGRAFIA - retorna a chave de criptografia gravada no parametro chaveGravada
        /// </summary>
        public bool ChaveCorreta(string chave, ref string chaveGravada)
        {
            string chaveBanco = Textos.Vazio();
            bool correta = false;

            #region PEGA CONFIGURACÕES INICIAIS
            string comando = Textos.SelectChave();
            #endregion

            ODBCManager manager;
            #region SE CONFIGURAÇÕES INICIAIS FOREM RECUPERADAS
            try
            {
                manager = new ODBCManager() { CommandModel = comando, TableName = Textos.TabelaChave() };

                // A failed query or a missing table is caught below and counts as a non-matching
                // key, with the stored key reported as empty.
                using (DataTable tabela = this.Conexao().GetDataTable(manager, false)) //#ALL_REGISTERS
                {
                    if (tabela.Rows.Count > 0)
                    {
                        // The key is read from the folder column, the same Pasta field that
                        // AtualizaConfiguracoes fills.
                        chaveBanco = tabela.Rows[0][Textos.CampoPasta()].ToString();
                        #region SE A CHAVE DIGITADA FOR IGUAL À EXISTENTE NO BANCO
                        // The comparison is exact, ordinal and case-sensitive, so machine names
                        // that differ only in case do not match.
                        if (chave.Equals(chaveBanco))
                        {
                            correta = true;
                        }
                        #endregion
                    }
                    else
                    {
                        correta = false;
                    }
                }
            }
            catch
            {
                correta = false;
            }
            #endregion


            // Even with no match, the caller still receives whatever key was read, so it can see
            // the current stored value.
            chaveGravada = chaveBanco;

            return correta;
        }/* Fim do método */


        /// <summary>
        /// LOGICA PARA VERIFICAÇÃO DO TIPO DE TRANSAÇÃO QUE SERÁ EXECUTADA
        /// </summary>
        public bool ExisteRegistro()
        {
            // Unlike ChaveCorreta, this method has no try/catch, so a query error reaches the
            // caller.
            bool existe = true;

            #region ENCAPSULA QUERY
            StringBuilder comando = new StringBuilder();
            comando.Append(Textos.SelectExisteRegistro()); //TABELA
            comando.Append(Textos.WhereExisteRegistro()); //WHERE
            comando.Append(Textos.CamposExisteRegistro()); //CAMPOS
            comando.Append(Textos.CondicaoExisteRegistro()); //CONDICAO
            comando.Append(Textos.LimiteExisteRegistro()); //LIMITE MINIMO
            #endregion

            #region EXECUTA QUERY
            ODBCManager manager = new ODBCManager() { CommandModel = comando.ToString(), TableName = Textos.TabelaExisteRegistro() };

            using (DataTable tabela = this.Conexao().GetDataTable(manager, false)) //#EXIST_COUNT
            {
                if (tabela.Rows.Count > 0)
                {
                    // The record counts as present only when the first row's field text equals
                    // Textos.ValorExisteRegistro() exactly. Any other value, for example a
                    // different count, means false.
                    existe = tabela.Rows[0][Textos.CampoExisteRegistro()].ToString().Equals(Textos.ValorExisteRegistro());
                }
                else
                {
                    existe = false;
                }
            }
            #endregion

            return existe;
        }/* Fim do método */



        #endregion

        /// <summary>
        /// Valores das configurações iniciais
        /// </summary>
        public class Valores
        {
            /// <summary>
            /// Plain holder for one configuration row; every field is written by Grava.
            /// </summary>
            private int interfacePisa;
            private int layoutPadrao;
            private int corPadrao;
            private int gravaAsp;
            private int ativaMensagens;
            private string pasta;
            private string tecladoVirtual;
            private int registroMsx;
            private int exclusaoMsx;

            [System.Runtime.CompilerServices.SpecialName]
            public int InterfacePisa() { return interfacePisa; }
            [System.Runtime.CompilerServices.SpecialName]
            public void InterfacePisa(int valor) { interfacePisa = valor; }

            [System.Runtime.CompilerServices.SpecialName]
            public int LayoutPadrao() { return layoutPadrao; }
            [System.Runtime.CompilerServices.SpecialName]
            public void LayoutPadrao(int valor) { layoutPadrao = valor; }

            [System.Runtime.CompilerServices.SpecialName]
            public int CorPadrao() { return corPadrao; }
            [System.Runtime.CompilerServices.SpecialName]
            public void CorPadrao(int valor) { corPadrao = valor; }

            [System.Runtime.CompilerServices.SpecialName]
            public int GravaAsp() { return gravaAsp; }
            [System.Runtime.CompilerServices.SpecialName]
            public void GravaAsp(int valor) { gravaAsp = valor; }

            [System.Runtime.CompilerServices.SpecialName]
            public int AtivaMensagens() { return ativaMensagens; }
            [System.Runtime.CompilerServices.SpecialName]
            public void AtivaMensagens(int valor) { ativaMensagens = valor; }

            [System.Runtime.CompilerServices.SpecialName]
            public string Pasta() { return pasta; }
            [System.Runtime.CompilerServices.SpecialName]
            public void Pasta(string valor) { pasta = valor; }

            [System.Runtime.CompilerServices.SpecialName]
            public string TecladoVirtual() { return tecladoVirtual; }
            [System.Runtime.CompilerServices.SpecialName]
            public void TecladoVirtual(string valor) { tecladoVirtual = valor; }

            [System.Runtime.CompilerServices.SpecialName]
            public int RegistroMsx() { return registroMsx; }
            [System.Runtime.CompilerServices.SpecialName]
            public void RegistroMsx(int valor) { registroMsx = valor; }

            [System.Runtime.CompilerServices.SpecialName]
            public int ExclusaoMsx() { return exclusaoMsx; }
            [System.Runtime.CompilerServices.SpecialName]
            public void ExclusaoMsx(int valor) { exclusaoMsx = valor; }
        }
    }
}
