/*
 * Holds, in static state shared by the whole process, the SOAP actions and the XML schema
 * namespace that EnvioXML uses to send and query Reinf batches, and keeps default values as
 * constants.
 */
namespace BridaVik {
        // <summary>
        // Classe que guarda as actions e os schemas utilizados nas requisições do EFD
        // </summary>
        internal class DadosEFD {
                
                public DadosEFD() {
                }
                
                public const string ACTION_PADRAO_ENVIO_LOTE = "http://sped.fazenda.gov.br/RecepcaoLoteReinf/ReceberLoteEventos";
                public const string ACTION_PADRAO_CONSULTA_LOTE = "http://sped.fazenda.gov.br/ConsultasReinf/ConsultaInformacoesConsolidadas";
                public const string SCHEMA_PADRAO_ENVIO_LOTE = "http://www.reinf.esocial.gov.br/schemas/envioLoteEventos/v1_03_00";
                
                /// <summary>
                /// These properties start as null and are read on every request, so whatever they
                /// hold at call time becomes the SOAPAction header or the Reinf namespace; this
                /// class never copies the constants into them.
                /// </summary>
                public static string ActionEnvioLote {
                        get;
                        set;
                }
                
                public static string ActionConsultaLote {
                        get;
                        set;
                }
                
                public static string SchemaEnvioLote {
                        get;
                        set;
                }
                
                public static string SchemaConsultaLote {
                        get;
                        set;
                }
        }
}
