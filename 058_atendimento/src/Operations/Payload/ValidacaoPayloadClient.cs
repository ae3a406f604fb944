/*
 * Maps each HTTP outcome of a remote request onto GeneralReturns for the ValidacaoPayload base and
 * records details in the shared iDadosAcaoOnvio. Created and OK store the returned Id and
 * DeletePath for new records. NotFound clears the stored remote keys and asks for reinsertion.
 * Conflict adopts the existing remote record's id and delete path and writes them to the table.
 * BadRequest and unrecognised responses become a DadosErroOnvio, falling back to raw text when the
 * body is not the expected JSON.
 */
using atendimento.Enums;
using atendimento.AtendimentoOnvio;
using atendimento.AtendimentoOnvio.Dto;
using Newtonsoft.Json;
using ConexoesDBODBC;
using System;

namespace atendimento.Operations.Payload
{
    /// <summary>
    /// The handlers that read or write state use iConexao and iDadosAcaoOnvio, which are inherited
    /// from ValidacaoPayload.
    /// </summary>
    public class ValidacaoPayloadClient : ValidacaoPayload
    {
        public ValidacaoPayloadClient(MultiConexaoSybase aConexao) : base(aConexao) { }

        protected override GeneralReturns ValidateCreated(PayloadDto aData)
        {
            return InsertRegistry(aData);
        }

        /// <summary>
        /// Returns Error unless the company uses neither portal and
        /// registraEmpresaOnvioErroIgnorado returns true, which gives RecordNotFound. A null body
        /// returns Error with nothing stored.
        /// </summary>
        protected override GeneralReturns ValidateBadRequest(PayloadDto aData)
        {
            GeneralReturns liRetorno = GeneralReturns.Error;
            DadosErroOnvio ldadosErroOnvio = null;
            if (aData.returnObject != null)
            {
                // A body that is not a JObject, or that fails to map, still yields an error object
                // whose message is the body's text.
                try
                {
                    var jsonObject = (Newtonsoft.Json.Linq.JObject)aData.returnObject;
                    ldadosErroOnvio = jsonObject.ToObject<DadosErroOnvio>();
                }
                catch
                {
                    ldadosErroOnvio = new DadosErroOnvio();
                    ldadosErroOnvio.error = new DadosErroOnvio.Error();
                    ldadosErroOnvio.error.message = aData.returnObject.ToString();
                }

                //Valida se a empresa/usuário usa portal do cliente
                InteracaoBanco lInteracaoBanco = new InteracaoBanco(iConexao);
                // Companies using either portal keep the parsed error on the action. For other
                // companies the parsed error is dropped, and only the ignored-error registration
                // is attempted.
                if (!(lInteracaoBanco.isEmpresaUsaPortalDoCliente(iDadosAcaoOnvio.ilCodigoEmpresa)
                    || lInteracaoBanco.isEmpresaUsaPortalDoEmpregado(iDadosAcaoOnvio.ilCodigoEmpresa)))
                {
                    if (lInteracaoBanco.registraEmpresaOnvioErroIgnorado(iDadosAcaoOnvio))
                    {
                        liRetorno = GeneralReturns.RecordNotFound;
                    }
                }
                else
                {
                    iDadosAcaoOnvio.iDadosErroOnvio = ldadosErroOnvio;
                }
            }
            return liRetorno;
        }

        protected override GeneralReturns ValidateForbidden(PayloadDto aData)
        {
            return GeneralReturns.WithoutAccessOnOnvio;
        }

        protected override GeneralReturns ValidateNotFound(PayloadDto aData)
        {
            // Clears GUID_ONVIO and ENDPOINT_EXCLUSAO so the following reinsertion starts without
            // old remote keys. A failed update is only logged, and ReinsertRecord is still
            // returned.
            ClearOnvioData(iDadosAcaoOnvio);
            return GeneralReturns.ReinsertRecord;
        }

        protected override GeneralReturns ValidateConflict(PayloadDto aData)
        {
            GeneralReturns liRetorno = GeneralReturns.None;
            // Handled only for a new insert with a body. An update, or a missing body, returns
            // None without touching anything.
            if (!(!iDadosAcaoOnvio.ibAtualizacaoRegistro && aData.returnObject != null))
            {
                return liRetorno;
            }

            liRetorno = GeneralReturns.ConflictedInsertion;
            // The body is read as the error description of the conflicting remote record; its id
            // and deletePath drive FixConflict.
            var jsonObject = (Newtonsoft.Json.Linq.JObject)aData.returnObject;
            var dadosErroOnvio = jsonObject.ToObject<DadosErroOnvio>();

            liRetorno = GeneralReturns.ConflictedInsertion;
            iDadosAcaoOnvio.iDadosErroOnvio = dadosErroOnvio;
            // Success means the keys were adopted and the result stays ConflictedInsertion;
            // anything else becomes FailedConflictedInsertion.
            var UpdateResult = FixConflict(iDadosAcaoOnvio);
            if (UpdateResult == GeneralReturns.Success)
            {
                iDadosAcaoOnvio.gravaLog("Processamento normal: Registro da ação atualizado com os dados do Onvio para reenvio.");
            }
            else
            {
                liRetorno = GeneralReturns.FailedConflictedInsertion;
                iDadosAcaoOnvio.gravaLog("Erro ao corrigir conflito de registros");
            }

            return liRetorno;

        }
        /// <summary>
        /// Needs error.id to parse as a non-empty guid and error.deletePath to be non-empty. Then
        /// it sets iGuidOnvio, isEndPoint and ibRegistroConflitado and writes them to the row with
        /// the same GUID_CONTABIL.
        /// </summary>
        private GeneralReturns FixConflict(DadosAcaoOnvio aDadosAcaoOnvio)
        {
            var Result = GeneralReturns.Error;
            var Success = false;

            if (!String.IsNullOrEmpty(aDadosAcaoOnvio.iDadosErroOnvio.error.id))
            {
                Guid ConflitedGuid;

                // An id that cannot be parsed is logged and becomes Guid.Empty, which fails the
                // check below.
                try
                {
                    ConflitedGuid = new Guid(aDadosAcaoOnvio.iDadosErroOnvio.error.id);
                }
                catch
                {
                    aDadosAcaoOnvio.gravaLog($"Processamento normal: Retorno do Onvio com dados inconsistentes. id: {aDadosAcaoOnvio.iDadosErroOnvio.error.id}");
                    ConflitedGuid = Guid.Empty;
                }

                if (ConflitedGuid != Guid.Empty && !String.IsNullOrEmpty(aDadosAcaoOnvio.iDadosErroOnvio.error.deletePath))
                {
                    aDadosAcaoOnvio.iGuidOnvio = ConflitedGuid;
                    aDadosAcaoOnvio.isEndPoint = aDadosAcaoOnvio.iDadosErroOnvio.error.deletePath;
                    aDadosAcaoOnvio.ibRegistroConflitado = true;
                    Success = true;
                }

            }

            if (Success)
            {
                Result = GeneralReturns.Success;
                System.Text.StringBuilder lSb = new System.Text.StringBuilder();

                // Result is already Success, and it stays Success even if this UPDATE throws; the
                // exception is only logged.
                try
                {
                    // ENDPOINT_EXCLUSAO is written only for the three listed return body types;
                    // other tables get GUID_ONVIO alone, with quotes in the path doubled.
                    lSb.Append("UPDATE BETHADBA." + aDadosAcaoOnvio.iDadosTabela.isNomeTabela + " SET GUID_ONVIO = '" + aDadosAcaoOnvio.iGuidOnvio + "'");
                    if (aDadosAcaoOnvio.iDadosTabela.iReturnBodyType == ReturnBodyType.SimpleDtoWithIdAndDeletePath ||
                        aDadosAcaoOnvio.iDadosTabela.iReturnBodyType == ReturnBodyType.SimpleDtoWithIdAndHateos ||
                        aDadosAcaoOnvio.iDadosTabela.iReturnBodyType == ReturnBodyType.SimpleDtoWithIdAndDeletePathAndWarningMessage)
                    {
                        lSb.Append(", ENDPOINT_EXCLUSAO = '" + aDadosAcaoOnvio.isEndPoint.Replace("'", "''") + "'");
                    }
                    lSb.Append(" WHERE GUID_CONTABIL = '" + aDadosAcaoOnvio.iGuidContabil + "';");
                    iConexao.executaSQL(lSb.ToString());
                }
                catch (Exception ex)
                {
                    aDadosAcaoOnvio.gravaLog($"Erro ao alterar o registro com as chaves do Onvio após conflito {aDadosAcaoOnvio.ilCodigoAcao}: {ex.Message}");
                }

            }
            else
            {
                aDadosAcaoOnvio.gravaLog("Processamento normal: Retorno do Onvio com dados faltantes após conflito com código 409.");
            }
            return Result;

        }

        private void ClearOnvioData(DadosAcaoOnvio aDadosAcaoOnvio)
        {
            System.Text.StringBuilder lSb = new System.Text.StringBuilder();
            try
            {
                lSb.Append("UPDATE BETHADBA." + aDadosAcaoOnvio.iDadosTabela.isNomeTabela + " SET GUID_ONVIO = NULL");
                lSb.Append(", ENDPOINT_EXCLUSAO = NULL");
                lSb.Append(" WHERE GUID_CONTABIL = '" + aDadosAcaoOnvio.iGuidContabil + "';");
                iConexao.executaSQL(lSb.ToString());
            }
            catch (Exception ex)
            {
                aDadosAcaoOnvio.iDadosTabela.gravaLog($"Erro ao alterar o registro de alteração para inclusão da ação de código {aDadosAcaoOnvio.ilCodigoAcao}: {ex.Message}");
            }
        }

        protected override GeneralReturns ValidateOK(PayloadDto aData)
        {
            return InsertRegistry(aData);
        }

        /// <summary>
        /// For any other status, the text is parsed as PayloadDto and its body as DadosErroOnvio.
        /// Invalid JSON or a null body puts the whole raw text in error.message. It always returns
        /// Error but allows a resend.
        /// </summary>
        protected override GeneralReturns ValidadeDefault(string aData)
        {
            DadosErroOnvio lDadosErroOnvio = null;
            var LbJsonIsValid = true;

            try
            {
                var lPayloadDto = JsonConvert.DeserializeObject<PayloadDto>(aData);
                if (lPayloadDto.returnObject != null)
                {
                    try
                    {
                        var jsonObject = (Newtonsoft.Json.Linq.JObject)lPayloadDto.returnObject;
                        lDadosErroOnvio = jsonObject.ToObject<DadosErroOnvio>();
                    }
                    catch
                    {
                        lDadosErroOnvio = new DadosErroOnvio();
                        lDadosErroOnvio.error = new DadosErroOnvio.Error();
                        lDadosErroOnvio.error.message = lPayloadDto.returnObject.ToString();
                    }
                }
                else
                {
                    LbJsonIsValid = false;
                }
            }
            catch
            {
                LbJsonIsValid = false;
            }

            if (!LbJsonIsValid)
            {
                lDadosErroOnvio = new DadosErroOnvio();
                lDadosErroOnvio.error = new DadosErroOnvio.Error();
                lDadosErroOnvio.error.message = aData;
            }

            iDadosAcaoOnvio.ibPermiteReenvio = true;
            iDadosAcaoOnvio.iDadosErroOnvio = lDadosErroOnvio;
            return GeneralReturns.Error;
        }

        /// <summary>
        /// Shared by Created and OK. A new record needs a JObject body with a non-empty Id and
        /// DeletePath, which are stored on the action. For example, an Id with an empty DeletePath
        /// sets isErro and returns ReinsertRecord.
        /// </summary>
        private GeneralReturns InsertRegistry(PayloadDto aData)
        {
            GeneralReturns liRetorno = GeneralReturns.Error;

            if (!iDadosAcaoOnvio.ibAtualizacaoRegistro)
            {
                if (aData.returnObject != null)
                {
                    var jsonObject = (Newtonsoft.Json.Linq.JObject)aData.returnObject;
                    var dto = jsonObject.ToObject<atendimento.AtendimentoOnvio.Dto.Operations.SucceededPayloadDto>();

                    if (dto.Id != System.Guid.Empty && !string.IsNullOrEmpty(dto.DeletePath))
                    {
                        iDadosAcaoOnvio.iGuidOnvio = dto.Id;
                        iDadosAcaoOnvio.isEndPoint = dto.DeletePath;
                        liRetorno = GeneralReturns.Success;
                    }
                    else
                    {
                        iDadosAcaoOnvio.isErro = "Não foi possivel obter dados de retorno da ação";
                        liRetorno = GeneralReturns.ReinsertRecord;
                    }
                }
                else
                {
                    iDadosAcaoOnvio.isErro = "Não foi possivel obter dados de retorno da ação";
                    liRetorno = GeneralReturns.ReinsertRecord;
                }
            }
            else
            {
                // Updates already hold their remote keys, so Success is returned without reading
                // the body.
                liRetorno = GeneralReturns.Success;
            }

            return liRetorno;
        }
    }
}
