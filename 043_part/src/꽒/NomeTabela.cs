/*
 * Wraps a table name. The implicit conversion from string lets plain names fill NomeTabela lists,
 * and ToString returns the name.
 */
namespace 꽒
{
    public struct NomeTabela
    {
        string nome;

        public string Nome
        {
            get { return this.nome; }
            set { this.nome = value; }
        }

        public override string ToString()
        {
            return this.Nome;
        }

        public static implicit operator NomeTabela(string nome)
        {
            return new NomeTabela { Nome = nome };
        }
    }
}
