using System;
using System.Collections;
using System.Collections.Generic;

using ConexoesDBODBC;

using System.Net.Http;
using System.Xml.Serialization;

using OnvioMessengerCommons;
using Newtonsoft.Json;

namespace 꽀
{
    /// <summary>
    /// Informações da instalação.
    /// </summary>
    public class InformacoesInstalacao
    {
        /// <summary>
        /// Result codes for locating the security servers: 0 means found, 1 means the main server
        /// is missing and 2 means the secondary server is missing.
        /// </summary>
        public const int Encontrado = 0; // Encontrado
        public const int ServidorPrincipalNaoEncontrado = 1; // Server principal não encontrado
        public const int ServidorSecundarioNaoEncontrado = 2; // Server secundário não encontrado

        private int _codigoInstalacao;
        private string _nomeInstalacao;
        private bool _ativa;
        private string _cnpj;
        private string _cnpjSeguranca;
        private string _enderecoSeguranca;
        private bool _liberada;
        private bool _integradaSeguranca;
        private bool _ambienteOnvio;
        private bool _servidorPrincipalSeguranca;
        private bool _servidorSecundarioSeguranca;
        private int _portaSeguranca;
        private bool _usuarioOnvio;
        private bool _possuiEmpresaPrincipal;
        private string _cnpjPessoa;
        private string _cnpjEscritorio;

        /// <summary>
        /// Marks an installation that is moving to the WebAPI. It is kept separately from the Onvio
        /// and security integration flags.
        /// </summary>
        private bool _emTransitoWebApi;

        public int GetCodigoInstalacao()
        {
            return _codigoInstalacao;
        }

        public void SetCodigoInstalacao(int valor)
        {
            _codigoInstalacao = valor;
        }

        public string GetNomeInstalacao()
        {
            return _nomeInstalacao;
        }

        public void SetNomeInstalacao(string valor)
        {
            _nomeInstalacao = valor;
        }

        public bool GetAtiva()
        {
            return _ativa;
        }

        public void SetAtiva(bool valor)
        {
            _ativa = valor;
        }

        public string GetCnpj()
        {
            return _cnpj;
        }

        public void SetCnpj(string valor)
        {
            _cnpj = valor;
        }

        public string GetCnpjSeguranca()
        {
            return _cnpjSeguranca;
        }

        public void SetCnpjSeguranca(string valor)
        {
            _cnpjSeguranca = valor;
        }

        public string GetEnderecoSeguranca()
        {
            return _enderecoSeguranca;
        }

        public void SetEnderecoSeguranca(string valor)
        {
            _enderecoSeguranca = valor;
        }

        public bool GetLiberada()
        {
            return _liberada;
        }

        public void SetLiberada(bool valor)
        {
            _liberada = valor;
        }

        public bool GetIntegradaSeguranca()
        {
            return _integradaSeguranca;
        }

        public void SetIntegradaSeguranca(bool valor)
        {
            _integradaSeguranca = valor;
        }

        public bool GetAmbienteOnvio()
        {
            return _ambienteOnvio;
        }

        public void SetAmbienteOnvio(bool valor)
        {
            _ambienteOnvio = valor;
        }

        public bool GetServidorPrincipalSeguranca()
        {
            return _servidorPrincipalSeguranca;
        }

        public void SetServidorPrincipalSeguranca(bool valor)
        {
            _servidorPrincipalSeguranca = valor;
        }

        /// <summary>
        /// Servidor secundário de segurança.
        /// </summary>
        public bool GetServidorSecundarioSeguranca()
        {
            return _servidorSecundarioSeguranca;
        }

        /// <summary>
        /// Servidor secundário de segurança.
        /// </summary>
        public void SetServidorSecundarioSeguranca(bool valor)
        {
            _servidorSecundarioSeguranca = valor;
        }

        /// <summary>
        /// Porta de segurança.
        /// </summary>
        public int GetPortaSeguranca()
        {
            return _portaSeguranca;
        }

        /// <summary>
        /// Porta de segurança.
        /// </summary>
        public void SetPortaSeguranca(int valor)
        {
            _portaSeguranca = valor;
        }

        /// <summary>
        /// Informa se o usuário da instalação está em alguma tabela considerada Onvio.
        /// </summary>
        public bool GetUsuarioOnvio()
        {
            return _usuarioOnvio;
        }

        /// <summary>
        /// Informa se o usuário da instalação está em alguma tabela considerada Onvio.
        /// </summary>
        public void SetUsuarioOnvio(bool valor)
        {
            _usuarioOnvio = valor;
        }

        /// <summary>
        /// Informa se o Cliente da base associada a instalação tem cadastrado a empresa principal.
        /// </summary>
        public bool GetPossuiEmpresaPrincipal()
        {
            return _possuiEmpresaPrincipal;
        }

        /// <summary>
        /// Informa se o Cliente da base associada a instalação tem cadastrado a empresa principal.
        /// </summary>
        public void SetPossuiEmpresaPrincipal(bool valor)
        {
            _possuiEmpresaPrincipal = valor;
        }

        /// <summary>
        /// Informa o cnpj da pessoa do banco da instalação
        /// </summary>
        public string GetCnpjPessoa()
        {
            return _cnpjPessoa;
        }

        /// <summary>
        /// Informa o cnpj da pessoa do banco da instalação
        /// </summary>
        public void SetCnpjPessoa(string valor)
        {
            _cnpjPessoa = valor;
        }

        /// <summary>
        /// Informa o cnpj do escritório cadastrado no banco.
        /// </summary>
        public string GetCnpjEscritorio()
        {
            return _cnpjEscritorio;
        }

        /// <summary>
        /// Informa o cnpj do escritório cadastrado no banco.
        /// </summary>
        public void SetCnpjEscritorio(string valor)
        {
            _cnpjEscritorio = valor;
        }

        /// <summary>
        /// Informa que a instalação está em trânsito para WebAPI.
        /// </summary>
        public bool GetEmTransitoWebApi()
        {
            return _emTransitoWebApi;
        }

        /// <summary>
        /// Informa que a instalação está em trânsito para WebAPI.
        /// </summary>
        public void SetEmTransitoWebApi(bool valor)
        {
            _emTransitoWebApi = valor;
        }

        public string GetCnpjEfetivo()
        {
            var r = string.Empty;

            // Returns the security CNPJ when it is non-empty, otherwise the base CNPJ. A null
            // security CNPJ throws a NullReferenceException on Length, so callers must set it to
            // at least an empty string before calling.
            if (this.GetCnpjSeguranca().Length > 0)
                r = GetCnpjSeguranca();
            else
                r = GetCnpj();

            return r;
        }
    }

    /// <summary>
    /// Ambientes das empresas configurados no serviço
    /// </summary>
    public class AmbienteEmpresa
    {
        private string _cnpjPrincipalOnvio;
        private string _cnpjSeguranca;
        /// <summary>
        /// 1 -> Principal
        /// 0 -> Filial
        /// </summary>
        private bool _principal;

        /// <summary>
        /// CNPJ/CPF da empresa principal do Onvio.
        /// </summary>
        public string GetCnpjPrincipalOnvio()
        {
            return _cnpjPrincipalOnvio;
        }

        /// <summary>
        /// CNPJ/CPF da empresa principal do Onvio.
        /// </summary>
        public void SetCnpjPrincipalOnvio(string valor)
        {
            _cnpjPrincipalOnvio = valor;
        }

        /// <summary>
        /// CNPJ utilizado para cadastrar a instalação na Seciúridade.
        /// </summary>
        public string GetCnpjSeguranca()
        {
            return _cnpjSeguranca;
        }

        /// <summary>
        /// CNPJ utilizado para cadastrar a instalação na Seciúridade.
        /// </summary>
        public void SetCnpjSeguranca(string valor)
        {
            _cnpjSeguranca = valor;
        }

        /// <summary>
        /// Informa se o instalação de atendimento está configurada como empresa principal no Onvio
        /// </summary>
        public bool GetPrincipal()
        {
            return _principal;
        }

        /// <summary>
        /// Informa se o instalação de atendimento está configurada como empresa principal no Onvio
        /// </summary>
        public void SetPrincipal(bool valor)
        {
            _principal = valor;
        }

        public string GetCnpjEfetivo()
        {
            var r = string.Empty;

            // Same fallback rule as the installation class: the security CNPJ wins whenever it has
            // one or more characters, otherwise the main Onvio CNPJ is used. A null security CNPJ
            // throws here, and the result can be null when only the Onvio CNPJ is unset.
            if (this.GetCnpjSeguranca().Length > 0)
                r = this.GetCnpjSeguranca();
            else
                r = this.GetCnpjPrincipalOnvio();

            return r;
        }
    }

    public static class ParametrosServico
    {
        private static string _parametroAtual;
        public static string GetParametroAtual()
        {
            return _parametroAtual;
        }

        public static void SetParametroAtual(string valor)
        {
            _parametroAtual = valor;
        }

        /// <summary>
        /// These static initializers run once, when the class is first used, so each value is fixed
        /// from that point unless it is reassigned. The first three fields read the same source.
        /// </summary>
        public static string ParametroInicial = a.gv.꽵();

        public static string ParametroSecundario = a.gv.꽵();

        /// <summary>
        /// A shared mutable static with no locking, so concurrent requests that update it can lose
        /// increments.
        /// </summary>
        public static int Contador = 0;

        public static string ParametroTerciario = a.gv.꽵();

        public static string ParametroFinal = a.gv.꼻꾕();
    }

    public class ConexaoBanco
    {
        private int _codigo;
        private global::꽫.ChaveAutorizacao _dadosBanco;

        public int GetCodigo()
        {
            return _codigo;
        }

        public void SetCodigo(int valor)
        {
            _codigo = valor;
        }

        public global::꽫.ChaveAutorizacao GetDadosBanco()
        {
            return _dadosBanco;
        }

        public void SetDadosBanco(global::꽫.ChaveAutorizacao valor)
        {
            _dadosBanco = valor;
        }
    }

/// <summary>
/// Classe para utilização do serviço da Security
/// </summary>
[XmlRoot("SituacaoClienteOnvioRetorno")]
    public class SituacaoClienteOnvioRetorno
    {
        private int _codigoClienteErp;
        public enum Situacao
        {
            /// <summary>
            /// Has no XmlEnum mapping, so it is only the default value when the situacao element is
            /// absent. An incoming "0" or any other unmapped text makes XmlSerializer throw instead
            /// of falling back to this member.
            /// </summary>
            SemInformacao = 0,
            /// <summary>
            /// The XmlEnum names are the numeric strings the service sends, so the XML text "5"
            /// maps to AmbienteOnvio. Changing a name here changes which wire value is accepted.
            /// </summary>
            [XmlEnum("1")]
            AmbienteAtendimento = 1,
            [XmlEnum("5")]
            AmbienteOnvio = 5,
            [XmlEnum("6")]
            ConvertidoSGDOnvio = 6,
            [XmlEnum("7")]
            EmProcessoMigracaoSemDados = 7,
            [XmlEnum("8")]
            MigradoOnvioSemDados = 8,
            [XmlEnum("9")]
            MigradoOnvioComDados = 9,
            [XmlEnum("10")]
            ClienteReativadoComPortalDoCliente = 10
        }

        /// <summary>
        /// Código do cliente na minha.
        /// - ID da API de cadastros do Onvio
        /// </summary>
        [XmlElement("codigo_cliente_erp")]
#pragma warning disable IDE0006, IDE1006
        public int CodigoClienteErp
#pragma warning restore IDE0006, IDE1006
        {
            get { return _codigoClienteErp; }
            set { _codigoClienteErp = value; }
        }

        private Situacao _situacao;

        [XmlElement("situacao")]
#pragma warning disable IDE0006, IDE1006
        public Situacao SituacaoCliente
#pragma warning restore IDE0006, IDE1006
        {
            get { return _situacao; }
            set { _situacao = value; }
        }

        public static bool IsOnvio(SituacaoClienteOnvioRetorno.Situacao situacao)
        {
            // Counts as Onvio only for codes 5, 6, 8, 9 and 10. Code 7 (migration in progress
            // without data) is deliberately left out and only accepted by IsOnvioOuEmMigracao,
            // while 1 and the default 0 are never Onvio. A new enum member must be added here
            // explicitly or it will be treated as not Onvio.
            return situacao == Situacao.AmbienteOnvio || situacao == Situacao.ConvertidoSGDOnvio || situacao == Situacao.MigradoOnvioSemDados || situacao == Situacao.MigradoOnvioComDados || situacao == Situacao.ClienteReativadoComPortalDoCliente;
        }

        public static bool IsOnvioOuEmMigracao(SituacaoClienteOnvioRetorno.Situacao situacao)
        {
            // Widens IsOnvio by the single in-progress state 7, so a client still migrating
            // without data is treated like an Onvio client by callers that use this check.
            return IsOnvio(situacao) || situacao == Situacao.EmProcessoMigracaoSemDados;
        }

    }

    public class ClausulasRetorno
    {
        private IList<ColunaValorJson> _clausulas;

        /// <summary>
        /// The JSON key is the singular "clausula" even though it holds a list. The property stays
        /// null when the key is missing from the payload.
        /// </summary>
        [JsonProperty("clausula")]
#pragma warning disable IDE0006, IDE1006
        public IList<ColunaValorJson> Clausulas
#pragma warning restore IDE0006, IDE1006
        {
            get { return _clausulas; }
            set { _clausulas = value; }
        }
    }


    [XmlRoot("IrfMessageVerifyResponse")]
    public class IrfMessageVerifyResponse
    {
        private string _showMessage;

        /// <summary>
        /// The element name is camelCase and must match the reply exactly, or the value stays null.
        /// It is kept as text rather than bool, so callers must interpret its contents themselves.
        /// </summary>
        [XmlElement("showMessage")]
#pragma warning disable IDE0006, IDE1006
        public string ShowMessage
#pragma warning restore IDE0006, IDE1006
        {
            get { return _showMessage; }
            set { _showMessage = value; }
        }
    }

    public static class ConfiguracoesServico
    {
        public static string NomeServico;
        public static string NomeServicoSistema;
        public static string CentralRemota;
        public static string AtendimentoServer;
        public static string AtendimentoServerServico;
        public static string IntegracaoTecnologia;

        public static string Ocorrencia;
        public static string Chat;
        public static bool ModoDepuracao;
        public static int TempoEspera;
        public static string RotinasAutomaticas;
        /// <summary>
        /// Minimum gap, in minutes, between security web service checks, measured against
        /// UltimaConsultaSeguranca. For example, with the default of 60, a check made at 10:00 lets
        /// the next one run from 11:00.
        /// </summary>
        public static long IntervaloMinutos = 60;
        /// <summary>
        /// A process-wide flag read and written without synchronization. The check-then-set between
        /// threads is not atomic.
        /// </summary>
        public static bool ConsultaEmAndamento = false;

        /// <summary>
        /// Controla a ultima consulta realizada para o Web Service da Segurança (WF33 DaClausulas)
        /// para executar validações apenas em um intervalo de minutos dentro de cada consulta e fazer 
        /// uma liberação da instalação automaticamente de tempo em tempo.
        /// </summary>
        public static DateTime? UltimaConsultaSeguranca = null;

    }
}
