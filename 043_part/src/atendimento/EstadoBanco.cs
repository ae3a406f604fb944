namespace atendimento
{
    /// <summary>
    /// The values are implicit: Desconhecido 0, Ok 1, Lento 2, Travado 3, Indisponivel 4,
    /// IndisponivelTemporario 5; Disponivel is Ok. Desconhecido is the default. Inserting or
    /// reordering members changes every number after the
    /// change, which affects any stored value or ordering comparison.
    /// </summary>
    public enum EstadoBanco
    {
        Desconhecido,
        Ok,
        Lento,
        Travado,
        Indisponivel,
        Disponivel = Ok,
        IndisponivelTemporario = 5,
        // The database did not answer in time.
        Timeout = 6,
    }
}
namespace atendimento.AtendimentoOnvio.Publicacao.Util.Enum
{
    /// <summary>
    /// The values are implicit (0, 1, 2), so the default is DranenexProcessos.
    /// </summary>
    public enum TipoContrato
    {
        DranenexProcessos,
        Chatbot,
        DranenexExpress
    }
}
namespace atendimento.AtendimentoOnvio.Publicacao.StaticFiles
{
    /// <summary>
    /// The values start at 1, so default(AccessType) is 0 and matches no member.
    /// </summary>
    public enum AccessType
    {
        Open = 1,
        Secure = 2,
        Company = 3
    }
}
namespace atendimento.AtendimentoOnvio.Publicacao.StaticFiles
{
    /// <summary>
    /// The values start at 1, so default(CategoryType) is 0 and matches no member.
    /// </summary>
    public enum CategoryType
    {
        NoCategory = 1,
        Category = 2,
        SubCategory = 3
    }
}
namespace atendimento.AtendimentoOnvio.PortalEmpregado.Banco
{
    /// <summary>
    /// This enum has the same members and values as Custos.Banco.StatusLimpezaDados, but it is a
    /// separate type. Converting between the two needs a cast.
    /// </summary>
    public enum StatusLimpezaDados
    {
        NaoExecutarLimpeza,
        ExecutarLimpeza,
        LimpezaConcluida
    }
}
namespace atendimento.AtendimentoOnvio.Custos.Banco
{
    /// <summary>
    /// This is separate from PortalEmpregado.Banco.StatusLimpezaDados even though the members
    /// match. A change to one does not carry over to the other.
    /// </summary>
    public enum StatusLimpezaDados
    {
        NaoExecutarLimpeza,
        ExecutarLimpeza,
        LimpezaConcluida
    }
}
