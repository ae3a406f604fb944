using atendimento.Enums;
using System;
using System.Collections.Generic;
using 꽀;
using 꽇;
using 꼻;

namespace 꽷
{
    /// <summary>
    /// Per-request state for an absence record sent to the HR platform; each pair of methods below
    /// is a getter and setter over one private field, overloaded by parameter type.
    /// </summary>
    public class DadosAcaoOnvioServico : 꽀.DadosAcaoServico
    {
        /// <summary>
        /// Set by the row-to-JSON conversion: true when the key column carried a non-empty value in
        /// the last row read, false when it was empty.
        /// </summary>
        private bool hasKeyValue;
        private string textValue;
        private Guid inputId;
        private Guid endpointId;
        private Guid keyTypeId;
        private int number;
        private bool reloadSettings;
        private Guid settingsId;
        private DateTime? periodEndDate;
        private string formPath;
        private bool sendFullClassification;
        /// <summary>
        /// Stays null until the conversion finds at least one empty required column; only then is
        /// the list assigned.
        /// </summary>
        private List<꽀.DadosColunaServico> missingProperties;
        private dranenex.DTO.ContabilArquivosDtoPreUploadV1 authentication;
        private 꼻.꼻꾐 createRequest;
        private 꼻.꼻꽩 deleteRequest;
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
        public bool 꽀()
        {
            return this.hasKeyValue;
        }

        public void 꽀(bool @as)
        {
            this.hasKeyValue = @as;
        }

        public string 꽫()
        {
            return this.textValue;
        }

        public void 꽀(string @as)
        {
            this.textValue = @as;
        }

        /// <summary>
        /// Id da Input para que seja enviada e relacionada ao Personio
        /// </summary>
        public Guid 꼻()
        {
            return this.inputId;
        }

        /// <summary>
        /// Id da Input para que seja enviada e relacionada ao Personio
        /// </summary>
        public void 꽀(Guid @as)
        {
            this.inputId = @as;
        }

        public Guid 꼨()
        {
            return this.endpointId;
        }

        public void 꽫(Guid @as)
        {
            this.endpointId = @as;
        }

        public Guid 꽒()
        {
            return this.keyTypeId;
        }

        public void 꼻(Guid @as)
        {
            this.keyTypeId = @as;
        }

        public int 꾈()
        {
            return this.number;
        }

        public void 꽀(int @as)
        {
            this.number = @as;
        }

        /// <summary>
        /// Indica se as configurações devem ser recarregadas:<br/>
        /// <b>False: </b>Não recarrega as configurações<br/>
        /// <b>True: </b>Recarrega as configurações
        /// </summary>
        public bool 꽷()
        {
            return this.reloadSettings;
        }

        /// <summary>
        /// Indica se as configurações devem ser recarregadas:<br/>
        /// <b>False: </b>Não recarrega as configurações<br/>
        /// <b>True: </b>Recarrega as configurações
        /// </summary>
        public void 꽫(bool @as)
        {
            this.reloadSettings = @as;
        }

        /// <summary>
        /// Id da configuração do Personio para a integração que será utilizada<br/>
        /// 
        /// </summary>
        public Guid 꽇()
        {
            return this.settingsId;
        }

        /// <summary>
        /// Id da configuração do Personio para a integração que será utilizada<br/>
        /// 
        /// </summary>
        public void 꼨(Guid @as)
        {
            this.settingsId = @as;
        }

        /// <summary>
        /// Data de término da apuração
        /// </summary>
        public DateTime? 꽋()
        {
            return this.periodEndDate;
        }

        /// <summary>
        /// Data de término da apuração
        /// </summary>
        public void 꽀(DateTime? @as)
        {
            this.periodEndDate = @as;
        }

        /// <summary>
        /// Form Path da tela do subsistema
        /// </summary>
        public string 꽰()
        {
            return this.formPath;
        }

        /// <summary>
        /// Form Path da tela do subsistema
        /// </summary>
        public void 꽫(string @as)
        {
            this.formPath = @as;
        }

        /// <summary>
        /// Indica se deve enviar toda a classificação da falta
        /// </summary>
        public bool 꾅()
        {
            return this.sendFullClassification;
        }

        /// <summary>
        /// Indica se deve enviar toda a classificação da falta
        /// </summary>
        public void 꼻(bool @as)
        {
            this.sendFullClassification = @as;
        }

        /// <summary>
        /// Lista de JsonProperties que não foram preenchidos (Utilizado para o TextJson)
        /// </summary>
        public List<꽀.DadosColunaServico> 꼲()
        {
            return this.missingProperties;
        }

        /// <summary>
        /// Lista de JsonProperties que não foram preenchidos (Utilizado para o TextJson)
        /// </summary>
        public void 꽀(List<꽀.DadosColunaServico> @as)
        {
            this.missingProperties = @as;
        }

        /// <summary>
        /// Classe com todos os parâmetros necessários para autenticar junto ao Personio
        /// </summary>
        public dranenex.DTO.ContabilArquivosDtoPreUploadV1 꽿()
        {
            return this.authentication;
        }

        /// <summary>
        /// Classe com todos os parâmetros necessários para autenticar junto ao Personio
        /// </summary>
        public void 꽀(dranenex.DTO.ContabilArquivosDtoPreUploadV1 @as)
        {
            this.authentication = @as;
        }

        /// <summary>
        /// Classe de Request do processo de criação da INPUT no Personio
        /// </summary>
        public 꼻.꼻꾐 꾉()
        {
            return this.createRequest;
        }

        /// <summary>
        /// Classe de Request do processo de criação da INPUT no Personio
        /// </summary>
        public void 꽀(꼻.꼻꾐 @as)
        {
            this.createRequest = @as;
        }

        /// <summary>
        /// Classe de Request do processo de exclusão da INPUT no Personio
        /// </summary>
        public 꼻.꼻꽩 꽄()
        {
            return this.deleteRequest;
        }

        /// <summary>
        /// Classe de Request do processo de exclusão da INPUT no Personio
        /// </summary>
        public void 꽀(꼻.꼻꽩 @as)
        {
            this.deleteRequest = @as;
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
        public global::꽀.RequisicaoRestServico.EMethod 꼴()
        {
            global::꽀.RequisicaoRestServico.EMethod res;
            switch(base.TipoAcao())
            {
                case ActionType.Insert:
                    // A record that already carries its key is sent as an overwrite (PUT) rather
                    // than a new creation, so repeating an insert does not create a duplicate
                    // record.
                    if (this.꽀() || !base.Tabela().UsaMetodoPost())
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
