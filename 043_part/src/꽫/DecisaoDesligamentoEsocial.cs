/*
 * Holds one row of the termination load as a mutable object: Mapear creates an instance, fills
 * every field through its setter, and the resulting list goes to the queue in
 * CargaDesligamentoEsocial. Each field has a plain get/set pair with no checks, so any value is
 * kept exactly as given, including null for reference and nullable fields. Fields typed as
 * nullable keep null for a DBNull column, while the non-nullable ones receive a fallback chosen in
 * Mapear.
 */
using System;

namespace 꽫
{
    /// <summary>
    /// Representa uma linha da carga de desligamento e os dados da decisão a transmitir.
    /// </summary>
    internal class DecisaoDesligamentoEsocial
    {
        /// <summary>
        /// Fallback that Mapear stores in modoEnvio when the column is DBNull. The setter itself is
        /// not limited to these two values.
        /// </summary>
        public const int ModoEnvioPadrao = 1;
        public const int ModoEnvioAlternativo = 2;
        /// <summary>
        /// Trimmed text from Mapear, or null when the column is DBNull.
        /// </summary>
        private string guidEvento;
        /// <summary>
        /// Non-nullable: Mapear stores 0 for a DBNull column, so 0 here can mean either a real zero
        /// or an absent value.
        /// </summary>
        private long sequencial;
        /// <summary>
        /// Same rule as sequencial: a DBNull company code becomes 0.
        /// </summary>
        private int codiEmp;
        /// <summary>
        /// Unlike codiEmp, this stays null when the column is DBNull, and so does iDadosEventos.
        /// </summary>
        private Nullable<int> iEmpregados;
        private Nullable<int> iDadosEventos;
        private string tipoEvento;
        /// <summary>
        /// Example: a column value of 2 is kept as 2, while DBNull becomes ModoEnvioPadrao, that is
        /// 1.
        /// </summary>
        private int modoEnvio;
        /// <summary>
        /// Filled through Convert.ToDateTime, or null when the column is DBNull; the other date
        /// fields follow the same rule.
        /// </summary>
        private Nullable<DateTime> dataEvento;
        private Nullable<int> origemValidacao;
        /// <summary>
        /// Attempt count that Mapear sets to 0 for DBNull, so a missing count and zero attempts
        /// look the same.
        /// </summary>
        private int tentativas;
        /// <summary>
        /// This and the other string fields are trimmed by Mapear. A whitespace-only value becomes
        /// an empty string rather than null, so callers checking for absence must test both.
        /// </summary>
        private string empresaTipoInscricao;
        private string empresaInscricao;
        private string empresaNome;
        private string empregadoCpf;
        private string empregadoNome;
        private string tipoColaborador;
        private string numeroRecibo;
        private Nullable<DateTime> dataAdmissao;
        /// <summary>
        /// Read through Convert.ToDecimal, or null when DBNull.
        /// </summary>
        private Nullable<decimal> salarioContratual;
        /// <summary>
        /// Filled by Convert.ToInt32, which rounds a fractional source half to even, so 2.5 gives 2
        /// and 3.5 gives 4.
        /// </summary>
        private Nullable<int> motivoEsocialCodigo;
        private string motivoEsocialTexto;
        private Nullable<DateTime> dataDemissao;
        private string tipoAvisoPrevio;
        private Nullable<DateTime> dataPagamento;
        private Nullable<DateTime> dataRegistroRescisao;
        /// <summary>
        /// These three status strings are kept as trimmed text with no check of their value against
        /// any fixed set.
        /// </summary>
        private string esocialEmploymentStatus;
        private string trEmploymentStatus;
        private string trStatus;

        public string GetGuidEvento()
        {
            return guidEvento;
        }

        /// <summary>
        /// Accepts null, so callers cannot rely on a non-null event identifier.
        /// </summary>
        public void SetGuidEvento(string valor)
        {
            guidEvento = valor;
        }

        public long GetSequencial()
        {
            return sequencial;
        }

        public void SetSequencial(long valor)
        {
            sequencial = valor;
        }

        public int GetCodiEmp()
        {
            return codiEmp;
        }

        public void SetCodiEmp(int valor)
        {
            codiEmp = valor;
        }

        public Nullable<int> GetIEmpregados()
        {
            return iEmpregados;
        }

        public void SetIEmpregados(Nullable<int> valor)
        {
            iEmpregados = valor;
        }

        public Nullable<int> GetIDadosEventos()
        {
            return iDadosEventos;
        }

        public void SetIDadosEventos(Nullable<int> valor)
        {
            iDadosEventos = valor;
        }

        public string GetTipoEvento()
        {
            return tipoEvento;
        }

        public void SetTipoEvento(string valor)
        {
            tipoEvento = valor;
        }

        public int GetModoEnvio()
        {
            return modoEnvio;
        }

        /// <summary>
        /// No range check: SetModoEnvio(5) keeps 5, so readers must not assume only 1 or 2.
        /// </summary>
        public void SetModoEnvio(int valor)
        {
            modoEnvio = valor;
        }

        public Nullable<DateTime> GetDataEvento()
        {
            return dataEvento;
        }

        public void SetDataEvento(Nullable<DateTime> valor)
        {
            dataEvento = valor;
        }

        public Nullable<int> GetOrigemValidacao()
        {
            return origemValidacao;
        }

        public void SetOrigemValidacao(Nullable<int> valor)
        {
            origemValidacao = valor;
        }

        public int GetTentativas()
        {
            return tentativas;
        }

        public void SetTentativas(int valor)
        {
            // Non-nullable, so setting a value here replaces the 0 fallback that Mapear stores for
            // DBNull.
            tentativas = valor;
        }

        public string GetEmpresaTipoInscricao()
        {
            return empresaTipoInscricao;
        }

        public void SetEmpresaTipoInscricao(string valor)
        {
            empresaTipoInscricao = valor;
        }

        public string GetEmpresaInscricao()
        {
            return empresaInscricao;
        }

        public void SetEmpresaInscricao(string valor)
        {
            empresaInscricao = valor;
        }

        public string GetEmpresaNome()
        {
            return empresaNome;
        }

        public void SetEmpresaNome(string valor)
        {
            empresaNome = valor;
        }

        public string GetEmpregadoCpf()
        {
            return empregadoCpf;
        }

        public void SetEmpregadoCpf(string valor)
        {
            empregadoCpf = valor;
        }

        public string GetEmpregadoNome()
        {
            return empregadoNome;
        }

        public void SetEmpregadoNome(string valor)
        {
            empregadoNome = valor;
        }

        public string GetTipoColaborador()
        {
            return tipoColaborador;
        }

        public void SetTipoColaborador(string valor)
        {
            tipoColaborador = valor;
        }

        public string GetNumeroRecibo()
        {
            return numeroRecibo;
        }

        public void SetNumeroRecibo(string valor)
        {
            numeroRecibo = valor;
        }

        public Nullable<DateTime> GetDataAdmissao()
        {
            return dataAdmissao;
        }

        public void SetDataAdmissao(Nullable<DateTime> valor)
        {
            dataAdmissao = valor;
        }

        public Nullable<decimal> GetSalarioContratual()
        {
            return salarioContratual;
        }

        public void SetSalarioContratual(Nullable<decimal> valor)
        {
            salarioContratual = valor;
        }

        public Nullable<int> GetMotivoEsocialCodigo()
        {
            return motivoEsocialCodigo;
        }

        public void SetMotivoEsocialCodigo(Nullable<int> valor)
        {
            motivoEsocialCodigo = valor;
        }

        public string GetMotivoEsocialTexto()
        {
            return motivoEsocialTexto;
        }

        public void SetMotivoEsocialTexto(string valor)
        {
            motivoEsocialTexto = valor;
        }

        public Nullable<DateTime> GetDataDemissao()
        {
            return dataDemissao;
        }

        public void SetDataDemissao(Nullable<DateTime> valor)
        {
            dataDemissao = valor;
        }

        public string GetTipoAvisoPrevio()
        {
            return tipoAvisoPrevio;
        }

        public void SetTipoAvisoPrevio(string valor)
        {
            tipoAvisoPrevio = valor;
        }

        public Nullable<DateTime> GetDataPagamento()
        {
            return dataPagamento;
        }

        public void SetDataPagamento(Nullable<DateTime> valor)
        {
            dataPagamento = valor;
        }

        public Nullable<DateTime> GetDataRegistroRescisao()
        {
            return dataRegistroRescisao;
        }

        public void SetDataRegistroRescisao(Nullable<DateTime> valor)
        {
            dataRegistroRescisao = valor;
        }

        public string GetEsocialEmploymentStatus()
        {
            return esocialEmploymentStatus;
        }

        public void SetEsocialEmploymentStatus(string valor)
        {
            esocialEmploymentStatus = valor;
        }

        public string GetTrEmploymentStatus()
        {
            return trEmploymentStatus;
        }

        public void SetTrEmploymentStatus(string valor)
        {
            trEmploymentStatus = valor;
        }

        public string GetTrStatus()
        {
            return trStatus;
        }

        public void SetTrStatus(string valor)
        {
            trStatus = valor;
        }
    }
}
