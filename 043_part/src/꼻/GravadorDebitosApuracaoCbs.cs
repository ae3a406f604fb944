using System;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (ProcessadorApuracaoCbs): writes one debit of a CBS assessment
    /// period (inside the caller's transaction) with the company sequence, the request ticket, the
    /// period and the debit's origin, document, key, dates and CBS values. The insert is
    /// not in the project, so writing fails there.
    /// </summary>
    public class GravadorDebitosApuracaoCbs
    {
        public void 꽀(MultiConexaoSybase conexao, long sequencia, ApuracaoCbs apuracao, string periodo, DebitoApuracao debito)
        {
            ODBCManager comando = new ODBCManager { CommandModel = Texto(0) };
            comando.AddArgumentsValue("SEQUENCIA", sequencia);
            comando.AddArgumentsValue("TIQUETE", (object)apuracao.TiqueteSolicitacao ?? DBNull.Value);
            comando.AddArgumentsValue("PA", (object)periodo ?? DBNull.Value);
            comando.AddArgumentsValue("ORIGEM", debito.Origem);
            comando.AddArgumentsValue("DOCUMENTO", debito.Documento);
            comando.AddArgumentsValue("CHAVE", (object)debito.Chave ?? DBNull.Value);
            comando.AddArgumentsValue("EMISSAO", debito.Emissao);
            comando.AddArgumentsValue("REGISTRO", debito.Registro);
            comando.AddArgumentsValue("ATUALIZACAO", debito.Atualizacao);
            comando.AddArgumentsValue("CBS", debito.Cbs == null ? (object)DBNull.Value : Newtonsoft.Json.JsonConvert.SerializeObject(debito.Cbs));
            conexao.ExecuteCommand(comando, false);
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꼻.GravadorDebitosApuracaoCbs: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
