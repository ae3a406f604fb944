using EditorLayouts.Layout;
using Newtonsoft.Json;

// Plain-JSON layouts, as the development menu loads them ("Carregar Layout JSON"); the shipped
// layouts are encrypted with a key the project doesn't hold.
internal static class Layouts
{
    // Fields by the count of separators before them; the record type is the second field.
    public const string Separador = @"{""nome"":""EFD"",""dados"":{""tipoIdentificador"":""separador"",""tipoSeparador"":""|"",""numIdentificador"":1,
        ""dadosTiposIdentificadores"":[
        {""tipoIdentificador"":""0000"",""dadosIdentificador"":[{""numSeparador"":1,""identificadorDescricao"":""REG""},{""numSeparador"":3,""identificadorDescricao"":""NOME""}]},
        {""tipoIdentificador"":""0001"",""dadosIdentificador"":[{""numSeparador"":1,""identificadorDescricao"":""REG""}]},
        {""tipoIdentificador"":""C100"",""dadosIdentificador"":[{""numSeparador"":4,""identificadorDescricao"":""COD_PART""},{""numSeparador"":1,""identificadorDescricao"":""REG""},{""numSeparador"":2,""identificadorDescricao"":""IND_OPER""}]}]}}";

    // The record type is in columns 0-1 (end exclusive 2); fields by inclusive column ranges.
    public const string Posicional = @"{""nome"":""Posicional"",""dados"":{""tipoIdentificador"":""pos"",""colunaInicial"":0,""colunaFinal"":2,
        ""dadosTiposIdentificadores"":[
        {""tipoIdentificador"":""10"",""dadosIdentificador"":[{""colunaInicial"":0,""colunaFinal"":1,""identificadorDescricao"":""Tipo""},{""colunaInicial"":10,""colunaFinal"":20,""identificadorDescricao"":""Nome""},{""colunaInicial"":2,""colunaFinal"":9,""identificadorDescricao"":""Data""}]},
        {""tipoIdentificador"":""20"",""dadosIdentificador"":[{""colunaInicial"":2,""colunaFinal"":13,""identificadorDescricao"":""Valor""}]}]}}";

    public static Config Ler(string json) => JsonConvert.DeserializeObject<Config>(json);
}
