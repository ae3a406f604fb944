using atendimento.Enums;
using System;
using System.Collections.Generic;
using 꽀;
using 꽇;
using 꼻;

namespace 꽷
{
    /// <summary>
    /// An Onvio action (the window's DadosAcaoOnvio); each pair of methods below is a getter and
    /// setter over one private field.
    /// </summary>
    public class DadosAcaoOnvioServico : 꽀.DadosAcaoServico
    {
        /// <summary>
        /// Set by the row-to-JSON conversion: true when the key column carried a non-empty value in
        /// the last row read, false when it was empty.
        /// </summary>
        private bool atualizacaoRegistro;
        private string endPoint;
        private Guid guidContabil;
        private Guid guidOnvio;
        private Guid guidChain;
        private int codigoUsuario;
        private bool registroConflitado;
        private Guid onvioCoreId;
        private DateTime? dataHoraProximaConsultaOperation;
        private string operationLocation;
        private bool permiteReenvio;
        /// <summary>
        /// Stays null until the conversion finds at least one empty required column; only then is
        /// the list assigned.
        /// </summary>
        private List<꽀.DadosColunaServico> colunasObrigatoriasVazias;
        private dranenex.DTO.ContabilArquivosDtoPreUploadV1 retornoPublicacao;
        private 꼻.DadosErroOnvio dadosErroOnvio;
        private 꼻.꼻꽩 retornoConsultaAssincrona;
        private Guid absenceCodeId;
        private DateTime absenceStart;
        private DateTime absenceEnd;
        private int startHours;
        private int endHours;
        private DateTime? createdAt;
        /// <summary>
        /// Stored as a count, so zero means no pending inconsistencies and any positive value means
        /// there are some.
        /// </summary>
        private int pendingInconsistencies;
        private DateTime? validationStart;

        /// <summary>
        /// Reports whether the key column had a value, which decides between PUT and POST on
        /// insert.
        /// </summary>
        public bool AtualizacaoRegistro()
        {
            return this.atualizacaoRegistro;
        }

        public void DefinirAtualizacaoRegistro(bool valor)
        {
            this.atualizacaoRegistro = valor;
        }

        public string EndPoint()
        {
            return this.endPoint;
        }

        public void DefinirEndPoint(string valor)
        {
            this.endPoint = valor;
        }

        public Guid GuidContabil()
        {
            return this.guidContabil;
        }

        public void DefinirGuidContabil(Guid valor)
        {
            this.guidContabil = valor;
        }

        public Guid GuidOnvio()
        {
            return this.guidOnvio;
        }

        public void DefinirGuidOnvio(Guid valor)
        {
            this.guidOnvio = valor;
        }

        public Guid GuidChain()
        {
            return this.guidChain;
        }

        public void DefinirGuidChain(Guid valor)
        {
            this.guidChain = valor;
        }

        public int CodigoUsuario()
        {
            return this.codigoUsuario;
        }

        public void DefinirCodigoUsuario(int valor)
        {
            this.codigoUsuario = valor;
        }

        public bool RegistroConflitado()
        {
            return this.registroConflitado;
        }

        public void DefinirRegistroConflitado(bool valor)
        {
            this.registroConflitado = valor;
        }

        public Guid OnvioCoreId()
        {
            return this.onvioCoreId;
        }

        public void DefinirOnvioCoreId(Guid valor)
        {
            this.onvioCoreId = valor;
        }

        public DateTime? DataHoraProximaConsultaOperation()
        {
            return this.dataHoraProximaConsultaOperation;
        }

        public void DefinirDataHoraProximaConsultaOperation(DateTime? valor)
        {
            this.dataHoraProximaConsultaOperation = valor;
        }

        public string OperationLocation()
        {
            return this.operationLocation;
        }

        public void DefinirOperationLocation(string valor)
        {
            this.operationLocation = valor;
        }

        public bool PermiteReenvio()
        {
            return this.permiteReenvio;
        }

        public void DefinirPermiteReenvio(bool valor)
        {
            this.permiteReenvio = valor;
        }

        /// <summary>
        /// Lista de JsonProperties que não foram preenchidos (Utilizado para o TextJson)
        /// </summary>
        public List<꽀.DadosColunaServico> ColunasObrigatoriasVazias()
        {
            return this.colunasObrigatoriasVazias;
        }

        /// <summary>
        /// Lista de JsonProperties que não foram preenchidos (Utilizado para o TextJson)
        /// </summary>
        public void DefinirColunasObrigatoriasVazias(List<꽀.DadosColunaServico> valor)
        {
            this.colunasObrigatoriasVazias = valor;
        }

        public dranenex.DTO.ContabilArquivosDtoPreUploadV1 RetornoPublicacao()
        {
            return this.retornoPublicacao;
        }

        public void DefinirRetornoPublicacao(dranenex.DTO.ContabilArquivosDtoPreUploadV1 valor)
        {
            this.retornoPublicacao = valor;
        }

        public 꼻.DadosErroOnvio DadosErroOnvio()
        {
            return this.dadosErroOnvio;
        }

        public void DefinirDadosErroOnvio(꼻.DadosErroOnvio valor)
        {
            this.dadosErroOnvio = valor;
        }

        public 꼻.꼻꽩 RetornoConsultaAssincrona()
        {
            return this.retornoConsultaAssincrona;
        }

        public void DefinirRetornoConsultaAssincrona(꼻.꼻꽩 valor)
        {
            this.retornoConsultaAssincrona = valor;
        }

        /// <summary>
        /// Código identificador da Codificação da Falta (Justificativa Personio).<br/>
        /// É utilizado para substituir a Ausência Personio caso a Codificação da Falta realize a alteração no Personio.
        /// </summary>
        public Guid 꼵()
        {
            return this.absenceCodeId;
        }

        /// <summary>
        /// Código identificador da Codificação da Falta (Justificativa Personio).<br/>
        /// É utilizado para substituir a Ausência Personio caso a Codificação da Falta realize a alteração no Personio.
        /// </summary>
        public void 꽒(Guid @as)
        {
            this.absenceCodeId = @as;
        }

        /// <summary>
        /// Data de Início da Falta.
        /// </summary>
        public DateTime 꾐()
        {
            return this.absenceStart;
        }

        /// <summary>
        /// Data de Início da Falta.
        /// </summary>
        public void 꽀(DateTime @as)
        {
            this.absenceStart = @as;
        }

        /// <summary>
        /// Data de Término da Falta.
        /// </summary>
        public DateTime 꽪()
        {
            return this.absenceEnd;
        }

        /// <summary>
        /// Data de Término da Falta.
        /// </summary>
        public void 꽫(DateTime @as)
        {
            this.absenceEnd = @as;
        }

        /// <summary>
        /// Horas inicio da falta.
        /// </summary>
        public int 꼰()
        {
            return this.startHours;
        }

        /// <summary>
        /// Horas inicio da falta.
        /// </summary>
        public void 꽫(int @as)
        {
            this.startHours = @as;
        }

        /// <summary>
        /// Horas de término da falta.
        /// </summary>
        public int 꾃()
        {
            return this.endHours;
        }

        /// <summary>
        /// Horas de término da falta.
        /// </summary>
        public void 꼻(int @as)
        {
            this.endHours = @as;
        }

        /// <summary>
        /// Data de Criação da Falta.
        /// </summary>
        public DateTime? 꽩()
        {
            return this.createdAt;
        }

        /// <summary>
        /// Data de Criação da Falta.
        /// </summary>
        public void 꽫(DateTime? @as)
        {
            this.createdAt = @as;
        }

        /// <summary>
        /// Indica se a falta possui alguma inconsistência na integração com o Personio. (Inconsistências pendentes).
        /// </summary>
        public int 꼠()
        {
            return this.pendingInconsistencies;
        }

        /// <summary>
        /// Indica se a falta possui alguma inconsistência na integração com o Personio. (Inconsistências pendentes).
        /// </summary>
        public void 꼨(int @as)
        {
            this.pendingInconsistencies = @as;
        }

        /// <summary>
        /// Data de Inicío da validação (Cada Permition é única).
        /// </summary>
        public DateTime? 꽍()
        {
            return this.validationStart;
        }

        /// <summary>
        /// Data de Inicío da validação (Cada Permition é única).
        /// </summary>
        public void 꼻(DateTime? @as)
        {
            this.validationStart = @as;
        }

        /// <summary>
        /// Maps the action type of the base request to an HTTP verb. Insert becomes PUT when a key
        /// value is already present or when the base flag tested below is false, and POST
        /// otherwise. Delete always becomes DELETE.
        /// </summary>
        public global::꽀.RequisicaoRestServico.EMethod MetodoOnvio()
        {
            global::꽀.RequisicaoRestServico.EMethod res;
            switch(base.TipoAcao())
            {
                case ActionType.Insert:
                    // A record that already carries its key is sent as an overwrite (PUT) rather
                    // than a new creation, so repeating an insert does not create a duplicate
                    // record.
                    if (this.AtualizacaoRegistro() || !base.Tabela().UsaMetodoPost())
                    {
                        res = global::꽀.RequisicaoRestServico.EMethod.PUT;
                    }
                    else
                    {
                        res = global::꽀.RequisicaoRestServico.EMethod.POST;
                    }
                    break;
                case ActionType.Delete:
                    res = global::꽀.RequisicaoRestServico.EMethod.DELETE;
                    break;
                // Any other action, including updates and queries, falls here.
                default:
                    // POST is used for a read only when all three hold: the static switch is on,
                    // the execution group is API, and the base text is non-empty. If any one fails
                    // the request stays a plain GET.
                    if (global::꽀.EventLogServico.ModoOnline && base.Tabela().Grupo() == ExecutionGroup.API && !string.IsNullOrEmpty(base.Tabela().ConfiguracaoApi()))
                    {
                        res = global::꽀.RequisicaoRestServico.EMethod.POST;
                    }
                    else
                    {
                        res = global::꽀.RequisicaoRestServico.EMethod.GET;
                    }
                    break;
            }
            return res;
        }
    }
}
