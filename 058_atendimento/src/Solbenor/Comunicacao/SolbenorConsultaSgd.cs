/*
 * Synchronises the local table of GarveLia-enabled companies with the list the Sgd service returns
 * for an office. Each remote company is matched to a stored row, and matched rows get any changed
 * license, export and activation fields written back. Unmatched remote companies are inserted when
 * permitted, and stored rows that no remote company matched are deleted afterwards. BuscaDados
 * wraps the sync, rethrowing TLS errors and logging or handing off the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using atendimento.Solbenor.Comunicacao.Session;
using atendimento.Solbenor.Comunicacao.Enums;
using atendimento.Solbenor.Comunicacao.Models.Sgd;
using atendimento.Solbenor.Comunicacao.Models.Dis;
using atendimento.Solbenor.Contabil;
using atendimento.Solbenor.Contabil.Models;

namespace atendimento.Solbenor.Comunicacao
{
    public class SolbenorConsultaSgd
    {
        private readonly SolbenorDadosContabil dadosContabil;

        public SolbenorConsultaSgd(SolbenorDadosContabil dadosContabil)
        {
            this.dadosContabil = dadosContabil;
        }

        private void BuscaEmpresasGarveLia(int codigoEscritorio) 
        {
            IList<SgdEmpresaDto> informacoesEmpresa = SolbenorComunicacaoSgd.ConsultaInformacoesGarveLia(codigoEscritorio);
            List<GarveLiaEmpresaDao> listaEmpresasGarveLiaBanco = dadosContabil.CarregaListaEmpresasGarveLiaBanco();

            List<GarveLiaEmpresaDao> listaEmpresasGarveLiaBancoEncontradas = new List<GarveLiaEmpresaDao>();

            foreach (SgdEmpresaDto informacao in informacoesEmpresa)
            {
                bool isIgual = false;
                // Match rule: when both the remote and the stored company carry a non-empty guid,
                // they match on guid alone; otherwise they match on attendance code. For a manager
                // user, that code is the one looked up by guid when it is positive, and otherwise
                // the remote CodigoEmpresa. The lookup runs inside the predicate, so it repeats
                // for each stored row tested.
                GarveLiaEmpresaDao dao = listaEmpresasGarveLiaBanco.Find(delegate(GarveLiaEmpresaDao item)
                {
                    long codigoEmpresaAtendimentoISalvar = 0;

                    if (dadosContabil.isAtendimentoSolbenorUsuarioGerente())
                    { 
                        if(informacao.SolbenorClientId != null && informacao.SolbenorClientId != Guid.Empty)
                        {
                            codigoEmpresaAtendimentoISalvar = dadosContabil.getCodiSeqSolbenorEmpresa(informacao.SolbenorClientId);
                        }
                    }

                    if (codigoEmpresaAtendimentoISalvar <= 0)
                    { 
                        //Caso não entre na verificação de usuario gerente, pega o código da empresa de atendimento do WebService.
                        codigoEmpresaAtendimentoISalvar = informacao.CodigoEmpresa;
                    }

                    if (informacao.SolbenorClientId != null && informacao.SolbenorClientId != Guid.Empty && item.GuidSolbenorEmpresa != null && item.GuidSolbenorEmpresa != Guid.Empty)
                    {
                        return item.GuidSolbenorEmpresa == informacao.SolbenorClientId;
                    }

                    return item.CodigoEmpresaAtendimento == codigoEmpresaAtendimentoISalvar;
                });

                if (dao != null)
                {
                    // Recording the row here keeps it from deletion at the end, even if the update
                    // below fails.
                    listaEmpresasGarveLiaBancoEncontradas.Add(dao);

                    // Despite its name, isIgual becomes true when at least one field differed or
                    // was still null, and only then is the row updated. For example, a matching
                    // TipoLicenca with EnviarProdutos still null triggers an update.
                    isIgual = false;
                    if (dao.TipoLicenca != informacao.TipoLicenca || dao.TipoLicenca == null)
                    {
                        dao.TipoLicenca = informacao.TipoLicenca;
                        isIgual = true;
                    }

                    if (dao.EnviarProdutos != informacao.exportarProdutos || dao.EnviarProdutos == null)
                    {
                        dao.EnviarProdutos = informacao.exportarProdutos;
                        isIgual = true;
                    }

                    if (dao.EnviarICMSSimples != informacao.exportarAliquotaIcmsSimplesNacional || dao.EnviarICMSSimples == null)
                    {
                        dao.EnviarICMSSimples = informacao.exportarAliquotaIcmsSimplesNacional;
                        isIgual = true;
                    }

                    if (dao.EnviarICMSInterestadual != informacao.exportarAliquotaIcmsInterestadual || dao.EnviarICMSInterestadual == null)
                    {
                        dao.EnviarICMSInterestadual = informacao.exportarAliquotaIcmsInterestadual;
                        isIgual = true;
                    }

                    if (dao.EnviarFornecedores != informacao.exportarFornecedores || dao.EnviarFornecedores == null)
                    {
                        dao.EnviarFornecedores = informacao.exportarFornecedores;
                        isIgual = true;
                    }

                    if (dao.EnviarClientes != informacao.exportarClientes || dao.EnviarClientes == null)
                    {
                        dao.EnviarClientes = informacao.exportarClientes;
                        isIgual = true;
                    }

                    if (dao.GuidSolbenorEmpresa != informacao.SolbenorClientId || dao.GuidSolbenorEmpresa == null)
                    {
                        dao.GuidSolbenorEmpresa = informacao.SolbenorClientId;
                        isIgual = true;
                    }

                    if (dao.Ativa != (informacao.StatusAtivacao ? 1 : 0) || dao.Ativa == null)
                    {
                        dao.Ativa = informacao.StatusAtivacao ? 1 : 0;
                        isIgual = true;
                    }

                    if (isIgual)
                    {
                        try
                        {
                            // An update failure is logged and the loop moves on to the next remote
                            // company.
                            dadosContabil.AtualizaDados(dao);
                        }
                        catch(Exception ex)
                        {
                            SolbenorLog.GravarLogTabela("BuscaEmpresasGarveLia.AtualizaDados - " + ex.Message);
                        }
                    }
                }
                else
                {
                    // Insertion needs both permiteComunicacao for the license type and
                    // permiteInserirEmpresa. Insert failures are logged per company without
                    // stopping the loop.
                    if (dadosContabil.permiteComunicacao(informacao.TipoLicenca, true) && this.permiteInserirEmpresa(informacao))
                    {
                        try
                        {
                            InserereDados(informacao);
                        }
                        catch(Exception ex)
                        {
                            SolbenorLog.GravarLogTabela("BuscaEmpresasGarveLia.InserereDados - " + ex.Message);
                        }
                    }
                }
            }

            // Every stored row not matched in this pass is deleted by primary key; if the service
            // returns an empty list, that means every stored row. An exception earlier in the
            // method skips this step.
            ExcluiEmpresasGarveLiaBancoNaoEncontradas(listaEmpresasGarveLiaBanco, listaEmpresasGarveLiaBancoEncontradas);
        }

        /// <summary>
        /// Users who are not managers may always insert. For a manager, a Guid.Empty client id is
        /// refused; otherwise the guid must resolve to a positive code through
        /// getCodiSeqSolbenorEmpresa, so a lookup returning 0 refuses the insert.
        /// </summary>
        private bool permiteInserirEmpresa(SgdEmpresaDto informacao)
        {
            long codigoEmpresaAtendimentoISalvar = 0;
            bool enviarExcecaoWebService = true;

            bool isGerente = false;

            if (dadosContabil.isAtendimentoSolbenorUsuarioGerente())
            {
                isGerente = true;
            }


            if (isGerente)
            {
                if (enviarExcecaoWebService && informacao.SolbenorClientId != null && informacao.SolbenorClientId == Guid.Empty)
                {
                    enviarExcecaoWebService = false;
                }

                if (enviarExcecaoWebService)
                {
                    codigoEmpresaAtendimentoISalvar = dadosContabil.getCodiSeqSolbenorEmpresa(informacao.SolbenorClientId);

                    if (codigoEmpresaAtendimentoISalvar <= 0)
                    {
                        enviarExcecaoWebService = false;
                    }
                }
            }

            return enviarExcecaoWebService;
        }

        private void InserereDados(SgdEmpresaDto informacao)
        {
            // The new row takes the remote CodigoEmpresa as its attendance code, not the code
            // looked up by guid. Ativa is stored as 1 or 0 from StatusAtivacao.
            GarveLiaEmpresaDao dao = new GarveLiaEmpresaDao()
            {
                CodigoEmpresaAtendimento = informacao.CodigoEmpresa,
                GuidSolbenorEmpresa = informacao.SolbenorClientId,
                TipoLicenca = informacao.TipoLicenca,
                EnviarClientes = informacao.exportarClientes,
                EnviarFornecedores = informacao.exportarFornecedores,
                EnviarICMSInterestadual = informacao.exportarAliquotaIcmsInterestadual,
                EnviarICMSSimples = informacao.exportarAliquotaIcmsSimplesNacional,
                EnviarProdutos = informacao.exportarProdutos,
                Ativa = informacao.StatusAtivacao ? 1 : 0
            };

            dadosContabil.InsereDados(dao);
        }

        private void ExcluiEmpresasGarveLiaBancoNaoEncontradas(List<GarveLiaEmpresaDao> listaEmpresasGarveLiaBanco, List<GarveLiaEmpresaDao> listaEmpresasGarveLiaBancoEncontradas)
        {
            foreach (GarveLiaEmpresaDao dao in listaEmpresasGarveLiaBanco)
            {
                // Contains checks against the rows collected during matching, which are the same
                // objects taken from this list.
                if (!listaEmpresasGarveLiaBancoEncontradas.Contains(dao))
                {
                    dadosContabil.ApagaDados(dao, Contabil.Database.Attributes.DbProperty.PrimaryKey);
                }
            }
        }

        /// <summary>
        /// TLS errors are rethrown so the caller can raise its TLS alert. Other exceptions stop
        /// here: XML errors are not logged, the rest are logged, and WebExceptions are also passed
        /// to HandleSgdWebException.
        /// </summary>
        public void BuscaDados(int codigoEscritorio)
        {
            try
            {
                BuscaEmpresasGarveLia(codigoEscritorio);
            }
            catch (Exceptions.TLSException et)
            {
                //INDICA PARA DISPARAR ALERTA DE ERRO DE TLS
                throw new Exceptions.TLSException(et.Message);
            }
            catch (Exception ex)
            {
                if (!(ex is System.Xml.XmlException))
                {
                    SolbenorLog.GravarLogTabela(string.Format("Erro buscando empresas habilitadas no GarveLia."));
                }

                //se for um erro de WebException, verifica se é Imcompativle do TLS.
                if (ex is System.Net.WebException)
                {
                    Exceptions.ExceptionHandler.HandleSgdWebException(ex as System.Net.WebException);
                }
                
                // Volta e continua a ser executada a thread.
            }
        }
    }
}
