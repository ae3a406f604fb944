using Newtonsoft.Json;

namespace 꽒
{
    /// <summary>
    /// Mensagem com o intervalo.
    /// </summary>
    public class MensagemIntervalo
    {
        /// <summary>
        /// Obtém a mensagem formatada com o intervalo.
        /// </summary>
        /// <returns>Mensagem formatada.</returns>
        public static string Obter()
        {
            // The value 24 fills placeholder {0} of the format returned by a.gv.꽤꼭().
            return string.Format(a.gv.꽤꼭(), 24);
        }
    }
}
