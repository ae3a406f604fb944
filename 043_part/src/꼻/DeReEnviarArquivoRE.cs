/*
 * Loads one stored record by its id. The constructor keeps the id and the connection, then runs a
 * parameterized ODBC query whose text comes from 꼻꼛.꽀(). It copies the code and content columns of
 * the first returned row into the object's fields.
 */
using ConexoesDBODBC.Sybase;
using System;

namespace 꼻
{
    public class DeReEnviarArquivoRE
    {
        private readonly long registroId;
        private int codigo;
        private string conteudo;
        private int situacao;
        private MultiConexaoSybase conexao;
        public long RegistroId() { return registroId; }
        public int Codigo() { return codigo; }
        void Codigo(int _) { codigo = _; }
        public string Conteudo() { return conteudo; }
        void Conteudo(string _) { conteudo = _; }
        public int Situacao() { return situacao; }
        void Situacao(int _) { situacao = _; }
        public MultiConexaoSybase Conexao() { return conexao; }
        void Conexao(MultiConexaoSybase _) { conexao = _; }

        public DeReEnviarArquivoRE(MultiConexaoSybase conexaoSybase, long idRegistro)
        {
            registroId = idRegistro;
            Conexao(conexaoSybase);

            // This must run after the id and connection are set, because the query uses both, so
            // the object is filled before the constructor returns.
            Desserializar();
        }

        public atendimento.Enums.GeneralReturns Desserializar()
        {
            atendimento.Enums.GeneralReturns Resultado = atendimento.Enums.GeneralReturns.Success;

            string localString = 꼻꼛.꽀();
            var localODBC = new ConexoesDBODBC.Util.ODBCManager() { CommandModel = localString.ToString(), TableName = a.gv.꽦꾀() };

            localODBC.AddArgumentsValue(a.gv.꽷(), RegistroId());

            using (System.Data.DataTable localDataTable = Conexao().GetDataTable(localODBC, false))
            {
                // Only the first row is read; an empty result makes Rows[0] throw out of the
                // constructor.
                Codigo(Convert.ToInt32(localDataTable.Rows[0][a.gv.꾉꼷()]));
                Conteudo(localDataTable.Rows[0][a.gv.꽼꽹()].ToString());
            }

            // Success is the only return value; failures surface as exceptions.
            return Resultado;
        }
    }
}
