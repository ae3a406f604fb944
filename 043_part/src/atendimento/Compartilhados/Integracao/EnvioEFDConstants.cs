/*
 * Declares a table-mapping contract that returns a table name, qualified or not, and column lists
 * filtered to keys or to one property, with optional aliases. Also holds a base address and route
 * for a service request.
 */
using atendimento.Solbenor.Contabil.Database.Attributes;

namespace atendimento.Compartilhados.Integracao
{
    public interface IMapeamentoTabela
    {
        string ObterNomeTabela(bool qualificado);
        string ObterColunas(bool incluirAlias = false);
        string ObterColunas(bool somenteChaves, bool incluirAlias = false);
        string ObterColunas(DbProperty propriedade, bool incluirAlias = false);
    }

    public static class EnvioEFDConstants
    {
        public const string UrlBase = "https://app04.servicos.example";
        /// <summary>
        /// Ends at the query parameter's equals sign, so after joining it to UrlBase the office
        /// code is appended directly.
        /// </summary>
        public const string RotaInformacoesGarveLia = "/v2/informacoesGarveLia?codigoEscritorio=";
    }
}
