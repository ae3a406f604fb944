/*
 * Copies model catalog items into the catalog table of each matching accounting company.
 * Synchronize skips the work when sessionManager.ConsultarStatus() is true, logs any exception
 * without its details, and always returns true. SyncModelInformation ignores items whose 꼩꽅 is the
 * enum default and matches each remaining item's 꼩꼭 against a CodigoSequencialAtendimento from
 * ListarCodigosEmpresa.
 */
using System;

using 꽷;
using TorreTro.Sincronizadores.Garvelia._3.UltimaConsultaImportacao.Entidades;
using gv = a.gv;

namespace 꽫
{
    public class ModelIntegrationSynchronizer
    {
        private AtendimentoRepositorio sessionManager;

        public ModelIntegrationSynchronizer(AtendimentoRepositorio sessionManager)
        {
            this.sessionManager = sessionManager;
        }

        private bool SyncModelInformation(EmpresaModeloGarveLia company)
        {
            var personeity = ContabilIntegrationApi.GetModelIntegrationInformation(company, sessionManager);
            var params_modelo = this.sessionManager.ListarCodigosEmpresa();
            for(int i = 0; i < personeity.Count; i++)
            {
                var personeidade = personeity[i];
                if (personeidade.꼩꽅 != default(atendimento.Solbenor.Comunicacao.Enums.ContabilIntegrationInformationType))
                {
                    // Find takes the first match, and an item with no match is skipped. If the
                    // match's CodigoEmpresaContabil is null, .Value throws; this ends the loop and
                    // Synchronize logs it.
                    var dt = params_modelo.Find(num => num.CodigoSequencialAtendimento == personeidade.꼩꼭);
                    if (dt != null)
                    {
                        ((DbEntity<ContabilCatalogoEntity>)new ContabilCatalogoEntity() { CodigoEmpresa = dt.CodigoEmpresaContabil.Value, CatalogoGuidGarvelia = personeidade.꼩꼪, TipoInformacao = personeidade.꼩꽅, ConteudoXml = personeidade.꼩꽓, VersaoConteudoXml = personeidade.꼩꽧 }).Insert(this.sessionManager.Conexao);
                    }
                }
            }

            return true;
        }

        public bool Synchronize(EmpresaModeloGarveLia company)
        {
            try
            {
                if(!this.sessionManager.ConsultarStatus())
                {
                    this.SyncModelInformation(company);
                }
            }
            catch (Exception)
            {
                GarveLiaMessages.LogSystemError(gv.꼴꽪(), null, null);
            }

            return true;
        }
    }
}
