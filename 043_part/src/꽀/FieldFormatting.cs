/*
 * Static helpers that turn raw database cell values, typed as object and possibly DBNull, into
 * display or export strings, plus a few logging and HTTP error helpers. Most converters treat null
 * and DBNull as absent and return null. They then trim, parse or map numeric codes to strings
 * taken from a.gv, and fall back to the code's own text for values they don't map.
 * ResolveSituation builds on DescribeSituation, and ExtractErrorMessage passes parsed errors to
 * TranslateError. No method keeps state between calls, so they can be called in any order.
 */
using System;
using System.Data;

namespace 꽀
{
    public static class FieldFormatting
    {
        /// <summary>
        /// Null, empty or whitespace-only input gives null, not an empty string. Otherwise three
        /// substrings are replaced with a single a.gv value and the result is trimmed, so the
        /// returned string can still be empty.
        /// </summary>
        public static string StripFormatting(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            return value.Replace(a.gv.꼻꽊(), a.gv.꽵()).Replace(a.gv.꼻꼝(), a.gv.꽵()).Replace(a.gv.꼻꽲(), a.gv.꽵()).Trim();
        }

        /// <summary>
        /// Both parts are required: a null, DBNull or blank part gives null. The parts are joined
        /// first and then cleaned, so each replacement runs over the whole combined text.
        /// </summary>
        public static string BuildPhoneNumber(object areaCode, object number)
        {
            if (areaCode == null || areaCode == DBNull.Value || number == null || number == DBNull.Value)
            {
                return null;
            }

            string areaText = areaCode.ToString().Trim();
            string numberText = number.ToString().Trim();

            if (string.IsNullOrEmpty(areaText) || string.IsNullOrEmpty(numberText))
            {
                return null;
            }

            string phone = areaText + numberText;
            phone = phone.Replace(a.gv.꼻꾇(), a.gv.꽵()).Replace(a.gv.꼻꽴(), a.gv.꽵()).Replace(a.gv.꼻꼝(), a.gv.꽵()).Replace(a.gv.꼻꾕(), a.gv.꽵());

            // Length is measured after the removals, so stripped characters don't count. For
            // example, "11" plus an 8-character number is 10 characters and passes, while 9
            // characters in total gives null. The prefix is added only on success.
            if (phone.Length >= 10)
            {
                return a.gv.꼻꽬() + phone;
            }

            return null;
        }

        /// <summary>
        /// The value goes through its own ToString and is parsed back with the current culture.
        /// Text that can't be parsed gives null instead of throwing.
        /// </summary>
        public static string FormatDate(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            if (DateTime.TryParse(value.ToString(), out DateTime date))
            {
                return date.ToString(a.gv.꽫꽱());
            }
            return null;
        }

        /// <summary>
        /// Same parsing as FormatDate; only the output format string differs.
        /// </summary>
        public static string FormatDateTime(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            if (DateTime.TryParse(value.ToString(), out DateTime date))
            {
                return date.ToString(a.gv.꼻꽕());
            }
            return null;
        }

        /// <summary>
        /// Input is trimmed and upper-cased, so matching ignores case. Only two inputs are
        /// recognised; anything else gives null.
        /// </summary>
        public static string MapIndicator(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            string text = value.ToString().Trim().ToUpper();
            if (text == a.gv.꼻꼶()) return a.gv.꼻꾒();
            if (text == a.gv.꼻꼟()) return a.gv.꼻꽞();
            return null;
        }

        /// <summary>
        /// A missing type gives the same default as an unmatched type. A missing subtype counts as
        /// 0, so type 1 matches only with subtype exactly 50. Examples: (1, 50) gives the first
        /// value, (1, null) gives the default, and type 2 with any subtype gives the second value.
        /// Non-numeric text makes Convert.ToInt32 throw.
        /// </summary>
        public static string ResolveCategory(object type, object subtype)
        {
            if (type == null || type == DBNull.Value)
            {
                return a.gv.꼻꼧();
            }
            int typeCode = Convert.ToInt32(type);
            int subtypeCode = subtype != null && subtype != DBNull.Value ? Convert.ToInt32(subtype) : 0;
            if (typeCode == 1 && subtypeCode == 50)
            {
                return a.gv.꼻꼾();
            }
            if (typeCode == 2)
            {
                return a.gv.꼻꽢();
            }
            return a.gv.꼻꼧();
        }

        /// <summary>
        /// Only types 1 and 3 can pass. After that, a nonzero blocked, a pending above 0, or a
        /// listed situation code rejects the row. A missing blocked, pending or situation counts as
        /// no obstacle. Example: type 3, blocked 0, pending 0 and situation 14 gives false; the
        /// same row with situation 7 gives true.
        /// </summary>
        public static bool IsEligible(object type, object blocked, object situation, object pending)
        {
            if (type == null || type == DBNull.Value)
            {
                return false;
            }
            switch (Convert.ToInt32(type))
            {
                case 1:
                case 3:
                    if (blocked != null && blocked != DBNull.Value && Convert.ToInt32(blocked) != 0)
                    {
                        return false;
                    }
                    if (pending != null && pending != DBNull.Value && Convert.ToInt32(pending) > 0)
                    {
                        return false;
                    }
                    if (situation != null && situation != DBNull.Value)
                    {
                        switch (Convert.ToInt32(situation))
                        {
                            case 8:
                            case 14:
                            case 31:
                            case 40:
                            case 89:
                                return false;
                        }
                    }
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A nonzero reason takes precedence and the situation is ignored: 47 gives one string and
        /// any other nonzero reason gives another. A reason of 0 or a missing reason falls through
        /// to the situation checks.
        /// </summary>
        public static string ResolveSituation(object situation, object reason)
        {
            int? reasonCode = null;
            if (reason != null && reason != DBNull.Value)
            {
                reasonCode = Convert.ToInt32(reason);
            }
            if (reasonCode.HasValue && reasonCode.Value != 0)
            {
                if (reasonCode.Value == 47)
                {
                    return a.gv.꼻꽝();
                }
                return a.gv.꼻꼜();
            }
            int? situationCode = null;
            if (situation != null && situation != DBNull.Value)
            {
                situationCode = Convert.ToInt32(situation);
            }
            // Situation 8 is answered here with the same value DescribeSituation returns for 8.
            if (situationCode.HasValue && situationCode.Value == 8)
            {
                return a.gv.꼻꽠();
            }
            // DescribeSituation returns null only for a missing situation. An unmapped code comes
            // back as its numeral, so the final default is reached only when the situation is
            // absent or its mapped string is blank.
            string description = DescribeSituation(situation);
            if (!string.IsNullOrWhiteSpace(description))
            {
                return description;
            }
            return a.gv.꼻꼽();
        }

        /// <summary>
        /// int.TryParse accepts surrounding whitespace, so " 5 " maps like 5. Codes 1 and 9 share
        /// one string. Unlisted codes such as 2 or 8 come back as digits, and non-integer text is
        /// returned unchanged.
        /// </summary>
        public static string DescribeKind(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            if (int.TryParse(value.ToString(), out int code))
            {
                switch (code)
                {
                    case 1: return a.gv.꼻꼡();
                    case 3: return a.gv.꼻꼯();
                    case 4: return a.gv.꼻꼿();
                    case 5: return a.gv.꼻꽔();
                    case 6: return a.gv.꼻꽉();
                    case 7: return a.gv.꼻꼷();
                    case 9: return a.gv.꼻꼡();
                    case 10: return a.gv.꼻꼼();
                    case 11: return a.gv.꼻꽚();
                    case 12: return a.gv.꼻꼪();
                    default: return code.ToString();
                }
            }
            return value.ToString();
        }

        /// <summary>
        /// Follows the same pattern as DescribeKind. Any code not listed, such as 7 or 57, is
        /// returned as its digits.
        /// </summary>
        public static string DescribeGroup(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            if (int.TryParse(value.ToString(), out int code))
            {
                switch (code)
                {
                    case 1: return a.gv.꼻꽓();
                    case 2: return a.gv.꼻꽨();
                    case 3: return a.gv.꼻꽅();
                    case 4: return a.gv.꼻꽧();
                    case 5: return a.gv.꼻꾁();
                    case 6: return a.gv.꼻꼭();
                    case 8: return a.gv.꼻꼛();
                    case 9: return a.gv.꼻꼸();
                    case 10: return a.gv.꼻꾆();
                    case 52: return a.gv.꼻꽁();
                    case 53: return a.gv.꼻꽳();
                    case 54: return a.gv.꼻꽛();
                    case 55: return a.gv.꼻꽑();
                    case 56: return a.gv.꼻꽂();
                    case 58: return a.gv.꼻꾄();
                    case 59: return a.gv.꼻꼬();
                    case 60: return a.gv.꼻꽭();
                    case 61: return a.gv.꼻꽱();
                    case 62: return a.gv.꼻꾖();
                    case 63: return a.gv.꼻꾎();
                    case 99: return a.gv.꼻꾌();
                    default: return code.ToString();
                }
            }
            return value.ToString();
        }

        /// <summary>
        /// Code 0 is mapped, so a zero value yields a string rather than "0".
        /// </summary>
        public static string DescribeClass(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            if (int.TryParse(value.ToString(), out int code))
            {
                switch (code)
                {
                    case 0: return a.gv.꼻꼤();
                    case 7: return a.gv.꼻꽙();
                    case 11: return a.gv.꼻꾀();
                    case 13: return a.gv.꼻꽺();
                    case 14: return a.gv.꼻꼞();
                    case 15: return a.gv.꼻꼢();
                    case 16: return a.gv.꼻꾏();
                    case 17: return a.gv.꼻꽈();
                    case 18: return a.gv.꼻꾓();
                    case 22: return a.gv.꼨꽀();
                    case 23: return a.gv.꼨꽫();
                    case 24: return a.gv.꼨꼻();
                    case 25: return a.gv.꼨꼨();
                    default: return code.ToString();
                }
            }
            return value.ToString();
        }

        /// <summary>
        /// Used by ResolveSituation. Code 8 returns the same value ResolveSituation returns for
        /// situation 8, and code 23 the same value it returns for a nonzero reason other than 47.
        /// </summary>
        public static string DescribeSituation(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            if (int.TryParse(value.ToString(), out int code))
            {
                switch (code)
                {
                    case 1: return a.gv.꼨꽒();
                    case 2: return a.gv.꼨꾈();
                    case 3: return a.gv.꼨꽷();
                    case 4: return a.gv.꼨꽇();
                    case 5: return a.gv.꼨꽋();
                    case 6: return a.gv.꼨꽰();
                    case 7: return a.gv.꼨꾅();
                    case 8: return a.gv.꼻꽠();
                    case 9: return a.gv.꼨꼲();
                    case 10: return a.gv.꼨꽿();
                    case 14: return a.gv.꼨꾉();
                    case 23: return a.gv.꼻꼜();
                    case 31: return a.gv.꼨꽄();
                    case 40: return a.gv.꼨꼵();
                    case 89: return a.gv.꼨꾐();
                    default: return code.ToString();
                }
            }
            return value.ToString();
        }

        /// <summary>
        /// Unlike StripFormatting, whitespace-only input counts as text here.
        /// </summary>
        public static bool HasText(string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// The DataRow indexer throws ArgumentException for an unknown column name. Both missing
        /// and blank cells give null, so callers can't tell them apart.
        /// </summary>
        public static string GetText(DataRow row, string column)
        {
            if (row[column] == null || row[column] == DBNull.Value)
            {
                return null;
            }
            string text = row[column].ToString().Trim();
            if (!string.IsNullOrEmpty(text))
            {
                return text;
            }
            return null;
        }

        public static void Log(string message, string source)
        {
            // Each entry gets a new GUID and a fixed category from a.gv, and no connection is
            // passed.
            EventLogServico.IncluirLog(message, source, Guid.NewGuid().ToString(), a.gv.꼨꽪(), (ConexoesDBODBC.Sybase.MultiConexaoSybase)null);
        }

        public static void LogDetail(string message, string detail)
        {
            // Thread.Name is null for a thread that was never named. The numeric level is fixed at
            // 3.
            EventLogServico.IncluirLogFisicoErro(message, System.Threading.Thread.CurrentThread.Name, Guid.NewGuid().ToString(), 3L, detail);
        }

        /// <summary>
        /// Only 400 responses have their body parsed. A deserialization exception or a missing
        /// Result falls back to the generic message with the status code, so the method never
        /// throws to its caller.
        /// </summary>
        public static string ExtractErrorMessage(string content, System.Net.HttpStatusCode statusCode)
        {
            try
            {
                if (statusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    global::꽷.ErrorResponse response = Newtonsoft.Json.JsonConvert.DeserializeObject<global::꽷.ErrorResponse>(content);
                    if (response?.Result != null)
                    {
                        return TranslateError(response.Result.Code, response.Result.Cause);
                    }
                }
                // string.Format writes the enum's name, for example BadRequest, not its number.
                return string.Format(a.gv.꼨꼰(), statusCode);
            }
            catch
            {
                return string.Format(a.gv.꼨꼰(), statusCode);
            }
        }

        /// <summary>
        /// Two exact code-and-message pairs have fixed translations; the == comparisons are ordinal
        /// and case-sensitive. Any other pair is joined with separators, and a null part
        /// concatenates as empty.
        /// </summary>
        public static string TranslateError(string code, string message)
        {
            if (code == a.gv.꼨꾃() && message == a.gv.꼨꽩())
            {
                return a.gv.꼨꼠();
            }
            if (code == a.gv.꼨꽍() && message == a.gv.꼨꼴())
            {
                return a.gv.꼨꽗();
            }
            return a.gv.꼨꽮() + code + a.gv.꽫꼶() + message;
        }

        /// <summary>
        /// A missing column makes the indexer throw. DBNull.ToString() gives an empty string, so
        /// DBNull counts as empty.
        /// </summary>
        public static string GetPreferredValue(DataRow row)
        {
            string primary = row[a.gv.꽫꼞()]?.ToString()?.Trim();
            string secondary = row[a.gv.꼨꽣()]?.ToString()?.Trim();
            // The primary value wins unless it is empty or equals the a.gv placeholder. The
            // secondary is used only if it is itself non-empty and not the placeholder. Otherwise
            // the primary is returned even when it is empty or the placeholder.
            if (string.IsNullOrEmpty(primary) || primary == a.gv.꼨꽃())
            {
                if (!string.IsNullOrEmpty(secondary) && secondary != a.gv.꼨꽃())
                {
                    return secondary;
                }
            }
            return primary;
        }
    }
}
