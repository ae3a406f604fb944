namespace IngestaoS1200
{
    using System;

    /// <summary>
    /// One pending event of the ingestion table, as S1200EventoMapper reads it from a row: the
    /// order number and identifier it is tracked by, its type, the company, the worker (and the
    /// TSVE group's identifiers), the header dates and the explicit activation values. Written
    /// from its callers (S1200PipelineIngestao, S1200PayloadBuilder): only the values they read.
    /// </summary>
    internal class S1200Evento
    {
        private readonly string numeroOrdem;
        private readonly string identificador;
        private readonly string tipoEvento;
        private readonly long codigoEmpresa;
        private readonly int? codigoEmpregado;
        private readonly string cpf;
        private readonly string nome;
        private readonly string matricula;
        private readonly string cpfTsve;
        private readonly string cnpjTsve;
        private readonly string codigoEmpregadoOrigem;
        private readonly string codigoRemuneracao;
        private readonly DateTime? dataReferencia;
        private readonly DateTime? inicioObrigatoriedade;
        private readonly string fimObrigatoriedade;
        private readonly DateTime? inicioAnalise;
        private readonly string fimAnalise;
        private readonly string inicioEfd;
        private readonly DateTime? dataTermino;
        private readonly DateTime? dataLeitura;
        private readonly string nToolCid;
        private readonly string nToolVer;
        private readonly string nToolIp;

        public S1200Evento(string numeroOrdem, string identificador, string tipoEvento, long codigoEmpresa, int? codigoEmpregado,
            string cpf, string nome, string matricula, string cpfTsve, string cnpjTsve, string codigoEmpregadoOrigem,
            string codigoRemuneracao, DateTime? dataReferencia, DateTime? inicioObrigatoriedade, string fimObrigatoriedade,
            DateTime? inicioAnalise, string fimAnalise, string inicioEfd, DateTime? dataTermino, DateTime? dataLeitura,
            string nToolCid, string nToolVer, string nToolIp)
        {
            this.numeroOrdem = numeroOrdem;
            this.identificador = identificador;
            this.tipoEvento = tipoEvento;
            this.codigoEmpresa = codigoEmpresa;
            this.codigoEmpregado = codigoEmpregado;
            this.cpf = cpf;
            this.nome = nome;
            this.matricula = matricula;
            this.cpfTsve = cpfTsve;
            this.cnpjTsve = cnpjTsve;
            this.codigoEmpregadoOrigem = codigoEmpregadoOrigem;
            this.codigoRemuneracao = codigoRemuneracao;
            this.dataReferencia = dataReferencia;
            this.inicioObrigatoriedade = inicioObrigatoriedade;
            this.fimObrigatoriedade = fimObrigatoriedade;
            this.inicioAnalise = inicioAnalise;
            this.fimAnalise = fimAnalise;
            this.inicioEfd = inicioEfd;
            this.dataTermino = dataTermino;
            this.dataLeitura = dataLeitura;
            this.nToolCid = nToolCid;
            this.nToolVer = nToolVer;
            this.nToolIp = nToolIp;
        }

        public string NumeroOrdem() { return this.numeroOrdem; }
        public string Identificador() { return this.identificador; }
        public string TipoEvento() { return this.tipoEvento; }
        public long CodigoEmpresa() { return this.codigoEmpresa; }
        public int? CodigoEmpregado() { return this.codigoEmpregado; }
        public string Cpf() { return this.cpf; }
        public string Nome() { return this.nome; }
        public string Matricula() { return this.matricula; }
        public string CpfTsve() { return this.cpfTsve; }
        public string CnpjTsve() { return this.cnpjTsve; }
        public string CodigoEmpregadoOrigem() { return this.codigoEmpregadoOrigem; }
        public string CodigoRemuneracao() { return this.codigoRemuneracao; }
        public DateTime? DataReferencia() { return this.dataReferencia; }
        public DateTime? InicioObrigatoriedade() { return this.inicioObrigatoriedade; }
        public string FimObrigatoriedade() { return this.fimObrigatoriedade; }
        public DateTime? InicioAnalise() { return this.inicioAnalise; }
        public string FimAnalise() { return this.fimAnalise; }
        public string InicioEfd() { return this.inicioEfd; }
        public DateTime? DataTermino() { return this.dataTermino; }
        public DateTime? DataLeitura() { return this.dataLeitura; }
        public string NToolCid() { return this.nToolCid; }
        public string NToolVer() { return this.nToolVer; }
        public string NToolIp() { return this.nToolIp; }
    }
}
