namespace DominioESocialService.DTO
{
    using System;

    /// <summary>
    /// The request of the payroll/bookkeeping routine (AtualizarDataUltimaConsultaFolhaEscrita):
    /// the client, account and company, the installed version, the service, the last query date
    /// and the origin.
    /// </summary>
    public class AtualizarDataUltimaConsultaDTO
    {
        public Guid ClienteId { get; set; }

        public string Versao { get; set; }

        public string Servico { get; set; }

        public string DataUltimaConsulta { get; set; }

        public string Origem { get; set; }

        public Guid ContaId { get; set; }

        public Guid EmpresaId { get; set; }
    }
}
