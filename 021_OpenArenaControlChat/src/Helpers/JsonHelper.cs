using System.Web.Script.Serialization;

namespace OpenArenaControlChat.Helpers
{
    /// <summary>
    /// Serialização JSON com o serializador do próprio framework (sem biblioteca a mais).
    /// </summary>
    public static class JsonHelper
    {
        public static string SerializeObject(object value)
        {
            return new JavaScriptSerializer().Serialize(value);
        }
    }
}
