/*
 * DALegado thread that processes actions through ProcessarAcaoOnvioAPI while keeping the DALegado
 * request controller and error flags. It may log in only when the database reports a manager user.
 */
using System;

namespace atendimento.Transmissao.AtendimentoOnvio.API
{
    class ThreadAcaoOnvioGlobalDALegadoAPI : atendimento.AtendimentoOnvio.OnvioDALegado.ThreadAcaoOnvioDALegado
    {
        public ThreadAcaoOnvioGlobalDALegadoAPI()
        {
            iProcessarAcao = new atendimento.AtendimentoOnvio.ProcessarAcaoOnvioAPI();
        }

        protected override Boolean verificaThreadPodeLogar()
        {
            return this.iInteracaoBanco.isAtendimentoOnvioUsuarioGerente();
        }
    }
}
