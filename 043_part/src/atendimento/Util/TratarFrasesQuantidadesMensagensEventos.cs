namespace atendimento.Util
{
    /// <summary>
    /// Hidden text table of the count phrases (singular or plural of the message/event wording)
    /// per destination, in the form of the project's other tables (atendimento/Texts/gv.cs): the
    /// entry of a destination is read from a data resource the project does not have, so it fails
    /// plainly; nothing is decoded or made up.
    /// </summary>
    internal static class TratarFrasesQuantidadesMensagensEventos
    {
        private static readonly string[] hc = new string[System.Enum.GetValues(typeof(atendimento.Enums.DestinationType)).Length];

        public static string ObterPluralSingular(atendimento.Enums.DestinationType destino)
        {
            int indice = System.Array.IndexOf(System.Enum.GetValues(typeof(atendimento.Enums.DestinationType)), destino);
            return (indice >= 0 ? hc[indice] : null) ?? hd(indice, 0, 0);
        }

        private static string hd(int index, int start, int length)
        {
            if (typeof(TratarFrasesQuantidadesMensagensEventos).Assembly.GetManifestResourceStream("atendimento.Util.TratarFrasesQuantidadesMensagensEventos") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos atendimento.Util.TratarFrasesQuantidadesMensagensEventos: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos atendimento.Util.TratarFrasesQuantidadesMensagensEventos: a codificação do recurso não é conhecida.");
        }
    }
}
