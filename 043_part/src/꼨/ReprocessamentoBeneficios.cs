/*
 * Looks up a record by GUID, reads its code and value over a Sybase ODBC connection, and sends
 * both in a PUT request. Reprocessar must run first, because it sets the connection, GUID and id
 * fields that the private methods read. When no record is found the id stays 0, nothing is sent,
 * and the result is still true. Only a response other than OK yields false.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Data;
using System.Net;
using 꽀;
using 꽫;
using 꽷;

namespace 꼨
{
    public class ReprocessamentoBeneficios
    {
        private long idRegistro;
        private Guid guidRegistro;
        private MultiConexaoSybase conexao;

        public bool Reprocessar(꼨꽢 dados, MultiConexaoSybase conexao)
        {
            bool resultado = true;

            this.conexao = conexao;
            this.guidRegistro = dados.꾗꽓;

            this.idRegistro = this.ObterIdRegistro();

            // Only a positive id triggers the request. ObterCodigo runs before ObterValor because
            // C# evaluates arguments left to right, and both queries embed idRegistro.
            if (this.idRegistro > 0)
            {
                if (!this.EnviarReprocessamento(this.ObterCodigo(), this.ObterValor()))
                    resultado = false;
            }

            return resultado;
        }

        private long ObterIdRegistro()
        {
            long resultado = 0;

            ODBCManager comando = new ODBCManager
            {
                CommandModel = a.gv.꾑꽰(),
                TableName = a.gv.꾈(),
            };

            comando.AddArgumentsValue(a.gv.꼨꽣(), guidRegistro.ToString());

            using (DataTable tabela = this.conexao.GetDataTable(comando, true))
            {
                // Only the first row is read; if several rows match the GUID, the others are
                // ignored.
                if (tabela.Rows.Count > 0)
                    resultado = int.Parse(tabela.Rows[0][a.gv.꽷()].ToString());
            }

            return resultado;
        }

        private decimal ObterValor()
        {
            string consulta;
            decimal resultado = default(decimal);

            // idRegistro is formatted into the query text itself, unlike the GUID, which is passed
            // as an argument.
            consulta = string.Format(a.gv.꼫꾖(), idRegistro);

            ODBCManager comando = new ODBCManager
            {
                CommandModel = consulta,
                TableName = a.gv.꽦꼸()
            };

            using (DataTable tabela = this.conexao.GetDataTable(comando, true))
            {
                if (tabela.Rows.Count > 0)
                    resultado = decimal.Parse(tabela.Rows[0][a.gv.꼫꾎()].ToString());
            }

            return resultado;
        }

        private long ObterCodigo()
        {
            long resultado = 0;

            string consulta = string.Format(a.gv.꼫꾌(), idRegistro);

            ODBCManager comando = new ODBCManager()
            {
                CommandModel = consulta,
                TableName = a.gv.꽦꼸()
            };

            using (DataTable tabela = conexao.GetDataTable(comando, true))
            {
                if (tabela.Rows.Count > 0)
                    resultado = int.Parse(tabela.Rows[0][a.gv.꼫꼤()].ToString());
            }

            return resultado;
        }

        private bool EnviarReprocessamento(long codigo, decimal valor)
        {
            FabricaRequisicoesGarveLia cliente = new FabricaRequisicoesGarveLia();
            bool resultado;

            ChaveAutorizacao configuracao = new ChaveAutorizacao(ConversorSecureString.꽀(new ChaveApiOnvioMessenger().꽀(true)));
            string corpo = null;

            // The template's placeholders are replaced with the GUID, the value and the code.
            // Before substitution, one a.gv fragment in the value's text is replaced by another,
            // and decimal.ToString formats that text with the current culture.
            corpo = a.gv.꼫꽙()
                .Replace(a.gv.꼫꾀(), this.guidRegistro.ToString())
                .Replace(a.gv.꼫꽺(), valor.ToString().Replace(a.gv.꽎(), a.gv.꼻꽊()))
                .Replace(a.gv.꼫꼞(), codigo.ToString());

            RequisicaoRestServico requisicao = cliente.꽀(
            global::꽫.GarveLiaApi.UrlBlueMoonApp,
            corpo,
            RequisicaoRestServico.EMethod.PUT,
            configuracao
            );

            requisicao.SetContentType(a.gv.꽋꽽());

            var resposta = requisicao.Enviar(a.gv.꽵());

            // Only 200 OK counts as success; any other status, including other 2xx codes, returns
            // false.
            if (resposta.GetStatusCode() == HttpStatusCode.OK)
                resultado = true;
            else
                resultado = false;

            return resultado;

        }
    }
}
