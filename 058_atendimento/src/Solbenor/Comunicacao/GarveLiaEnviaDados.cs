/*
 * Sends company data actions to GarveLia through SolbenorComunicacaoDis, opening a session from
 * the given credentials before each call and writing failures to SolbenorLog. EnviarDados chooses
 * the path from the action: a conclusion goes to ConcluirEnvio, an insert sends the data and then
 * updates the local GUID table through AtualizarCadastro, and a delete calls the exclusion
 * service. The constructor's accounting data object is used only by the insert path.
 */
using atendimento.Solbenor.Comunicacao.Enums;
using System;
using System.Net;
using atendimento.Solbenor.Comunicacao.Session;
using atendimento.Solbenor.Contabil;
using atendimento.Enums;

namespace atendimento.Solbenor.Comunicacao {
    class GarveLiaEnviaDados {
        /// <summary>
        /// Accounting data access. Only AtualizarCadastro uses it, to update the GUID table after a
        /// successful insert.
        /// </summary>
        private readonly SolbenorDadosContabil dadosContabil;

        public GarveLiaEnviaDados(SolbenorDadosContabil dadosContabil) {
            this.dadosContabil = dadosContabil;
        }

        /// <summary>
        /// The method returns true only when the session opens and the chosen remote call succeeds,
        /// plus the local update for inserts. Example: for a delete, aResponseStatusCode comes back
        /// as Continue, because only the insert call sets it.
        /// </summary>
        public bool EnviarDados(OnvioCredentialsEmpresa credenciais, GarveLiaDadosAcao lDadosAcao, out Guid aChainId, out HttpStatusCode aResponseStatusCode) {
            Guid loaChainId = Guid.Empty;
            Boolean lResultadoEnvio = false;
            // Continue is the default status. It stays unchanged when no insert request is made,
            // such as on a conclusion, a delete or a failed session.
            aResponseStatusCode = HttpStatusCode.Continue;
            // create session
            if (credenciais.CreateSession(credenciais.CodigoEmpresaAtendimento)) {

                // ConcluirEnvio opens its own session, so this path creates a session twice. It
                // also keeps its chain id to itself, so aChainId is returned as Guid.Empty here.
                if (lDadosAcao.isAcaoConcluirEmpresa()) { // casotenha sido informado concluir a empresa, apenas envia evento de conclusao
                    lResultadoEnvio = this.ConcluirEnvio(credenciais, lDadosAcao);
                    if (!lResultadoEnvio) {
                        SolbenorLog.GravarLogTabela("EnviarDados:Erro excluindo dados das empresas para o GarveLia.", null, loaChainId.ToString());
                    }
                } else {
                    // Any type value other than Inserir or Excluir skips both cases. The method
                    // then returns false and writes no log entry.
                    switch (lDadosAcao.getTipo()) {
                        case (int)TipoAcaoGarveLia.Inserir:{ // inclusão de empresa
                                lResultadoEnvio = SolbenorComunicacaoDis.EnviaDadosGarvelia(credenciais, lDadosAcao, out loaChainId, out aResponseStatusCode);
                                if (lResultadoEnvio) {
                                    // A failed local update turns the result to false even though
                                    // the remote send succeeded. No log line is written for that
                                    // failure.
                                    lResultadoEnvio = AtualizarCadastro(lDadosAcao);
                                } else {
                                    SolbenorLog.GravarLogTabela("EnviarDados:Erro enviado dados das empresas para o GarveLia.", null, loaChainId.ToString());
                                }
                            }
                            break;
                        case (int)TipoAcaoGarveLia.Excluir: { // exclusão de empresa
                                lResultadoEnvio = SolbenorComunicacaoDis.ExcluiDadosGarveLia(credenciais, lDadosAcao, out loaChainId);
                                if (!lResultadoEnvio) {
                                    SolbenorLog.GravarLogTabela("EnviarDados:Erro excluindo dados das empresas para o GarveLia.", null, loaChainId.ToString()); 
                                }
                            }
                            break;
                    }
                }
            }
            aChainId = loaChainId;
            return lResultadoEnvio;
        }

        /// <summary>
        /// Returns AtualizaGUIDTabela's result directly, with no logging of its own.
        /// </summary>
        public bool AtualizarCadastro(GarveLiaDadosAcao lDadosAcao) {
            Boolean lResultadoEnvio = false;
            lResultadoEnvio = this.dadosContabil.AtualizaGUIDTabela(lDadosAcao);
            return lResultadoEnvio;
        }

        /// <summary>
        /// Can be called on its own. It logs whether the session fails or the remote conclusion
        /// fails, and it does not expose the chain id it receives.
        /// </summary>
        public bool ConcluirEnvio(OnvioCredentialsEmpresa credenciais, GarveLiaDadosAcao lDadosAcao) {
            Guid loaChainId = Guid.Empty;
            Boolean lResultadoEnvio = false;
            // create session
            if (credenciais.CreateSession(credenciais.CodigoEmpresaAtendimento)) {
                lResultadoEnvio = SolbenorComunicacaoDis.ConcluirEnvioGarveLia(credenciais, lDadosAcao, out loaChainId);
            }
            if(!lResultadoEnvio)
                SolbenorLog.GravarLogTabela("ConcluirEnvio: Erro enviado dados das empresas para o GarveLia.", null, loaChainId.ToString());
            return lResultadoEnvio;
        }
    }
}
