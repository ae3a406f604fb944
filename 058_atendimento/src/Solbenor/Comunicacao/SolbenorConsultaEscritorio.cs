/*
 * Imports office-level notifications from the Dis service and files each one under the accounting
 * code of the matching local company. BuscaDados runs the import only when isAtendimentoSolbenor
 * is false, and logs any failure instead of throwing.
 */
using atendimento.Solbenor.Comunicacao.Models.Dis;
using atendimento.Solbenor.Comunicacao.Models.Sgd;
using atendimento.Solbenor.Comunicacao.Session;
using atendimento.Solbenor.Contabil;
using atendimento.Solbenor.Contabil.Models;
using System;
using System.Collections.Generic;

namespace atendimento.Solbenor.Comunicacao
{
    public class SolbenorConsultaEscritorio
    {
        private SolbenorDadosContabil dadosContabil;

        public SolbenorConsultaEscritorio(SolbenorDadosContabil dadosContabil)
        {
            this.dadosContabil = dadosContabil;
        }

        /// <summary>
        /// Matches each notification's CompanyCode against the attendance codes loaded from the
        /// database. Notifications of type 0, or with no matching company, are dropped.
        /// </summary>
        private bool BuscaNotificacoes(OnvioCredentialsEscritorio credenciais)
        {
            List<ContabilNotificationV1Dto> listaDadosOnline = SolbenorComunicacaoDis.ConsultaNotificacoes(credenciais);
            List<AtendimentoCodigoEmpresaDao> listaEmpresasAtendimento = dadosContabil.CarregaListaEmpresasAtendimentoBanco();

            AtendimentoCodigoEmpresaDao daoEmpresa;
            GarveLiaNotificacaoDao dao;

            foreach (ContabilNotificationV1Dto notificacao in listaDadosOnline)
            {
                if (notificacao.NotificationType != 0)
                {
                    daoEmpresa = listaEmpresasAtendimento.Find(delegate(AtendimentoCodigoEmpresaDao item)
                    {
                        return item.CodigoEmpresaAtendimento == notificacao.CompanyCode;
                    });
                    if (daoEmpresa != null)
                    {
                        // CodigoEmpresaContabil is read through Value, so a matched company
                        // without an accounting code throws InvalidOperationException, which ends
                        // the loop and is logged by BuscaDados.
                        dao = new GarveLiaNotificacaoDao()
                        {
                            CodigoEmpresa = daoEmpresa.CodigoEmpresaContabil.Value,
                            GarveLiaGuid = notificacao.Id,
                            TipoNotificacao = notificacao.NotificationType,
                            DataNotificacao = notificacao.Date,
                            Descricao = notificacao.Description
                        };

                        dadosContabil.InsereDados(dao);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true whether the import ran, was skipped or failed.
        /// </summary>
        public bool BuscaDados(OnvioCredentialsEscritorio credenciaisEscritorio)
        {
            try
            {
                if (!dadosContabil.isAtendimentoSolbenor())
                {
                    BuscaNotificacoes(credenciaisEscritorio);
                }
            }
            catch (Exception)
            {
                SolbenorLog.GravarLogTabela(string.Format("Erro buscando dados de notificações do escritório no GarveLia."));
                // Volta e continua a ser executada a thread.
            }

            return true;
        }
    }
}
