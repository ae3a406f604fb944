/*
 * Turns a flat DadosAgendamento record into the nested Agendamento shape, spreading its fields
 * across period, week, email, execution and vacation objects. ParaAgendamento is the entry point:
 * it checks the input once and then calls one private builder per nested object. Each builder
 * reads straight from the same input record. The connection string arrives already base-64 encoded
 * and is stored unchanged. The mapped fields match the ones AgendamentoComparer checks, so two
 * mappings of the same data compare as equal.
 */
using System;
using Dominio.RotinasAutomaticas.Client.OrchestratorApi;

namespace OrchestratorApiData
{
    public static class AgendamentoMapper
    {
        public static Dominio.RotinasAutomaticas.Client.OrchestratorApi.Agendamento ParaAgendamento
        (
            DadosAgendamento meusDados,
            string conexaoBase64
        )
        {
            // The builders below read meusDados without checking it, so this guard is what keeps
            // them from dereferencing null.
            if (meusDados == null)
                throw new ArgumentNullException(nameof(meusDados));

            // A missing Id becomes Guid.Empty rather than staying null, and S3BackupPath is always
            // left unset.
            var agendamento = new Dominio.RotinasAutomaticas.Client.OrchestratorApi.Agendamento
            {
                Id = meusDados.Id ?? System.Guid.Empty,
                CodigoExecucao = meusDados.CodigoExecucao,
                CodigoUsuario = meusDados.CodigoUsuario,
                CodigoSistema = meusDados.CodigoSistema,
                Descricao = meusDados.Descricao,
                Periodicidade = ParaPeriodicidade(meusDados.Periodicidade),
                AgendamentoPeriodo = CriarAgendamentoPeriodo(meusDados),
                ConfiguracaoEmail = CriarConfiguracaoEmail(meusDados),
                ConfiguracaoExecucao = CriarConfiguracaoExecucao(meusDados),
                ConfiguracaoFerias = CriarConfiguracaoFerias(meusDados),
                Conexao = conexaoBase64,
                S3BackupPath = null,
            };

            return agendamento;
        }

        /// <summary>
        /// Unknown codes fall back to the enum's default instead of throwing. For example, if 99 is
        /// not a member, the result is the member whose value is 0.
        /// </summary>
        public static Dominio.RotinasAutomaticas.Core.DomainModel.Models.PeriodicidadeAgendamento ParaPeriodicidade(int value)
        {
            if (System.Enum.IsDefined(typeof(Dominio.RotinasAutomaticas.Core.DomainModel.Models.PeriodicidadeAgendamento), value))
            {
                return (Dominio.RotinasAutomaticas.Core.DomainModel.Models.PeriodicidadeAgendamento)value;
            }

            return default(Dominio.RotinasAutomaticas.Core.DomainModel.Models.PeriodicidadeAgendamento);
        }

        /// <summary>
        /// The period object is always created, even when every source field is empty, so
        /// AgendamentoPeriodo is never null after mapping.
        /// </summary>
        private static AgendamentoPeriodo CriarAgendamentoPeriodo(DadosAgendamento meusDados)
        {
            return new AgendamentoPeriodo
            {
                Dia = meusDados.Dia,
                Hora = meusDados.Hora,
                Data = ParaDateTimeOffset(meusDados.Data),
                ApartirDe = ParaDateTimeOffset(meusDados.ApartirDe),
                Competencia = meusDados.Competencia,
                Mes = meusDados.Mes,
                AnoHora = meusDados.AnoHora,
                AnoApartirDe = meusDados.AnoApartirDe,
                AnoDia = meusDados.AnoDia,
                AnoMes = meusDados.AnoMes,
                AgendamentoSemanas = CriarAgendamentoSemanas(meusDados),
            };
        }

        private static AgendamentoSemanas CriarAgendamentoSemanas(
            DadosAgendamento meusDados
        )
        {
            // DiaSemana alone decides whether a week object exists. With DiaSemana null, any
            // Semana1 to SemanaUltima flags in the input are dropped.
            if (meusDados.DiaSemana == null)
                return null;

            return new AgendamentoSemanas
            {
                DiaSemana = meusDados.DiaSemana,
                Semana1 = meusDados.Semana1,
                Semana2 = meusDados.Semana2,
                Semana3 = meusDados.Semana3,
                Semana4 = meusDados.Semana4,
                SemanaUltima = meusDados.SemanaUltima,
            };
        }

        private static ConfiguracaoEmail CriarConfiguracaoEmail(
            DadosAgendamento meusDados
        )
        {
            // Always created. A record with no email settings still gets an object holding the
            // source's unset values.
            return new ConfiguracaoEmail
            {
                EnviarMensagemSucesso = meusDados.EnviarMensagemSucesso,
                EnviarMensagemErro = meusDados.EnviarMensagemErro,
                EnderecoPara = meusDados.EnderecoPara,
                EnderecoCc = meusDados.EnderecoCc,
            };
        }

        private static ConfiguracaoExecucao CriarConfiguracaoExecucao(
            DadosAgendamento meusDados
        )
        {
            // Always created. PastaDestinoSalvarRelatorio is copied as given, and the comparer
            // later treats null and empty as the same.
            return new ConfiguracaoExecucao
            {
                FiltrarEmpresasAtivas = meusDados.FiltrarEmpresasAtivas,
                ExecutarRotinaSomenteUsuario = meusDados.ExecutarRotinaSomenteUsuario,
                GerarRelatoriosIndividualizados = meusDados.GerarRelatoriosIndividualizados,
                InibirMensagensErrosOuAvisos = meusDados.InibirMensagensErrosOuAvisos,
                Notificado = meusDados.Notificado,
                PastaDestinoSalvarRelatorio = meusDados.PastaDestinoSalvarRelatorio,
            };
        }

        private static ConfiguracaoFerias CriarConfiguracaoFerias(
            DadosAgendamento meusDados
        )
        {
            return new ConfiguracaoFerias
            {
                QuantidadeDiasAnterioresFerias = meusDados.QuantidadeDiasAnterioresFerias,
                QuantidadeDiasAposDataRescisao = meusDados.QuantidadeDiasAposDataRescisao,
            };
        }

        /// <summary>
        /// A null date maps to a null offset, so an unset Data or ApartirDe stays unset.
        /// </summary>
        private static DateTimeOffset? ParaDateTimeOffset(DateTime? value)
        {
            if (!value.HasValue) return null;

            // The Kind is cleared so that the zero offset is accepted whatever the source Kind
            // was. A Local value would make the constructor throw unless the machine's offset is
            // zero. The clock time is kept, not converted: a value of 14:30 becomes 14:30 +00:00.
            return new DateTimeOffset(
                DateTime.SpecifyKind(value.Value, DateTimeKind.Unspecified),
                TimeSpan.Zero
            );
        }
    }
}
