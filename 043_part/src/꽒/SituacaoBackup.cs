using System;

namespace 꽒
{
    /// <summary>
    /// The backup step of ColetaAtendimento, written from that caller: whether the stored status
    /// says the last backup was recorded and must be reset (꽫), whether it lets a backup run (꽀),
    /// the date of the backup being sent (꽀(), kept in 꽣꼰 for the record that concludes it). The
    /// status values are the ones ControleColetaAtendimento stores.
    /// </summary>
    public static class SituacaoBackup
    {
        public static DateTime 꽣꼰;

        public static bool 꽫(string situacao)
        {
            return situacao == "CONCLUIDO";
        }

        public static bool 꽀(string situacao)
        {
            return string.IsNullOrEmpty(situacao) || situacao == "PENDENTE";
        }

        public static DateTime 꽀()
        {
            꽣꼰 = DateTime.Today;
            return 꽣꼰;
        }
    }
}
