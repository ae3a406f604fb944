using System;
using System.Collections.Generic;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json;

namespace 꽷
{
    /// <summary>
    /// Written from its caller (TorreTro.Rotinas.MonitorBeneficiosBanking): the benefits service:
    /// 꽀(client GUID, out success) lists the office's clients that have benefits. The service's
    /// address is hidden like the project's other URLs, so the call fails there; a failure is
    /// reported as success = false and an empty list, as the caller expects.
    /// </summary>
    public class 꽷꼵
    {
        private readonly MultiConexaoSybase conexao;

        public 꽷꼵(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public List<꽷꼺> 꽀(Guid guidCliente, out bool sucesso)
        {
            sucesso = false;
            try
            {
                global::꽀.꽲 requisicao = new global::꽀.꽲(Texto(0) + guidCliente.ToString(), global::꽀.꽲.EMethod.GET);
                global::꽀.꽊 resposta = requisicao.꽋(string.Empty);
                if (resposta.꽀() != System.Net.HttpStatusCode.OK)
                {
                    return new List<꽷꼺>();
                }
                List<꽷꼺> clientes = JsonConvert.DeserializeObject<List<꽷꼺>>(resposta.꽫()) ?? new List<꽷꼺>();
                sucesso = true;
                return clientes;
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail(ex.Message, "꽷꼵");
                return new List<꽷꼺>();
            }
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
            if (typeof(꽷꼵).Assembly.GetManifestResourceStream("꽷.꽷꼵") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽷.꽷꼵: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽷.꽷꼵: a codificação do recurso não é conhecida.");
        }
    }
}
