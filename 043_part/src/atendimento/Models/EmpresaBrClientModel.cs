using System.Collections.Generic;

namespace atendimento.Models
{
    /// <summary>
    /// The company record of the BrClient load, as ServicoCargaBrClient fills it from the company's
    /// row (codes, registration, dates, tax options, contacts) and its address, tax-regime history,
    /// accountant, municipality activity and registry answer. Empty and null members are left out
    /// of the JSON by the caller's settings.
    /// </summary>
    public class EmpresaBrClientModel
    {
        public string Codi_emp { get; set; }
        public string NirePorBase { get; set; }
        public string CNPJ { get; set; }
        public string RazaoSocial { get; set; }
        public string DataAberturaEmpresa { get; set; }
        public string DataEncerramento { get; set; }
        public string NomeFantasia { get; set; }
        public string InscricaoMunicipal { get; set; }
        public string InscricaoEstadual { get; set; }
        public string NumeroCrcEmpresa { get; set; }
        public string OptanteSimples { get; set; }
        public string OptanteFolha { get; set; }
        public string SituacaoCadastralCode { get; set; }
        public string DataSituacaoCadastral { get; set; }
        public string TipoTributacao { get; set; }
        public string RegimeTributarioHistory { get; set; }
        public string Telefone { get; set; }
        public string Email { get; set; }
        public string TipoInscricaoFederal { get; set; }
        public string FilialUnificada { get; set; }
        public string TipoCentroCusto { get; set; }
        public string NaturezaJuridica { get; set; }
        public string CodPessoaReceita { get; set; }
        public string HistoryRegimeTributario { get; set; }
        public string HistoryRegimePisCofins { get; set; }
        public List<string> AtividadePrincipal { get; set; }
        public EnderecoModel Endereco { get; set; }
        public List<RegimeModel> RegimePisCofinsIPIHistory { get; set; }
        public ContadorModel Contador { get; set; }
        public AtividadeEconomicaModel MunicipioIBGE { get; set; }
        public AcaoResponseModel NireBase { get; set; }
    }
}
