namespace Cadastro {
    /// <summary>
    /// Where the product keeps its settings in HKLM: the key the solution center reads the
    /// environment field from.
    /// </summary>
    public class ConfiguracaoRegistro {
        public string CaminhoRegistro { get; } = @"SOFTWARE\Domínio Sistemas Ltda.";
    }
}

namespace Sistema {
    /// <summary>
    /// The licence of the installation, as the agent knows it: its serial number (read from the
    /// database at login, DadosSessao).
    /// </summary>
    public static class Licenca {
        public static string NumeroSerie => atendimento.DadosSessao.isNumeroSerie;
    }
}
