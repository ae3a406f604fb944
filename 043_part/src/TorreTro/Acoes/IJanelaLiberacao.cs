using System;

namespace TorreTro.Acoes
{
    /// <summary>
    /// A phased release period (JanelaLiberacaoFases): whether a moment lies in it, its phase, and
    /// whether an installation (by serial number) may run at that moment.
    /// </summary>
    public interface IJanelaLiberacao
    {
        bool EstaNoPeriodo(DateTime momento);

        int ObterFase(DateTime momento);

        bool PodeExecutar(DateTime momento, string numeroSerie);
    }
}
