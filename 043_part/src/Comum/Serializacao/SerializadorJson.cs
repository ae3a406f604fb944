using Newtonsoft.Json;

namespace Serializacao
{
    /// <summary>
    /// JSON text of a value (ClienteToken's request body). Written from its caller, over Json.NET
    /// with its default settings.
    /// </summary>
    public static class SerializadorJson
    {
        public static string Serializar(object valor)
        {
            return JsonConvert.SerializeObject(valor);
        }
    }
}
