using System;

namespace TorreTro.consultas
{
    /// <summary>A column of a query: the expression it is selected by and the value read back.</summary>
    public class CampoConsulta
    {
        private string expressao = string.Empty;
        private object valor;

        public void SetExpressao(string expressao)
        {
            this.expressao = expressao;
        }

        public string GetExpressao()
        {
            return this.expressao;
        }

        public void SetValor(object valor)
        {
            this.valor = valor;
        }

        public int GetInteiro()
        {
            return Convert.ToInt32(this.valor);
        }
    }
}
