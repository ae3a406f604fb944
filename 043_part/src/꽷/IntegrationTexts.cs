/*
 * Holds URI path constants and version numbers for the integration endpoints, plus methods that
 * build longer texts. Each method appends values from gv in a fixed order with a StringBuilder and
 * returns a new string on every call, with nothing cached. Some methods share pieces: Text3 and
 * Text4 start with the same value, and Text6 and Text7 end with the same value.
 */
using System.Text;
using gv = a.gv;

namespace 꽷
{
    public static class IntegrationTexts
    {
        /// <summary>
        /// Exposed as a public constant; its use is not visible here.
        /// </summary>
        public const string URI_HEADER_PARAM = "FOEMPREGADOS";
        /// <summary>
        /// Base path; the versioned templates below carry their own leading slash.
        /// </summary>
        public const string URL_GAI_CPF = "/api/br-iceberg-payroll-integration";
        public const string GAI_INTEGRATION_VERSION = "1";
        /// <summary>
        /// Format template: string.Format(URI_GAI_CUSTOMER, GAI_CUSTOMER_VERSION) gives
        /// "/v1/customer".
        /// </summary>
        public const string URI_GAI_CUSTOMER = "/v{0}/customer";
        public const string GAI_CUSTOMER_VERSION = "1";
        /// <summary>
        /// Two placeholders, version then client. With version "1" and client "X" it formats to
        /// "/v1/employment/client/X".
        /// </summary>
        public const string URI_GAI_EMPLOYMENT_CPF = "/v{0}/employment/client/{1}";

        /// <summary>
        /// Order of appends is the order of the text; reordering changes the output.
        /// </summary>
        public static string Text1()
        {
            StringBuilder oResult = new StringBuilder();
            oResult.Append(gv.꼩꽕());
            oResult.Append(gv.꼩꼶());
            oResult.Append(gv.꼩꼟());
            oResult.Append(gv.꼩꾒());
            oResult.Append(gv.꼩꽞());

            return oResult.ToString();
        }

        public static string Text2()
        {
            StringBuilder oResult = new StringBuilder();
            oResult.Append(gv.꼩꼧());
            oResult.Append(gv.꼩꽝());
            oResult.Append(gv.꼩꼜());
            oResult.Append(gv.꼩꽠());
            oResult.Append(gv.꼩꼽());
            oResult.Append(gv.꼩꼡());
            oResult.Append(gv.꼩꼯());

            return oResult.ToString();
        }

        public static string Text3()
        {
            StringBuilder oResult = new StringBuilder();
            oResult.Append(gv.꼵꾆());
            oResult.Append(gv.꼩꼿());
            oResult.Append(gv.꼩꽔());
            oResult.Append(gv.꼩꽉());
            oResult.Append(gv.꼩꼷());
            oResult.Append(gv.꼩꼼());
            oResult.Append(gv.꼩꽚());
            oResult.Append(gv.꼩꼪());
            oResult.Append(gv.꼩꽓());
            oResult.Append(gv.꼩꽨());

            return oResult.ToString();
        }

        public static string Text4()
        {
            StringBuilder oResult = new StringBuilder();
            oResult.Append(gv.꼵꾆());
            oResult.Append(gv.꼩꽅());
            oResult.Append(gv.꼩꽧());
            oResult.Append(gv.꼩꾁());
            oResult.Append(gv.꼩꼭());
            oResult.Append(gv.꼩꼛());
            oResult.Append(gv.꼩꼸());
            oResult.Append(gv.꼩꾆());
            oResult.Append(gv.꼩꽁());
            oResult.Append(gv.꼩꽳());
            oResult.Append(gv.꼩꽛());
            oResult.Append(gv.꼩꽑());
            oResult.Append(gv.꼩꽂());
            oResult.Append(gv.꼩꾄());
            oResult.Append(gv.꼩꼬());
            oResult.Append(gv.꼩꽭());

            return oResult.ToString();
        }

        public static string Text5()
        {
            StringBuilder oResult = new StringBuilder();
            oResult.Append(gv.꼩꽱());
            oResult.Append(gv.꼩꾖());
            oResult.Append(gv.꼩꾎());

            return oResult.ToString();
        }

        /// <summary>
        /// Differs from Text7 only in its first piece.
        /// </summary>
        public static string Text6()
        {
            StringBuilder oResult = new StringBuilder();
            oResult.Append(gv.꼩꾌());
            oResult.Append(gv.꼩꼤());

            return oResult.ToString();
        }

        public static string Text7()
        {
            StringBuilder oResult = new StringBuilder();
            oResult.Append(gv.꼩꽙());
            oResult.Append(gv.꼩꼤());

            return oResult.ToString();
        }

        public static string Text8()
        {
            StringBuilder oResult = new StringBuilder();
            oResult.Append(gv.꼩꾀());
            oResult.Append(gv.꼩꽺());
            oResult.Append(gv.꼩꼞());
            oResult.Append(gv.꼩꼢());
            oResult.Append(gv.꼩꾏());

            return oResult.ToString();
        }

        public static string Text9()
        {
            StringBuilder oResult = new StringBuilder();
            oResult.Append(gv.꼩꽈());
            oResult.Append(gv.꼩꾓());

            return oResult.ToString();
        }

        /// <summary>
        /// Internal and built from a single piece, so the StringBuilder only wraps one value.
        /// </summary>
        internal static string Text10()
        {
            StringBuilder oResult = new StringBuilder();
            oResult.Append(gv.꼘꽀());

            return oResult.ToString();
        }

        internal static string Text11()
        {
            StringBuilder oResult = new StringBuilder();
            oResult.Append(gv.꼘꽫());

            return oResult.ToString();
        }

        /// <summary>
        /// Concatenates two pieces with no separator added between them.
        /// </summary>
        public static string Text12()
        {
            StringBuilder oResult = new StringBuilder();
            oResult.Append(gv.꼘꼻());
            oResult.Append(gv.꼘꼨());

            return oResult.ToString();
        }

        public static string Text13()
        {
            StringBuilder oResult = new StringBuilder();
            oResult.Append(gv.꼘꽒());
            oResult.Append(gv.꼘꾈());
            oResult.Append(gv.꼘꽷());

            return oResult.ToString();
        }
    }
}
