/*
 * Wraps a table name. Strings convert to it implicitly, and ToString returns the name, so it can
 * be used wherever text is expected.
 */
namespace UteisExports472.Structures
{
    public struct Tabela
    {
        public string Nome { get; set; }

        public override string ToString()
        {
            return Nome;
        }

        public static implicit operator Tabela(string nome)
        {
            return new Tabela { Nome = nome };
        }
    }
}
