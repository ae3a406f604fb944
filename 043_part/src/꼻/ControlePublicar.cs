using System.Data;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// Written from its callers (꽷.PublicarDocumentosServico in PublicarDocumentosServico.cs, 꽷.AnexarDocumento in AnexarDocumento.cs,
    /// UdsPermissionsIntegrationLayer.cs): the base of a document publication destination, in
    /// the form of the agent's ControlePublicar (058): built with the publication type, it runs a
    /// row through the three steps in order (꽀 the checks before, 꽫 the upload, 꼻 the steps
    /// after), each only when the previous one returned Success.
    /// It also holds the four module settings the UDS permissions refresh compares and writes
    /// (꼻/꼨/꾈/꽒 read the value last written through this object, null before; 꽀/꼻/꽒/꼨 with a
    /// connection write one). Where they are stored is not known: the commands are
    /// not in the project, so writing a setting fails.
    /// </summary>
    public abstract class ControlePublicar
    {
        private readonly int tipoPublicacao;
        private readonly bool?[] configuracoes = new bool?[4];

        protected ControlePublicar(int tipoPublicacao)
        {
            this.tipoPublicacao = tipoPublicacao;
        }

        /// <summary>
        /// The publication type (destination) this object was built with.
        /// </summary>
        public int 꽀()
        {
            return this.tipoPublicacao;
        }

        /// <summary>
        /// Publishes one row: the checks, then the upload, then the steps after. A result other
        /// than Success stops the chain and is returned as is.
        /// </summary>
        public GeneralReturns publicarDocumento(DataRow linha)
        {
            GeneralReturns retorno = this.꽀(linha);
            if (retorno == GeneralReturns.Success)
            {
                retorno = this.꽫(linha);
            }
            if (retorno == GeneralReturns.Success)
            {
                retorno = this.꼻(linha);
            }
            return retorno;
        }

        protected abstract GeneralReturns 꽀(DataRow linha);

        protected abstract GeneralReturns 꽫(DataRow linha);

        protected abstract GeneralReturns 꼻(DataRow linha);

        public bool? 꼻()
        {
            return this.configuracoes[0];
        }

        public bool? 꼨()
        {
            return this.configuracoes[1];
        }

        public bool? 꾈()
        {
            return this.configuracoes[2];
        }

        public bool? 꽒()
        {
            return this.configuracoes[3];
        }

        public void 꽀(MultiConexaoSybase conexao, bool valor)
        {
            this.Gravar(conexao, 0, valor);
        }

        public void 꼻(MultiConexaoSybase conexao, bool valor)
        {
            this.Gravar(conexao, 1, valor);
        }

        public void 꽒(MultiConexaoSybase conexao, bool valor)
        {
            this.Gravar(conexao, 2, valor);
        }

        public void 꼨(MultiConexaoSybase conexao, bool valor)
        {
            this.Gravar(conexao, 3, valor);
        }

        private void Gravar(MultiConexaoSybase conexao, int indice, bool valor)
        {
            ODBCManager comando = new ODBCManager { CommandModel = Texto(indice) };
            comando.AddArgumentsValue(Texto(4), valor ? 1 : 0);
            conexao.ExecuteCommand(comando, false);
            this.configuracoes[indice] = valor;
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꼻.ControlePublicar: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
