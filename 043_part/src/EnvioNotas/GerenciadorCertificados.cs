namespace EnvioNotas
{
    /// <summary>
    /// The certificate a note's request goes with (ClienteEnvioNota): the first of the company's
    /// certificates (principal, alternative, reserve) that is loaded; with none, empty data, so the
    /// request goes without a client certificate. Written from its caller.
    /// </summary>
    public static class GerenciadorCertificados
    {
        public static DadosCertificado ObterCertificado(Contexto contexto)
        {
            ConfiguracaoEmpresa configuracao = contexto == null ? null : contexto.Configuracao;
            if (configuracao != null)
            {
                foreach (DadosCertificado dados in new[] { configuracao.CertificadoPrincipal, configuracao.CertificadoAlternativo, configuracao.CertificadoReserva })
                {
                    if (dados != null && dados.Certificado != null)
                    {
                        return dados;
                    }
                }
            }
            return new DadosCertificado();
        }
    }
}
