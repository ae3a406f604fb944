/*
 * Holds the tuning settings for an initial routine load (batch sizes, pauses, retry limits,
 * timeouts, and reconciliation and deletion-sweep options) and builds them from values under
 * HKEY_LOCAL_MACHINE. The static factory 꽄 opens the key and fills a new instance through the
 * setters, using LerAmbiente, LerInteiro and LerBooleano. Each reader falls back to a default when
 * the key or value is missing or cannot be parsed. If reading throws, the factory returns an
 * instance holding only the field initializers plus a host built from a.gv.꼨꾋(). Callers read the
 * getters and use 꾅 to turn the backoff settings into retry delays.
 */
using System;
using Microsoft.Win32;


namespace 꽒 {
    public class ConfiguracaoCargaInicialRotinas {
        private const string CaminhoRegistro = "SOFTWARE\\Domínio Sistemas Ltda.\\DorleVex";
        public const string 꽣꼤 = "environment";
        public const string 꽣꽙 = "CargaInicialRotinas.LoteTamanho";
        public const string 꽣꾀 = "CargaInicialRotinas.DelayEntreItensMs";
        public const string 꽣꽺 = "CargaInicialRotinas.MaxTentativas";
        public const string 꽣꼞 = "CargaInicialRotinas.BackoffInicialMs";
        public const string 꽣꼢 = "CargaInicialRotinas.DryRun";
        public const string 꽣꾏 = "CargaInicialRotinas.ReconciliacaoHabilitada";
        public const string 꽣꽈 = "CargaInicialRotinas.TimeoutSegundos";
        public const string 꽣꾓 = "CargaInicialRotinas.IntervaloReavaliacaoMinutos";
        public const string 꽃꽀 = "CargaInicialRotinas.ExclusaoHabilitada";
        public const string 꽃꽫 = "CargaInicialRotinas.IntervaloVarreduraExclusaoMinutos";
        public const string 꽃꼻 = "CargaInicialRotinas.TamanhoPaginaExclusao";
        public const string 꽃꼨 = "CargaInicialRotinas.LoteTamanhoExclusao";

        private const string PrefixoHost = "dw-rotauto-";
        private const string SufixoHost = "-int.provedor.example";

        // Valores de fallback - usados quando a chave do registro nao existe ou falha a leitura.
        public const string 꽃꽷 = "prod";
        public const string 꽃꽇 = "qed";
        public const int 꽃꽋 = 20;
        public const int 꽃꽰 = 500;
        public const int 꽃꾅 = 5;
        public const int 꽃꼲 = 1000;
        public const int 꽃꽿 = 30000;
        public const bool 꽃꾉 = false;
        public const bool 꽃꽄 = true;
        public const int 꽃꼵 = 30;
        public const int 꽃꾐 = 60;

        public const bool 꽃꽪 = true;
        public const int 꽃꼰 = 30;
        public const int 꽃꾃 = 200;
        public const int 꽃꽩 = 20;

        /// <summary>
        /// Stays null until it is assigned, but both paths of 꽄 set it through MontarHost, so
        /// instances returned by 꽄 never hold null here.
        /// </summary>
        private string hostAmbiente;
        private bool dryRun;

        /// <summary>
        /// When 꽄 takes its exception path it only sets the host, so a caller gets these
        /// initializers, and dryRun stays false.
        /// </summary>
        private int loteTamanho = 20;
        private int delayEntreItensMs = 500;
        private int maxTentativas = 5;
        private int backoffInicialMs = 1000;
        private int backoffMaximoMs = 30000;
        private int timeoutSegundos = 30;
        private bool reconciliacaoHabilitada = true;
        private int intervaloReavaliacaoMinutos = 60;

        private bool exclusaoHabilitada = true;
        private int intervaloVarreduraExclusaoMinutos = 30;
        private int tamanhoPaginaExclusao = 200;
        private int loteTamanhoExclusao = 20;

        public string 꽀() {
            return hostAmbiente;
        }


        /// <summary>
        /// Accessors are overloaded by parameter type: 꽀(string) sets the host, 꽀(int) sets
        /// loteTamanho and 꽀(bool) sets dryRun. Changing an argument's type at a call site silently
        /// sends it to a different field.
        /// </summary>
        public void 꽀(string value) {
            hostAmbiente = value;
        }

        public int 꽫() {
            return loteTamanho;
        }

        public void 꽀(int value) {
            loteTamanho = value;
        }

        public int 꼻() {
            return delayEntreItensMs;
        }

        public void 꽫(int value) {
            delayEntreItensMs = value;
        }

        public int 꼨() {
            return maxTentativas;
        }

        public void 꼻(int value) {
            maxTentativas = value;
        }

        public int 꽒() {
            return backoffInicialMs;
        }

        public void 꼨(int value) {
            backoffInicialMs = value;
        }

        public int 꾈() {
            return backoffMaximoMs;
        }

        public void 꽒(int value) {
            backoffMaximoMs = value;
        }

        public bool 꽷() {
            return dryRun;
        }

        public void 꽀(bool value) {
            dryRun = value;
        }

        public int 꽇() {
            return timeoutSegundos;
        }

        public void 꾈(int value) {
            timeoutSegundos = value;
        }

        public bool 꽋() {
            return reconciliacaoHabilitada;
        }

        public void 꽫(bool value) {
            reconciliacaoHabilitada = value;
        }

        public int 꽰() {
            return intervaloReavaliacaoMinutos;
        }

        public void 꽷(int value) {
            intervaloReavaliacaoMinutos = value;
        }

        public bool 꾅() {
            return exclusaoHabilitada;
        }

        public void 꼻(bool value) {
            exclusaoHabilitada = value;
        }

        public int 꼲() {
            return intervaloVarreduraExclusaoMinutos;
        }

        public void 꽇(int value) {
            intervaloVarreduraExclusaoMinutos = value;
        }

        public int 꽿() {
            return tamanhoPaginaExclusao;
        }

        public void 꽋(int value) {
            tamanhoPaginaExclusao = value;
        }

        public int 꾉() {
            return loteTamanhoExclusao;
        }

        public void 꽰(int value) {
            loteTamanhoExclusao = value;
        }

        // ---- Leitura da configuracao ----

        public static ConfiguracaoCargaInicialRotinas 꽄() {
            try {
                // OpenSubKey returns null when the key is missing instead of throwing, and using
                // accepts a null resource. The null then reaches the readers, whose ?. chains give
                // every setting its default.
                using (RegistryKey k = Registry.LocalMachine.OpenSubKey(a.gv.꽰꼲())) {
                    ConfiguracaoCargaInicialRotinas c = new ConfiguracaoCargaInicialRotinas();
                    c.꽀(LerAmbiente(k));
                    // The last argument of LerInteiro is a floor. A stored 0 becomes 1 here, and a
                    // missing or non-numeric value yields the default 꽃꽋.
                    c.꽀(LerInteiro(k, a.gv.꽢꽑(), 꽃꽋, 1));
                    // This floor is 0, so a zero pause between items is allowed, unlike the other
                    // integer settings.
                    c.꽫(LerInteiro(k, a.gv.꽢꽂(), 꽃꽰, 0));
                    c.꼻(LerInteiro(k, a.gv.꽢꾄(), 꽃꾅, 1));     // retry >= 1 garante pelo menos uma tentativa
                    c.꼨(LerInteiro(k, a.gv.꽢꼬(), 꽃꼲, 1));
                    c.꽀(LerBooleano(k, a.gv.꽢꽭(), false));
                    c.꽫(LerBooleano(k, a.gv.꽢꽱(), true));
                    c.꾈(LerInteiro(k, a.gv.꽢꾖(), 30, 1));
                    c.꽷(LerInteiro(k, a.gv.꽢꾎(), 꽃꾐, 1));
                    c.꼻(LerBooleano(k, a.gv.꽢꾌(), true));
                    c.꽇(LerInteiro(k, a.gv.꽢꼤(), 30, 1));
                    c.꽋(LerInteiro(k, a.gv.꽢꽙(), 꽃꾃, 1));
                    c.꽰(LerInteiro(k, a.gv.꽢꾀(), 20, 1));
                    return c;
                }
            } catch (Exception) {                             // fallback ao default so se o registro falhar inteiro
                // Reached only when an exception is thrown. A missing key is handled by the normal
                // path above.
                ConfiguracaoCargaInicialRotinas s = new ConfiguracaoCargaInicialRotinas();
                s.꽀(MontarHost(a.gv.꼨꾋()));
                return s;
            }
        }

        private static string LerAmbiente(RegistryKey chave) {
            // A null key, a missing value or blank text leaves null or empty here. Trimming and
            // lowercasing happen before the ordinal prefix check.
            string valor = chave?.GetValue(a.gv.꼰꽧())?.ToString()?.Trim().ToLowerInvariant();
            // There are only two outcomes. Empty text, or text starting with a.gv.꼨꾋(), maps to
            // that value, and any other text, including a typo, maps to a.gv.꼨꾔().
            return MontarHost(string.IsNullOrEmpty(valor) || valor.StartsWith(a.gv.꼨꾋(), StringComparison.Ordinal) ? a.gv.꼨꾋() : a.gv.꼨꾔());
        }

        private static string MontarHost(string ambiente) {
            // Plain concatenation with no separator added between the three pieces.
            return a.gv.꽢꽺() + ambiente + a.gv.꽢꼞();
        }

        private static int LerInteiro(RegistryKey chave, string nome, int padrao, int minimo) {
            string texto = chave?.GetValue(nome)?.ToString();
            int valor;
            // Surrounding spaces are trimmed before parsing, so " 40 " gives 40, while "40ms"
            // fails and returns padrao.
            if (string.IsNullOrWhiteSpace(texto) || !int.TryParse(texto.Trim(), out valor)) {
                return padrao;
            }

            // The clamp applies only from below. With minimo 1, "-3" becomes 1, and no upper bound
            // is enforced.
            if (valor >= minimo) return valor;
            return minimo;
        }

        private static bool LerBooleano(RegistryKey chave, string nome, bool padrao) {
            string texto = chave?.GetValue(nome)?.ToString();
            bool valor;
            // bool.TryParse accepts only "true" or "false", ignoring case, so "1" falls back to
            // padrao.
            if (string.IsNullOrWhiteSpace(texto) || !bool.TryParse(texto.Trim(), out valor)) {
                return padrao;
            }

            return valor;
        }

        // Backoff exponencial truncado: att=1 -> base, att=2 -> 2*base, dobrando ate o teto.
        public int 꾅(int att) {
            // An att of 0 or less behaves like the first attempt and yields the base delay.
            int expoente = Math.Max(0, att - 1);
            double fator = Math.Pow(2d, expoente);
            // The ceiling is never below the base, so if backoffMaximoMs is set below
            // backoffInicialMs every delay equals the base.
            int teto = Math.Max(꾈(), 꽒());
            // The math is done in double so large powers cannot overflow int. With base 1000 and
            // ceiling 30000, att=3 gives 4000, and att=6 gives 32000, which is clamped to 30000.
            double atraso = Math.Min((double)꽒() * fator, teto);
            if (!(atraso > int.MaxValue)) return (int)atraso;
            return int.MaxValue;
        }
    }
}
