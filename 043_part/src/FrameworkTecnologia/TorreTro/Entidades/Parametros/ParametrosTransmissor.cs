using System;

namespace FrameworkTecnologia.TorreTro.Entidades.Parametros
{
    /// <summary>
    /// The parameters of the job a DeRE transmitter runs for, read from its message (꽷.DadosAcaoOnvioServico): the
    /// period the submission is looked up by, and the JSON of the OAuth data (the action's
    /// parameters, as the DeRE lot query reads them).
    /// </summary>
    public class ParametrosTransmissor
    {
        public ParametrosTransmissor(꽷.DadosAcaoOnvioServico mensagem)
        {
            this.Mensagem = mensagem;
        }

        public 꽷.DadosAcaoOnvioServico Mensagem { get; private set; }

        public DateTime? Produto
        {
            get { return this.Mensagem.DataHoraProximaConsultaOperation(); }
        }

        public string DadosOAuth
        {
            get { return ((꽀.DadosAcaoServico)this.Mensagem).Filtro(); }
        }
    }
}
