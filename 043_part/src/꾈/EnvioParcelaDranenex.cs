/*
 * Sends two Dranenex requests in order: first installment (parcela) data, then processing data.
 * Each is read through 꼻.LeitorEnvioDranenex and posted with an authorization header via
 * 꽷.AtendimentoApiClient. Executa runs the processing step only when the installment step returns
 * Success. Each step first asks 꼻.꼻꼘.꽀(); when that is false the step returns Success without
 * sending anything. HTTP status codes are mapped to GeneralReturns values, and progress and
 * failures are logged through the shared 꽀.LogGrupo.
 */
using a;
using atendimento.Enums;
using System;
using ConexoesDBODBC.Sybase;

namespace 꾈
{
    public class EnvioParcelaDranenex
    {
        private 꽀.LogGrupo _status; //STATUS LOG
        private 꽷.AtendimentoApiClient _moduloDranenex; //MODULO DRANENEX
        private MultiConexaoSybase _sybase;
        private 꽷.DadosAcaoOnvioServico _nomeUsuario; //NOME USUARIO GESSTA

        /// <summary>
        /// Read once in the constructor and sent as the header value on both requests.
        /// </summary>
        private string _authorization;
        /// <summary>
        /// Read once in the constructor and passed to both EnviaRequisicao overloads.
        /// </summary>
        private string _path;

        private 꽀.LogGrupo Status
        {
            get { return this._status; }
            set { this._status = value; }
        }

        private 꽷.AtendimentoApiClient ModuloDranenex
        {
            get { return this._moduloDranenex; }
            set { this._moduloDranenex = value; }
        }

        public EnvioParcelaDranenex(꽀.LogGrupo p_oStatus, 꽷.DadosAcaoOnvioServico p_sNomeUsuario, MultiConexaoSybase p_oSybase)
        {
            this.Status = p_oStatus;
            this.ModuloDranenex = new 꽷.AtendimentoApiClient(this.Status);
            this._sybase = p_oSybase;
            this._nomeUsuario = p_sNomeUsuario;
            // Authorization and path are each read through their own new reader, once at
            // construction and before any request is made.
            this._authorization = new 꼻.LeitorEnvioDranenex(p_oSybase, p_oStatus).꽇();
            this._path = new 꼻.LeitorEnvioDranenex(p_oSybase, p_oStatus).꽋();
        }


        /// <summary>
        /// Installment overload: adds the authorization under the header name from gv.꼴꽀(), posts
        /// to the target from gv.꼩꽵(), and logs before and after. It returns the result unchanged
        /// so the caller can switch on its code.
        /// </summary>
        private 꽀.ResultadoOperacao EnviaRequisicao(string p_sAuthorization, string p_sPath, 꼻.ParcelaDranenex.꽀 data)
        { // parcela
            this.Status.GravarLog(gv.꼩꽼(), 1, 0, SolutionCodes.None);
            꽷.RequestHeaderList q_Header = new 꽷.RequestHeaderList();
            q_Header.Add(gv.꼴꽀(), p_sAuthorization);
            꽀.ResultadoOperacao r = this.ModuloDranenex.Post<꼻.ParcelaDranenex.꽀>(gv.꼩꽵(), data, true, q_Header, true);
            this.Status.GravarLog(gv.꽎꾈(), 1, 0, SolutionCodes.None);
            return r;
        }
        /// <summary>
        /// Processing overload: same header and logging as the installment overload, but posts to
        /// the target from gv.꼩꼹().
        /// </summary>
        private 꽀.ResultadoOperacao EnviaRequisicao(string p_sAuthorization, string p_sPath, 꼻.ProcessamentoDranenex data)
        { // processamento
            this.Status.GravarLog(gv.꽎꽒(), 1, 0, SolutionCodes.None);
            꽷.RequestHeaderList q_Header = new 꽷.RequestHeaderList();
            q_Header.Add(gv.꼴꽀(), p_sAuthorization);
            꽀.ResultadoOperacao r = this.ModuloDranenex.Post<꼻.ProcessamentoDranenex>(gv.꼩꼹(), data, true, q_Header, true);
            this.Status.GravarLog(gv.꽎꾈(), 1, 0, SolutionCodes.None);
            return r;
        }
        /// <summary>
        /// Inserts a warning with destination AtendimentoOnvio and type DranenexProcess, using an
        /// InteracaoBancoServico bound to this object's Sybase connection, with the stored user
        /// action as Acao.
        /// </summary>
        private void EnviaWarning(string p_sDetaile)
        {
            // Envia Warning para o atendimento Onvio
            꽀.InteracaoBancoServico q_warning = new 꽀.InteracaoBancoServico();
            q_warning.DefinirConexao(this._sybase);
            q_warning.Acao = this._nomeUsuario;
            q_warning.InserirAviso(DestinationType.AtendimentoOnvio, WarningType.DranenexProcess, false, p_sDetaile, false);
        }

        /// <summary>
        /// Installment step. It maps 409, 412, 200 and 201 to Success, and 0, 500 and 503 to
        /// DranenexParametrosErroServidor. Status 400 and any other code give Error. Null data or
        /// an exception is logged and returns Error.
        /// </summary>
        private GeneralReturns FazRequisicaoEnvioParcela()
        {
            try
            {
                꼻.꼻꼘 HELP208 = new 꼻.꼻꼘(this._sybase);
                // When the check is false, nothing is read or sent and Success is returned, so
                // Executa still goes on to the processing step.
                if (!HELP208.꽀())
                {
                    return GeneralReturns.Success;
                }

                꼻.LeitorEnvioDranenex q_leitor = new 꼻.LeitorEnvioDranenex(this._sybase, this.Status);
                꼻.ParcelaDranenex.꽀 data = q_leitor.꽫();
                if (data != null)
                {
                    // The new 꼻.꼻꼾 is discarded; only its constructor runs.
                    _ = new 꼻.꼻꼾(this.Status, this._nomeUsuario, this._sybase);
                    꽀.ResultadoOperacao r = this.EnviaRequisicao(this._authorization, this._path, data);
                    switch (r.Codigo())
                    {
                        case 409:
                            this.Status.GravarLog(gv.꼩꼺(), 1, 0, SolutionCodes.None);
                            return GeneralReturns.Success;
                        case 412:
                            // For example, a 412 logs its response message and still counts as
                            // Success.
                            this.Status.GravarLog(gv.꼩꼥() + r.Mensagem(), 1, 0, SolutionCodes.None);
                            return GeneralReturns.Success;
                        case 400:
                            this.Status.GravarLog(gv.꼩꼦() + r.Mensagem(), 1, 0, SolutionCodes.None);
                            // Leaves the switch without returning, so a 400 falls through to the
                            // final return Error after the try block.
                            break;
                        case 200:
                        case 201:
                            this.Status.GravarLog(gv.꼩꽏(), 1, 0, SolutionCodes.None);
                            return GeneralReturns.Success;
                        case 0:
                        case 500:
                        case 503:
                            this.Status.GravarLog(gv.꼩꽆() + r.Mensagem(), 1, 0, SolutionCodes.None);
                            return GeneralReturns.DranenexParametrosErroServidor;
                        default:
                            return GeneralReturns.Error;
                    }
                }
                else
                {
                    this.Status.GravarLog(gv.꼩꾑(), 1, 0, SolutionCodes.None);
                    return GeneralReturns.Error;
                }
            }
            catch (Exception e)
            {
                this.Status.GravarLog(gv.꼩꼱() + e.Message, 1, 0, SolutionCodes.None);
                return GeneralReturns.Error;
            }
            // Reached only by the 400 case above.
            return GeneralReturns.Error;
        }
        /// <summary>
        /// Processing step, with the same status mapping as the installment step apart from 400. On
        /// 409 and 412, HELP208.꽫() is called and its result ignored. On 200 and 201, success
        /// depends on what 꽫() returns.
        /// </summary>
        private GeneralReturns FazRequisicaoProcessamento()
        {
            try
            {
                꼻.꼻꼘 HELP208 = new 꼻.꼻꼘(this._sybase);
                if (!HELP208.꽀())
                {
                    return GeneralReturns.Success;
                }

                꼻.LeitorEnvioDranenex q_leitor = new 꼻.LeitorEnvioDranenex(this._sybase, this.Status);
                꼻.ProcessamentoDranenex data = q_leitor.꽷();
                if (data != null)
                {
                    _ = new 꼻.꼻꼾(this.Status, this._nomeUsuario, this._sybase);
                    꽀.ResultadoOperacao r = this.EnviaRequisicao(this._authorization, this._path, data);
                    switch (r.Codigo())
                    {
                        case 409:
                            this.Status.GravarLog(gv.꼩꾊(), 1, 0, SolutionCodes.None);
                            HELP208.꽫();
                            return GeneralReturns.Success;
                        case 412:
                            this.Status.GravarLog(gv.꼩꼥() + r.Mensagem(), 1, 0, SolutionCodes.None);
                            HELP208.꽫();
                            return GeneralReturns.Success;
                        case 0:
                        case 500:
                        case 503:
                            this.Status.GravarLog(gv.꼩꽟() + r.Mensagem(), 1, 0, SolutionCodes.None);
                            return GeneralReturns.DranenexParametrosErroServidor;
                        case 200:
                        case 201:
                            // A 200 or 201 becomes Success only if 꽫() returns true; otherwise the
                            // step logs and returns Error.
                            if (HELP208.꽫())
                            {
                                this.Status.GravarLog(gv.꼩꽏(), 1, 0, SolutionCodes.None);
                                return GeneralReturns.Success;
                            }
                            else
                            {
                                this.Status.GravarLog(gv.꼩꽌(), 1, 0, SolutionCodes.None);
                                return GeneralReturns.Error;
                            }
                        default:
                            return GeneralReturns.Error;
                    }
                }

                // Null processing data returns Error with no log entry, unlike the installment
                // step.
                return GeneralReturns.Error;
            }
            catch (Exception e)
            {
                this.Status.GravarLog(gv.꼩꼫() + e.Message, 1, 0, SolutionCodes.None);
                return GeneralReturns.Error;
            }
        }
        /// <summary>
        /// The processing step runs only after an installment Success, and that includes the case
        /// where the check made the installment step skip sending. For example, an installment
        /// response of 503 returns DranenexParametrosErroServidor, and processing is never
        /// attempted.
        /// </summary>
        public GeneralReturns Executa()
        {
            GeneralReturns retorno = GeneralReturns.Error;
            retorno = this.FazRequisicaoEnvioParcela();
            if (retorno == GeneralReturns.Success)
                retorno = this.FazRequisicaoProcessamento();
            return retorno;
        }
    }
}
