/*
 * Mutable holder for a key, a description and a value as text. All three start as null and nothing
 * here validates them.
 */
namespace 꽒
{
    internal class RegistroTexto
    {
        public string Chave { get => chave; set => chave = value; }
        public string Descricao { get => descricao; set => descricao = value; }
        public string Valor { get => valor; set => valor = value; }

        private string chave;
        private string descricao;
        private string valor;
    }
}
