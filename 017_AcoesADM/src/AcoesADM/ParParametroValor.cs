/*
 * Holds one parameter name and its value. Acao stores a list of these, and the executor writes
 * each as name='value'.
 */
using System;

namespace AcoesADM
{
    public class ParParametroValor
    {
        public String isParametro { get; set; }
        public String isValor { get; set; }

        public ParParametroValor(String asParametro, String asValor)
        {
            this.isParametro = asParametro;
            this.isValor = asValor;
        }
    }
}
