using System;
using System.Collections.Generic;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json;

namespace 꽷
{
    /// <summary>
    /// Written from its caller (TorreTro.Rotinas.MonitorBeneficiosBanking): the benefits service:
    /// 꽀(client GUID, out success) lists the office's clients that have benefits. The service's
    /// address is not in the project, so the call fails there; a failure is
    /// reported as success = false and an empty list, as the caller expects.
    /// </summary>
    public class ServicoBeneficios
    {
        private readonly MultiConexaoSybase conexao;

        public ServicoBeneficios(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public List<ClienteBeneficio> 꽀(Guid guidCliente, out bool sucesso)
        {
            sucesso = false;
            try
            {
                global::꽀.RequisicaoRestServico requisicao = new global::꽀.RequisicaoRestServico(Texto(0) + guidCliente.ToString(), global::꽀.RequisicaoRestServico.EMethod.GET);
                global::꽀.RespostaRestServico resposta = requisicao.Enviar(string.Empty);
                if (resposta.GetStatusCode() != System.Net.HttpStatusCode.OK)
                {
                    return new List<ClienteBeneficio>();
                }
                List<ClienteBeneficio> clientes = JsonConvert.DeserializeObject<List<ClienteBeneficio>>(resposta.GetConteudo()) ?? new List<ClienteBeneficio>();
                sucesso = true;
                return clientes;
            }
            catch (Exception ex)
            {
                global::꽀.FieldFormatting.LogDetail(ex.Message, "ServicoBeneficios");
                return new List<ClienteBeneficio>();
            }
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽷.ServicoBeneficios: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
