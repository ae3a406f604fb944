/*
 * Event data for a service status change: service name, new status text, and whether it started.
 */
using System;


namespace wfa_gerenciador_atualizacoes
{
    public class ServiceStatusChangedEventArgs : EventArgs
    {
        public string NomeServico { get; set; }
        public string NovoStatus { get; set; }
        public bool ServicoIniciado { get; set; }
    }
}
