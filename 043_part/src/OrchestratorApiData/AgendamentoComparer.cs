/*
 * Decides whether two scheduling records carry the same settings by comparing their fields one by
 * one, descending into the nested period, week, email, execution and vacation objects. The public
 * entry compares the top-level fields and hands each nested object to a private overload of the
 * same name, chosen by the argument's static type. Each object overload settles nulls first: two
 * nulls are equal, and one null against a non-null is different. Only the email addresses and the
 * report folder go through the string overload that treats null and empty as the same.
 */
using Dominio.RotinasAutomaticas.Client.OrchestratorApi;
using System;

namespace OrchestratorApiData
{
    internal static class AgendamentoComparer
    {
        public static bool SaoIguais(Dominio.RotinasAutomaticas.Client.OrchestratorApi.Agendamento x, Dominio.RotinasAutomaticas.Client.OrchestratorApi.Agendamento y)
        {
            // When either side is null, x == y holds only if both are null, so a missing record
            // never matches a filled one.
            if (x == null || y == null)
                return x == y;

            // Id is not compared, so two records that differ only in Id count as equal. Descricao
            // and Conexao use plain string ==, so null and "" differ here, unlike the email
            // fields.
            return x.CodigoExecucao == y.CodigoExecucao &&
                   x.CodigoUsuario == y.CodigoUsuario &&
                   x.CodigoSistema == y.CodigoSistema &&
                   x.Descricao == y.Descricao &&
                   x.Periodicidade == y.Periodicidade &&
                   x.Conexao == y.Conexao &&
                   SaoIguais(x.AgendamentoPeriodo, y.AgendamentoPeriodo) &&
                   SaoIguais(x.ConfiguracaoEmail, y.ConfiguracaoEmail) &&
                   SaoIguais(x.ConfiguracaoExecucao, y.ConfiguracaoExecucao) &&
                   SaoIguais(x.ConfiguracaoFerias, y.ConfiguracaoFerias);
        }

        private static bool SaoIguais(Dominio.RotinasAutomaticas.Client.OrchestratorApi.AgendamentoPeriodo x, Dominio.RotinasAutomaticas.Client.OrchestratorApi.AgendamentoPeriodo y)
        {
            if (x == null || y == null)
                return x == y;

            // The week object is compared last; a period that has one and a period that has none
            // are never equal.
            return x.Dia == y.Dia &&
                   x.Hora == y.Hora &&
                   x.Data == y.Data &&
                   x.ApartirDe == y.ApartirDe &&
                   x.Competencia == y.Competencia &&
                   x.Mes == y.Mes &&
                   x.AnoHora == y.AnoHora &&
                   x.AnoApartirDe == y.AnoApartirDe &&
                   x.AnoDia == y.AnoDia &&
                   x.AnoMes == y.AnoMes &&
                   SaoIguais(x.AgendamentoSemanas, y.AgendamentoSemanas);
        }

        private static bool SaoIguais(Dominio.RotinasAutomaticas.Client.OrchestratorApi.AgendamentoSemanas x, Dominio.RotinasAutomaticas.Client.OrchestratorApi.AgendamentoSemanas y)
        {
            if (x == null || y == null)
                return x == y;

            // All five week flags and the weekday must match; one differing Semana flag is enough
            // to make the schedules different.
            return x.DiaSemana == y.DiaSemana &&
                   x.Semana1 == y.Semana1 &&
                   x.Semana2 == y.Semana2 &&
                   x.Semana3 == y.Semana3 &&
                   x.Semana4 == y.Semana4 &&
                   x.SemanaUltima == y.SemanaUltima;
        }

        private static bool SaoIguais(Dominio.RotinasAutomaticas.Client.OrchestratorApi.ConfiguracaoEmail x, Dominio.RotinasAutomaticas.Client.OrchestratorApi.ConfiguracaoEmail y)
        {
            if (x == null || y == null)
                return x == y;

            // The addresses go through the string overload, so an unset EnderecoCc on one side and
            // an empty one on the other still match.
            return x.EnviarMensagemSucesso == y.EnviarMensagemSucesso &&
                   x.EnviarMensagemErro == y.EnviarMensagemErro &&
                   SaoIguais(x.EnderecoPara, y.EnderecoPara) &&
                   SaoIguais(x.EnderecoCc, y.EnderecoCc);
        }

        private static bool SaoIguais(Dominio.RotinasAutomaticas.Client.OrchestratorApi.ConfiguracaoExecucao x, Dominio.RotinasAutomaticas.Client.OrchestratorApi.ConfiguracaoExecucao y)
        {
            if (x == null || y == null)
                return x == y;

            return x.FiltrarEmpresasAtivas == y.FiltrarEmpresasAtivas &&
                   x.ExecutarRotinaSomenteUsuario == y.ExecutarRotinaSomenteUsuario &&
                   x.GerarRelatoriosIndividualizados == y.GerarRelatoriosIndividualizados &&
                   x.InibirMensagensErrosOuAvisos == y.InibirMensagensErrosOuAvisos &&
                   x.Notificado == y.Notificado &&
                   SaoIguais(x.PastaDestinoSalvarRelatorio, y.PastaDestinoSalvarRelatorio);
        }

        /// <summary>
        /// Null is folded into "" before an ordinal compare: null vs "" gives true, but "a" vs "A"
        /// gives false because case counts.
        /// </summary>
        private static bool SaoIguais(string x, string y)
        {
            return string.Equals(x ?? string.Empty, y ?? string.Empty, StringComparison.Ordinal);
        }

        private static bool SaoIguais(Dominio.RotinasAutomaticas.Client.OrchestratorApi.ConfiguracaoFerias x, Dominio.RotinasAutomaticas.Client.OrchestratorApi.ConfiguracaoFerias y)
        {
            if (x == null || y == null)
                return x == y;

            // Only the two day counts are compared; equal counts on both sides make the vacation
            // settings equal.
            return x.QuantidadeDiasAnterioresFerias == y.QuantidadeDiasAnterioresFerias &&
                   x.QuantidadeDiasAposDataRescisao == y.QuantidadeDiasAposDataRescisao;
        }
    }
}
