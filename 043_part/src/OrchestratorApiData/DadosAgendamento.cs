using System;

namespace OrchestratorApiData
{
    /// <summary>
    /// A schedule as stored locally, field for field what AgendamentoMapper copies into the
    /// orchestration API's Agendamento (its period, week, e-mail, execution and holiday parts).
    /// </summary>
    public class DadosAgendamento
    {
        public Guid? Id { get; set; }
        public int CodigoExecucao { get; set; }
        public int CodigoUsuario { get; set; }
        public int CodigoSistema { get; set; }
        public string Descricao { get; set; }
        public int Periodicidade { get; set; }

        public int? Dia { get; set; }
        public string Hora { get; set; }
        public DateTime? Data { get; set; }
        public DateTime? ApartirDe { get; set; }
        public int? Competencia { get; set; }
        public int? Mes { get; set; }
        public string AnoHora { get; set; }
        public int? AnoApartirDe { get; set; }
        public int? AnoDia { get; set; }
        public int? AnoMes { get; set; }

        public int? DiaSemana { get; set; }
        public bool Semana1 { get; set; }
        public bool Semana2 { get; set; }
        public bool Semana3 { get; set; }
        public bool Semana4 { get; set; }
        public bool SemanaUltima { get; set; }

        public bool EnviarMensagemSucesso { get; set; }
        public bool EnviarMensagemErro { get; set; }
        public string EnderecoPara { get; set; }
        public string EnderecoCc { get; set; }

        public bool FiltrarEmpresasAtivas { get; set; }
        public bool ExecutarRotinaSomenteUsuario { get; set; }
        public bool GerarRelatoriosIndividualizados { get; set; }
        public bool InibirMensagensErrosOuAvisos { get; set; }
        public bool Notificado { get; set; }
        public string PastaDestinoSalvarRelatorio { get; set; }

        public int QuantidadeDiasAnterioresFerias { get; set; }
        public int QuantidadeDiasAposDataRescisao { get; set; }
    }
}
