/*
 * Turns chat HTML containing comment markers (tables, charts, metric cards, suggestion cards,
 * component errors), and bare table JSON, into inline-styled HTML fragments. ApplyComponentStyles
 * runs one pass per component in a fixed order. Each pass finds its blocks with a regex or a
 * manual scan, reads the attributes and JSON inside, and replaces the whole block with markup
 * built in a StringBuilder. Parse failures become an inline message, a placeholder or unchanged
 * text instead of an exception, so the rest of the message still renders. Charts first reduce
 * their JSON to a ChartParsed shape and then pick a builder from that shape and the chart_type
 * attribute; builders share one position-indexed palette unless a series or point gives its own
 * color.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using BelviLor.Core.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelviLor.UI
{
    /// <summary>
    /// Aplica estilo às marcações de componentes do chat (tabela, gráfico, card, sugestões, erro).
    /// </summary>
    public static class ChatStyleComponents
    {
        /// <summary>
        /// Order matters: marker tables are converted before the bare-JSON scan, so JSON inside
        /// TABLE_START blocks is already HTML whose cell text is encoded (quotes become &amp;quot;)
        /// and cannot be matched again as "headers":. A pass whose markers are absent leaves the
        /// text unchanged, so any mix of component types can appear. Null or empty input is
        /// returned as is.
        /// </summary>
        public static string ApplyComponentStyles(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            html = ApplyTableStyle(html);
            html = ApplyRawJsonTableStyle(html);
            html = ApplyChartStyle(html);
            html = ApplyMetricCardStyle(html);
            html = ApplySuggestionCardStyle(html);
            html = ApplyComponentErrorStyle(html);
            return html;
        }

        /// <summary>
        /// Searches ordinally for start markers and the error marker only. A start marker without
        /// its end marker still counts. Text whose only component is bare table JSON returns false,
        /// although ApplyComponentStyles would still convert it.
        /// </summary>
        public static bool HasComponentMarkers(string content)
        {
            if (string.IsNullOrEmpty(content)) return false;
            return content.IndexOf("<!-- TABLE_START", StringComparison.Ordinal) >= 0
                || content.IndexOf("<!-- CHART_START", StringComparison.Ordinal) >= 0
                || content.IndexOf("<!-- METRIC_CARD_START", StringComparison.Ordinal) >= 0
                || content.IndexOf("<!-- SUGGESTION_CARD_START", StringComparison.Ordinal) >= 0
                || content.IndexOf("<!-- COMPONENT_ERROR", StringComparison.Ordinal) >= 0;
        }

        /// <summary>
        /// Matches a whole TABLE_START…TABLE_END block. The headers, striped and bordered
        /// attributes must all be present, in that order. Group 1 accepts &amp;quot; and
        /// backslash-escaped quotes inside headers. Group 4 is the body, matched lazily so each
        /// block stops at its nearest TABLE_END; Singleline lets it span lines. Rendering reads
        /// only groups 2 and 4: the visible headers come from the body JSON, not from the
        /// attribute.
        /// </summary>
        private static readonly Regex TableBlockRegex = new Regex(
            @"<!-- TABLE_START\s+headers=""((?:[^""\\]|&quot;|\\\"")*)""\s+striped=""([^""]*)""\s+bordered=""([^""]*)""\s*-->\s*(.*?)\s*<!-- TABLE_END -->",
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// chart_type and title are required, in that order. Both accept backslash-escaped quotes,
        /// and title also accepts &amp;quot;. Group 3 is the body, lazily matched up to the nearest
        /// CHART_END across lines.
        /// </summary>
        private static readonly Regex ChartBlockRegex = new Regex(
            @"<!-- CHART_START\s+chart_type=""((?:[^""\\]|\\\"")*)""\s+title=""((?:[^""\\]|\\\""|&quot;)*)""\s*-->\s*(.*?)\s*<!-- CHART_END -->",
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Produces text ready to drop into HTML by turning &amp;quot; into a quote, HTML-decoding,
        /// and re-encoding once, so existing entities are not encoded twice. Example: ' A
        /// &amp;quot;B&amp;quot; &amp;amp; C ' trims to 'A "B" &amp;amp; C', decodes to 'A "B"
        /// &amp; C' and encodes back to 'A &amp;quot;B&amp;quot; &amp;amp; C'. Null or empty input
        /// gives an empty string.
        /// </summary>
        private static string DecodeAttributeForDisplay(string raw)
        {
            if (string.IsNullOrEmpty(raw)) return "";
            var s = raw.Trim().Replace("&quot;", "\"");
            return WebUtility.HtmlEncode(WebUtility.HtmlDecode(s));
        }

        /// <summary>
        /// Each entry of the body's rows array becomes one row. An array row gives its cells in
        /// order; an object row gives its property values. Any other entry adds an empty row. A
        /// missing or non-array headers or rows key gives an empty header row or no rows, not an
        /// error.
        /// </summary>
        public static string ApplyTableStyle(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            return TableBlockRegex.Replace(html, m =>
            {
                string bodyRaw = m.Groups[4].Value.Trim();
                IList<string> headers = new List<string>();
                IList<IList<string>> rows = new List<IList<string>>();
                try
                {
                    // The body must be a JSON object; a JSON array or plain text throws here and
                    // goes to the catch.
                    var jo = JObject.Parse(bodyRaw);
                    var jsonHeaders = jo["headers"];
                    var jsonRows = jo["rows"];
                    if (jsonHeaders is JArray ja)
                        foreach (var h in ja)
                            headers.Add(DataTransformer.SafeTokenString(h) ?? "");
                    if (jsonRows is JArray jr)
                        foreach (var rowToken in jr)
                        {
                            var rowList = new List<string>();
                            if (rowToken is JArray cells)
                            {
                                foreach (var c in cells)
                                    rowList.Add(DataTransformer.SafeTokenString(c) ?? "");
                            }
                            else if (rowToken is JObject rowObj)
                            {
                                // Object keys are not matched against the headers; cells follow
                                // the property order as written in the JSON.
                                foreach (var kv in rowObj)
                                    rowList.Add(DataTransformer.SafeTokenString(kv.Value) ?? "");
                            }
                            rows.Add(rowList);
                        }
                }
                catch (Exception)
                {
                    // Any exception in parsing or in the row loop replaces this whole block,
                    // markers included, with the fixed message; other table blocks in the same
                    // text are still rendered.
                    return "<div class=\"tria-table-error\" style=\"color: #DC0A0A; font-size: 13px; margin: 0.4rem 0;\">Tabela com dados inválidos.</div>";
                }
                // Striped only when the trimmed attribute equals "true", ignoring case; any other
                // value, including "1" or "yes", gives plain rows.
                bool striped = m.Groups[2].Value.Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
                return BuildTableHtml(headers, rows, striped);
            });
        }

        /// <summary>
        /// Font stack written into chart titles and the chart placeholder; other style strings
        /// repeat the same value inline.
        /// </summary>
        private const string FontFamily = "var(--fontFamily-Source-Sans-3, \"Source Sans 3\")";
        /// <summary>
        /// Inline styles that BuildTableHtml writes into every generated table. The wrapper's
        /// overflow-x lets a wide table scroll sideways inside its box.
        /// </summary>
        private static readonly string TableContainerStyle = "margin: 0.6rem 0; overflow-x: auto; border-radius: 4px; font-family: var(--fontFamily-Source-Sans-3, \"Source Sans 3\"); font-size: 14px;";
        private static readonly string TableStyle = "border-collapse: collapse; width: 100%; min-width: 280px; color: #333; border-radius: 4px;";
        private static readonly string TableThStyle = "border: 1px solid #F2F2F2; padding: 10px 12px; text-align: left; font-weight: 600; background-color: #FFF; color: #1F1F1F; font-size: 16px;";
        private static readonly string TableTdStyle = "border: 1px solid #F2F2F2; padding: 10px 12px; background-color: #FFF; color: #1F1F1F; font-size: 14px; font-weight: 400;";

        /// <summary>
        /// Shared by the marker path and the bare-JSON path, so both kinds of table look the same.
        /// Every header and cell is HTML-encoded. Rows are neither padded nor cut to the header
        /// count, so a short row simply has fewer cells.
        /// </summary>
        private static string BuildTableHtml(IList<string> headers, IList<IList<string>> rows, bool striped)
        {
            var sb = new StringBuilder();
            sb.Append("<div class=\"tria-table-wrapper\" style=\"").Append(TableContainerStyle).Append("\">");
            sb.Append("<table class=\"tria-table\" style=\"").Append(TableStyle).Append("\">");
            sb.Append("<thead><tr>");
            foreach (var h in headers)
                sb.Append("<th style=\"").Append(TableThStyle).Append("\">").Append(WebUtility.HtmlEncode(h)).Append("</th>");
            sb.Append("</tr></thead><tbody>");
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                var row = rows[rowIndex];
                // Row indexes start at zero, so the second, fourth and later even-numbered rows
                // get the shaded background. Unshaded rows get no style attribute at all.
                string rowStyle = striped && rowIndex % 2 == 1 ? "background-color: #F2F2F2;" : "";
                sb.Append("<tr").Append(string.IsNullOrEmpty(rowStyle) ? "" : (" style=\"" + rowStyle + "\"")).Append(">");
                foreach (var cell in row)
                    sb.Append("<td style=\"").Append(TableTdStyle).Append("\">").Append(WebUtility.HtmlEncode(cell)).Append("</td>");
                sb.Append("</tr>");
            }
            sb.Append("</tbody></table></div>");
            return sb.ToString();
        }

        /// <summary>Converte JSON de tabela puro em HTML estilizado (fallback quando a IA não envia o comentário TABLE_START/TABLE_END).</summary>
        public static string ApplyRawJsonTableStyle(string html)
        {
            // Finds each "headers": key, takes the nearest '{' before it, and counts braces
            // forward to the matching '}'. If that object parses and has both headers and rows, it
            // is replaced by a table; otherwise the scanned text is copied and scanning resumes
            // after it. Example: 'Veja {"headers":["A"],"rows":[[1]]} ok' keeps 'Veja ', replaces
            // the object with a one-column, one-row table, and keeps ' ok'. Here striped defaults
            // to true, unlike marker tables.
            if (string.IsNullOrEmpty(html)) return html;
            int pos = 0;
            var result = new StringBuilder();
            while (true)
            {
                // Each iteration moves pos past the key or past the object's end, so the loop
                // always advances and ends once no key is left after pos.
                int headersKey = html.IndexOf("\"headers\":", pos, StringComparison.Ordinal);
                if (headersKey < 0) break;
                // A start index of headersKey with a count of headersKey + 1 covers every
                // character from 0 up to the key. With no '{' there, text up to and including the
                // key's opening quote is copied and the search continues one character later.
                int objStart = html.LastIndexOf('{', headersKey, headersKey + 1);
                if (objStart < 0) { result.Append(html.Substring(pos, headersKey - pos + 1)); pos = headersKey + 1; continue; }
                // Braces are counted as plain characters, without regard to JSON strings. Depth
                // becomes 1 at objStart, and the first return to 0 marks the end. Example:
                // '{"headers":[],"rows":[{"a":1}]}' goes 1, 2, 1, 0 and ends at the last '}'. If
                // the text ends first, objEnd stays -1.
                int depth = 0;
                int objEnd = -1;
                for (int i = objStart; i < html.Length; i++)
                {
                    char c = html[i];
                    if (c == '{') depth++;
                    else if (c == '}') { depth--; if (depth == 0) { objEnd = i; break; } }
                }
                // Rejects an unbalanced object (objEnd is -1) and an object that closes before the
                // key, which means the key was not inside it. Either way only the text through the
                // key's quote is copied.
                if (objEnd < headersKey) { result.Append(html.Substring(pos, headersKey - pos + 1)); pos = headersKey + 1; continue; }
                string candidate = html.Substring(objStart, objEnd - objStart + 1);
                try
                {
                    var jo = JObject.Parse(candidate);
                    var headersToken = jo["headers"];
                    var rowsToken = jo["rows"];
                    // An object that mentions headers but lacks either the headers or the rows key
                    // is copied verbatim through its closing brace.
                    if (headersToken == null || rowsToken == null) { result.Append(html.Substring(pos, objEnd - pos + 1)); pos = objEnd + 1; continue; }
                    IList<string> headers = new List<string>();
                    IList<IList<string>> rows = new List<IList<string>>();
                    if (headersToken is JArray ja)
                        foreach (var h in ja)
                            headers.Add(DataTransformer.SafeTokenString(h) ?? "");
                    if (rowsToken is JArray jr)
                    {
                        foreach (var rowToken in jr)
                        {
                            var rowList = new List<string>();
                            if (rowToken is JArray cells)
                            {
                                foreach (var c in cells)
                                    rowList.Add(DataTransformer.SafeTokenString(c) ?? "");
                            }
                            else if (rowToken is JObject rowObj)
                            {
                                foreach (var kv in rowObj)
                                    rowList.Add(DataTransformer.SafeTokenString(kv.Value) ?? "");
                            }
                            rows.Add(rowList);
                        }
                    }
                    // Only a real JSON boolean overrides the true default; a string such as
                    // "false" is ignored.
                    bool striped = true;
                    if (jo["striped"] != null && jo["striped"].Type == JTokenType.Boolean)
                        striped = jo["striped"].Value<bool>();
                    // Text between the previous position and the object is kept; only the span
                    // from '{' to '}' is replaced.
                    result.Append(html.Substring(pos, objStart - pos));
                    result.Append(BuildTableHtml(headers, rows, striped));
                    pos = objEnd + 1;
                }
                catch (Exception)
                {
                    // Invalid JSON, or any other exception in this step, copies the candidate and
                    // the text before it unchanged, so stray braces in prose pass through.
                    result.Append(html.Substring(pos, objEnd - pos + 1));
                    pos = objEnd + 1;
                }
            }
            // Whatever follows the last handled key is copied unchanged.
            result.Append(html.Substring(pos));
            return result.ToString();
        }

        /// <summary>
        /// Used by rendered charts and by the placeholder, so both take the same fixed-width box.
        /// </summary>
        private static readonly string ChartContainerStyle = "margin: 0.6rem 0; padding: 16px; border-radius: 8px; background-color: #F9FAFC; font-family: var(--fontFamily-Source-Sans-3, \"Source Sans 3\"); width: 280px; max-width: 100%; box-sizing: border-box;";
        /// <summary>
        /// Indexed by position modulo its length; with five entries, the sixth label or slice
        /// reuses the first color.
        /// </summary>
        private static readonly string[] ChartSegmentColors = new[] { "#D64000", "#387C2B", "#5B7FA3", "#FEA601", "#DC0A0A" };

        /// <summary>Resultado do parse do JSON do gráfico: tipo (0=single, 1=multi-série, 2=scatter), e dados conforme o tipo.</summary>
        private sealed class ChartParsed
        {
            public const int Single = 0;
            public const int MultiSeries = 1;
            public const int Scatter = 2;
            /// <summary>
            /// Kind decides which fields are set. Single uses Labels and Values, MultiSeries uses
            /// Labels and Series, and Scatter uses only Points; the remaining fields stay null.
            /// </summary>
            public int Kind;
            public IList<string> Labels;
            public IList<double> Values;
            public IList<ChartSeriesItem> Series;
            public IList<ChartPointItem> Points;
        }

        /// <summary>
        /// One line or bar series. ParseChartData keeps a series only when Values has exactly one
        /// entry per label, which lets the builders index Values by category position. An empty
        /// Color means the palette color for the series' position is used.
        /// </summary>
        private sealed class ChartSeriesItem
        {
            public string Name;
            public string Color;
            public IList<double> Values;
        }

        /// <summary>
        /// One scatter point. An empty Label leaves the point out of the tooltip and the legend; an
        /// empty Color falls back to the palette.
        /// </summary>
        private sealed class ChartPointItem
        {
            public double X;
            public double Y;
            public string Label;
            public string Color;
        }

        /// <summary>
        /// Backslash-escaped quotes in the type, title and body are turned into plain quotes first,
        /// so a body written as {\"labels\":…} still parses as JSON. A body with no usable data
        /// renders a placeholder with the title and type instead of a chart.
        /// </summary>
        public static string ApplyChartStyle(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            return ChartBlockRegex.Replace(html, m =>
            {
                // Example: a chart_type value of \"Pie\" loses its escapes, becomes "Pie", has the
                // outer quotes trimmed, and ends as pie.
                string type = (m.Groups[1].Value ?? "").Replace("\\\"", "\"").Trim().Trim('"').ToLowerInvariant();
                string titleEscaped = WebUtility.HtmlEncode(WebUtility.HtmlDecode(m.Groups[2].Value.Trim().Replace("\\\"", "\"").Replace("&quot;", "\"")));
                string bodyRaw = m.Groups[3].Value.Trim().Replace("\\\"", "\"");
                var parsed = ParseChartData(bodyRaw);
                if (parsed == null)
                    return BuildChartPlaceholder(titleEscaped, type);
                // doughnut is treated like donut for the container class and the SVG.
                var isPieDonut = type == "pie" || type == "donut" || type == "doughnut";
                var chartContainerClass = "tria-chart" + (isPieDonut ? " tria-chart-pie-donut" : "");
                var chartContainerStyle = ChartContainerStyle;
                var sb = new StringBuilder();
                sb.Append("<div class=\"").Append(chartContainerClass).Append("\" style=\"").Append(chartContainerStyle).Append("\">");
                sb.Append("<h4 style=\"font-family: ").Append(FontFamily).Append("; font-size: ").Append(16).Append("px; font-weight: ").Append(500).Append("; line-height: normal; color: ").Append("#1F1F1F").Append("; margin: 0 0 12px 0;\">").Append(titleEscaped).Append("</h4>");

                // The data shape wins over chart_type. Points always give a scatter chart. Series
                // give stacked or grouped bars only for those exact types, and a line chart for
                // every other type, bar included. Single data gives bars, a line or a pie/donut,
                // with bars for unknown types. Each branch that returns the placeholder discards
                // the partly built sb.
                if (parsed.Kind == ChartParsed.Scatter)
                {
                    if (parsed.Points == null || parsed.Points.Count == 0)
                        return BuildChartPlaceholder(titleEscaped, type);
                    sb.Append(BuildScatterChartHtml(parsed.Points));
                    sb.Append(BuildScatterLegend(parsed.Points));
                }
                else if (parsed.Kind == ChartParsed.MultiSeries && parsed.Series != null && parsed.Series.Count > 0)
                {
                    if (type == "bar_stacked")
                        sb.Append(BuildBarStackedHtml(parsed.Labels, parsed.Series));
                    else if (type == "bar_grouped")
                        sb.Append(BuildBarGroupedHtml(parsed.Labels, parsed.Series));
                    else
                        sb.Append(BuildLineChartHtml(parsed.Labels, parsed.Series));
                    // The series legend shows series names, while the single-data legend below
                    // shows category labels.
                    sb.Append(BuildChartLegendForSeries(parsed.Series));
                }
                else if (parsed.Kind == ChartParsed.Single && parsed.Labels != null && parsed.Values != null && parsed.Labels.Count > 0 && parsed.Values.Count > 0)
                {
                    var labels = parsed.Labels;
                    var values = parsed.Values;
                    if (type == "bar")
                        sb.Append(BuildBarChartHtml(labels, values));
                    else if (type == "line")
                        sb.Append(BuildLineChartHtmlSingle(labels, values));
                    else if (isPieDonut)
                    {
                        var isDonut = type == "donut" || type == "doughnut";
                        sb.Append(BuildPieDonutSvg(isDonut, labels, values));
                    }
                    else
                        sb.Append(BuildBarChartHtml(labels, values));
                    // Legend swatches use the same palette index as bars and pie slices, so legend
                    // entry i matches segment i.
                    sb.Append(BuildChartLegend(labels));
                }
                else
                    return BuildChartPlaceholder(titleEscaped, type);
                sb.Append("</div>");
                return sb.ToString();
            });
        }

        /// <summary>
        /// Tries three shapes in order: a non-empty points array, a non-empty series array, and
        /// flat labels with values. Once points or series is non-empty, later shapes are not tried
        /// even if that shape yields nothing. Returns null for unusable data or any exception, and
        /// the caller shows a placeholder for null.
        /// </summary>
        private static ChartParsed ParseChartData(string bodyRaw)
        {
            if (string.IsNullOrWhiteSpace(bodyRaw)) return null;
            try
            {
                var jo = JObject.Parse(bodyRaw);
                var pointsToken = jo["points"] as JArray;
                if (pointsToken != null && pointsToken.Count > 0)
                {
                    var points = new List<ChartPointItem>();
                    foreach (var pt in pointsToken)
                    {
                        var obj = pt as JObject;
                        // Non-object entries are skipped. If no entry is an object, null is
                        // returned instead of falling through to series.
                        if (obj == null) continue;
                        double x = DataTransformer.GetDouble(obj, "x");
                        double y = DataTransformer.GetDouble(obj, "y");
                        string label = DataTransformer.GetString(obj, "label") ?? "";
                        string color = DataTransformer.GetString(obj, "color") ?? "";
                        points.Add(new ChartPointItem { X = x, Y = y, Label = label, Color = color });
                    }
                    if (points.Count == 0) return null;
                    return new ChartParsed { Kind = ChartParsed.Scatter, Points = points };
                }

                var seriesToken = jo["series"] as JArray;
                if (seriesToken != null && seriesToken.Count > 0)
                {
                    var labelsToken = jo["labels"];
                    // Series data needs a non-empty labels array; the number of series does not
                    // depend on it.
                    if (labelsToken == null || !(labelsToken is JArray)) return null;
                    var labelsArr = labelsToken as JArray;
                    if (labelsArr.Count == 0) return null;
                    var labels = new List<string>();
                    foreach (var l in labelsArr) labels.Add(DataTransformer.SafeTokenString(l) ?? "");
                    var seriesList = new List<ChartSeriesItem>();
                    foreach (var s in seriesToken)
                    {
                        var obj = s as JObject;
                        if (obj == null) continue;
                        string name = DataTransformer.GetString(obj, "name") ?? "";
                        string color = DataTransformer.GetString(obj, "color") ?? "";
                        var valuesToken = obj["values"];
                        if (valuesToken == null) continue;
                        var valuesArr = valuesToken as JArray;
                        if (valuesArr == null) continue;
                        var values = new List<double>();
                        foreach (var v in valuesArr)
                        {
                            // Numeric tokens are read directly. Any other token is parsed from its
                            // string form with invariant culture, so "12.5" gives 12.5. A failed
                            // TryParse sets d to 0, so an unparseable value becomes 0 instead of
                            // dropping the entry.
                            double d = 0;
                            if (v != null && (v.Type == JTokenType.Integer || v.Type == JTokenType.Float))
                                d = v.Value<double>();
                            else
                                double.TryParse(DataTransformer.SafeTokenString(v) ?? "0", NumberStyles.Any, CultureInfo.InvariantCulture, out d);
                            values.Add(d);
                        }
                        // A series whose length differs from labels is dropped and the rest are
                        // kept: with 3 labels, a series with 2 values is skipped.
                        if (values.Count != labels.Count) continue;
                        seriesList.Add(new ChartSeriesItem { Name = name, Color = color, Values = values });
                    }
                    if (seriesList.Count == 0) return null;
                    return new ChartParsed { Kind = ChartParsed.MultiSeries, Labels = labels, Series = seriesList };
                }

                var labelsToken2 = jo["labels"];
                var valuesToken2 = jo["values"];
                if (labelsToken2 == null || valuesToken2 == null) return null;
                var labels2 = new List<string>();
                var values2 = new List<double>();
                // A labels or values token that is not an array leaves its list empty, which the
                // count check below rejects.
                var labelsArr2 = labelsToken2 as JArray;
                if (labelsArr2 != null)
                    foreach (var l in labelsArr2)
                        labels2.Add(DataTransformer.SafeTokenString(l) ?? "");
                var valuesArr2 = valuesToken2 as JArray;
                if (valuesArr2 != null)
                {
                    foreach (var v in valuesArr2)
                    {
                        double d = 0;
                        if (v != null && (v.Type == JTokenType.Integer || v.Type == JTokenType.Float))
                            d = v.Value<double>();
                        else
                            double.TryParse(DataTransformer.SafeTokenString(v) ?? "0", NumberStyles.Any, CultureInfo.InvariantCulture, out d);
                        values2.Add(d);
                    }
                }
                // Both lists must be non-empty and of equal length; labels ["A","B"] with values
                // [1] give null.
                if (labels2.Count == 0 || values2.Count == 0 || labels2.Count != values2.Count) return null;
                return new ChartParsed { Kind = ChartParsed.Single, Labels = labels2, Values = values2 };
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Maps bar, line, pie and donut (ignoring case) to Portuguese names. Any other non-empty
        /// type, such as doughnut or bar_stacked, is shown HTML-encoded, and an empty type gives
        /// the generic word. titleEscaped is written as given, so callers pass already-encoded
        /// text.
        /// </summary>
        private static string BuildChartPlaceholder(string titleEscaped, string chartType)
        {
            string label = string.IsNullOrEmpty(chartType) ? "Gráfico" : chartType.Equals("bar", StringComparison.OrdinalIgnoreCase) ? "Barras" : chartType.Equals("line", StringComparison.OrdinalIgnoreCase) ? "Linhas" : chartType.Equals("pie", StringComparison.OrdinalIgnoreCase) ? "Pizza" : chartType.Equals("donut", StringComparison.OrdinalIgnoreCase) ? "Donut" : WebUtility.HtmlEncode(chartType);
            return "<div class=\"tria-chart\" style=\"" + ChartContainerStyle + "\"><h4 style=\"font-family: " + FontFamily + "; font-size: 16px; font-weight: 500; line-height: normal; color: #1F1F1F; margin: 0 0 8px 0;\">" + titleEscaped + "</h4><p style=\"margin: 0; color: #666; font-size: 16px; font-weight: 400;\">" + label + " (dados disponíveis no relatório)</p></div>";
        }

        /// <summary>Constrói HTML do gráfico de pizza ou donut a partir de valores reais (SVG).</summary>
        private static string BuildPieDonutSvg(bool isDonut, IList<string> labels, IList<double> values)
        {
            // Draws in a 200×200 viewBox centered at (100,100), with outer radius 88 and, for
            // donuts, inner radius 52. Each value gets value/sum × 360 degrees, laid end to end
            // from the top. Example: values [30, 10] give sum 40, a 270° slice from 0° to 270°,
            // and a 90° slice from 270° to 360°.
            const double cx = 100.0;
            const double cy = 100.0;
            const double R = 88.0;
            const double innerRadiusDonut = 52.0;
            double sum = values.Sum();
            // A zero or negative total is replaced by 1 so the division is defined.
            if (sum <= 0) sum = 1;
            var innerR = isDonut ? innerRadiusDonut : 0.0;
            var sb = new StringBuilder();
            sb.Append("<svg class=\"tria-chart-svg\" viewBox=\"0 0 ").Append(200).Append(" ").Append(200).Append("\" style=\"width: 100%; max-width: 220px; height: 220px; min-height: 180px; display: block;\">");
            double startDeg = 0;
            for (int i = 0; i < values.Count; i++)
            {
                double segmentDeg = (values[i] / sum) * 360.0;
                double endDeg = startDeg + segmentDeg;
                string color = ChartSegmentColors[i % ChartSegmentColors.Length];
                // SVG draws nothing for an arc whose start and end points coincide, so a slice of
                // 359.5° or more is drawn as a full circle. For a donut, the hole is then painted
                // over it in the container's background color.
                if (segmentDeg >= 359.5)
                {
                    if (isDonut) { sb.Append("<circle cx=\"").Append(cx.ToString(CultureInfo.InvariantCulture)).Append("\" cy=\"").Append(cy.ToString(CultureInfo.InvariantCulture)).Append("\" r=\"").Append(R.ToString(CultureInfo.InvariantCulture)).Append("\" fill=\"").Append(color).Append("\"/>"); sb.Append("<circle cx=\"").Append(cx.ToString(CultureInfo.InvariantCulture)).Append("\" cy=\"").Append(cy.ToString(CultureInfo.InvariantCulture)).Append("\" r=\"").Append(innerR.ToString(CultureInfo.InvariantCulture)).Append("\" fill=\"").Append("#F9FAFC").Append("\"/>"); }
                    else sb.Append("<circle cx=\"").Append(cx.ToString(CultureInfo.InvariantCulture)).Append("\" cy=\"").Append(cy.ToString(CultureInfo.InvariantCulture)).Append("\" r=\"").Append(R.ToString(CultureInfo.InvariantCulture)).Append("\" fill=\"").Append(color).Append("\"/>");
                }
                else
                {
                    var path = isDonut ? SvgDonutSegment(cx, cy, R, innerR, startDeg, endDeg) : SvgPieSegment(cx, cy, R, startDeg, endDeg);
                    sb.Append("<path fill=\"").Append(color).Append("\" d=\"").Append(path).Append("\"/>");
                }
                startDeg = endDeg;
            }
            // With two or more values, a circle of the inner radius in the background color is
            // painted over the center, on top of the ring-shaped slice paths. A single positive
            // value already took the full-circle branch, which paints its own hole.
            if (isDonut && values.Count > 1)
                sb.Append("<circle cx=\"").Append(cx.ToString(CultureInfo.InvariantCulture)).Append("\" cy=\"").Append(cy.ToString(CultureInfo.InvariantCulture)).Append("\" r=\"").Append(innerR.ToString(CultureInfo.InvariantCulture)).Append("\" fill=\"").Append("#F9FAFC").Append("\"/>");
            sb.Append("</svg>");
            return sb.ToString();
        }

        /// <summary>
        /// Subtracts 90° before converting so that 0° points to the top of the circle. Because
        /// SVG's y axis points down, growing angles then run clockwise. Example: 0° gives -π/2,
        /// which with center (100,100) and radius 88 is the point (100, 12).
        /// </summary>
        private static double DegToRad(double deg)
        {
            return (deg - 90.0) * Math.PI / 180.0;
        }

        /// <summary>Path SVG para uma fatia de pizza (sector de círculo).</summary>
        private static string SvgPieSegment(double cx, double cy, double R, double startDeg, double endDeg)
        {
            // The path moves from the center to the start point on the rim, arcs clockwise (sweep
            // flag 1) to the end point, and closes back to the center. The large-arc flag is 1
            // only above 180°, so SVG takes the long way round for a 270° slice and the short way
            // for a 90° one.
            double x0 = cx + R * Math.Cos(DegToRad(startDeg));
            double y0 = cy + R * Math.Sin(DegToRad(startDeg));
            double x1 = cx + R * Math.Cos(DegToRad(endDeg));
            double y1 = cy + R * Math.Sin(DegToRad(endDeg));
            int large = (endDeg - startDeg) > 180 ? 1 : 0;
            return string.Format(CultureInfo.InvariantCulture, "M{0},{1} L{2},{3} A{4},{4} 0 {5} 1 {6},{7} Z", cx, cy, x0, y0, R, large, x1, y1);
        }

        /// <summary>Path SVG para uma fatia de donut (anel).</summary>
        private static string SvgDonutSegment(double cx, double cy, double R, double r, double startDeg, double endDeg)
        {
            // Traces the outer arc clockwise from start to end, steps in to the inner circle at
            // the end angle, arcs back counter-clockwise (sweep 0) to the inner start point, and
            // closes to form a ring sector. Both arcs span the same angle, so they share one
            // large-arc flag.
            double x0 = cx + R * Math.Cos(DegToRad(startDeg));
            double y0 = cy + R * Math.Sin(DegToRad(startDeg));
            double x1 = cx + R * Math.Cos(DegToRad(endDeg));
            double y1 = cy + R * Math.Sin(DegToRad(endDeg));
            double x2 = cx + r * Math.Cos(DegToRad(startDeg));
            double y2 = cy + r * Math.Sin(DegToRad(startDeg));
            double x3 = cx + r * Math.Cos(DegToRad(endDeg));
            double y3 = cy + r * Math.Sin(DegToRad(endDeg));
            int large = (endDeg - startDeg) > 180 ? 1 : 0;
            return string.Format(CultureInfo.InvariantCulture, "M{0},{1} A{2},{2} 0 {3} 1 {4},{5} L{6},{7} A{8},{8} 0 {3} 0 {9},{10} Z", x0, y0, R, large, x1, y1, x3, y3, r, x2, y2);
        }

        /// <summary>Constrói HTML de barras horizontais com valores reais (largura proporcional e cor por segmento).</summary>
        private static string BuildBarChartHtml(IList<string> labels, IList<double> values)
        {
            // Bar widths are relative to the largest value, so the largest bar fills its track:
            // values [50, 200] give 25% and 100%. A maximum of zero or below is replaced by 1.
            // Values are indexed by label position, which relies on the equal-length rule in
            // ParseChartData.
            double maxVal = values.Count > 0 ? values.Max() : 1;
            if (maxVal <= 0) maxVal = 1;
            var sb = new StringBuilder();
            sb.Append("<div class=\"tria-chart-bars\" style=\"display: flex; flex-direction: column; gap: 10px; margin-bottom: 12px;\">");
            for (int i = 0; i < labels.Count; i++)
            {
                double pct = (values[i] / maxVal) * 100.0;
                string color = ChartSegmentColors[i % ChartSegmentColors.Length];
                string labelEsc = WebUtility.HtmlEncode(labels[i]);
                // The displayed number uses the current culture's grouping and no decimals. The
                // CSS width is written with invariant culture, so its decimal separator stays a
                // dot.
                string valueStr = values[i].ToString("N0", System.Globalization.CultureInfo.CurrentCulture);
                sb.Append("<div style=\"display: flex; align-items: center; gap: 10px;\">");
                sb.Append("<span style=\"flex: 0 1 auto; min-width: 180px; max-width: 42%; font-size: 13px; color: ").Append("#1F1F1F").Append("; white-space: normal; word-wrap: break-word; line-height: 1.3;\">").Append(labelEsc).Append("</span>");
                sb.Append("<div style=\"flex: 1 1 0; min-width: 60px; max-width: 45%; height: 24px; background: #E8E8E8; border-radius: 4px; overflow: hidden;\">");
                sb.Append("<div style=\"height: 100%; width: ").Append(pct.ToString(CultureInfo.InvariantCulture)).Append("%; background: ").Append(color).Append("; border-radius: 4px;\"></div>");
                sb.Append("</div>");
                sb.Append("<span style=\"flex: 0 0 auto; min-width: 56px; font-size: 13px; font-weight: 600; color: ").Append("#1F1F1F").Append("; text-align: right; white-space: nowrap;\">").Append(valueStr).Append("</span>");
                sb.Append("</div>");
            }
            sb.Append("</div>");
            return sb.ToString();
        }

        /// <summary>
        /// Adds one square swatch per label, colored by the same palette index as the bars and
        /// slices. Labels are HTML-encoded.
        /// </summary>
        private static string BuildChartLegend(IList<string> labels)
        {
            var sb = new StringBuilder();
            sb.Append("<div class=\"tria-chart-legend\" style=\"display: flex; flex-wrap: wrap; gap: 6px 8px; margin-top: 8px; font-size: 13px; color: ").Append("#1F1F1F").Append(";\">");
            for (int i = 0; i < labels.Count; i++)
            {
                string color = ChartSegmentColors[i % ChartSegmentColors.Length];
                string labelEsc = WebUtility.HtmlEncode(labels[i]);
                sb.Append("<span class=\"tria-chart-legend-item\" style=\"display: inline-flex; align-items: center; gap: 6px; margin-right: 3px; margin-bottom: 3px;\">");
                sb.Append("<span style=\"width: 10px; height: 10px; border-radius: 2px; background: ").Append(color).Append("; flex-shrink: 0;\"></span>");
                sb.Append(labelEsc).Append("</span>");
            }
            sb.Append("</div>");
            return sb.ToString();
        }

        /// <summary>
        /// A series without a color uses the palette entry at its position. IndexOf finds that
        /// position by reference, since ChartSeriesItem does not override equality. Colors are
        /// HTML-encoded before being written into the style.
        /// </summary>
        private static string BuildChartLegendForSeries(IList<ChartSeriesItem> series)
        {
            var sb = new StringBuilder();
            sb.Append("<div class=\"tria-chart-legend\" style=\"display: flex; flex-wrap: wrap; gap: 6px 8px; margin-top: 8px; font-size: 13px; color: ").Append("#1F1F1F").Append(";\">");
            foreach (var s in series)
            {
                string color = string.IsNullOrEmpty(s.Color) ? ChartSegmentColors[series.IndexOf(s) % ChartSegmentColors.Length] : s.Color;
                string nameEsc = WebUtility.HtmlEncode(s.Name);
                sb.Append("<span class=\"tria-chart-legend-item\" style=\"display: inline-flex; align-items: center; gap: 6px; margin-right: 3px; margin-bottom: 3px;\">");
                sb.Append("<span style=\"width: 10px; height: 10px; border-radius: 2px; background: ").Append(WebUtility.HtmlEncode(color)).Append("; flex-shrink: 0;\"></span>");
                sb.Append(nameEsc).Append("</span>");
            }
            sb.Append("</div>");
            return sb.ToString();
        }

        /// <summary>Barras empilhadas: uma barra por categoria, fatias empilhadas por série (soma até 100%).</summary>
        private static string BuildBarStackedHtml(IList<string> labels, IList<ChartSeriesItem> series)
        {
            // A category's bar length is its total across all series, relative to the largest
            // total. Inside the bar, each series takes its share of that category's total, so the
            // segments fill the bar. Example: A=[10,5] and B=[30,15] give totals 40 and 20; the
            // second bar is 50% wide, split 25% A and 75% B.
            var maxStacks = new List<double>();
            for (int i = 0; i < labels.Count; i++)
            {
                double stack = 0;
                foreach (var s in series) stack += s.Values[i];
                maxStacks.Add(stack);
            }
            double maxVal = maxStacks.Count > 0 ? maxStacks.Max() : 1;
            if (maxVal <= 0) maxVal = 1;
            var sb = new StringBuilder();
            sb.Append("<div class=\"tria-chart-bars tria-chart-bars-stacked\" style=\"display: flex; flex-direction: column; gap: 10px; margin-bottom: 12px;\">");
            for (int catIdx = 0; catIdx < labels.Count; catIdx++)
            {
                string labelEsc = WebUtility.HtmlEncode(labels[catIdx]);
                double stackTotal = maxStacks[catIdx];
                double barWidthPct = (stackTotal / maxVal) * 100.0;
                sb.Append("<div style=\"display: flex; align-items: center; gap: 10px;\">");
                sb.Append("<span style=\"flex: 0 1 auto; min-width: 180px; max-width: 42%; font-size: 13px; color: ").Append("#1F1F1F").Append("; white-space: normal; word-wrap: break-word; line-height: 1.3;\">").Append(labelEsc).Append("</span>");
                sb.Append("<div style=\"flex: 1 1 0; min-width: 60px; max-width: 45%; height: 24px; background: #E8E8E8; border-radius: 4px; overflow: hidden; display: flex;\">");
                double cumulative = 0;
                foreach (var s in series)
                {
                    double v = s.Values[catIdx];
                    // Zero and negative values are skipped, which also avoids dividing by a zero
                    // total when a whole category is zero.
                    if (v <= 0) continue;
                    double segPct = (v / stackTotal) * 100.0;
                    string color = string.IsNullOrEmpty(s.Color) ? ChartSegmentColors[series.IndexOf(s) % ChartSegmentColors.Length] : s.Color;
                    sb.Append("<div style=\"height: 100%; width: ").Append(segPct.ToString(CultureInfo.InvariantCulture)).Append("%; background: ").Append(WebUtility.HtmlEncode(color)).Append("; min-width: 2px;\"></div>");
                    cumulative += v;
                }
                sb.Append("</div>");
                // The number shown is the category total across all series.
                sb.Append("<span style=\"flex: 0 0 auto; min-width: 56px; font-size: 13px; font-weight: 600; color: ").Append("#1F1F1F").Append("; text-align: right; white-space: nowrap;\">").Append(stackTotal.ToString("N0", CultureInfo.CurrentCulture)).Append("</span>");
                sb.Append("</div>");
            }
            sb.Append("</div>");
            return sb.ToString();
        }

        /// <summary>Barras agrupadas: em cada categoria, uma barra por série (lado a lado).</summary>
        private static string BuildBarGroupedHtml(IList<string> labels, IList<ChartSeriesItem> series)
        {
            // Scales against the largest value in any series, so bars can be compared across
            // categories. maxVal starts at 0, so all-zero or all-negative data falls back to 1.
            double maxVal = 0;
            foreach (var s in series)
                for (int i = 0; i < s.Values.Count; i++)
                    if (s.Values[i] > maxVal) maxVal = s.Values[i];
            if (maxVal <= 0) maxVal = 1;
            var sb = new StringBuilder();
            sb.Append("<div class=\"tria-chart-bars tria-chart-bars-grouped\" style=\"display: flex; flex-direction: column; gap: 10px; margin-bottom: 12px;\">");
            for (int catIdx = 0; catIdx < labels.Count; catIdx++)
            {
                string labelEsc = WebUtility.HtmlEncode(labels[catIdx]);
                sb.Append("<div style=\"display: flex; align-items: center; gap: 8px;\">");
                sb.Append("<span style=\"flex: 0 1 auto; min-width: 140px; max-width: 38%; font-size: 13px; color: ").Append("#1F1F1F").Append("; white-space: normal; word-wrap: break-word; line-height: 1.3;\">").Append(labelEsc).Append("</span>");
                sb.Append("<div style=\"flex: 1 1 0; display: flex; align-items: center; gap: 4px; min-height: 24px;\">");
                foreach (var s in series)
                {
                    double v = s.Values[catIdx];
                    double pct = (v / maxVal) * 100.0;
                    // Width is capped at 100% and floored at 4%, with a 20px minimum, so a small
                    // or zero value still shows as a stub. The title tooltip carries the real
                    // number.
                    if (pct > 100) pct = 100;
                    string color = string.IsNullOrEmpty(s.Color) ? ChartSegmentColors[series.IndexOf(s) % ChartSegmentColors.Length] : s.Color;
                    double barWidth = Math.Max(4, pct);
                    sb.Append("<div style=\"flex: 0 0 ").Append(barWidth.ToString(CultureInfo.InvariantCulture)).Append("%; min-width: 20px; height: 22px; background: ").Append(WebUtility.HtmlEncode(color)).Append("; border-radius: 4px;\" title=\"").Append(WebUtility.HtmlEncode(s.Name)).Append(": ").Append(v.ToString("N0", CultureInfo.CurrentCulture)).Append("\"></div>");
                }
                sb.Append("</div>");
                sb.Append("</div>");
            }
            sb.Append("</div>");
            return sb.ToString();
        }

        private static string BuildLineChartHtmlSingle(IList<string> labels, IList<double> values)
        {
            // Maps points into a 400×180 viewBox. x runs evenly from 20 to 380, and y runs from
            // 150 for the minimum to 20 for the maximum. Example: values [0, 5, 10] over three
            // labels give (20,150), (200,85) and (380,20). When all values are equal, maxVal
            // becomes minVal + 1 and the line lies flat at y=150. A single point yields an empty
            // SVG, since the polyline needs two.
            double maxVal = values.Count > 0 ? values.Max() : 1;
            double minVal = values.Count > 0 ? values.Min() : 0;
            if (maxVal <= minVal) maxVal = minVal + 1;
            const int vw = 400;
            const int vh = 180;
            var sb = new StringBuilder();
            sb.Append("<svg class=\"tria-chart-svg tria-chart-line\" viewBox=\"0 0 ").Append(vw).Append(" ").Append(vh).Append("\" style=\"width: 100%; max-width: ").Append(vw).Append("px; height: ").Append(vh).Append("px; display: block;\">");
            var pathPoints = new List<string>();
            for (int i = 0; i < labels.Count; i++)
            {
                double x = 20 + (labels.Count <= 1 ? 0 : (double)i / (labels.Count - 1)) * (vw - 40);
                double y = 150 - ((values[i] - minVal) / (maxVal - minVal) * 130);
                pathPoints.Add(x.ToString(CultureInfo.InvariantCulture) + "," + y.ToString(CultureInfo.InvariantCulture));
            }
            if (pathPoints.Count >= 2)
                sb.Append("<polyline fill=\"none\" stroke=\"").Append(ChartSegmentColors[0]).Append("\" stroke-width=\"2\" points=\"").Append(string.Join(" ", pathPoints)).Append("\"/>");
            sb.Append("</svg>");
            return sb.ToString();
        }

        private static string BuildLineChartHtml(IList<string> labels, IList<ChartSeriesItem> series)
        {
            // Minimum and maximum are taken across all series, so every line shares one vertical
            // scale. The mapping is the same as in the single-series chart. colorIndex advances
            // for every series, so default colors match the legend's position-based colors.
            double maxVal = double.MinValue;
            double minVal = double.MaxValue;
            foreach (var s in series)
                foreach (var v in s.Values)
                {
                    if (v > maxVal) maxVal = v;
                    if (v < minVal) minVal = v;
                }
            if (maxVal <= minVal) maxVal = minVal + 1;
            const int vw = 400;
            const int vh = 180;
            var sb = new StringBuilder();
            sb.Append("<svg class=\"tria-chart-svg tria-chart-line\" viewBox=\"0 0 ").Append(vw).Append(" ").Append(vh).Append("\" style=\"width: 100%; max-width: ").Append(vw).Append("px; height: ").Append(vh).Append("px; display: block;\">");
            int colorIndex = 0;
            foreach (var s in series)
            {
                string color = string.IsNullOrEmpty(s.Color) ? ChartSegmentColors[colorIndex % ChartSegmentColors.Length] : s.Color;
                var pathPoints = new List<string>();
                for (int i = 0; i < s.Values.Count; i++)
                {
                    double x = 20 + (s.Values.Count <= 1 ? 0 : (double)i / (s.Values.Count - 1)) * (vw - 40);
                    double y = 150 - ((s.Values[i] - minVal) / (maxVal - minVal) * 130);
                    pathPoints.Add(x.ToString(CultureInfo.InvariantCulture) + "," + y.ToString(CultureInfo.InvariantCulture));
                }
                if (pathPoints.Count >= 2)
                    sb.Append("<polyline fill=\"none\" stroke=\"").Append(WebUtility.HtmlEncode(color)).Append("\" stroke-width=\"2\" points=\"").Append(string.Join(" ", pathPoints)).Append("\"/>");
                colorIndex++;
            }
            sb.Append("</svg>");
            return sb.ToString();
        }

        /// <summary>Gráfico de dispersão: pontos (x, y) com cor e legenda.</summary>
        private static string BuildScatterChartHtml(IList<ChartPointItem> points)
        {
            // Both axes are rescaled to the data range in a 400×220 viewBox. x spans 40 to 380,
            // and y runs from 180 for the minimum up to 20 for the maximum. Example: with x from 0
            // to 10, a point at x=5 lands at cx=210. A zero range on either axis is widened by 1,
            // which puts all points at the low edge of that axis.
            if (points == null || points.Count == 0) return "";
            var xs = points.Select(p => p.X).ToList();
            var ys = points.Select(p => p.Y).ToList();
            double minX = xs.Min();
            double maxX = xs.Max();
            double minY = ys.Min();
            double maxY = ys.Max();
            if (maxX <= minX) maxX = minX + 1;
            if (maxY <= minY) maxY = minY + 1;
            const int vw = 400;
            const int vh = 220;
            var sb = new StringBuilder();
            sb.Append("<svg class=\"tria-chart-svg tria-chart-scatter\" viewBox=\"0 0 ").Append(vw).Append(" ").Append(vh).Append("\" style=\"width: 100%; max-width: ").Append(vw).Append("px; height: ").Append(vh).Append("px; display: block;\">");
            int colorIndex = 0;
            foreach (var p in points)
            {
                double cx = 40 + ((p.X - minX) / (maxX - minX)) * (vw - 60);
                double cy = (vh - 40) - ((p.Y - minY) / (maxY - minY) * (vh - 60));
                string color = string.IsNullOrEmpty(p.Color) ? ChartSegmentColors[colorIndex % ChartSegmentColors.Length] : p.Color;
                sb.Append("<circle cx=\"").Append(cx.ToString(CultureInfo.InvariantCulture)).Append("\" cy=\"").Append(cy.ToString(CultureInfo.InvariantCulture)).Append("\" r=\"5\" fill=\"").Append(WebUtility.HtmlEncode(color)).Append("\"");
                // Only labelled points get a title attribute.
                if (!string.IsNullOrEmpty(p.Label)) sb.Append(" title=\"").Append(WebUtility.HtmlEncode(p.Label)).Append("\"");
                sb.Append("/>");
                colorIndex++;
            }
            sb.Append("</svg>");
            return sb.ToString();
        }

        /// <summary>
        /// Lists only labelled points, with round swatches like the scatter dots. Returns an empty
        /// string when no point has a label, so no empty legend box is drawn.
        /// </summary>
        private static string BuildScatterLegend(IList<ChartPointItem> points)
        {
            var withLabel = points.Where(p => !string.IsNullOrEmpty(p.Label)).ToList();
            if (withLabel.Count == 0) return "";
            var sb = new StringBuilder();
            sb.Append("<div class=\"tria-chart-legend\" style=\"display: flex; flex-wrap: wrap; gap: 6px 8px; margin-top: 8px; font-size: 13px; color: ").Append("#1F1F1F").Append(";\">");
            int colorIndex = 0;
            foreach (var p in withLabel)
            {
                string color = string.IsNullOrEmpty(p.Color) ? ChartSegmentColors[colorIndex % ChartSegmentColors.Length] : p.Color;
                sb.Append("<span class=\"tria-chart-legend-item\" style=\"display: inline-flex; align-items: center; gap: 6px; margin-right: 3px; margin-bottom: 3px;\">");
                sb.Append("<span style=\"width: 10px; height: 10px; border-radius: 50%; background: ").Append(WebUtility.HtmlEncode(color)).Append("; flex-shrink: 0;\"></span>");
                sb.Append(WebUtility.HtmlEncode(p.Label)).Append("</span>");
                colorIndex++;
            }
            sb.Append("</div>");
            return sb.ToString();
        }

        /// <summary>
        /// Font stack shared by every text style in the metric card.
        /// </summary>
        private static readonly string MetricCardFontStack = "Segoe UI, Arial, sans-serif";
        /// <summary>
        /// Flex column sizing shared by every metric card; the caller puts the per-type border and
        /// background in front of it.
        /// </summary>
        private static readonly string MetricCardBaseStyle = "display: flex; flex-direction: column; align-items: center; gap: 4px; flex: 1 1 0; border-radius: 8px; min-width: 0; font-family: " + MetricCardFontStack + "; box-sizing: border-box;";
        /// <summary>
        /// Attributes must come in the order title, value, color, then the optional card_type,
        /// trend and subtitle, also in that order; a block in another order is left untouched.
        /// Everything between the start comment and METRIC_CARD_END is matched lazily and
        /// discarded. Trend is captured as group 5 but not rendered.
        /// </summary>
        private static readonly Regex MetricCardBlockRegex = new Regex(
            @"<!-- METRIC_CARD_START\s+title=""((?:[^""]|&quot;)*)""\s+value=""((?:[^""]|&quot;)*)""\s+color=""([^""]*)""(?:\s+card_type=""([^""]*)"")?(?:\s+trend=""([^""]*)"")?(?:\s+subtitle=""((?:[^""]|&quot;)*)"")?\s*-->.*?<!-- METRIC_CARD_END -->",
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Rewrites backslash-escaped quotes as &amp;quot; only inside metric card blocks, so the
        /// attribute patterns, which stop at a bare quote, can match title="Total \"A\"" as
        /// title="Total &amp;quot;A&amp;quot;". Text outside the blocks is copied unchanged. A
        /// start marker with no end marker, and everything after it, is also copied unchanged.
        /// </summary>
        private static string NormalizeMetricCardBlocks(string html)
        {
            var sb = new StringBuilder();
            int pos = 0;
            while (true)
            {
                const string startMarker = "<!-- METRIC_CARD_START";
                const string endMarker = "<!-- METRIC_CARD_END -->";
                int start = html.IndexOf(startMarker, pos, StringComparison.Ordinal);
                if (start < 0) { sb.Append(html.Substring(pos)); break; }
                int end = html.IndexOf(endMarker, start, StringComparison.Ordinal);
                if (end < 0) { sb.Append(html.Substring(pos)); break; }
                end += endMarker.Length;
                sb.Append(html, pos, start - pos);
                string block = html.Substring(start, end - start).Replace("\\\"", "&quot;");
                sb.Append(block);
                pos = end;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the border, background and value colors. The three known card types use fixed
        /// triplets and ignore the color attribute. Any other type uses the color attribute, or the
        /// default when it is empty, for both border and value over a fixed background. cardType
        /// arrives already lowercased.
        /// </summary>
        private static (string BorderColor, string BackgroundColor, string ValueColor) GetMetricCardColors(string cardType, string color)
        {
            if (cardType == "positive") return ("#387C2B", "#EEF8EC", "#387C2B");
            if (cardType == "negative") return ("#DC0A0A", "#FEE7E7", "#DC0A0A");
            if (cardType == "warning") return ("#FEA601", "#FFF6E6", "#FEA601");
            string primary = string.IsNullOrEmpty(color) ? "#D64000" : color;
            return (primary, "#FFF6F2", primary);
        }

        /// <summary>
        /// Escaped quotes are normalized before matching; otherwise the regex would stop at the
        /// first \" inside an attribute. Card type is trimmed and lowercased, so "Positive" picks
        /// the positive colors. An unknown or missing type becomes "default" in the CSS class.
        /// </summary>
        public static string ApplyMetricCardStyle(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            html = NormalizeMetricCardBlocks(html);
            return MetricCardBlockRegex.Replace(html, m =>
            {
                string cardType = (m.Groups[4].Success ? m.Groups[4].Value.Trim() : "").ToLowerInvariant();
                string color = m.Groups[3].Value.Trim();
                var (borderColor, backgroundColor, valueColor) = GetMetricCardColors(cardType, color);
                string titleText = DecodeAttributeForDisplay(m.Groups[1].Value);
                string valueText = DecodeAttributeForDisplay(m.Groups[2].Value);
                // The subtitle is decoded like the title and the value. A missing or empty
                // subtitle adds no element.
                string subtitle = m.Groups[6].Success ? m.Groups[6].Value.Trim() : null;
                string subtitleHtml = string.IsNullOrEmpty(subtitle) ? "" : "<div style=\"font-family: " + MetricCardFontStack + "; font-size: 14px; font-weight: 400; line-height: normal; color: #1F1F1F; text-align: center; margin-top: 4px;\">" + DecodeAttributeForDisplay(subtitle) + "</div>";
                string normalizedType = cardType == "positive" ? "positive" : cardType == "negative" ? "negative" : cardType == "warning" ? "warning" : "default";
                string containerClass = "tria-metric-root tria-metric-card tria-metric-card-" + normalizedType;
                string containerStyle = "border: 1px solid " + borderColor + "; background-color: " + backgroundColor + "; " + MetricCardBaseStyle;
                string titleStyle = "font-family: " + MetricCardFontStack + "; font-size: 14px; font-weight: 400; line-height: normal; color: #1F1F1F; text-align: center; width: 100%; min-width: 0; overflow-wrap: break-word; word-break: break-word; box-sizing: border-box;";
                string valueStyle = "font-family: " + MetricCardFontStack + "; font-size: 20px; font-weight: 600; line-height: normal; color: " + valueColor + "; text-align: center; width: 100%; min-width: 0; overflow-wrap: break-word; word-break: break-word; box-sizing: border-box;";
                return "<div class=\"" + containerClass + "\" style=\"" + containerStyle + "\"><div class=\"tria-metric-card-title tria-metric-title\" style=\"" + titleStyle + "\">" + titleText + "</div><div class=\"tria-metric-card-value tria-metric-value\" style=\"" + valueStyle + "\">" + valueText + "</div>" + subtitleHtml + "</div>";
            });
        }

        private static readonly string SuggestionCardContainerStyle = "margin: 0.75rem 0; padding: 0 24px; display: flex; flex-direction: column; gap: 8px; font-family: var(--fontFamily-Source-Sans-3, \"Source Sans 3\");";
        /// <summary>
        /// Full-width outlined button. Its height is fixed at 24px by height, min-height and
        /// max-height.
        /// </summary>
        private static readonly string SuggestionButtonStyle = "display: flex; height: 24px; min-width: 24px; min-height: 24px; max-height: 24px; padding: 2px 8px; justify-content: center; align-items: center; gap: 4px; border-radius: 4px; border: 1px solid #D64000; background: #FFF; cursor: pointer; transition: all 0.2s ease; text-align: center; width: 100%; margin-bottom: 6px;";
        /// <summary>A suggestion's click sends its text (the button's last span) as the user's message, as the page's report suggestions do.</summary>
        private const string SuggestionButtonClickScript = "var i=document.getElementById('chatInput');if(i){var t=this.lastChild;i.value=t.innerText||t.textContent||'';document.getElementById('sendButton').click();}return false;";
        /// <summary>
        /// The title attribute is required. Group 2 is the JSON array between the markers, lazily
        /// matched to the nearest end marker across lines.
        /// </summary>
        private static readonly Regex SuggestionCardBlockRegex = new Regex(
            @"<!-- SUGGESTION_CARD_START\s+title=""((?:[^""]|&quot;)*)""\s*-->\s*(.*?)\s*<!-- SUGGESTION_CARD_END -->",
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Each object in the JSON array becomes one button holding an optional icon span and a
        /// text span; non-object items are skipped. If the array does not parse, the title is still
        /// shown and the container holds the invalid-data message instead of buttons.
        /// </summary>
        public static string ApplySuggestionCardStyle(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            return SuggestionCardBlockRegex.Replace(html, m =>
            {
                string title = DecodeAttributeForDisplay(m.Groups[1].Value);
                string jsonPayload = m.Groups[2].Value.Trim();
                var sb = new StringBuilder();
                sb.Append("<div class=\"tria-suggestion-card\" style=\"").Append(SuggestionCardContainerStyle).Append("\">");
                sb.Append("<div class=\"suggestions-title\" style=\"font-family: var(--fontFamily-Source-Sans-3, \"Source Sans 3\"); font-size: 16px; font-weight: 500; line-height: normal; color: #1F1F1F; margin: 0 0 8px 0;\">").Append(title).Append("</div>");
                sb.Append("<div class=\"suggestions-container\" style=\"display: flex; flex-direction: column; gap: 8px;\">");
                try
                {
                    var arr = JArray.Parse(jsonPayload);
                    foreach (var item in arr)
                    {
                        var obj = item as JObject;
                        if (obj == null) continue;
                        string text = DataTransformer.GetString(obj, "text") ?? "";
                        string icon = DataTransformer.GetString(obj, "icon") ?? "";
                        string onclick = DataTransformer.GetString(obj, "onclick") ?? "";
                        sb.Append("<button type=\"button\" class=\"tria-suggestion-btn\" style=\"").Append(SuggestionButtonStyle).Append("\"");
                        // The item's onclick value only decides whether a handler is attached. The
                        // handler attached is always the fixed SuggestionButtonClickScript.
                        if (!string.IsNullOrEmpty(onclick)) sb.Append(" onclick=\"").Append(SuggestionButtonClickScript).Append("\"");
                        sb.Append(">");
                        if (!string.IsNullOrEmpty(icon))
                        {
                            sb.Append("<span style=\"flex-shrink: 0; width: 16px; height: 15px; aspect-ratio: 16/15; display: flex; align-items: center;\">").Append(icon).Append("</span>");
                        }
                        // The text span must remain the button's last child, because the click
                        // script reads this.lastChild to get the text it sends.
                        sb.Append("<span style=\"font-family: var(--fontFamily-Source-Sans-3, \"Source Sans 3\"); font-size: 12px; font-weight: 400; line-height: normal; color: #1F1F1F; text-align: left; flex: 1;\">").Append(WebUtility.HtmlEncode(text)).Append("</span>");
                        sb.Append("</button>");
                    }
                }
                catch
                {
                    sb.Append("<span style=\"color: #666; font-size: 13px;\">Sugestões com dados inválidos.</span>");
                }
                sb.Append("</div></div>");
                return sb.ToString();
            });
        }

        /// <summary>
        /// Both attributes are optional, but type must come before message when both are present.
        /// The marker is a single comment with no end marker.
        /// </summary>
        private static readonly Regex ComponentErrorRegex = new Regex(
            @"<!-- COMPONENT_ERROR(?:\s+type=""([^""]*)"")?(?:\s+message=""((?:[^""]|&quot;)*)"")?\s*-->",
            RegexOptions.Compiled);

        public static string ApplyComponentErrorStyle(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            return ComponentErrorRegex.Replace(html, m =>
            {
                // The type attribute is captured but not rendered. A missing message gives the
                // default text. &quot; is turned back into a quote before encoding, so it displays
                // as a quote and not as the entity text.
                string message = m.Groups[2].Success ? m.Groups[2].Value.Trim().Replace("&quot;", "\"") : "Erro em componente.";
                return "<div class=\"tria-component-error\" style=\"color: #DC0A0A; font-size: 13px; margin: 0.4rem 0; padding: 10px 14px; background-color: #FEE7E7; border-radius: 6px; border: 1px solid #DC0A0A;\">" + WebUtility.HtmlEncode(message) + "</div>";
            });
        }
    }
}
