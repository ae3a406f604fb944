using System;

namespace TorreTro.Acoes
{
    /// <summary>
    /// A recurring execution window (JanelaManutencaoMensal): whether a moment lies inside it and
    /// how long to wait, at most, before looking again.
    /// </summary>
    public interface IJanelaExecucao
    {
        bool EstaNaJanela(DateTime momento);

        TimeSpan ObterEspera(DateTime momento, TimeSpan esperaMaxima);
    }
}
