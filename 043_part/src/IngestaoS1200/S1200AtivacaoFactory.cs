namespace IngestaoS1200
{
    using System;
    using Atendimento;

    /// <summary>
    /// Builds the activation group (EventoAtivado) of an event: from its three values, or derived
    /// from a date and a second value (the alteration's EFD start, or the pending row's type). No
    /// date, no derivable activation: null, and the callers send or queue none. A derived
    /// activation carries the date (in the pipeline's date mask), the second value and the active
    /// indicator, the indicator an inclusion's activation carries too.
    /// </summary>
    internal static class S1200AtivacaoFactory
    {
        public static EventoAtivado Criar(string codigo, string versao, string identificacao)
        {
            return new EventoAtivado { NToolCid = codigo, NToolVer = versao, NToolIp = identificacao };
        }

        public static EventoAtivado Criar(DateTime? data, string complemento)
        {
            if (!data.HasValue)
            {
                return null;
            }

            return Criar(data.Value.ToString(Recursos.Textos.MascaraData()), complemento, Recursos.Textos.ValorIndicadorAtivo());
        }
    }
}
