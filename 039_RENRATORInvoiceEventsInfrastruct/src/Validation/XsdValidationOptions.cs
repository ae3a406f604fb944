namespace RENRATOR.InvoiceEvents.Infrastructure.Validation
{
    /// <summary>
    /// Opcoes de configuracao para validacao XSD dos detEvento.
    /// </summary>
    public class XsdValidationOptions
    {
        /// <summary>
        /// Habilita ou desabilita a validacao. Se false, Validate() retorna sem fazer nada.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Caminho para o schema XSD do evento (ex: evento_211124_v1.00.xsd).
        /// Os demais XSDs (xmldsig-core-schema_v1.01.xsd, tiposBasico_v1.03.xsd,
        /// leiauteEvento_v1.00.xsd, envEvento_v1.00.xsd) sao resolvidos na mesma pasta do arquivo indicado.
        /// </summary>
        public string EventoXsdPath { get; set; }
    }
}
