/*
 * Holds one named action and its parameter/value pairs. The pairs stay in the order they were
 * added, and the executor writes them onto the command line in that order.
 */
using System;
using System.Collections.Generic;

namespace AcoesADM
{
    public class Acao
    {
        public String isDescricaoAcao{ get; set; }
        public List<ParParametroValor> iListaParametros = new List<ParParametroValor>();

        public Acao(String asDescricaoAcao)
        {
            this.isDescricaoAcao = asDescricaoAcao;
        }

        public void adicionarParametro(String asParametro, String asValor)
        {
            iListaParametros.Add(new ParParametroValor(asParametro, asValor));
        }
    }
}
