namespace Infraestructure.MidisLogin
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// The converter a company's payload is serialized with (IncluirPessoaJuridica.EnviarEmpresa).
    /// Written from that one caller: which part of the company's JSON it corrects for the partner
    /// is not in the checkout, so it takes no type over and the payload is Json.NET's own.
    /// </summary>
    public class CorrigirJsonJuridica : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return false;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
