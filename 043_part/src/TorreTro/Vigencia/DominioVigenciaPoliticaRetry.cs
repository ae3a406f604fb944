/*
 * Maps a count of consecutive failures to one of three intervals. The normal interval applies
 * until falhasParaIntermediario failures accumulate, then the intermediate one until
 * falhasParaMaximo, then the maximum. The count lives only in this object and is changed by
 * RegistrarFalha and Reiniciar.
 */
using System;
using atendimento.Recursos;

namespace TorreTro.Vigencia
{
    public class DominioVigenciaPoliticaRetry
    {
        private readonly int _intervaloNormal;

        private readonly int _falhasParaIntermediario;

        private readonly int _intervaloIntermediario;

        private readonly int _falhasParaMaximo;

        private readonly int _intervaloMaximo;

        private int _falhas;

        public DominioVigenciaPoliticaRetry(int intervaloNormal,
            int falhasParaIntermediario,
            int intervaloIntermediario,
            int falhasParaMaximo,
            int intervaloMaximo)
        {
            if (falhasParaIntermediario < 1)
            {
                throw new ArgumentException(Textos.ErroLimiteIntermediario(),
                    Textos.ParametroLimiteIntermediario());
            }

            // Together with the check above, this guarantees 1 <= intermediate threshold < maximum
            // threshold, so the tiers stay ordered; the interval values themselves are not
            // checked.
            if (falhasParaMaximo <= falhasParaIntermediario)
            {
                throw new ArgumentException(Textos.ErroLimiteMaximo(),
                    Textos.ParametroLimiteMaximo());
            }

            _intervaloNormal = intervaloNormal;
            _falhasParaIntermediario = falhasParaIntermediario;
            _intervaloIntermediario = intervaloIntermediario;
            _falhasParaMaximo = falhasParaMaximo;
            _intervaloMaximo = intervaloMaximo;
        }

        public int Falhas
        {
            get
            {
                return _falhas;
            }
        }

        public Boolean SemFalhas
        {
            get
            {
                return _falhas == 0;
            }
        }

        public int IntervaloAtual
        {
            get
            {
                // With thresholds 3 and 6: 0–2 failures give the normal interval, 3–5 the
                // intermediate one, 6 or more the maximum.
                if (_falhas >= _falhasParaMaximo)
                {
                    return _intervaloMaximo;
                }

                if (_falhas >= _falhasParaIntermediario)
                {
                    return _intervaloIntermediario;
                }

                return _intervaloNormal;
            }
        }

        public void RegistrarFalha()
        {
            // Saturates instead of wrapping to a negative count, which would fall back to the
            // normal interval.
            if (_falhas < int.MaxValue)
            {
                _falhas++;
            }
        }

        public void Reiniciar()
        {
            _falhas = 0;
        }
    }
}
