using System;
using ConexoesDBODBC.Sybase;

namespace 꽀
{
    /// <summary>
    /// The office's settings of the eSocial dismissal load (in BETHADBA.GEINICIAL): the release to
    /// run it at any hour, and the alternative sending mode. Their section and keys are not in the
    /// project: each read fails plainly.
    /// </summary>
    public static class ConfiguracaoCargaDesligamento
    {
        /// <summary>Whether the load may run outside the night window.</summary>
        public static bool LiberadaForaHorario(MultiConexaoSybase conexao)
        {
            throw Ausente("liberação fora do horário");
        }

        /// <summary>Whether the decisions go in the alternative sending mode.</summary>
        public static bool ModoEnvioAlternativo(MultiConexaoSybase conexao)
        {
            throw Ausente("modo de envio alternativo");
        }

        private static NotSupportedException Ausente(string valor)
        {
            return new NotSupportedException("꽀.ConfiguracaoCargaDesligamento: a seção e a chave da GEINICIAL (" + valor + ") não fazem parte do projeto.");
        }
    }
}
