namespace svDorleVexRotinasAutomaticas
{
    /// <summary>The outcome a task reports back (VerificacaoMidis): whether it failed and why.</summary>
    public class ResultadoTarefa
    {
        public bool Erro { get; set; }

        public string Mensagem { get; set; }
    }
}
