namespace atendimento.Compartilhados.Integracao
{
    /// <summary>
    /// The result of validating a layout column (IValidaColunaLayout.Validar). The interface that names it has no implementer or caller in the
    /// project, so nothing reads or sets a member of it and it carries none.
    /// </summary>
    public class ResultadoValidacaoLayout
    {
    }
}
