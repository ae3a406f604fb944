/*
 * Pairs a referenced (primary) table name with the name of the table whose foreign key points to
 * it, and converts implicitly from a tuple in that order.
 */
using static System.ValueTuple;

namespace UteisExports472.Structures
{
    public struct Relacao
    {
        public string Primaria { get; set; }
        public string Estrangeira { get; set; }

        public static implicit operator Relacao((string Primaria, string Estrangeira) values)
        {
            return new Relacao
            {
                Primaria = values.Primaria,
                Estrangeira = values.Estrangeira
            };
        }
    }
}
