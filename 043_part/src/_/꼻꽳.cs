using System;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (ProcessadorApuracaoCbs): writes one debit of a CBS assessment
    /// period (inside the caller's transaction) with the company sequence, the request ticket, the
    /// period and the debit's origin, document, key, dates and CBS values. The insert is hidden
    /// like the project's other SQL, so writing fails there.
    /// </summary>
    public class 꼻꽳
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

        private static readonly string[] hc = new string[1];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꼻꽳).Assembly.GetManifestResourceStream("꼻.꼻꽳") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꼻.꼻꽳: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꼻.꼻꽳: a codificação do recurso não é conhecida.");
        }
    }
}
