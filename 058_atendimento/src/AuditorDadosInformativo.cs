namespace atendimento
{
    /// <summary>
    /// Holds the data for one note upload, used later to fill GEINFORMATIVOS_AUDITOR and to mark
    /// the catalog tables.
    /// </summary>
    public class AuditorDadosInformativo
    {
        public long ilCodigoProcesso { get; set; }              // código do processo no sistema Auditor
        public long ilCodigoArquivo { get; set; }               // código do arquivo salvo pelo sistema Auditor
        public long ilCodiEmp { get; set; }                     // número da empresa que foi gerado o arquivo pelo sistema Estação Fiscal
        /// <summary>
        /// In the shown insert, both period columns receive the emission date rather than these two
        /// properties.
        /// </summary>
        public System.DateTime idtPeriodoInicial { get; set; }  // período inicial das notas enviadas
        public System.DateTime idtPeriodoFinal { get; set; }    // período final das notas enviadas
        public System.DateTime idtDataEnvio { get; set; }       // data do envio do arquivo
        public long ilStatusArquivo { get; set; }               // status do arquivo (número será retornado pelo sistema Auditor via API)
        /// <summary>
        /// The shown insert writes the constant 150 for this column and does not read this
        /// property.
        /// </summary>
        public long ilCodigoTipoArquivo { get; set; }           // código informativo que deve ser enviado pelo Estação Fiscal ao realizar upload do arquivo.
        public string isTabelaCatalogo { get; set; }     // nome da tabela que contém os dados de nota a serem enviados para o sistema Auditor
        public long ilSequencialCatalogo { get; set; }     // código da nota que será enviada para o sistema Auditor
        public string isChaveNFe { get; set; }           // chave da nota que será enviada para o sistema Auditor
        public long ilOperacaoNota { get; set; }           // tipo de operação (entrada/saída) da nota que será enviada para o sistema Auditor
        public long ilStatusEnvio { get; set; }            // status de envio da nota que será enviada para o sistema Auditor
        /// <summary>
        /// 0 means NF-e and 1 means NFC-e.
        /// </summary>
        public long ilTipoNota { get; set; }               // tipo da nota (0/nfe e 1/nfce) da nota que será enviada para o sistema Auditor
        public System.DateTime idtDataEmissao { get; set; }// data de emissão da nota que será enviada para o sistema Auditor

        public AuditorDadosInformativo()
        {
        }
    }
}
