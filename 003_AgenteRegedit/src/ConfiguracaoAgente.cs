/*
 * Holds the agent settings that Main deserializes from the decoded JSON argument, with every value
 * kept as a string. The three checks tell Main which steps to take: writing registry values,
 * granting a SID rights on the service, and creating event sources.
 */
namespace AgenteRegedit
{
    public class ConfiguracaoAgente
    {
        public string NomeConexao { get; set; }
        public string InicioAutomatico { get; set; }
        public string ProxyAtivo { get; set; }
        public string EnderecoProxy { get; set; }
        public string PortaProxy { get; set; }
        public string UserProxy { get; set; }
        public string SenhaProxy { get; set; }
        public string CaminhoAgente { get; set; }
        public string Sid { get; set; }
        public string Eventos { get; set; }

        public ConfiguracaoAgente() { }

        /// <summary>
        /// True when at least one of the eight registry-related values is non-empty; Sid and
        /// Eventos are not counted, so a JSON object carrying only those two yields false.
        /// </summary>
        public bool IsConfigurarRegedit() => 
            !string.IsNullOrEmpty(NomeConexao)
            || !string.IsNullOrEmpty(InicioAutomatico)
            || !string.IsNullOrEmpty(ProxyAtivo)
            || !string.IsNullOrEmpty(EnderecoProxy)
            || !string.IsNullOrEmpty(PortaProxy)
            || !string.IsNullOrEmpty(UserProxy)
            || !string.IsNullOrEmpty(SenhaProxy)
            || !string.IsNullOrEmpty(CaminhoAgente);

        public bool IsPermitirUsuario() => !string.IsNullOrEmpty(Sid);
        public bool HasEventos() => !string.IsNullOrEmpty(Eventos);
    }
}
