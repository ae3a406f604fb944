/*
 * Builds SQL command text by appending fragments from Textos in a fixed order; each method returns
 * a new string and keeps no state. Many commands share fragments, so changing one Textos fragment
 * changes every command that appends it. The comments below trace which methods share which
 * fragments, so the impact of an edit can be checked.
 */
namespace Comum
{
    using System.Text;
    using Recursos;

    public class MontadorSql
    {
        /// <summary>
        /// Appends Sql001 to Sql005 in sequence. No other method here uses these five fragments.
        /// </summary>
        public static string Comando01()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(Textos.Sql001());
            sql.Append(Textos.Sql002());
            sql.Append(Textos.Sql003());
            sql.Append(Textos.Sql004());
            sql.Append(Textos.Sql005());
            return sql.ToString();
        }

        /// <summary>
        /// The longest command, with Sql006 to Sql038 appended in order, 33 fragments in all. None
        /// of them is shared with another method.
        /// </summary>
        public static string Comando02()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(Textos.Sql006());
            sql.Append(Textos.Sql007());
            sql.Append(Textos.Sql008());
            sql.Append(Textos.Sql009());
            sql.Append(Textos.Sql010());
            sql.Append(Textos.Sql011());
            sql.Append(Textos.Sql012());
            sql.Append(Textos.Sql013());
            sql.Append(Textos.Sql014());
            sql.Append(Textos.Sql015());
            sql.Append(Textos.Sql016());
            sql.Append(Textos.Sql017());
            sql.Append(Textos.Sql018());
            sql.Append(Textos.Sql019());
            sql.Append(Textos.Sql020());
            sql.Append(Textos.Sql021());
            sql.Append(Textos.Sql022());
            sql.Append(Textos.Sql023());
            sql.Append(Textos.Sql024());
            sql.Append(Textos.Sql025());
            sql.Append(Textos.Sql026());
            sql.Append(Textos.Sql027());
            sql.Append(Textos.Sql028());
            sql.Append(Textos.Sql029());
            sql.Append(Textos.Sql030());
            sql.Append(Textos.Sql031());
            sql.Append(Textos.Sql032());
            sql.Append(Textos.Sql033());
            sql.Append(Textos.Sql034());
            sql.Append(Textos.Sql035());
            sql.Append(Textos.Sql036());
            sql.Append(Textos.Sql037());
            sql.Append(Textos.Sql038());
            return sql.ToString();
        }

        /// <summary>
        /// Two fragments, Sql039 and Sql040, used only here.
        /// </summary>
        public static string Comando03()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(Textos.Sql039());
            sql.Append(Textos.Sql040());
            return sql.ToString();
        }

        /// <summary>
        /// Appends Sql041 to Sql050 in order. Comando05 and Comando07 start from this same sequence
        /// with changes, and Comando06 reuses its Sql046, Sql047 and Sql049.
        /// </summary>
        public static string Comando04()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql041());
            sql.Append(Textos.Sql042());
            sql.Append(Textos.Sql043());
            sql.Append(Textos.Sql044());
            sql.Append(Textos.Sql045());
            sql.Append(Textos.Sql046());
            sql.Append(Textos.Sql047());
            sql.Append(Textos.Sql048());
            sql.Append(Textos.Sql049());
            sql.Append(Textos.Sql050());
            return sql.ToString();
        }

        /// <summary>
        /// Comando04's sequence with three changes: Sql051 is inserted after the first two
        /// fragments, Sql048 is left out, and the text ends with Sql052 and Sql053 in place of
        /// Sql050.
        /// </summary>
        public static string Comando05()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql041());
            sql.Append(Textos.Sql042());
            sql.Append(Textos.Sql051());
            sql.Append(Textos.Sql043());
            sql.Append(Textos.Sql044());
            sql.Append(Textos.Sql045());
            sql.Append(Textos.Sql046());
            sql.Append(Textos.Sql047());
            sql.Append(Textos.Sql049());
            sql.Append(Textos.Sql052());
            sql.Append(Textos.Sql053());
            return sql.ToString();
        }

        /// <summary>
        /// Starts with its own Sql054, then reuses Sql046, Sql047 and Sql049 from the Comando04
        /// group, and ends with Sql055 and Sql056.
        /// </summary>
        public static string Comando06()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql054());
            sql.Append(Textos.Sql046());
            sql.Append(Textos.Sql047());
            sql.Append(Textos.Sql049());
            sql.Append(Textos.Sql055());
            sql.Append(Textos.Sql056());
            return sql.ToString();
        }

        /// <summary>
        /// Its first eight fragments match Comando05, through Sql047. It then appends Sql057 and
        /// ends with Sql050, as Comando04 does.
        /// </summary>
        public static string Comando07()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql041());
            sql.Append(Textos.Sql042());
            sql.Append(Textos.Sql051());
            sql.Append(Textos.Sql043());
            sql.Append(Textos.Sql044());
            sql.Append(Textos.Sql045());
            sql.Append(Textos.Sql046());
            sql.Append(Textos.Sql047());
            sql.Append(Textos.Sql057());
            sql.Append(Textos.Sql050());
            return sql.ToString();
        }

        /// <summary>
        /// Sql058, Sql059, Sql060, Sql047, Sql061. Comando09 differs only in the third fragment,
        /// and Comando10 replaces the two middle ones.
        /// </summary>
        public static string Comando08()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql058());
            sql.Append(Textos.Sql059());
            sql.Append(Textos.Sql060());
            sql.Append(Textos.Sql047());
            sql.Append(Textos.Sql061());
            return sql.ToString();
        }

        /// <summary>
        /// Same as Comando08 except that Sql062 takes the place of Sql060.
        /// </summary>
        public static string Comando09()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql058());
            sql.Append(Textos.Sql059());
            sql.Append(Textos.Sql062());
            sql.Append(Textos.Sql047());
            sql.Append(Textos.Sql061());
            return sql.ToString();
        }

        /// <summary>
        /// Keeps Comando08's first fragment and its ending Sql047 and Sql061, but puts Sql063 in
        /// place of Sql059 and Sql060. Sql047 is thus shared by Comando04 to Comando10.
        /// </summary>
        public static string Comando10()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql058());
            sql.Append(Textos.Sql063());
            sql.Append(Textos.Sql047());
            sql.Append(Textos.Sql061());
            return sql.ToString();
        }

        /// <summary>
        /// Sql064 to Sql067, used only here.
        /// </summary>
        public static string Comando11()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql064());
            sql.Append(Textos.Sql065());
            sql.Append(Textos.Sql066());
            sql.Append(Textos.Sql067());
            return sql.ToString();
        }

        /// <summary>
        /// Sql068 followed by Sql069 and Sql070. Comando15 differs only in its first fragment.
        /// Sql069 also appears in Comando25 to Comando27.
        /// </summary>
        public static string Comando12()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql068());
            sql.Append(Textos.Sql069());
            sql.Append(Textos.Sql070());
            return sql.ToString();
        }

        /// <summary>
        /// Ends with Sql073, the same fragment InserirItem ends with.
        /// </summary>
        public static string Comando13()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql071());
            sql.Append(Textos.Sql072());
            sql.Append(Textos.Sql073());
            return sql.ToString();
        }

        /// <summary>
        /// Sql074 to Sql076, used only here.
        /// </summary>
        public static string Comando14()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql074());
            sql.Append(Textos.Sql075());
            sql.Append(Textos.Sql076());
            return sql.ToString();
        }

        public static string Comando15()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql077());
            sql.Append(Textos.Sql069());
            sql.Append(Textos.Sql070());
            return sql.ToString();
        }

        /// <summary>
        /// Sql078 to Sql080, used only here.
        /// </summary>
        public static string Comando16()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql078());
            sql.Append(Textos.Sql079());
            sql.Append(Textos.Sql080());
            return sql.ToString();
        }

        /// <summary>
        /// Sql081 to Sql084, used only here.
        /// </summary>
        public static string Comando17()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql081());
            sql.Append(Textos.Sql082());
            sql.Append(Textos.Sql083());
            sql.Append(Textos.Sql084());
            return sql.ToString();
        }

        /// <summary>
        /// Sql085 to Sql087, used only here.
        /// </summary>
        public static string Comando18()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql085());
            sql.Append(Textos.Sql086());
            sql.Append(Textos.Sql087());
            return sql.ToString();
        }

        /// <summary>
        /// Sql088, Sql089, Sql090, Sql091. Comando20 is identical except for its second fragment.
        /// </summary>
        public static string Comando19()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql088());
            sql.Append(Textos.Sql089());
            sql.Append(Textos.Sql090());
            sql.Append(Textos.Sql091());
            return sql.ToString();
        }

        /// <summary>
        /// Same as Comando19 but with Sql092 in place of Sql089.
        /// </summary>
        public static string Comando20()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql088());
            sql.Append(Textos.Sql092());
            sql.Append(Textos.Sql090());
            sql.Append(Textos.Sql091());
            return sql.ToString();
        }

        /// <summary>
        /// Ends with Sql095, which Comando23 also uses as its last fragment.
        /// </summary>
        public static string Comando21()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql093());
            sql.Append(Textos.Sql094());
            sql.Append(Textos.Sql095());
            return sql.ToString();
        }

        /// <summary>
        /// Ten fragments, Sql096 to Sql105, not shared with any other method.
        /// </summary>
        public static string Comando22()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql096());
            sql.Append(Textos.Sql097());
            sql.Append(Textos.Sql098());
            sql.Append(Textos.Sql099());
            sql.Append(Textos.Sql100());
            sql.Append(Textos.Sql101());
            sql.Append(Textos.Sql102());
            sql.Append(Textos.Sql103());
            sql.Append(Textos.Sql104());
            sql.Append(Textos.Sql105());
            return sql.ToString();
        }

        /// <summary>
        /// Sql106 and Sql107 are its own; the closing Sql095 is shared with Comando21.
        /// </summary>
        public static string Comando23()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql106());
            sql.Append(Textos.Sql107());
            sql.Append(Textos.Sql095());
            return sql.ToString();
        }

        /// <summary>
        /// RotinaGravacaoItens.GravarItem runs this text with four named arguments: routine code,
        /// execution code, sequence and item value. The fragments must accept that set. Its last
        /// fragment, Sql073, is shared with Comando13.
        /// </summary>
        public static string InserirItem()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql108());
            sql.Append(Textos.Sql109());
            sql.Append(Textos.Sql073());
            return sql.ToString();
        }

        /// <summary>
        /// Sql110, then the pair Sql111 and Sql069 that Comando26 and Comando27 also use, then
        /// Sql112 and Sql113.
        /// </summary>
        public static string Comando25()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql110());
            sql.Append(Textos.Sql111());
            sql.Append(Textos.Sql069());
            sql.Append(Textos.Sql112());
            sql.Append(Textos.Sql113());
            return sql.ToString();
        }

        /// <summary>
        /// Same as Comando27 except for the first fragment: Sql114 here, Sql116 there. Both
        /// continue with Sql111, Sql069 and Sql115.
        /// </summary>
        public static string Comando26()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql114());
            sql.Append(Textos.Sql111());
            sql.Append(Textos.Sql069());
            sql.Append(Textos.Sql115());
            return sql.ToString();
        }

        public static string Comando27()
        {
            StringBuilder sql = new StringBuilder() { Length = 0 };
            sql.Append(Textos.Sql116());
            sql.Append(Textos.Sql111());
            sql.Append(Textos.Sql069());
            sql.Append(Textos.Sql115());
            return sql.ToString();
        }
    }
}
