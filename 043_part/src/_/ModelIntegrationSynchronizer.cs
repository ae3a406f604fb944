using System;

using 꽷;
using gv = a.gv;

namespace 꽫
{
    public class ModelIntegrationSynchronizer
    {
        private 꽫꽜 sessionManager;

        public ModelIntegrationSynchronizer(꽫꽜 sessionManager)
        {
            this.sessionManager = sessionManager;
        }

        private bool SyncModelInformation(꽷꼪 company)
        {
            var personeity = ContabilIntegrationApi.GetModelIntegrationInformation(company, sessionManager);
            var params_modelo = this.sessionManager.꽫();
            // Entries are saved only when a matching local model parameter exists. Unmatched
            // entries and entries with the default type are dropped.
            for(int i = 0; i < personeity.Count; i++)
            {
                var personeidade = personeity[i];
                if (personeidade.꼩꽅 != default(atendimento.Solbenor.Comunicacao.Enums.ContabilIntegrationInformationType))
                {
                    var dt = params_modelo.Find(num => num.꼩꽋 == personeidade.꼩꼭);
                    if (dt != null)
                    {
                        ((꽷꽔<꽫꾇>)new 꽫꾇() { 꼩꾗 = dt.꼩꽇.Value, 꼩꽯 = personeidade.꼩꼪, 꼩꽻 = personeidade.꼩꽅, 꼩꽥 = personeidade.꼩꽓, 꼩꽸 = personeidade.꼩꽧 }).꽀(this.sessionManager.꾅꽝);
                    }
                }
            }

            return true;
        }

        public bool Synchronize(꽷꼪 company)
        {
            try
            {
                // Model sync runs only when this session check is false. Any error is logged and
                // true is still returned.
                if(!this.sessionManager.꽰())
                {
                    this.SyncModelInformation(company);
                }
            }
            catch (Exception)
            {
                꽫꼾.꽀(gv.꼴꽪(), null, null);
            }

            return true;
        }
    }
}
