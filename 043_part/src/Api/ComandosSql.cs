/*
 * Builds SQL command text as plain strings. Each method appends, in a fixed order, fragments
 * returned by static methods of a.gv into a fresh StringBuilder and returns the result. The
 * methods are static and independent, so nothing is shared between calls, and no command is opened
 * or executed here; callers run the returned text elsewhere. The overloads without parameters
 * produce text made only of fragments. The overloads taking valor splice the caller's value
 * between two fragments, so the order of the Append calls is exactly the order of the resulting
 * text.
 */
using System.Text;

namespace Api {
    /// <summary>
    /// Several names exist both with and without valor (Comando01 through Comando05), so the
    /// parameter list, not the name, decides which text is built.
    /// </summary>
    public class ComandosSql {
        /// <summary>
        /// Takes no input, so every call returns the same text as long as the a.gv fragments do not
        /// change. Some fragments are appended more than once in this sequence, such as 꽗꽴, 꽗꼟, 꽗꾒,
        /// 꽗꼜, 꽗꽠 and 꽗꼽. Each Append call adds its own copy, so removing what looks like a
        /// repeated call changes the text.
        /// </summary>
        public static string Comando01() {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽗꼳());
            sql.Append(a.gv.꽗꼙());
            sql.Append(a.gv.꽗꽡());
            sql.Append(a.gv.꽗꽽());
            sql.Append(a.gv.꽗꽘());
            sql.Append(a.gv.꽗꼝());
            sql.Append(a.gv.꽗꽶());
            sql.Append(a.gv.꽗꽊());
            sql.Append(a.gv.꽗꽲());
            sql.Append(a.gv.꽗꾇());
            sql.Append(a.gv.꽗꽴());
            sql.Append(a.gv.꽗꾕());
            sql.Append(a.gv.꽗꽬());
            sql.Append(a.gv.꽗꽴());
            sql.Append(a.gv.꽗꽕());
            sql.Append(a.gv.꽗꼶());
            sql.Append(a.gv.꽗꼟());
            sql.Append(a.gv.꽗꾒());
            sql.Append(a.gv.꽗꽞());
            sql.Append(a.gv.꽗꼧());
            sql.Append(a.gv.꽗꽝());
            sql.Append(a.gv.꽗꼟());
            sql.Append(a.gv.꽗꾒());
            sql.Append(a.gv.꽗꼜());
            sql.Append(a.gv.꽗꽠());
            sql.Append(a.gv.꽗꼽());
            sql.Append(a.gv.꽗꼡());
            sql.Append(a.gv.꽗꼟());
            sql.Append(a.gv.꽗꾒());
            sql.Append(a.gv.꽗꼜());
            sql.Append(a.gv.꽗꽠());
            sql.Append(a.gv.꽗꼽());
            sql.Append(a.gv.꽗꼯());
            sql.Append(a.gv.꽗꼿());
            sql.Append(a.gv.꽗꽔());
            sql.Append(a.gv.꽗꽉());
            return sql.ToString();
        }
        /// <summary>
        /// Before valor is inserted, every single quote in it is doubled. For example, O'Neil
        /// becomes O''Neil. Inside a single-quoted SQL literal, a doubled quote stands for one
        /// quote character and does not end the literal.
        /// </summary>
        public static string Comando01(string valor) {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽗꼳());
            sql.Append(a.gv.꽗꼷());
            sql.Append(a.gv.꽗꼼());
            sql.Append(a.gv.꽗꽚());
            sql.Append(a.gv.꽗꼪());
            sql.Append(a.gv.꽗꽓());
            sql.Append(a.gv.꽗꽨());
            sql.Append(a.gv.꽗꼿());
            sql.Append(a.gv.꽗꽅());
            // The null-conditional call yields null when valor is null, and string concatenation
            // treats null as empty. A null valor therefore leaves just the 꽗꽧 fragment with
            // nothing after it, instead of throwing.
            sql.Append(a.gv.꽗꽧() + valor?.Replace("'", "''"));
            sql.Append(a.gv.꽗꾁());
            sql.Append(a.gv.꽗꼭());
            sql.Append(a.gv.꽗꼛());
            return sql.ToString();
        }
        /// <summary>
        /// Follows the same pattern as Comando01(string) with its own fragment sequence. Both
        /// methods open with 꽗꼳 and put the escaped value right after 꽗꽧.
        /// </summary>
        public static string Comando02(string valor) {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽗꼳());
            sql.Append(a.gv.꽗꼸());
            sql.Append(a.gv.꽗꾆());
            sql.Append(a.gv.꽗꽚());
            sql.Append(a.gv.꽗꼪());
            sql.Append(a.gv.꽗꽁());
            sql.Append(a.gv.꽗꼿());
            sql.Append(a.gv.꽗꽳());
            // Quotes are doubled here as well, so a value of a'b'c is inserted as a''b''c, and a
            // null value adds nothing.
            sql.Append(a.gv.꽗꽧() + valor?.Replace("'", "''"));
            sql.Append(a.gv.꽗꾁());
            sql.Append(a.gv.꽗꽛());
            sql.Append(a.gv.꽗꼛());
            return sql.ToString();
        }
        /// <summary>
        /// Here valor goes directly after the 꽗꽭 fragment without passing through Replace, so it
        /// appears in the text exactly as received. The same holds for Comando04(string) through
        /// Comando08(string).
        /// </summary>
        public static string Comando03(string valor) {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽗꽑());
            sql.Append(a.gv.꽗꽂());
            sql.Append(a.gv.꽗꾄());
            sql.Append(a.gv.꽗꼬());
            // If valor is null, the + operator appends only the fragment, giving the same text as
            // an empty string would.
            sql.Append(a.gv.꽗꽭() + valor);
            sql.Append(a.gv.꽗꽱());
            sql.Append(a.gv.꽗꾖());
            return sql.ToString();
        }
        /// <summary>
        /// Has the same shape as Comando03(string): 꽗꽑 and 꽗꾄 come before the value, and 꽗꽭 and 꽗꽱
        /// surround it. Only the fragments in between and the last one appended differ.
        /// </summary>
        public static string Comando04(string valor) {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽗꽑());
            sql.Append(a.gv.꽗꾎());
            sql.Append(a.gv.꽗꾄());
            sql.Append(a.gv.꽗꾌());
            sql.Append(a.gv.꽗꽭() + valor);
            sql.Append(a.gv.꽗꽱());
            sql.Append(a.gv.꽗꼤());
            return sql.ToString();
        }
        /// <summary>
        /// Five Append calls come before the one carrying valor and two after it, one more leading
        /// fragment than Comando03(string).
        /// </summary>
        public static string Comando05(string valor) {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽗꽑());
            sql.Append(a.gv.꽗꽙());
            sql.Append(a.gv.꽗꾄());
            sql.Append(a.gv.꽗꾀());
            sql.Append(a.gv.꽗꽺());
            sql.Append(a.gv.꽗꽭() + valor);
            sql.Append(a.gv.꽗꽱());
            sql.Append(a.gv.꽗꼞());
            return sql.ToString();
        }
        /// <summary>
        /// Opens with 꽗꽑 and inserts after 꽗꽭 like Comando03(string), but draws most other
        /// fragments from the 꽮 group. It ends with 꽮꽰, the same closing fragment used by
        /// Comando08(string) and Comando02().
        /// </summary>
        public static string Comando06(string valor) {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽗꽑());
            sql.Append(a.gv.꽗꼢());
            sql.Append(a.gv.꽗꾏());
            sql.Append(a.gv.꽗꽈());
            sql.Append(a.gv.꽗꾄());
            sql.Append(a.gv.꽗꾓());
            sql.Append(a.gv.꽮꽀());
            sql.Append(a.gv.꽮꽫());
            sql.Append(a.gv.꽮꼻());
            sql.Append(a.gv.꽮꼨());
            // This is the second append of 꽮꽫 in this method; both copies end up in the text.
            sql.Append(a.gv.꽮꽫());
            sql.Append(a.gv.꽮꽒());
            sql.Append(a.gv.꽮꾈());
            sql.Append(a.gv.꽮꽷());
            sql.Append(a.gv.꽗꽭() + valor);
            sql.Append(a.gv.꽮꽇());
            sql.Append(a.gv.꽮꽋());
            sql.Append(a.gv.꽮꽰());
            return sql.ToString();
        }
        /// <summary>
        /// Nine Append calls precede the one carrying valor, and the method closes with 꽗꽱 and 꽗꼤,
        /// exactly as Comando04(string) does.
        /// </summary>
        public static string Comando07(string valor) {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽗꽑());
            sql.Append(a.gv.꽮꾅());
            sql.Append(a.gv.꽮꼲());
            sql.Append(a.gv.꽮꽿());
            sql.Append(a.gv.꽮꾉());
            sql.Append(a.gv.꽮꽄());
            sql.Append(a.gv.꽮꼵());
            sql.Append(a.gv.꽮꾐());
            sql.Append(a.gv.꽮꽪());
            sql.Append(a.gv.꽗꽭() + valor);
            sql.Append(a.gv.꽗꽱());
            sql.Append(a.gv.꽗꼤());
            return sql.ToString();
        }
        /// <summary>
        /// Sixteen fragments come before the value and five after it, with the value again placed
        /// right after 꽗꽭.
        /// </summary>
        public static string Comando08(string valor) {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽗꽑());
            sql.Append(a.gv.꽮꼰());
            sql.Append(a.gv.꽮꾃());
            sql.Append(a.gv.꽮꽩());
            sql.Append(a.gv.꽮꼠());
            sql.Append(a.gv.꽮꽍());
            sql.Append(a.gv.꽮꼴());
            sql.Append(a.gv.꽮꽿());
            sql.Append(a.gv.꽮꽗());
            sql.Append(a.gv.꽮꽮());
            sql.Append(a.gv.꽮꽣());
            sql.Append(a.gv.꽮꽃());
            sql.Append(a.gv.꽮꽦());
            sql.Append(a.gv.꽮꽎());
            sql.Append(a.gv.꽮꽼());
            sql.Append(a.gv.꽮꽵());
            sql.Append(a.gv.꽗꽭() + valor);
            sql.Append(a.gv.꽗꽱());
            sql.Append(a.gv.꽮꼹());
            sql.Append(a.gv.꽮꼺());
            sql.Append(a.gv.꽮꼥());
            sql.Append(a.gv.꽮꽰());
            return sql.ToString();
        }
        /// <summary>
        /// Unlike Comando03(string) through Comando08(string), this method inserts valor after 꽮꽟
        /// instead of 꽗꽭. It still closes with 꽗꽱 and 꽗꼤.
        /// </summary>
        public static string Comando09(string valor) {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽗꽑());
            sql.Append(a.gv.꽮꼦());
            sql.Append(a.gv.꽮꽆());
            sql.Append(a.gv.꽮꽏());
            sql.Append(a.gv.꽮꽿());
            sql.Append(a.gv.꽮꾑());
            sql.Append(a.gv.꽮꼱());
            sql.Append(a.gv.꽮꾊());
            sql.Append(a.gv.꽮꽟() + valor);
            sql.Append(a.gv.꽗꽱());
            sql.Append(a.gv.꽗꼤());
            return sql.ToString();
        }
        /// <summary>
        /// Appends fifteen fixed fragments ending in 꽮꽰, so the result is constant between calls.
        /// It shares no code with Comando02(string).
        /// </summary>
        public static string Comando02() {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽗꽑());
            sql.Append(a.gv.꽮꽌());
            sql.Append(a.gv.꽮꼫());
            sql.Append(a.gv.꽮꽤());
            sql.Append(a.gv.꽗꾄());
            sql.Append(a.gv.꽮꾂());
            sql.Append(a.gv.꽮꽖());
            sql.Append(a.gv.꽮꾔());
            sql.Append(a.gv.꽮꽢());
            sql.Append(a.gv.꽮꾋());
            sql.Append(a.gv.꽮꽐());
            sql.Append(a.gv.꽮꼾());
            sql.Append(a.gv.꽮꼩());
            sql.Append(a.gv.꽮꼘());
            sql.Append(a.gv.꽮꽰());
            return sql.ToString();
        }
        /// <summary>
        /// Appends forty-four fixed fragments, all from the 꽮 group; no caller input reaches this
        /// text.
        /// </summary>
        public static string Comando03() {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽮꼣());
            sql.Append(a.gv.꽮꼮());
            sql.Append(a.gv.꽮꾗());
            sql.Append(a.gv.꽮꽯());
            sql.Append(a.gv.꽮꽻());
            sql.Append(a.gv.꽮꽥());
            sql.Append(a.gv.꽮꽸());
            sql.Append(a.gv.꽮꼚());
            sql.Append(a.gv.꽮꽹());
            sql.Append(a.gv.꽮꽜());
            sql.Append(a.gv.꽮꽾());
            sql.Append(a.gv.꽮꾍());
            sql.Append(a.gv.꽮꼳());
            sql.Append(a.gv.꽮꼙());
            sql.Append(a.gv.꽮꽡());
            sql.Append(a.gv.꽮꽽());
            sql.Append(a.gv.꽮꽘());
            sql.Append(a.gv.꽮꼝());
            sql.Append(a.gv.꽮꽶());
            sql.Append(a.gv.꽮꽊());
            sql.Append(a.gv.꽮꽲());
            sql.Append(a.gv.꽮꾇());
            sql.Append(a.gv.꽮꽴());
            sql.Append(a.gv.꽮꾕());
            sql.Append(a.gv.꽮꽬());
            sql.Append(a.gv.꽮꽕());
            sql.Append(a.gv.꽮꼶());
            sql.Append(a.gv.꽮꼟());
            sql.Append(a.gv.꽮꾒());
            sql.Append(a.gv.꽮꽞());
            sql.Append(a.gv.꽮꼧());
            sql.Append(a.gv.꽮꽝());
            sql.Append(a.gv.꽮꼜());
            sql.Append(a.gv.꽮꽠());
            sql.Append(a.gv.꽮꼽());
            sql.Append(a.gv.꽮꼡());
            sql.Append(a.gv.꽮꼯());
            sql.Append(a.gv.꽮꼿());
            sql.Append(a.gv.꽮꽔());
            sql.Append(a.gv.꽮꽉());
            sql.Append(a.gv.꽮꼷());
            sql.Append(a.gv.꽮꼼());
            sql.Append(a.gv.꽮꽚());
            sql.Append(a.gv.꽮꼪());
            return sql.ToString();
        }
        /// <summary>
        /// Uses only 꽮 fragments. The value follows 꽮꼛, and two fragments come after it.
        /// </summary>
        public static string Comando10(string valor) {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽮꽓());
            sql.Append(a.gv.꽮꽨());
            sql.Append(a.gv.꽮꽅());
            sql.Append(a.gv.꽮꽧());
            sql.Append(a.gv.꽮꾁());
            sql.Append(a.gv.꽮꼭());
            sql.Append(a.gv.꽮꼛() + valor);
            sql.Append(a.gv.꽮꼸());
            sql.Append(a.gv.꽮꾆());
            return sql.ToString();
        }
        /// <summary>
        /// Comando11, Comando12 and Comando13 start with the same seven fragments (꽮꽁 through 꽮꼬)
        /// and insert valor after 꽮꼤. Each method repeats those calls itself, so editing the shared
        /// start in one method leaves the others unchanged.
        /// </summary>
        public static string Comando11(string valor) {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽮꽁());
            sql.Append(a.gv.꽮꽳());
            sql.Append(a.gv.꽮꽛());
            sql.Append(a.gv.꽮꽑());
            sql.Append(a.gv.꽮꽂());
            sql.Append(a.gv.꽮꾄());
            sql.Append(a.gv.꽮꼬());
            sql.Append(a.gv.꽮꽭());
            sql.Append(a.gv.꽮꽱());
            sql.Append(a.gv.꽮꾖());
            sql.Append(a.gv.꽮꾎());
            sql.Append(a.gv.꽮꾌());
            sql.Append(a.gv.꽮꼤() + valor);
            sql.Append(a.gv.꽮꽙());
            sql.Append(a.gv.꽮꾀());
            sql.Append(a.gv.꽮꽺());
            return sql.ToString();
        }
        /// <summary>
        /// Differs from Comando11 in the fragments just before valor. It ends with 꽮꽈, 꽮꾓 and 꽮꽺,
        /// the same tail as Comando13.
        /// </summary>
        public static string Comando12(string valor) {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽮꽁());
            sql.Append(a.gv.꽮꽳());
            sql.Append(a.gv.꽮꽛());
            sql.Append(a.gv.꽮꽑());
            sql.Append(a.gv.꽮꽂());
            sql.Append(a.gv.꽮꾄());
            sql.Append(a.gv.꽮꼬());
            sql.Append(a.gv.꽮꼞());
            sql.Append(a.gv.꽮꼢());
            sql.Append(a.gv.꽮꾖());
            sql.Append(a.gv.꽮꾏());
            sql.Append(a.gv.꽮꾌());
            sql.Append(a.gv.꽮꼤() + valor);
            sql.Append(a.gv.꽮꽈());
            sql.Append(a.gv.꽮꾓());
            sql.Append(a.gv.꽮꽺());
            return sql.ToString();
        }
        /// <summary>
        /// Has the same start and tail as Comando12. Between them, 꽣꽀, 꽣꽫 and 꽣꼻 replace three
        /// fragments, while 꽮꾖, 꽮꾌 and the 꽮꼤 insertion point stay.
        /// </summary>
        public static string Comando13(string valor) {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽮꽁());
            sql.Append(a.gv.꽮꽳());
            sql.Append(a.gv.꽮꽛());
            sql.Append(a.gv.꽮꽑());
            sql.Append(a.gv.꽮꽂());
            sql.Append(a.gv.꽮꾄());
            sql.Append(a.gv.꽮꼬());
            sql.Append(a.gv.꽣꽀());
            sql.Append(a.gv.꽣꽫());
            sql.Append(a.gv.꽮꾖());
            sql.Append(a.gv.꽣꼻());
            sql.Append(a.gv.꽮꾌());
            sql.Append(a.gv.꽮꼤() + valor);
            sql.Append(a.gv.꽮꽈());
            sql.Append(a.gv.꽮꾓());
            sql.Append(a.gv.꽮꽺());
            return sql.ToString();
        }
        /// <summary>
        /// Nine fragments precede the one carrying valor (꽣꽿), and the text ends with 꽮꽈 and 꽣꾉.
        /// </summary>
        public static string Comando14(string valor) {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽣꼨());
            sql.Append(a.gv.꽣꽒());
            sql.Append(a.gv.꽣꾈());
            sql.Append(a.gv.꽣꽷());
            sql.Append(a.gv.꽣꽇());
            sql.Append(a.gv.꽣꽋());
            sql.Append(a.gv.꽣꽰());
            sql.Append(a.gv.꽣꾅());
            sql.Append(a.gv.꽣꼲());
            sql.Append(a.gv.꽣꽿() + valor);
            sql.Append(a.gv.꽮꽈());
            sql.Append(a.gv.꽣꾉());
            return sql.ToString();
        }
        /// <summary>
        /// Comando15 through Comando18 share a pattern: each starts with 꽣꽄, puts valor right after
        /// 꽣꾃 and appends two fragments after it. Comando15 and Comando17 differ only in the
        /// fragment just before 꽣꾃, which is 꽣꼰 here and 꽣꽮 there.
        /// </summary>
        public static string Comando15(string valor) {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽣꽄());
            sql.Append(a.gv.꽣꼵());
            sql.Append(a.gv.꽣꾐());
            sql.Append(a.gv.꽣꽪());
            sql.Append(a.gv.꽣꼰());
            sql.Append(a.gv.꽣꾃() + valor);
            sql.Append(a.gv.꽮꽈());
            sql.Append(a.gv.꽣꽩());
            return sql.ToString();
        }
        /// <summary>
        /// Has six fragments before the insertion point instead of five. It is the only one of
        /// Comando15 to Comando18 that ends with 꽣꽗 rather than 꽣꽩.
        /// </summary>
        public static string Comando16(string valor) {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽣꽄());
            sql.Append(a.gv.꽣꼠());
            sql.Append(a.gv.꽣꽍());
            sql.Append(a.gv.꽣꾐());
            sql.Append(a.gv.꽣꽪());
            sql.Append(a.gv.꽣꼴());
            sql.Append(a.gv.꽣꾃() + valor);
            sql.Append(a.gv.꽮꽈());
            sql.Append(a.gv.꽣꽗());
            return sql.ToString();
        }
        public static string Comando17(string valor) {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽣꽄());
            sql.Append(a.gv.꽣꼵());
            sql.Append(a.gv.꽣꾐());
            sql.Append(a.gv.꽣꽪());
            sql.Append(a.gv.꽣꽮());
            sql.Append(a.gv.꽣꾃() + valor);
            sql.Append(a.gv.꽮꽈());
            sql.Append(a.gv.꽣꽩());
            return sql.ToString();
        }
        /// <summary>
        /// Differs from Comando15 in two places: the fragment before 꽣꾃 is 꽣꽣, and 꽮꽙 follows valor
        /// instead of 꽮꽈. 꽮꽙 is also the fragment that follows valor in Comando11.
        /// </summary>
        public static string Comando18(string valor) {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽣꽄());
            sql.Append(a.gv.꽣꼵());
            sql.Append(a.gv.꽣꾐());
            sql.Append(a.gv.꽣꽪());
            sql.Append(a.gv.꽣꽣());
            sql.Append(a.gv.꽣꾃() + valor);
            sql.Append(a.gv.꽮꽙());
            sql.Append(a.gv.꽣꽩());
            return sql.ToString();
        }
        /// <summary>
        /// Appends eighteen fixed fragments, all from the 꽣 group, and takes no input.
        /// </summary>
        public static string Comando04() {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽣꽃());
            sql.Append(a.gv.꽣꽦());
            sql.Append(a.gv.꽣꽎());
            sql.Append(a.gv.꽣꽼());
            sql.Append(a.gv.꽣꽵());
            sql.Append(a.gv.꽣꼹());
            sql.Append(a.gv.꽣꼺());
            sql.Append(a.gv.꽣꼥());
            sql.Append(a.gv.꽣꼦());
            sql.Append(a.gv.꽣꽆());
            sql.Append(a.gv.꽣꽏());
            sql.Append(a.gv.꽣꾑());
            sql.Append(a.gv.꽣꼱());
            sql.Append(a.gv.꽣꾊());
            sql.Append(a.gv.꽣꽟());
            sql.Append(a.gv.꽣꽌());
            sql.Append(a.gv.꽣꼫());
            sql.Append(a.gv.꽣꽤());
            return sql.ToString();
        }
        /// <summary>
        /// Starts with 꽗꼳, the opening fragment also used by Comando01(), Comando01(string),
        /// Comando02(string) and Comando19, followed by ten more fixed fragments.
        /// </summary>
        public static string Comando05() {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽗꼳());
            sql.Append(a.gv.꽣꾂());
            sql.Append(a.gv.꽣꽖());
            sql.Append(a.gv.꽣꾔());
            sql.Append(a.gv.꽣꽢());
            sql.Append(a.gv.꽣꾋());
            sql.Append(a.gv.꽣꽐());
            sql.Append(a.gv.꽣꼾());
            sql.Append(a.gv.꽣꼩());
            sql.Append(a.gv.꽣꼘());
            sql.Append(a.gv.꽣꼣());
            return sql.ToString();
        }
        /// <summary>
        /// Shares its first four fragments (꽗꼳, 꽣꾂, 꽣꽖, 꽣꾔) with Comando05(), then continues with a
        /// long fixed run. Everything before the insertion point is therefore independent of valor.
        /// </summary>
        public static string Comando19(string valor) {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.gv.꽗꼳());
            sql.Append(a.gv.꽣꾂());
            sql.Append(a.gv.꽣꽖());
            sql.Append(a.gv.꽣꾔());
            sql.Append(a.gv.꽣꼮());
            sql.Append(a.gv.꽣꾗());
            sql.Append(a.gv.꽣꽯());
            sql.Append(a.gv.꽣꽻());
            sql.Append(a.gv.꽣꽥());
            sql.Append(a.gv.꽣꽸());
            // 꽗꾇 is the only fragment after the opening one that comes from the 꽗 group in this
            // method.
            sql.Append(a.gv.꽗꾇());
            sql.Append(a.gv.꽣꼾());
            sql.Append(a.gv.꽣꼚());
            sql.Append(a.gv.꽣꽹());
            sql.Append(a.gv.꽣꽜());
            sql.Append(a.gv.꽣꽾());
            sql.Append(a.gv.꽣꾍());
            sql.Append(a.gv.꽣꼳());
            sql.Append(a.gv.꽣꼙());
            sql.Append(a.gv.꽣꽡());
            sql.Append(a.gv.꽣꽽());
            sql.Append(a.gv.꽣꽘());
            sql.Append(a.gv.꽣꼝());
            sql.Append(a.gv.꽣꽶());
            sql.Append(a.gv.꽣꽊());
            sql.Append(a.gv.꽣꽲());
            sql.Append(a.gv.꽣꾇());
            sql.Append(a.gv.꽣꽴());
            sql.Append(a.gv.꽣꾕());
            sql.Append(a.gv.꽣꽬());
            sql.Append(a.gv.꽣꽕());
            sql.Append(a.gv.꽣꼶());
            sql.Append(a.gv.꽣꼟());
            sql.Append(a.gv.꽣꾒());
            sql.Append(a.gv.꽣꽞());
            sql.Append(a.gv.꽣꼧());
            sql.Append(a.gv.꽣꽝());
            sql.Append(a.gv.꽣꼜());
            sql.Append(a.gv.꽣꽠());
            sql.Append(a.gv.꽣꼽());
            // 꽣꼜 is appended again here, three calls after its first append, so the text contains
            // two copies.
            sql.Append(a.gv.꽣꼜());
            sql.Append(a.gv.꽣꼡());
            sql.Append(a.gv.꽣꼯());
            sql.Append(a.gv.꽣꼿());
            sql.Append(a.gv.꽣꽔());
            sql.Append(a.gv.꽣꽉());
            // Forty-six fragments come before this one, so valor lands near the end, followed only
            // by 꽣꼼 and 꽣꽚. A null valor leaves 꽣꼷 followed directly by 꽣꼼.
            sql.Append(a.gv.꽣꼷() + valor);
            sql.Append(a.gv.꽣꼼());
            sql.Append(a.gv.꽣꽚());
            return sql.ToString();
        }
    }
}
