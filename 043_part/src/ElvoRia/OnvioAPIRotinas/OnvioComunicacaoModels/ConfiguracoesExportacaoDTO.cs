/*
 * Defines two JSON data objects: a wrapper whose DadosEmpresa list holds one entry per company,
 * and that entry type, which carries office and company codes, a Guid client id, two status flags,
 * a license type and five integer export settings. The wrapper never creates its list, so
 * DadosEmpresa stays null until it is assigned or deserialized, and code that adds to it must
 * first assign a list. No member checks its value, so whatever the JSON carries is kept as is.
 */
using atendimento.Solbenor.Comunicacao.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ElvoRia.OnvioAPIRotinas.OnvioComunicacaoModels
{
    public class ConfiguracoesExportacaoDTO
    {
        /// <summary>
        /// Null by default; a JSON array deserializes into a new list assigned here.
        /// </summary>
        private IList<DadosEmpresaExportacaoDTO> dadosEmpresa;
        [JsonProperty("DadosEmpresa")]
        public IList<DadosEmpresaExportacaoDTO> DadosEmpresa { get => this.dadosEmpresa; set => this.dadosEmpresa = value; }
    }

    public class DadosEmpresaExportacaoDTO
    {
        private int codigoEscritorio;
        private int codigoEmpresa;
        /// <summary>
        /// Guid.Empty when absent from the incoming JSON.
        /// </summary>
        private Guid onvioClientId;
        private bool statusConvite;
        private bool statusAtivacao;
        private SgdTipoLicenca tipoLicenca;
        /// <summary>
        /// The five export settings are typed int, not bool, and nothing here limits their range;
        /// each is zero when the JSON omits it.
        /// </summary>
        private int exportarClientes;
        private int exportarFornecedores;
        private int exportarProdutos;
        private int exportarAliquotaIcmsInterestadual;
        private int exportarAliquotaIcmsSimplesNacional;

        [JsonProperty("CodigoEscritorio")]        
        public int CodigoEscritorio { get => this.codigoEscritorio; set => this.codigoEscritorio = value; }

        [JsonProperty("CodigoEmpresa")]
        public int CodigoEmpresa { get => this.codigoEmpresa; set => this.codigoEmpresa = value; }
        
        [JsonProperty("OnvioClientId")]
        public Guid OnvioClientId { get => this.onvioClientId; set => this.onvioClientId = value; }

        /// <summary>
        /// Both flags default to false when the JSON omits them, so an omitted flag cannot be told
        /// apart from an explicit false.
        /// </summary>
        [JsonProperty("StatusConvite")]
        public bool StatusConvite { get => this.statusConvite; set => this.statusConvite = value; }

        [JsonProperty("StatusAtivacao")]
        public bool StatusAtivacao { get => this.statusAtivacao; set => this.statusAtivacao = value; }

        [JsonProperty("TipoLicenca")]
        public SgdTipoLicenca TipoLicenca { get => this.tipoLicenca; set => this.tipoLicenca = value; }

        /// <summary>
        /// These five JSON names start with a lower-case letter, unlike the rest of this class, and
        /// serialization writes them exactly as given here.
        /// </summary>
        [JsonProperty("exportarClientes")]
        public int ExportarClientes { get => this.exportarClientes; set => this.exportarClientes = value; }

        [JsonProperty("exportarFornecedores")]
        public int ExportarFornecedores { get => this.exportarFornecedores; set => this.exportarFornecedores = value; }

        [JsonProperty("exportarProdutos")]
        public int ExportarProdutos { get => this.exportarProdutos; set => this.exportarProdutos = value; }

        [JsonProperty("exportarAliquotaIcmsInterestadual")]
        public int ExportarAliquotaIcmsInterestadual { get => this.exportarAliquotaIcmsInterestadual; set => this.exportarAliquotaIcmsInterestadual = value; }

        [JsonProperty("exportarAliquotaIcmsSimplesNacional")]
        public int ExportarAliquotaIcmsSimplesNacional { get => this.exportarAliquotaIcmsSimplesNacional; set => this.exportarAliquotaIcmsSimplesNacional = value; }
    }
}
