/*
 * Holds a named list of strings and renders it as text: the name, a separator, each value wrapped
 * in text delimiters and joined by the item separator, then a closing mark.
 */
using System.Collections.Generic;
using Recursos;

namespace Servicos
{
    public class ParametroLista
    {
        private string nome;

        private List<string> valores;

        public string Nome()
        {
            return nome;
        }

        public void DefinirNome(string valor)
        {
            nome = valor;
        }

        public List<string> Valores()
        {
            return valores;
        }

        public void DefinirValores(List<string> valor)
        {
            valores = valor;
        }

        public override string ToString()
        {
            string lista = string.Empty;
            int num = 0;
            // Valores must be set before calling ToString. num only skips the separator before the
            // first item: with delimiter D and separator S, values a and b give DaDSDbD.
            foreach (string item in this.Valores())
            {
                if (num > 0)
                {
                    lista += Textos.SeparadorItens();
                }
                lista =
                    lista + Textos.DelimitadorTexto() + item + Textos.DelimitadorTexto();
                num++;
            }
            return this.Nome() + Textos.SeparadorNomeLista() + lista + Textos.FechamentoLista();
        }
    }
}
