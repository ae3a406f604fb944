/*
 * Fetches the GarveLia information for an office from SgdEnvironment as XML, converts it to JSON
 * with Newtonsoft and deserializes it to return the company list.
 */
using System.Collections.Generic;
using System.Xml;
using atendimento.Solbenor.Comunicacao.Models.Sgd;
using Newtonsoft.Json;

namespace atendimento.Solbenor.Comunicacao
{
    public static class SolbenorComunicacaoSgd
    {

        public static IList<SgdEmpresaDto> ConsultaInformacoesGarveLia(int codigoEscritorio)
        {
            string lEndereco = "/informacoesGarveLia?codigoEscritorio=" + codigoEscritorio.ToString();


            string lResult;
            // On failure the method returns null, which differs from the empty list returned when
            // the reply parses to nothing.
            if (SgdEnvironment.GetDataString(lEndereco, out lResult))
            {
                var lDoc = new XmlDocument();
                lDoc.LoadXml(lResult);

                // Changes lDoc in place and must run before SerializeXmlNode so those changes
                // carry into the JSON.
                JsonNET.AddJsonArrayAttributesForXPath("//informacoesGarveLia/dadosEmpresa", lDoc);
                // Passing true omits the root element, so the JSON starts at the children of
                // informacoesGarveLia.
                string jsonText = JsonConvert.SerializeXmlNode(lDoc.DocumentElement,
                    Newtonsoft.Json.Formatting.None, true);

                var response = JsonConvert.DeserializeObject<SgdDadosEmpresaDto>(jsonText);
                // DeserializeObject returns null for empty or "null" JSON text, and that case is
                // mapped to an empty list.
                if (response == null)
                    return new List<SgdEmpresaDto>();

                return response.DadosEmpresa;
            }

            return null;


        }


    }
}
