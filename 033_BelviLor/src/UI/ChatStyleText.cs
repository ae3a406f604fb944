/*
 * Turns a chat model's reply into styled inline HTML for display. The reply can mix markdown-like
 * markers, HTML-comment block markers (ALERT, TITLE, SUBTITLE, SECTION) and plain lines.
 * ApplyStyles is the main pipeline. It normalizes strong tags and literal newlines, hides whole
 * alert blocks behind zero-width-space placeholders while the subtitle, bold, heading and title
 * passes run, then restores them. It then styles alert, subtitle, metric and section blocks, turns
 * free lines into list and div rows, and finally cleans up strong tags and checkboxes. Nested
 * SECTION_BLOCK markers are paired with a depth counter and rendered recursively. All shared state
 * is static readonly regexes and style strings, so the order of passes, not stored data, decides
 * the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using BelviLor.Core.Utils;

namespace BelviLor.UI
{
    /// <summary>
    /// Styling (HTML for chat) by component type: TITLE, ALERT, SUBTITLE, METRIC, SECTION, and checkbox [X].
    /// </summary>
    public static class ChatStyleText
    {
        /// <summary>
        /// Zero-width space appended after emoji runs to give the browser a break point before
        /// following digits; the placeholder constants below build their tokens from the same
        /// character so the tokens cannot be confused with ordinary words in the reply.
        /// </summary>
        private const char Zwsp = '\u200B';
        /// <summary>
        /// Untyped alert start marker; AlertBlockRegex also accepts this tag with a type="..."
        /// attribute between the name and the closing "--&gt;", so typed blocks do not literally
        /// contain this constant.
        /// </summary>
        public const string AlertBlockStart = "<!-- ALERT_BLOCK_START -->";
        /// <summary>
        /// Closing marker shared by every alert type; AlertBlockRegex pairs a start with the first
        /// following end, so an end marker inside the content closes the block early.
        /// </summary>
        public const string AlertBlockEnd = "<!-- ALERT_BLOCK_END -->";
        #region Text
        private static readonly Regex CommentStyleRegex = new Regex(
            @"/\*\s*(.*?)\s*\*/",
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>Regex única para strong: **texto**, /* texto */ e `texto`. Uma única passada, sem interferência.</summary>
        private static readonly Regex BoldMarkersRegex = new Regex(
            @"\*\*(.+?)\*\*|/\*\s*(.*?)\s*\*/|`([^`]+)`",
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>## Title on its own line.</summary>
        private static readonly Regex MarkdownH2Regex = new Regex(
            @"(^|\r?\n)\s*##\s+([^\r\n]+)\s*(\r?\n|$)",
            RegexOptions.Compiled);

        /// <summary>#, ##, ###, etc. – element based on number of # (h1–h6), style progressive by level.</summary>
        private static readonly Regex MarkdownHeadingRegex = new Regex(
            @"(^|\r?\n)\s*(#{1,6})\s+([^\r\n]+)\s*(?=\r?\n|$)",
            RegexOptions.Compiled);

        /// <summary>--- on its own line → hr (visual separator) without rendering the characters.</summary>
        private static readonly Regex MarkdownHrRegex = new Regex(@"(^|\r?\n)\s*---\s*(\r?\n|$)", RegexOptions.Compiled);

        /// <summary>
        /// Line break between number and following **Bold** (e.g. "1. \n**1.1 CFOP**") → space so ** applies and list item is not empty.
        /// </summary>
        private static readonly Regex NumberedListLineBreakRegex = new Regex(
            @"(\d+\.\s+)(\r?\n\s*)+(\*\*)",
            RegexOptions.Compiled);

        /// <summary>Match of list number at start of line (e.g. "1. " or "12. ") to remove duplicate continuation lines.</summary>
        private static readonly Regex NumberedLineStartRegex = new Regex(
            @"^\d+\.\s+",
            RegexOptions.Compiled);

        /// <summary>Line break between </strong> and ":" → inline so ": " does not become its own list item (e.g. "**1.1 CFOP**\n: regime").</summary>
        private static readonly Regex StrongColonLineBreakRegex = new Regex(
            @"(</strong>)\s*\r?\n\s*:",
            RegexOptions.Compiled);

        /// <summary>strong&gt; missing its opening '&lt;' (not part of &lt;strong&gt; or &lt;/strong&gt;) → &lt;strong&gt;.</summary>
        private static readonly Regex OrphanStrongTagRegex = new Regex(
            @"(?<!<|</)strong>",
            RegexOptions.Compiled);

        /// <summary>&lt;strong&gt;text without closing (e.g. in alert block after ALERT_BLOCK_END) → close it. Matches only before another &lt;strong&gt; or end of string.</summary>
        private static readonly Regex UnclosedStrongRegex = new Regex(
            @"<strong>([^<]*?)(?=$|<strong>)",
            RegexOptions.Compiled);

        /// <summary>## Short line\nlong continuation (model split) → single ## with combined text.</summary>
        private static readonly Regex MergeHeadingContinuationRegex = new Regex(
            @"(^|\r?\n)\s*##\s+([^\r\n]{1,20})\r?\n([^\r\n]+)",
            RegexOptions.Compiled);

        /// <summary>tria-metric-card-title div: remove strong inside (avoids double strong after restore). Split into prefix, content, suffix.</summary>
        private static readonly Regex MetricCardTitleDivRegex = new Regex(
            @"(<div\s+[^>]*class=""[^""]*tria-metric-card-title[^""]*""[^>]*>)(.*?)(</div>)",
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>tria-metric-card-value div: remove strong inside (avoids double strong, which especially affects alert type).</summary>
        private static readonly Regex MetricCardValueDivRegex = new Regex(
            @"(<div\s+[^>]*class=""[^""]*tria-metric-card-value[^""]*""[^>]*>)(.*?)(</div>)",
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>Leading markdown heading markers (# to ######) to remove from display text.</summary>
        private static readonly Regex MarkdownHeadingPrefixRegex = new Regex(@"^\s*#{1,6}\s+", RegexOptions.Compiled);

        #endregion

        #region ALERT
        /// <summary>
        /// Group 1 is the optional type, limited to the five names in AlertTypeStyles, in single or
        /// double quotes; group 2 is the content up to the first ALERT_BLOCK_END, with surrounding
        /// whitespace excluded. A type outside the five names makes the whole start tag fail to
        /// match.
        /// </summary>
        private static readonly Regex AlertBlockRegex = new Regex(
            @"<!-- ALERT_BLOCK_START(?:\s+type=[""'](importante|info|observacao|error|quest)[""'])?\s*-->\s*(.*?)\s*<!-- ALERT_BLOCK_END -->",
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>Alert block styles by type (importante, info, observacao, error, quest).</summary>
        private static readonly Dictionary<string, string> AlertTypeStyles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "importante", "background-color: #FFF6F2; border: 1px solid #D64000; border-radius: 6px; padding: 8px 12px; margin: 0.2rem 0; line-height: 1.6; color: #333; font-size: 0.95rem; width: fit-content; max-width: 100%;" },
            { "info", "background-color: #E8F2FC; border: 1px solid #1573D3; border-radius: 6px; padding: 8px 12px; margin: 0.2rem 0; line-height: 1.6; color: #333; font-size: 0.95rem; width: fit-content; max-width: 100%;" },
            { "observacao", "background-color: #FFF6E6; border: 1px solid #FEA601; border-radius: 6px; padding: 8px 12px; margin: 0.2rem 0; line-height: 1.6; color: #333; font-size: 0.95rem; width: fit-content; max-width: 100%;" },
            { "error", "background-color: #FEE7E7; border: 1px solid #DC0A0A; border-radius: 6px; padding: 8px 12px; margin: 0.2rem 0; line-height: 1.6; color: #333; font-size: 0.95rem; width: fit-content; max-width: 100%;" },
            { "quest", "background-color: #FFF6E6; border: 1px solid #FEA601; border-radius: 6px; padding: 8px 12px; margin: 0.2rem 0; line-height: 1.6; color: #333; font-size: 0.95rem; width: fit-content; max-width: 100%;" }
        };

        /// <summary>
        /// Used when an alert has no type attribute and its content does not start with an
        /// Observacao label; typed blocks always find their style in AlertTypeStyles, because the
        /// regex admits only those five names.
        /// </summary>
        private const string AlertStyleDefault = "background-color: #fff5f0; border: 1px solid #D64000; border-radius: 6px; padding: 8px 12px; margin: 0.2rem 0; line-height: 1.6; color: #333; font-size: 0.95rem; width: fit-content; max-width: 100%;";

        // ── Main title block: <!-- TITLE_BLOCK_START --> content formatted <!-- TITLE_BLOCK_END -->
        public const string TitleBlockStart = "<!-- TITLE_BLOCK_START -->";
        /// <summary>
        /// TitleBlockRegex is built from Regex.Escape of these two constants, so changing a marker
        /// string also changes what the regex matches.
        /// </summary>
        public const string TitleBlockEnd = "<!-- TITLE_BLOCK_END -->";

        /// <summary>Main title block: TITLE_BLOCK_START ... TITLE_BLOCK_END.</summary>
        private static readonly Regex TitleBlockRegex = new Regex(
            Regex.Escape(TitleBlockStart) + @"\s*(.*?)\s*" + Regex.Escape(TitleBlockEnd),
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>Main block title style: Source Sans 3, 16px, bold, orange.</summary>
        private static readonly string MainTitleStyle =
            "font-family: 'Source Sans 3', sans-serif; font-size: 16px; font-weight: 700; line-height: normal; color: #D64000; margin: 0 0 0.4rem 0;";

        /// <summary>
        /// Every declaration carries !important so these inline rules win over any non-important
        /// rule from the host page's stylesheets.
        /// </summary>
        private const string HighlightBlockContainerStyle =
            "display: flex !important; align-items: center !important; gap: 8px !important; margin-bottom: 12px !important; max-width: 100% !important; box-sizing: border-box !important; overflow: visible !important; position: relative !important; width: 100% !important;";

        /// <summary>
        /// white-space: pre-wrap keeps newline characters in the wrapped content visible as line
        /// breaks inside the box.
        /// </summary>
        private const string HighlightBlockTextStyle =
            "background: #FFF !important; border: 1px solid #F2F2F2 !important; border-radius: 4px !important; padding: 8px 12px !important; font-family: 'Source Sans 3', sans-serif !important; font-size: 14px !important; color: #1F1F1F !important; white-space: pre-wrap !important; line-height: normal !important; flex: 1 !important; min-width: 0 !important; margin: 0 !important; font-weight: 400 !important; font-style: normal !important; text-align: left !important;";

        /// <summary>Title: highlight block in .formula-container. Internal content (only HTML) wrapped in div.</summary>
        public static string WrapWithHighlightBlockStyle(string innerContent)
        {
            // A null argument yields an empty string with no wrapper; an empty string still
            // produces an empty highlight box.
            if (innerContent == null) return string.Empty;
            // innerContent is inserted without encoding, so callers must pass content that is
            // already valid HTML.
            return "<div class=\"formula-container\" style=\"" + HighlightBlockContainerStyle + "\">"
                + "<div class=\"formula-text\" style=\"" + HighlightBlockTextStyle + "\">" + innerContent + "</div></div>";
        }
        #endregion

        #region SECTION (SECTION_BLOCK_START / SECTION_BLOCK_END)
        /// <summary>
        /// Title and body markers of the older section format, which ApplySectionStyle consumes
        /// through SectionBlockRegex.
        /// </summary>
        public const string SectionTitleStart = "<!-- SECTION_TITLE_START -->";
        public const string SectionTitleEnd = "<!-- SECTION_TITLE_END -->";
        /// <summary>
        /// The body markers are mandatory in SectionBlockRegex, while the title pair before them is
        /// optional.
        /// </summary>
        public const string SectionBodyStart = "<!-- SECTION_BODY_START -->";
        public const string SectionBodyEnd = "<!-- SECTION_BODY_END -->";
        /// <summary>
        /// Left open, without the closing "--&gt;", so it finds start tags that carry title, color,
        /// type or show_border attributes; both the depth counting and the outer loops search for
        /// this prefix.
        /// </summary>
        private const string SectionBlockStartMarker = "<!-- SECTION_BLOCK_START";
        /// <summary>
        /// Exact end marker; FindMatchingSectionBlockEnd returns the index of its first character,
        /// and callers add its Length to cut the whole block.
        /// </summary>
        private const string SectionBlockEndMarker = "<!-- SECTION_BLOCK_END -->";
        private const string MetricBlockPlaceholderPrefix = "\u200B\u200BMETRIC_BLOCK_PH_";
        private const string MetricBlockPlaceholderSuffix = "\u200B\u200B";

        /// <summary>
        /// Group 1 (optional) is the section title and group 2 the body; when the title pair is
        /// absent, group 1 fails and ApplySectionStyle falls back to "Seção".
        /// </summary>
        private static readonly Regex SectionBlockRegex = new Regex(
            @"(?:" + Regex.Escape(SectionTitleStart) + @"\s*(.*?)\s*" + Regex.Escape(SectionTitleEnd)
            + @"\s*)?" + Regex.Escape(SectionBodyStart) + @"\s*(.*?)\s*" + Regex.Escape(SectionBodyEnd),
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>SECTION_BLOCK_START with title="..." (optional), color="..." (optional), type="...", and optional show_border="...".</summary>
        private static readonly Regex SectionBlockNewRegex = new Regex(
            @"<!-- SECTION_BLOCK_START\s+(?:title=""((?:[^""]|&quot;)*)""\s+)?(?:color=""([^""]*)""\s+)?type=""([^""]*)""(?:\s+show_border=""([^""]*)"")?\s*-->\s*(.*?)\s*<!-- SECTION_BLOCK_END -->",
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>Start tag only for finding block boundaries (nested-aware). Captures title (optional), color (optional), type, show_border (optional).</summary>
        private static readonly Regex SectionBlockStartTagRegex = new Regex(
            @"<!-- SECTION_BLOCK_START\s+(?:title=""((?:[^""]|&quot;)*)""\s+)?(?:color=""([^""]*)""\s+)?type=""([^""]*)""(?:\s+show_border=""([^""]*)"")?\s*-->",
            RegexOptions.Compiled);

        /// <summary>Section block: MD-friendly metric blocks. Line with only "metric_positive", "metric_negative" or "metric_alert" starts a block until the next such line (or end). Rest of line preserved (e.g. " \r").</summary>
        private static readonly Regex SolitaryMetricTypeRegex = new Regex(
            @"(^|\n)(\s*)metric_(positive|negative|alert)(\s*\r?\n)([\s\S]*?)(?=\n\s*metric_(?:positive|negative|alert)\s*\r?\n|\Z)",
            RegexOptions.Compiled);

        #endregion

        #region SUBTITLE
        /// <summary>Subtitle: H3 with title color. &lt;!-- SUBTITLE_BLOCK_START type="h3" --&gt;...&lt;!-- SUBTITLE_BLOCK_END --&gt; → formatted subtitle (tria-report-subtitle preserved for CSS).</summary>
        private static readonly Regex SubtitleBlockRegex = new Regex(
            @"<!--\s*SUBTITLE_BLOCK_START\s+(?:type\s*=\s*[""]?(h[234])[""]?)?\s*-->(.*?)<!--\s*SUBTITLE_BLOCK_END\s*-->",
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>Content inside SUBTITLE_BLOCK with only &lt;strong&gt; (development model) → render as H3 with title style (without strong).</summary>
        private static readonly Regex StandaloneBoldAsSubtitleRegex = new Regex(
            @"(^|[\n>])(\s*)<strong>([^<]+)</strong>(\s*)(?=\s*(?:\r?\n|<br\s*/?>|</p>|</div>|<ul\s|<ol\s|$))",
            RegexOptions.Compiled);

        /// <summary>message-content-inner div holding only text (no nested tags).</summary>
        private static readonly Regex StandaloneInnerDivAsSubtitleRegex = new Regex(
            @"<div class=""message-content-inner"">([^<]+?)</div>",
            RegexOptions.Compiled);

        /// <summary>Subtitle color orange for GetSubtitleStyleForLevel uses #D64000.</summary>
        private const string SubtitleBlockColor = "#D64000";

        /// <summary>Base subtitle style (bold, orange); font size is added per heading level.</summary>
        private const string SubtitleBaseStyle =
            "font-family: 'Source Sans 3', sans-serif; font-style: normal; font-weight: 700; line-height: normal; color: #D64000;";

        /// <summary>Section heading style (e.g. "Sugestões"): same font, size larger, color #D64000.</summary>
        private const string SectionHeaderStyle =
            "font-family: var(--fontFamily-Source-Sans-3, \"Source Sans 3\"); font-size: 16px; font-style: normal; font-weight: 700; line-height: normal; color: #D64000;";

        #endregion

        #region Line break (checkbox [X])
        /// <summary>
        /// Same token scheme as the metric placeholders, e.g. the first protected alert block
        /// becomes prefix + "0" + suffix; the suffix prevents a prefix clash between indexes such
        /// as 1 and 10.
        /// </summary>
        private const string AlertPlaceholderPrefix = "\u200B\u200BALERT_PLACEHOLDER_";
        private const string AlertPlaceholderSuffix = "\u200B\u200B";

        /// <summary>
        /// A number item such as "12. " preceded by any character other than a newline, comma or
        /// digit is moved to a new paragraph, e.g. "Total: 1. Item" becomes "Total: \n\n1. Item";
        /// excluding digits stops "10. " from splitting between its digits.
        /// </summary>
        private static readonly Regex BlockStartNumberedRegex = new Regex(
            @"([^\n,\d])(\d+\.\s+)",
            RegexOptions.Compiled);

        /// <summary>
        /// Group 2 keeps the whitespace before the bullet, but the spaces after it are consumed and
        /// dropped: "a • b" becomes "a\n\n •b".
        /// </summary>
        private static readonly Regex BlockStartBulletRegex = new Regex(
            @"([^\n])(\s*[•·])\s*",
            RegexOptions.Compiled);

        /// <summary>
        /// Matches "Observacao" or "Observaçao" plus a colon, in any case, when something other
        /// than a newline precedes it on the same line.
        /// </summary>
        private static readonly Regex BlockStartObservacaoRegex = new Regex(
            @"([^\n])(Observa[cç]ao\s*:)",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// EnsureBlockSpacing swaps every complete alert block for a placeholder before this runs,
        /// so only a start marker with no matching end can still match here.
        /// </summary>
        private static readonly Regex BlockStartAlertCommentRegex = new Regex(
            @"([^\n])(<!--\s*ALERT_BLOCK_START)",
            RegexOptions.Compiled);

        /// <summary>Whole alert block (start tag, content, end tag), used to protect it as a placeholder.</summary>
        private static readonly Regex AlertBlockExtractRegex = new Regex(
            @"<!-- ALERT_BLOCK_START(?:\s+type=[""'](?:importante|info|observacao|error|quest)[""'])?\s*-->\s*.*?\s*<!-- ALERT_BLOCK_END -->",
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Group 1 is the start of text or the line breaks before the label; the label may be
        /// wrapped in ** and written with or without accents. Group 2 is the rest of the line plus
        /// each following non-blank line, so a blank line ends the note.
        /// </summary>
        private static readonly Regex PlainObservacaoBlockRegex = new Regex(
            @"(^|[\r\n]+)\s*(?:\*\*)?Observa[cç][ãa]o\s*:\s*(?:\*\*)?\s*([^\r\n]+(?:\r?\n(?!\r?\n)[^\r\n]*)*)",
            RegexOptions.Compiled);

        /// <summary>
        /// Groups: 1 line start, 2 indent, 3 optional opening * or **, 4 text after the marker on
        /// the same line, 5 closing stars, 6 the line break, 7 the following content, taken lazily
        /// up to a blank line, a line starting with *, or the end of the text.
        /// </summary>
        private static readonly Regex TextAlertObsBlockRegex = new Regex(
            @"(^|\n)(\s*)(\*\*?\s*)?text_alert_obs(\s+[^\n]*?)?(\s*\*\*?)?(\r?\n)([\s\S]*?)(?=\n\n|\n\s*\*\*|\Z)",
            RegexOptions.Compiled);

        /// <summary>
        /// Same group layout as the observation marker, but group 7 takes only the single line
        /// after the marker.
        /// </summary>
        private static readonly Regex TextAlertImportanteBlockRegex = new Regex(
            @"(^|\n)(\s*)(\*\*?\s*)?text_alert_important(\s+[^\n]*?)?(\s*\*\*?)?(\r?\n)([^\n]*)",
            RegexOptions.Compiled);

        /// <summary>
        /// A closing p or div, or an hr, followed by whitespace that contains a line break and then
        /// an opening block tag; whitespace without any line break between the tags does not match.
        /// </summary>
        private static readonly Regex NewlinesBetweenBlocksRegex = new Regex(
            @"(</(?:p|div)[^>]*>|<hr\s*/?\s*>)\s*\r?\n[\r\n]*(<(?:p|div|h[1-6]|hr)[\s>])",
            RegexOptions.Compiled);

        /// <summary>
        /// Fixed square box drawn around the check-mark glyph; inline-flex with vertical-align
        /// keeps it on the same line as the text that follows.
        /// </summary>
        private const string CheckboxMarkedInlineStyle =
            "display:inline-flex;align-items:center;justify-content:center;width:1.1em;height:1.1em;min-width:1.1em;min-height:1.1em;box-sizing:border-box;border:2px solid #000;border-radius:2px;background:#fff;color:#0d7d0d;font-size:0.85em;font-weight:bold;line-height:1;vertical-align:-0.2em;margin-right:0.25em;";

        /// <summary>[X] or [x] → inline marked checkbox (no line break with following text).</summary>
        private static readonly Regex CheckboxMarkedRegex = new Regex(@"\[[xX]\]", RegexOptions.Compiled);

        #endregion

        /// <summary>
        /// Unlike ApplyBoldMarkersToWholeHtml, this encodes all plain text, so raw is treated as
        /// text rather than HTML: "a **b** &lt;i&gt;" becomes "a &lt;strong&gt;b&lt;/strong&gt;
        /// &amp;lt;i&amp;gt;".
        /// </summary>
        public static string ApplyCommentStyleToHtml(string raw)
        {
            // Null or empty input gives an empty string, not null.
            if (string.IsNullOrEmpty(raw)) return string.Empty;
            var sb = new System.Text.StringBuilder();
            int pos = 0;
            foreach (Match m in BoldMarkersRegex.Matches(raw))
            {
                // Text between two marker matches is HTML-encoded as plain text.
                sb.Append(WebUtility.HtmlEncode(raw.Substring(pos, m.Index - pos)));
                string inner;
                bool isItalic = m.Groups[3].Success;
                if (isItalic)
                    inner = m.Groups[3].Value.Trim();
                else
                    inner = (m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).Trim();
                if (!string.IsNullOrEmpty(inner))
                {
                    if (isItalic)
                        sb.Append("<em>").Append(WebUtility.HtmlEncode(inner)).Append("</em>");
                    else
                        sb.Append("<strong>").Append(WebUtility.HtmlEncode(inner)).Append("</strong>");
                }
                else
                    sb.Append(WebUtility.HtmlEncode(m.Value));
                // pos moves past the match, so the next gap starts right after the closing marker.
                pos = m.Index + m.Length;
            }
            // Text after the last marker is encoded as well.
            sb.Append(WebUtility.HtmlEncode(raw.Substring(pos)));
            // Turns encoded strong tags back into real tags, so a literal <strong> in raw survives
            // while every other tag stays escaped.
            return sb.ToString().Replace("&lt;strong&gt;", "<strong>").Replace("&lt;/strong&gt;", "</strong>");
        }

        /// <summary>
        /// An explicit color attribute wins; otherwise the type is compared case-insensitively,
        /// e.g. ("", "METRIC_NEGATIVE") gives "#DC0A0A". An empty type, "section" and any unknown
        /// type fall back to SubtitleBlockColor.
        /// </summary>
        private static string ResolveSectionColorFromType(string color, string type)
        {
            if (!string.IsNullOrEmpty(color)) return color;
            if (string.IsNullOrEmpty(type)) return SubtitleBlockColor;
            switch (type.ToLowerInvariant())
            {
                case "metric_positive":
                    return "#387C2B";
                case "metric_negative":
                    return "#DC0A0A";
                case "metric_alert":
                    return "#FEA601";
                case "metric":
                    return "#387C2B";
                case "section":
                    return SubtitleBlockColor;
                default:
                    return SubtitleBlockColor;
            }
        }

        /// <summary>
        /// Deeper levels get smaller text: h2 14px, h3 12px, h4 10px, anything else 16px.
        /// ApplySubtitleBlockStyle only passes h2, h3 or h4, so the 16px case is not reached from
        /// there.
        /// </summary>
        private static string GetSubtitleStyleForLevel(string tag)
        {
            var fontSize = tag == "h2" ? "14px" : tag == "h3" ? "12px" : tag == "h4" ? "10px" : "16px";
            return SubtitleBaseStyle + " font-size: " + fontSize + ";";
        }

        /// <summary>
        /// Maps four asterisk-like characters to ASCII '*' so BoldMarkersRegex, which only knows
        /// '*', also sees markers written with them.
        /// </summary>
        private static string NormalizeAsterisksForBold(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            return text.Replace('＊', '*').Replace('∗', '*').Replace('⁎', '*').Replace('✱', '*');
        }

        /// <summary>Remove markdown heading markers at start of text (##, ###, #).</summary>
        private static string StripMarkdownHeadingPrefix(string text)
        {
            // Only the first run of # is removed, so "## ### x" becomes "### x"; text without a
            // leading run is returned unchanged.
            if (string.IsNullOrEmpty(text)) return text;
            return MarkdownHeadingPrefixRegex.Replace(text, "").TrimStart();
        }

        /// <summary>Inserts ZWSP after emoji/symbol runs so browser/Chromium breaks line before following digits.</summary>
        private static string InsertZwspAfterEmojiRun(string text)
        {
            // A ZWSP is appended after each U+FE0F, U+20E3 or low surrogate (the second half of
            // any character outside the basic plane) unless it is the last character. For example
            // "😀12" becomes "😀", ZWSP, "12", and two adjacent emoji also get a ZWSP between them.
            if (string.IsNullOrEmpty(text)) return text;
            var sb = new System.Text.StringBuilder(text.Length + 8);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                sb.Append(c);
                if ((c == '\uFE0F' || c == '\u20E3' || char.IsLowSurrogate(c)) && i + 1 < text.Length)
                    sb.Append(Zwsp);
            }
            return sb.ToString();
        }

        /// <summary>Splits leading icon (emoji, symbol, digit+VS+keycap) from rest. Icon and rest are placed side by side on same line.</summary>
        private static void SplitLeadingIconAndText(string text, out string leadingIcon, out string rest)
        {
            // When nothing qualifies as an icon, leadingIcon stays null and rest is the whole
            // text; a null text gives an empty rest.
            leadingIcon = null;
            rest = text ?? string.Empty;
            if (string.IsNullOrEmpty(text)) return;
            int i = 0;
            // The loop advances i over the icon prefix: whole surrogate pairs, variation selectors
            // and keycaps, digit+U+FE0F+U+20E3 sequences, and any other character that is not a
            // letter, digit, space, tab or '<'.
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsHighSurrogate(c))
                {
                    // An unpaired high surrogate ends the icon before it.
                    if (i + 1 >= text.Length || !char.IsLowSurrogate(text[i + 1])) break;
                    i += 2;
                    continue;
                }
                // Skipping U+FE0F and U+20E3 keeps the selector and keycap parts of an emoji in
                // the icon.
                if (c == '\uFE0F' || c == '\u20E3') { i++; continue; }
                // Scanning stops at the first letter, space, tab, '<' or stray low surrogate;
                // punctuation such as '*' or '-', and a ZWSP added by InsertZwspAfterEmojiRun, are
                // not stop characters and so become part of the icon.
                if (char.IsLowSurrogate(c) || c == ' ' || c == '\t' || c == '<' || char.IsLetter(c)) break;
                if (char.IsDigit(c))
                {
                    // "1️⃣ Item" keeps the keycap digit as the icon, while a plain digit as in "12
                    // itens" stops the scan at 0, so there is no icon.
                    if (i + 2 < text.Length && text[i + 1] == '\uFE0F' && text[i + 2] == '\u20E3') { i += 3; continue; }
                    break;
                }
                i++;
            }
            // For "📊 Vendas", i stops at the space, giving icon "📊" and rest "Vendas" once its
            // leading space is trimmed.
            if (i > 0)
            {
                leadingIcon = text.Substring(0, i);
                rest = text.Substring(i).TrimStart();
            }
        }

        /// <summary>
        /// Removes only trailing spaces and tabs, keeping newlines so line structure survives when
        /// the gap before ** is trimmed; a string of only spaces becomes empty.
        /// </summary>
        private static string TrimOnlySpacesEnd(string s)
        {
            if (string.IsNullOrEmpty(s)) return s;
            int end = s.Length - 1;
            while (end >= 0 && (s[end] == ' ' || s[end] == '\t')) end--;
            return end < 0 ? string.Empty : s.Substring(0, end + 1);
        }

        /// <summary>
        /// Leading counterpart of TrimOnlySpacesEnd: newlines stay, spaces and tabs go.
        /// </summary>
        private static string TrimOnlySpacesStart(string s)
        {
            if (string.IsNullOrEmpty(s)) return s;
            int start = 0;
            while (start < s.Length && (s[start] == ' ' || s[start] == '\t')) start++;
            return start >= s.Length ? string.Empty : s.Substring(start);
        }

        /// <summary>Único ponto: strong/em (**texto**, /* texto */ ou `texto`) para todo o HTML. Uma única regex: não há interferência entre formatos. Remove espaço antes de ** e depois do fechamento **.</summary>
        private static string ApplyBoldMarkersToWholeHtml(string html)
        {
            // The input is treated as HTML, so gaps between markers are copied unencoded and only
            // the inner text is encoded. Markup inside ** therefore shows up as literal
            // characters.
            if (string.IsNullOrEmpty(html)) return html;
            // Lookalike asterisks must become ASCII before matching, or their markers would be
            // left as text.
            html = NormalizeAsterisksForBold(html);
            var sb = new System.Text.StringBuilder();
            int pos = 0;
            // Records whether the last styled match was a strong element, so the text after it can
            // get a single separating space.
            bool wasStrong = false;
            foreach (Match m in BoldMarkersRegex.Matches(html))
            {
                string gap = html.Substring(pos, m.Index - pos);
                bool openingStrong = m.Groups[1].Success;
                bool isEm = m.Groups[3].Success;
                if (openingStrong)
                {
                    // Before an opening **, trailing spaces and tabs in the gap collapse to one
                    // space: "a   **b**" becomes "a <strong>b</strong>". A gap with no trailing
                    // spaces gets none added.
                    gap = TrimOnlySpacesEnd(gap);
                    if (gap.Length < (m.Index - pos)) sb.Append(gap).Append(' ');
                    else sb.Append(gap);
                }
                else
                    sb.Append(gap);
                // Group 3 (backticks) becomes em; groups 1 and 2 become strong.
                string inner = isEm
                    ? m.Groups[3].Value.Trim()
                    : (m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).Trim();
                if (!string.IsNullOrEmpty(inner))
                {
                    if (isEm)
                        sb.Append("<em>").Append(WebUtility.HtmlEncode(inner)).Append("</em>");
                    else
                        sb.Append("<strong>").Append(WebUtility.HtmlEncode(inner)).Append("</strong>");
                    wasStrong = !isEm;
                }
                else
                {
                    // An empty inner keeps the original marker characters unencoded and clears
                    // wasStrong.
                    sb.Append(m.Value);
                    wasStrong = false;
                }
                pos = m.Index + m.Length;
            }
            string remainder = html.Substring(pos);
            // Only the text after the final match is adjusted: when it follows a strong element,
            // its leading spaces collapse to one, e.g. "**b**   c" ends as "<strong>b</strong> c".
            // Gaps between earlier matches keep their spacing.
            if (wasStrong && remainder.Length > 0)
            {
                string trimmed = TrimOnlySpacesStart(remainder);
                if (trimmed.Length < remainder.Length)
                {
                    sb.Append(' ');
                    remainder = trimmed;
                }
            }
            sb.Append(remainder);
            return sb.ToString();
        }

        private static string NormalizeLiteralNewlines(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            // Turns the two-character sequences backslash-n and backslash-r into real newline and
            // carriage-return characters so the line-based regexes can see them.
            return text.Replace("\\n", "\n").Replace("\\r", "\r");
        }

        /// <summary>Ensures block elements have single line break between them (observation/title/alert) for consistent spacing.</summary>
        public static string EnsureBlockSpacing(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            var alertBlocks = new List<string>();
            // Whole alert blocks are replaced by indexed placeholders first, so the inserted blank
            // lines never land inside alert content.
            text = AlertBlockExtractRegex.Replace(text, m =>
            {
                alertBlocks.Add(m.Value);
                return AlertPlaceholderPrefix + (alertBlocks.Count - 1) + AlertPlaceholderSuffix;
            });
            // The four inserts run in sequence on the protected text, each adding "\n\n" before a
            // numbered item, bullet, Observacao label or unpaired alert start that is not already
            // at a line start.
            text = BlockStartNumberedRegex.Replace(text, "$1\n\n$2");
            text = BlockStartBulletRegex.Replace(text, "$1\n\n$2");
            text = BlockStartObservacaoRegex.Replace(text, "$1\n\n$2");
            text = BlockStartAlertCommentRegex.Replace(text, "$1\n\n$2");
            // Placeholders are restored by index after all inserts, putting each alert block back
            // unchanged.
            for (int i = 0; i < alertBlocks.Count; i++)
                text = text.Replace(AlertPlaceholderPrefix + i + AlertPlaceholderSuffix, alertBlocks[i]);
            return text;
        }

        /// <summary>Removes newlines between block elements so line breaks do not add visible space.</summary>
        public static string CollapseNewlinesBetweenBlockElements(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            // "</p>\n\n<div>" becomes "</p><div>"; the tags themselves are kept through groups 1
            // and 2.
            return NewlinesBetweenBlocksRegex.Replace(html, "$1$2");
        }

        /// <summary>In plain model responses, converts "Observação: ..." into HTML note block (alert observacao) so it appears outside main box as an alert block.</summary>
        public static string WrapPlainObservacaoInAlertBlock(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            // When the text already contains any alert start marker, nothing is wrapped, so
            // existing alert blocks are never wrapped a second time.
            if (text.IndexOf("<!-- ALERT_BLOCK_START", StringComparison.Ordinal) >= 0) return text;
            return PlainObservacaoBlockRegex.Replace(text, m =>
            {
                string lead = m.Groups[1].Value;
                string body = m.Groups[2].Value.Trim();
                // A label with no text after it is left as it was.
                if (string.IsNullOrEmpty(body)) return m.Value;
                // The label is always rewritten as the accented "Observação: ", whatever spelling
                // or ** wrapping it had in the source, and the captured lead line break is kept in
                // front of the new block.
                return lead + "<!-- ALERT_BLOCK_START type=\"observacao\" -->\nObservação: " + body + "\n<!-- ALERT_BLOCK_END -->";
            });
        }

        /// <summary>[X] or [x] → inline marked checkbox (no line break with following text).</summary>
        private static readonly string CheckboxMarkedReplacement =
            "<span class=\"tria-checkbox-checked\" style=\"" + CheckboxMarkedInlineStyle + "\" aria-label=\"Marcado\">&#x2713;</span>";

        /// <summary>model "text_alert_obs" on its own line plus content on next line(s) → observation alert block.</summary>
        public static string WrapTextAlertObsInAlertBlock(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            // A cheap ordinal substring check skips the regex when the marker is absent.
            if (text.IndexOf("text_alert_obs", StringComparison.Ordinal) < 0) return text;
            return TextAlertObsBlockRegex.Replace(text, m =>
            {
                string leadStr = m.Groups[1].Value + m.Groups[2].Value;
                string lineAfterMarkerRest = m.Groups[4].Value.Trim();
                string contentNextLines = m.Groups[7].Value.Trim();
                // "text_alert_obs Prazo\nEnviar até sexta" gives combined "Prazo\nEnviar até
                // sexta"; the star groups around the marker are dropped.
                string combined = string.IsNullOrEmpty(lineAfterMarkerRest) ? contentNextLines : lineAfterMarkerRest + "\n" + contentNextLines;
                // A marker with no text on its line or the lines after it is left unchanged.
                if (string.IsNullOrEmpty(combined)) return m.Value;
                return leadStr + "<!-- ALERT_BLOCK_START type=\"observacao\" -->\n" + combined + "\n<!-- ALERT_BLOCK_END -->";
            });
        }

        /// <summary>model "text_alert_important" on its own line plus content on the next line → importante alert block.</summary>
        public static string WrapTextAlertImportanteInAlertBlock(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            // Ordinal check before running the regex; the marker is case-sensitive.
            if (text.IndexOf("text_alert_important", StringComparison.Ordinal) < 0) return text;
            return TextAlertImportanteBlockRegex.Replace(text, m =>
            {
                string leadStr = m.Groups[1].Value + m.Groups[2].Value;
                string lineAfterMarkerRest = m.Groups[4].Value.Trim();
                string contentNextLines = m.Groups[7].Value.Trim();
                // Same joining as the observation variant, but the content here is only one line,
                // since group 7 stops at the next newline.
                string combined = string.IsNullOrEmpty(lineAfterMarkerRest) ? contentNextLines : lineAfterMarkerRest + "\n" + contentNextLines;
                if (string.IsNullOrEmpty(combined)) return m.Value;
                return leadStr + "<!-- ALERT_BLOCK_START type=\"importante\" -->\n" + combined + "\n<!-- ALERT_BLOCK_END -->";
            });
        }

        /// <summary>
        /// Applies all text, block and formatting rules to the model's response HTML.
        /// Bold / highlight: only **text** stays highlighted; rest plain text.
        /// </summary>
        public static string ApplyStyles(string html)
        {
            // Null or empty input is returned as-is, so null stays null.
            if (string.IsNullOrEmpty(html)) return html;
            // Encoded strong tags become real tags first, so the orphan and unclosed-tag rules
            // below see real markup.
            html = RestoreStrongTags(html);
            // "strong>" not preceded by "<" or "</" is completed, e.g. "xstrong>" becomes
            // "x<strong>".
            html = OrphanStrongTagRegex.Replace(html, "<strong>");
            html = NormalizeLiteralNewlines(html);
            // "1. \n**1.1 CFOP**" becomes "1. **1.1 CFOP**", so the bold text stays on the
            // numbered line and the list item is not empty.
            html = NumberedListLineBreakRegex.Replace(html, m => m.Groups[1].Value + " " + m.Groups[3].Value);
            // Extract and protect whole alert blocks as placeholders so nothing inside them is converted
            var alertBlockOriginals = new List<string>();
            // Protecting alert blocks here keeps the subtitle, bold, heading, title and class
            // passes below away from alert content; ApplyAlertStyle later does its own decoding
            // and encoding of that content.
            html = AlertBlockExtractRegex.Replace(html, m =>
            {
                alertBlockOriginals.Add(m.Value);
                return AlertPlaceholderPrefix + (alertBlockOriginals.Count - 1) + AlertPlaceholderSuffix;
            });
            // This first subtitle pass runs before the whole-document bold pass, so subtitle
            // content is sanitized and gets its ** converted inside ApplySubtitleBlockStyle; no
            // markers are left for the later pass.
            html = ApplySubtitleBlockStyle(html);
            html = ApplyBoldMarkersToWholeHtml(html);
            // "## Vendas\ntotal do mês" becomes "## Vendas total do mês": a heading line of 1 to
            // 20 characters pulls up the next non-empty line, whatever it contains.
            html = MergeHeadingContinuationRegex.Replace(html, "$1## $2 $3");
            // Runs after the merge so the combined line becomes one heading element.
            html = ApplyMarkdownHeadingsAndHr(html);
            // These three calls run while alert blocks are still placeholders, so they cannot
            // change alert content.
            html = ChatStyleRelatorios.ApplyRelatorioEmptyAndErrorStyle(html);
            html = ChatStyleDashboard.ApplyDashboardEmptyAndErrorStyle(html);
            html = ChatStyleRubricas.ApplyRubricaBlockStyle(html);
            // Title blocks inside alert blocks are not styled by this pass, because those blocks
            // are still hidden.
            html = ApplyTitleStyle(html);
            // Each placeholder is restored to its original block text by index.
            for (int i = 0; i < alertBlockOriginals.Count; i++)
                html = html.Replace(AlertPlaceholderPrefix + i + AlertPlaceholderSuffix, alertBlockOriginals[i]);
            // Apply alert style to restored blocks
            html = ApplyAlertStyle(html);
            // A second subtitle pass catches subtitle markers that came back with the restored
            // alerts and were passed through as markup by ApplyAlertStyle (single-line alert
            // content containing tags).
            html = ApplySubtitleBlockStyle(html);
            // Must come before the section passes, because it produces SECTION_BLOCK markers that
            // ApplySectionBlockNewStyle then renders.
            html = ApplyMetricFallbackStyle(html);
            // Attribute-style sections are rendered before the older TITLE/BODY format; the two
            // use different markers, so neither pass consumes the other's blocks.
            html = ApplySectionBlockNewStyle(html);
            html = ApplySectionStyle(html);
            html = ChatStyleComponents.ApplyComponentStyles(html);

            // "</strong>\n: regime" becomes "</strong>: regime" before list conversion, so the
            // colon is not split onto a line of its own.
            html = StrongColonLineBreakRegex.Replace(html, "$1: ");
            // Free lines become lists or div rows only after all block markers have turned into
            // HTML, so StartsWithBlockTag can recognize and keep those lines.
            html = ConvertFreeformListsToHtml(html);
            // Closes a strong tag whose text runs to the end of the string or to the next
            // <strong>, e.g. "<strong>texto" ends as "<strong>texto</strong>"; text containing '<'
            // is not matched.
            html = UnclosedStrongRegex.Replace(html, "<strong>$1</strong>");
            // A second restore catches encoded strong tags produced by the passes in between.
            html = RestoreStrongTags(html);
            // Strong tags are stripped inside metric card title and value divs; the lazy match
            // ends at the first "</div>", so a nested div cuts the cleaned part short.
            html = MetricCardTitleDivRegex.Replace(html, m =>
                m.Groups[1].Value + StripStrongTags(m.Groups[2].Value) + m.Groups[3].Value);
            html = MetricCardValueDivRegex.Replace(html, m =>
                m.Groups[1].Value + StripStrongTags(m.Groups[2].Value) + m.Groups[3].Value);
            // Runs last and over the whole string, so "[x]" or "[X]" anywhere, inside alert or
            // section markup too, becomes the checkbox span.
            html = CheckboxMarkedRegex.Replace(html, CheckboxMarkedReplacement);
            return html;
        }

        /// <summary>Removes &lt;strong&gt; (and &amp;lt; variants) from metric_positive and metric_negative card title/value so they stay plain text.</summary>
        public static string StripStrongInMetricCards(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            // The content is HTML-decoded before stripping, so encoded strong tags become real
            // ones and are removed; other encoded text in the card is left decoded as well.
            html = MetricCardTitleDivRegex.Replace(html, m =>
                m.Groups[1].Value + StripStrongTags(WebUtility.HtmlDecode(m.Groups[2].Value)) + m.Groups[3].Value);
            html = MetricCardValueDivRegex.Replace(html, m =>
                m.Groups[1].Value + StripStrongTags(WebUtility.HtmlDecode(m.Groups[2].Value)) + m.Groups[3].Value);
            return html;
        }

        /// <summary>message-content-inner div holding a short single line (2–70 chars, no &lt;br&gt;, no colon) → subtitle-styled span.</summary>
        private static string ApplyStandaloneInnerDivAsSubtitle(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            return StandaloneInnerDivAsSubtitleRegex.Replace(html, m =>
            {
                // Bounds are checked on the trimmed, still-encoded text: under 2 or over 70
                // characters keeps the div as it is.
                string inner = m.Groups[1].Value.Trim();
                if (inner.Length < 2 || inner.Length > 70 || inner.IndexOf("<br", StringComparison.OrdinalIgnoreCase) >= 0)
                    return m.Value;
                string decoded = WebUtility.HtmlDecode(inner);
                // The colon check runs on decoded text, so an encoded colon also counts, and
                // label-style lines such as "Total: 10" stay plain.
                if (decoded.IndexOf(':') >= 0) return m.Value;
                // Re-encoding after decoding keeps entities in the text from becoming live markup
                // in the span.
                string encoded = WebUtility.HtmlEncode(decoded);
                return "<span class=\"tria-report-subtitle tria-section-header\" style=\"" + SectionHeaderStyle + "\">" + encoded + "</span>";
            });
        }

        /// <summary>When no block tags but text has newlines: lines with "- " → <ul><li>, numbered lines → <ol><li>; line-by-line conversion (numbers inline are left as-is).</summary>
        private static string ConvertFreeformListsToHtml(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            // <br/> inside a styled block (title, alert, section) keeps the block whole; only free text splits on it.
            string normalized = string.Join("\n", html.Replace("\r\n", "\n").Replace("\r", "\n").Split('\n')
                .Select(line => StartsWithBlockTag(line.TrimStart()) ? line : line.Replace("<br/>", "\n").Replace("<br />", "\n").Replace("<br>", "\n")));
            // Input without any line break is returned as given, so a single line gets no div
            // wrapper and no <br/>.
            if (normalized.IndexOf('\n') < 0) return html;
            string[] lines = normalized.Split('\n');
            var sb = new System.Text.StringBuilder();
            var bulletList = new List<string>();
            var numberedList = new List<string>();
            // Numbering carries across interrupted lists: two items, a paragraph, then one more
            // item produce a second ol with start="3". The numbers written in the source are not
            // used.
            int nextNumberedStart = 1;
            string ulStyle = "margin: 0.12rem 0 0.12rem 1.25rem; padding-left: 1rem; list-style-type: disc; color: #666;";
            string olStyle = "margin: 0.12rem 0 0.12rem 1.25rem; padding-left: 1.25rem; list-style-type: decimal; color: #666;";
            var textRun = new System.Text.StringBuilder();
            // Emits the collected "- " items as one ul and empties the list; it does nothing when
            // the list is empty.
            void FlushBullet()
            {
                if (bulletList.Count == 0) return;
                sb.Append("<ul class=\"tria-paragraph-list\" style=\"").Append(ulStyle).Append("\">");
                foreach (string item in bulletList)
                {
                    string liStyle = "margin: 0.15rem 0;";
                    sb.Append("<li style=\"").Append(liStyle).Append("\">").Append(item).Append("</li>");
                }
                sb.Append("</ul>");
                bulletList.Clear();
            }
            void FlushNumbered()
            {
                if (numberedList.Count == 0) return;
                // The start attribute is written only once earlier ordered lists have advanced the
                // counter past 1.
                sb.Append("<ol class=\"tria-paragraph-list\" style=\"").Append(olStyle).Append("\"");
                if (nextNumberedStart > 1)
                    sb.Append(" start=\"").Append(nextNumberedStart).Append("\"");
                sb.Append(">");
                foreach (string item in numberedList)
                {
                    string liStyle = "margin: 0.15rem 0;";
                    sb.Append("<li style=\"").Append(liStyle).Append("\">").Append(item).Append("</li>");
                }
                sb.Append("</ol>");
                // The counter advances by the number of items emitted.
                nextNumberedStart += numberedList.Count;
                numberedList.Clear();
            }
            // Emits the collected single-character lines as one run; the characters are joined
            // with no separator, so lines "A" and "B" become "AB" in one div.
            void FlushTextRun()
            {
                if (textRun.Length == 0) return;
                string runText = textRun.ToString();
                textRun.Clear();
                string trimmed = runText.TrimStart();
                // A run that starts with a block tag is copied bare; any other run is wrapped in a
                // message-content-inner div, and both forms end with <br/>.
                if (!StartsWithBlockTag(trimmed))
                    sb.Append("<div class=\"message-content-inner\">").Append(runText).Append("</div>").Append("<br/>");
                else
                    sb.Append(runText).Append("<br/>");
            }
            foreach (string line in lines)
            {
                string trimmed = line.TrimStart();
                // The match is tested on the trimmed line, so indented items count too.
                var numberMatch = NumberedLineStartRegex.Match(trimmed);
                // A "- " line flushes pending text and any ordered list before being added, so
                // bullet and numbered items never share a list.
                if (trimmed.StartsWith("- ", StringComparison.Ordinal))
                {
                    FlushTextRun();
                    FlushNumbered();
                    bulletList.Add(trimmed.Substring(2).Trim());
                }
                else if (numberMatch.Success)
                {
                    FlushTextRun();
                    FlushBullet();
                    // A repeated number is dropped once, e.g. "1. 1. Item" gives the item "Item".
                    string itemContent = trimmed.Substring(numberMatch.Length).Trim();
                    var dupNumberMatch = NumberedLineStartRegex.Match(itemContent);
                    if (dupNumberMatch.Success)
                        itemContent = itemContent.Substring(dupNumberMatch.Length).Trim();
                    numberedList.Add(itemContent);
                }
                else
                {
                    // Any other line closes both open lists.
                    FlushBullet();
                    FlushNumbered();
                    // A line of one visible character, or of a single surrogate pair, goes into
                    // the text run instead of its own row.
                    if ((trimmed.Length == 1 || (trimmed.Length == 2 && char.IsHighSurrogate(trimmed[0]))) && !string.IsNullOrWhiteSpace(trimmed))
                        textRun.Append(trimmed);
                    else
                    {
                        FlushTextRun();
                        // Non-blank lines that do not start with a block tag are wrapped in a
                        // message-content-inner div; blank lines and block-tag lines are copied
                        // bare. Every line ends with <br/>, so a blank line yields just "<br/>".
                        if (!string.IsNullOrWhiteSpace(line) && !StartsWithBlockTag(line.TrimStart()))
                            sb.Append("<div class=\"message-content-inner\">").Append(line).Append("</div>").Append("<br/>");
                        else
                            sb.Append(line).Append("<br/>");
                    }
                }
            }
            // Each add flushes the other kinds first, so at most one of the three buffers is
            // non-empty here and the flush order does not change the output.
            FlushTextRun();
            FlushBullet();
            FlushNumbered();
            return sb.ToString();
        }

        private static bool StartsWithBlockTag(string trimmed)
        {
            // Only a line whose first character is '<' can qualify; comments and the listed tags
            // count, compared case-insensitively.
            if (string.IsNullOrEmpty(trimmed) || trimmed[0] != '<') return false;
            if (trimmed.StartsWith("<!--", StringComparison.OrdinalIgnoreCase)) return true;
            // Of the heading tags only h2 is listed, so lines starting with <h1> or <h3> are
            // treated as text and wrapped.
            if (trimmed.StartsWith("<h2", StringComparison.OrdinalIgnoreCase)) return true;
            if (trimmed.StartsWith("<hr", StringComparison.OrdinalIgnoreCase)) return true;
            if (trimmed.StartsWith("<ul", StringComparison.OrdinalIgnoreCase)) return true;
            if (trimmed.StartsWith("<ol", StringComparison.OrdinalIgnoreCase)) return true;
            if (trimmed.StartsWith("<div", StringComparison.OrdinalIgnoreCase)) return true;
            // Requiring "<p " or "<p>" keeps other tags that begin with the letter p from counting
            // as paragraphs.
            if (trimmed.StartsWith("<p ", StringComparison.OrdinalIgnoreCase)) return true;
            if (trimmed.StartsWith("<p>", StringComparison.OrdinalIgnoreCase)) return true;
            if (trimmed.StartsWith("</ul>", StringComparison.OrdinalIgnoreCase)) return true;
            if (trimmed.StartsWith("</ol>", StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        /// <summary>Applies markdown heading (#, ##, etc.) and --- hr to visible text outside alert blocks. For chat preview.</summary>
        private static string ApplyMarkdownHeadingsAndHr(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            // "---" on its own line becomes <hr/>, and the surrounding line breaks are kept
            // through groups 1 and 2.
            html = MarkdownHrRegex.Replace(html, "$1<hr/>$2");
            // The number of # sets the heading level, e.g. "### Resumo" becomes an h3 at 12px; the
            // heading text is inserted without encoding.
            html = MarkdownHeadingRegex.Replace(html, m =>
            {
                int level = Math.Min(6, m.Groups[2].Value.Length);
                string tag = "h" + level;
                // Sizes step down from 16px at level 1 to 10px, and levels 4 to 6 all use 10px.
                string sizePx = level == 1 ? "16px" : level == 2 ? "14px" : level == 3 ? "12px" : level == 4 ? "10px" : "10px";
                string style = "font-size: " + sizePx + "; font-weight: 700; margin: 0.75rem 0 0.35rem 0; line-height: normal; color: " + SubtitleBlockColor + ";";
                // The captured line break is kept in front, and the lookahead leaves the trailing
                // line break in place.
                return m.Groups[1].Value + "<" + tag + " class=\"tria-report-subtitle tria-section-header\" style=\"" + style + "\">" + m.Groups[3].Value.Trim() + "</" + tag + ">";
            });
            return html;
        }

        public static string ApplyTitleStyle(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            return TitleBlockRegex.Replace(html, m =>
            {
                // The title text is encoded, so markers or tags inside it show literally; line
                // breaks then become <br/>.
                string content = WebUtility.HtmlEncode(m.Groups[1].Value.Trim());
                content = content.Replace("\r\n", "<br/>").Replace("\n", "<br/>").Replace("\r", "<br/>");
                return "<div class=\"formula-title tria-main-title\" style=\"" + MainTitleStyle + "\">" + content + "</div>";
            });
        }

        /// <summary>Chat icon spans (class containing chat-icon), stripped from alert inner content.</summary>
        private static readonly Regex ChatIconSpanRegex = new Regex(
            @"<span\s+class=""[^""]*chat-icon[^""]*""[^>]*>[\s\S]*?</span>",
            RegexOptions.Compiled);

        private static string StripIconsFromAlertContent(string inner)
        {
            if (string.IsNullOrEmpty(inner)) return inner;
            // Removes chat-icon spans with their content before the symbol characters are
            // stripped.
            inner = ChatIconSpanRegex.Replace(inner, "").Trim();
            // The listed symbol characters are removed both with and without the U+FE0F selector.
            inner = inner.Replace("\u26A0\uFE0F", "").Replace("\u26A0", "");
            inner = inner.Replace("▲", "");
            inner = inner.Replace("\u2757", "").Replace("\u203C", "");
            // Any run of two or more whitespace characters becomes one space, blank lines
            // included: "a\n\nb" becomes "a b", while a single newline is kept.
            return Regex.Replace(inner, @"\s{2,}", " ").Trim();
        }

        private static bool IsAlertTitleOnly(string inner)
        {
            if (string.IsNullOrWhiteSpace(inner)) return false;
            string t = inner.Trim();
            // Only single-line content can be a title-only alert.
            if (t.IndexOf('\n') >= 0 || t.IndexOf("\r\n", StringComparison.Ordinal) >= 0) return false;
            if (t.Length > 120) return false;
            // Content of up to 120 characters that ends with ':' or is a single **bold** span with
            // an optional colon counts, e.g. "Atenção:".
            return t.EndsWith(":", StringComparison.Ordinal) || Regex.IsMatch(t, @"^\*\*[^*]+\*\*\s*:?\s*$");
        }

        private static bool IsAlertShort(string inner)
        {
            if (string.IsNullOrWhiteSpace(inner)) return false;
            // Tags are replaced by spaces before decoding, so entity-encoded tags survive as text
            // and add to the word count.
            string stripped = Regex.Replace(inner, @"<[^>]+>", " ").Trim();
            stripped = WebUtility.HtmlDecode(stripped);
            // Text inside **...** is dropped, so "**Nota** ok" counts as one word.
            string noBold = Regex.Replace(stripped, @"\*\*[^*]*\*\*", " ").Trim();
            string[] words = Regex.Split(noBold, @"\s+");
            int count = 0;
            foreach (string w in words) if (!string.IsNullOrEmpty(w)) count++;
            // One or two remaining words mark the alert as short; zero words, such as bold text
            // only, do not.
            return count >= 1 && count <= 2;
        }

        private static string AlertInnerToHtmlWithListBelow(string inner)
        {
            // Blank content becomes an empty paragraph so the alert box still has a body.
            if (string.IsNullOrWhiteSpace(inner)) return "<p style=\"margin: 0;\"></p>";
            inner = inner.Replace("\\n", "\n").Replace("\\r", "\r");
            string normalized = inner.Replace("\r\n", "\n").Replace("\r", "\n");
            int firstNewline = normalized.IndexOf('\n');
            // The first line becomes the intro and everything after the first newline becomes the
            // rest, e.g. "Prazo\nEnviar\nAssinar" gives intro "Prazo" and rest "Enviar\nAssinar".
            string firstLine = firstNewline < 0 ? normalized.Trim() : normalized.Substring(0, firstNewline).Trim();
            string rest = firstNewline < 0 ? string.Empty : normalized.Substring(firstNewline + 1);
            rest = rest.Replace("\r\n", "\n").Replace("\r", "\n");
            string firstLineEncoded = WebUtility.HtmlEncode(firstLine);
            string restEncoded = WebUtility.HtmlEncode(rest);
            restEncoded = restEncoded.Replace("\n", "<br/>");
            // ** is converted only in the encoded rest; ** on the first line stays as literal
            // asterisks.
            restEncoded = Regex.Replace(restEncoded, @"\*\*(.+?)\*\*", "<strong>$1</strong>");
            var sb = new System.Text.StringBuilder();
            sb.Append("<div class=\"tria-alert-body\">");
            // The intro is wrapped in strong but forced to regular weight and dark text by the
            // inline !important style.
            sb.Append("<p class=\"tria-alert-intro\" style=\"margin: 0 0 0.2rem 0;\"><strong class=\"tria-alert-destaque\" style=\"font-weight: 400 !important; color: #1F1F1F !important;\">").Append(firstLineEncoded).Append("</strong></p>");
            // The content paragraph is added only when there was text after the first line.
            if (rest.Length > 0)
                sb.Append("<p class=\"tria-alert-content\" style=\"margin: 0; white-space: pre-wrap;\">").Append(restEncoded).Append("</p>");
            sb.Append("</div>");
            return sb.ToString();
        }

        public static string ApplyAlertStyle(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            return AlertBlockRegex.Replace(html, m =>
            {
                var typeGroup = m.Groups[1];
                // Null means the start tag had no type attribute.
                string alertType = typeGroup.Success && !string.IsNullOrEmpty(typeGroup.Value) ? typeGroup.Value.Trim() : null;
                string inner = m.Groups[2].Value.Trim();
                // innerMarkup keeps the original encoded markup with icons stripped; it is used
                // only when single-line content contains tags.
                string innerMarkup = StripIconsFromAlertContent(inner);
                // The decoded copy drives type inference, the title-only and short checks, and the
                // plain-text rendering.
                inner = WebUtility.HtmlDecode(inner);
                inner = StripIconsFromAlertContent(inner);
                // An untyped block starting with an Observacao or Observação label is treated as
                // the observacao type.
                if (alertType == null && (inner.StartsWith("Observacao:", StringComparison.OrdinalIgnoreCase) || inner.StartsWith("Observação:", StringComparison.OrdinalIgnoreCase)))
                    alertType = "observacao";
                string styleToUse = alertType != null && AlertTypeStyles.TryGetValue(alertType, out var styleForType) ? styleForType : AlertStyleDefault;
                // The unaccented label is rewritten to the accented form; a lone "\n" survives the
                // earlier whitespace collapse, but blank lines do not.
                if (string.Equals(alertType, "observacao", StringComparison.OrdinalIgnoreCase) && inner.StartsWith("Observacao:", StringComparison.OrdinalIgnoreCase))
                    inner = "Observação:" + inner.Substring("Observacao:".Length);
                bool isTitleOnly = IsAlertTitleOnly(inner);
                string styledInner;
                // Multi-line content gets the intro-plus-body layout; single-line content with
                // tags keeps its markup; other single-line text is encoded into an intro paragraph
                // only.
                if (inner.Replace("\r\n", "\n").Replace("\r", "\n").IndexOf('\n') >= 0)
                    styledInner = AlertInnerToHtmlWithListBelow(inner);
                else if (innerMarkup.IndexOf('<') >= 0 || innerMarkup.IndexOf('>') >= 0)
                    styledInner = innerMarkup;
                else
                    styledInner = AlertInnerToHtmlWithListBelow(inner);
                string shortClass = IsAlertShort(inner) ? " alert-short" : "";
                // Title-only alerts render as a header-styled span with no box, type class or
                // exclamation mark.
                if (isTitleOnly)
                    return "<div class=\"alert-title-only-row\"><span class=\"tria-report-subtitle tria-section-header\" style=\"" + SectionHeaderStyle + "\">" + styledInner + "</span></div>";
                string alertTypeClass = alertType ?? "default";
                // The exclamation mark is added for importante, observacao, quest and untyped
                // alerts, but not for info or error.
                var exclaimIcon = string.Equals(alertTypeClass, "importante", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(alertTypeClass, "observacao", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(alertTypeClass, "quest", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(alertTypeClass, "default", StringComparison.OrdinalIgnoreCase);
                string exclaimSpan = exclaimIcon ? "<span class=\"tria-alert-exclamation\" aria-hidden=\"true\">!</span>" : "";
                // Classes take the form "alert alert-{type}", plus " alert-short" for one or two
                // words; untyped alerts use "default".
                return "<div class=\"alert alert-" + alertTypeClass + shortClass + "\" style=\"" + styleToUse + "\">" + exclaimSpan + styledInner + "</div>";
            });
        }

        /// <summary>Renders a single alert block (raw inner) as HTML with applied style. For live preview of alert only.</summary>
        public static string RenderAlertBlock(string rawAlertBlock)
        {
            if (string.IsNullOrEmpty(rawAlertBlock)) return string.Empty;
            // The argument must include the alert markers; text without them comes back unchanged.
            return ApplyAlertStyle(rawAlertBlock);
        }

        public static string ApplySubtitleBlockStyle(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            return SubtitleBlockRegex.Replace(html, m =>
            {
                // The regex ignores case, but this comparison does not, so type="H2" falls through
                // to h3; a missing type also gives h3.
                string tag = m.Groups[1].Value.Trim();
                string headerTag = tag == "h2" || tag == "h4" ? tag : "h3";
                string content = m.Groups[2].Value.Trim();
                content = DataTransformer.SanitizeTitleForDisplay(content);
                // Sanitizing runs before the # prefix is stripped, and the ZWSP is inserted before
                // the icon split, so the ZWSP after an emoji ends up inside the icon.
                content = StripMarkdownHeadingPrefix(content);
                content = InsertZwspAfterEmojiRun(content);
                SplitLeadingIconAndText(content, out string leadingIcon, out string subContent);
                // With a leading icon, the icon and the text are placed in separate spans of an
                // inline-flex row; without one, the whole content goes through the bold
                // conversion.
                string formattedContent = string.IsNullOrEmpty(leadingIcon)
                    ? ApplyBoldMarkersToWholeHtml(content)
                    : "<span class=\"tria-title-with-icon\" style=\"display:inline-flex;align-items:center;gap:0.35em\"><span class=\"tria-title-icon\">"
                    + WebUtility.HtmlEncode(leadingIcon) + "</span><span>" + ApplyBoldMarkersToWholeHtml(subContent) + "</span></span>";
                // Strong tags that arrive encoded inside the content become real tags before
                // wrapping.
                formattedContent = RestoreStrongTags(formattedContent);
                string spanOrangeStyle = "color:" + SubtitleBlockColor + ";font-weight:700;";
                // The heading and an inner span both carry the color; the font size comes from the
                // header tag.
                return "<" + headerTag + " class=\"tria-report-subtitle tria-section-header tria-subtitle-block tria-subtitle-orange\" style=\"" + GetSubtitleStyleForLevel(headerTag) + "\"><span style='" + spanOrangeStyle + "'>" + formattedContent + "</span></" + headerTag + ">";
            });
        }

        public static string RestoreStrongTags(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            // Exact encoded forms go first; the regexes then accept whitespace before "&gt;", e.g.
            // "&lt;strong &gt;". Matching is case-sensitive.
            html = html.Replace("&lt;strong&gt;", "<strong>").Replace("&lt;/strong&gt;", "</strong>");
            html = Regex.Replace(html, @"&lt;strong\s*&gt;", "<strong>");
            html = Regex.Replace(html, @"&lt;/strong\s*&gt;", "</strong>");
            return html;
        }

        private static bool IsMetricTypeLabel(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return false;
            string t = text.Trim();
            // Plain "metric" is not a label here, so a metric block's first line "metric" is kept
            // as the card title.
            return t.Equals("metric_positive", StringComparison.OrdinalIgnoreCase)
                || t.Equals("metric_negative", StringComparison.OrdinalIgnoreCase)
                || t.Equals("metric_alert", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Removes &lt;strong&gt; and &lt;/strong&gt; (all variants) for full compatibility (metric cards and any other block).</summary>
        private static string StripStrongTags(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            // Removes encoded forms first, then forms with attributes, then real tags, and lastly
            // bare "&lt;strong" fragments, so complete tags are taken out with their closing
            // "&gt;" before the fragment pass runs. Matching ignores case.
            html = html.Replace("&lt;strong&gt;", "").Replace("&lt;/strong&gt;", "");
            html = Regex.Replace(html, @"&lt;/strong\s*&gt;", "", RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"&lt;strong\s*&gt;", "", RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"&lt;strong\b[^&]*&gt;", "", RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"<strong[^>]*>", "", RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"</strong\s*>", "", RegexOptions.IgnoreCase);
            html = html.Replace("&lt;strong", "").Replace("&lt;/strong", "");
            html = Regex.Replace(html, @"<strong\s*>", "", RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"</strong\s*>", "", RegexOptions.IgnoreCase);
            html = html.Replace("<strong>", "").Replace("</strong>", "");
            return html;
        }

        private static string ApplyStandaloneBoldAsSubtitle(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            // A strong element alone at the start, after a newline or after '>', and followed by a
            // line end, br, closing p or div, a list start or the end of the text, becomes a
            // header span; the surrounding whitespace groups are kept.
            return StandaloneBoldAsSubtitleRegex.Replace(html, m =>
            {
                string raw = m.Groups[3].Value.Trim();
                string innerText = DataTransformer.SanitizeTitleForDisplay(raw);
                return m.Groups[1].Value + m.Groups[2].Value +
                    "<span class=\"tria-report-subtitle tria-section-header\" style=\"" + SectionHeaderStyle + "\">" + innerText + "</span>" +
                    m.Groups[4].Value;
            });
        }

        /// <summary>Finds the index of matching &lt;!-- SECTION_BLOCK_END --&gt; for the block that started at afterStartTagEnd (nested blocks supported).</summary>
        private static int FindMatchingSectionBlockEnd(string html, int afterStartTagEnd)
        {
            // Depth starts at 1 for the block already opened; each start marker met before the
            // next end adds one, and each end removes one.
            int depth = 1;
            int searchFrom = afterStartTagEnd;
            while (depth > 0)
            {
                int nextStart = html.IndexOf(SectionBlockStartMarker, searchFrom, StringComparison.Ordinal);
                int nextEnd = html.IndexOf(SectionBlockEndMarker, searchFrom, StringComparison.Ordinal);
                // Running out of end markers returns -1 and leaves the block unpaired.
                if (nextEnd < 0) return -1;
                // For START A, START B, END, END, searching from after A: B comes first (depth 2),
                // the first END brings depth to 1, and the index of the second END is returned.
                if (nextStart >= 0 && nextStart < nextEnd)
                {
                    depth++;
                    searchFrom = nextStart + 1;
                }
                else
                {
                    depth--;
                    if (depth == 0) return nextEnd;
                    searchFrom = nextEnd + 1;
                }
            }
            return -1;
        }

        private static string RenderOneSection(string color, string type, string showBorderRaw, string body, bool hasTitle, string titleHtml, string titleColorCss)
        {
            // An empty color falls back to SubtitleBlockColor, so the CSS-variable fallback on the
            // next line is reached only when titleColorCss is empty and color was already set,
            // which never leaves it empty.
            if (string.IsNullOrEmpty(color)) color = SubtitleBlockColor;
            string titleColor = !string.IsNullOrEmpty(titleColorCss) ? titleColorCss : (!string.IsNullOrEmpty(color) ? color : "var(--color-primary, #D64000)");
            // The border is hidden only for "false" in any case, or "0"; null or any other value
            // keeps it.
            bool showBorder = showBorderRaw == null || (!showBorderRaw.Equals("false", StringComparison.OrdinalIgnoreCase) && showBorderRaw != "0");

            // The metric types render as a two-line card; every other type takes the section box
            // path below.
            if (type != null && (type.Equals("metric", StringComparison.OrdinalIgnoreCase)
                || type.Equals("metric_positive", StringComparison.OrdinalIgnoreCase)
                || type.Equals("metric_negative", StringComparison.OrdinalIgnoreCase)
                || type.Equals("metric_alert", StringComparison.OrdinalIgnoreCase)))
            {
                string metricTitle;
                string metricValue;
                if (hasTitle)
                {
                    // With a title attribute, the whole body becomes the value after subtitle,
                    // bold and alert styling, and strong tags are stripped from both lines.
                    metricTitle = StripStrongTags(titleHtml);
                    metricValue = StripStrongTags(RestoreStrongTags(ApplyAlertStyle(ApplyBoldMarkersToWholeHtml(ApplySubtitleBlockStyle(body)))));
                }
                else
                {
                    // Without a title, the first body line becomes the card title: "Receita\nR$
                    // 10" gives title "Receita" and value "R$ 10".
                    int firstNewline = body.IndexOf('\n');
                    if (firstNewline >= 0)
                    {
                        string firstLine = body.Substring(0, firstNewline).Trim();
                        string restAfterFirstLine = body.Substring(firstNewline + 1).Trim();
                        string decodedFirst = DataTransformer.SanitizeTitleForDisplay(WebUtility.HtmlDecode(firstLine));
                        decodedFirst = StripMarkdownHeadingPrefix(decodedFirst);
                        decodedFirst = StripStrongTags(RestoreStrongTags(decodedFirst));
                        // A first line that is only a metric type label is dropped, leaving an
                        // empty title.
                        if (IsMetricTypeLabel(decodedFirst))
                        {
                            metricTitle = "";
                            metricValue = StripStrongTags(RestoreStrongTags(ApplyAlertStyle(ApplyBoldMarkersToWholeHtml(ApplySubtitleBlockStyle(restAfterFirstLine)))));
                        }
                        else
                        {
                            decodedFirst = InsertZwspAfterEmojiRun(decodedFirst);
                            SplitLeadingIconAndText(decodedFirst, out string leadingIcon, out string titleContent);
                            metricTitle = string.IsNullOrEmpty(leadingIcon)
                                ? StripStrongTags(RestoreStrongTags(ApplyBoldMarkersToWholeHtml(decodedFirst)))
                                : "<span class=\"tria-title-with-icon\" style=\"display:inline-flex;align-items:center;gap:0.35em\"><span class=\"tria-title-icon\">"
                                + WebUtility.HtmlEncode(leadingIcon) + "</span><span>" + StripStrongTags(RestoreStrongTags(ApplyBoldMarkersToWholeHtml(titleContent))) + "</span></span>";
                            metricValue = StripStrongTags(RestoreStrongTags(ApplyAlertStyle(ApplyBoldMarkersToWholeHtml(ApplySubtitleBlockStyle(restAfterFirstLine)))));
                        }
                    }
                    else
                    {
                        // A single-line body gives only a value, which is empty when that line is
                        // just the type label.
                        metricTitle = "";
                        if (IsMetricTypeLabel(body.Trim()))
                            metricValue = "";
                        else
                            metricValue = StripStrongTags(RestoreStrongTags(ApplyAlertStyle(ApplyBoldMarkersToWholeHtml(ApplySubtitleBlockStyle(body)))));
                    }
                }
                // metric_positive becomes "positive", metric_negative "negative", metric_alert
                // "warning", and plain metric "default"; these names feed both the CSS class and
                // the background choice.
                string alertType = type.Equals("metric_positive", StringComparison.OrdinalIgnoreCase)
                    ? "positive"
                    : type.Equals("metric_negative", StringComparison.OrdinalIgnoreCase)
                        ? "negative"
                        : type.Equals("metric_alert", StringComparison.OrdinalIgnoreCase)
                            ? "warning"
                            : "default";
                // Plain "metric" always uses #FEA601 for its value text and border, ignoring the
                // resolved color.
                string resolvedColor = type.Equals("metric", StringComparison.OrdinalIgnoreCase) ? "#FEA601" : color;
                string border = resolvedColor;
                string bg = alertType == "positive" ? "#EEF8EC" : alertType == "negative" ? "#FEE7E7" : alertType == "warning" ? "#FFF6E6" : "#FFF6F2";
                // With the border off, its width is kept and only its color becomes transparent,
                // so the card size does not change.
                if (!showBorder) border = "transparent";
                string layoutStyleOnly = "display: flex; flex-direction: column; align-items: center; gap: 4px; flex: 1 1 0; border-radius: 8px; min-width: 0; font-family: Segoe UI, Arial, sans-serif; box-sizing: border-box;";
                string containerClass = "tria-metric-root tria-metric-card tria-metric-card-" + alertType;
                string containerStyle = "border: 1px solid " + border + "; background-color: " + bg + "; " + layoutStyleOnly;
                string cardTitleStyle = "font-family: Segoe UI, Arial, sans-serif; font-size: 14px; font-weight: 400; line-height: normal; color: #1F1F1F; text-align: center; width: 100%; min-width: 0; overflow-wrap: break-word; word-break: break-word; box-sizing: border-box;";
                string cardValueStyle = "font-family: Segoe UI, Arial, sans-serif; font-size: 20px; font-weight: 600; line-height: normal; color: " + resolvedColor + "; text-align: center; width: 100%; min-width: 0; overflow-wrap: break-word; word-break: break-word; box-sizing: border-box;";
                return "<div class=\"" + containerClass + "\" style=\"" + containerStyle + "\">" +
                    "<div class=\"tria-metric-card-title tria-metric-title\" style=\"" + cardTitleStyle + "\">" + metricTitle + "</div>" +
                    "<div class=\"tria-metric-card-value tria-metric-value\" style=\"" + cardValueStyle + "\">" + metricValue + "</div></div>";
            }

            // Subtitle markers are styled first, then bold markers, then alert blocks, and finally
            // strong tags are restored.
            string styledBody = ApplySubtitleBlockStyle(body);
            styledBody = ApplyBoldMarkersToWholeHtml(styledBody);
            styledBody = ApplyAlertStyle(styledBody);
            styledBody = RestoreStrongTags(styledBody);
            // The type vantagens or desvantagens only adds a CSS class; the inline styling is the
            // same for every non-metric type.
            bool isVantagens = type != null && type.Equals("vantagens", StringComparison.OrdinalIgnoreCase);
            bool isDesvantagens = type != null && type.Equals("desvantagens", StringComparison.OrdinalIgnoreCase);
            string sectionClass = "tria-section tria-section-block";
            if (isVantagens) sectionClass += " tria-section-vantagens";
            if (isDesvantagens) sectionClass += " tria-section-desvantagens";
            string borderStyle = showBorder ? "border: 1px solid var(--stroke-neutral-subtle, #F2F2F2);" : "";
            string bgColorFixed = "background-color: var(--surface-neutral-subtle, #F9FAFC);";
            string bodyColorFixed = "color: var(--text-neutral-stronger, #666); line-height: 1.6; font-size: var(--fontSize-14, 14px); font-weight: var(--fontWeight-regular, 400);";
            string bodyClass = "section-body";
            // The title heading is emitted only when the block had a title attribute.
            string titleBlock = hasTitle ? "<h3 class=\"section-title tria-section-header\" style=\"font-size: 12px; font-weight: 500; color: " + titleColor + "; margin: 0 0 2px 0; padding: 0; border: none;\">" + titleHtml + "</h3>" : "";
            string contentFlexStyle = "flex: 1; min-width: 0;";
            return "<div class=\"" + sectionClass + "\" style=\"display: flex; gap: 16px; margin: 0.12rem 0; align-items: flex-start; border-radius: var(--border-radius-m, 8px); padding: var(--spacing-2, 16px); " + bgColorFixed + " " + borderStyle + " min-width: 0; max-width: 100%; box-sizing: border-box;\">" +
                "<div class=\"section-content\" style=\"" + contentFlexStyle + "\">" + titleBlock + "<div class=\"" + bodyClass + "\" style=\"" + bodyColorFixed + "\">" + styledBody + "</div></div></div>";
        }

        private static bool ContentHasMetricBlocks(string html)
        {
            // Any occurrence counts, even inside other text; the metric names are compared
            // case-insensitively, METRIC_CARD_START exactly.
            return html.IndexOf("metric_positive", StringComparison.OrdinalIgnoreCase) >= 0
                || html.IndexOf("metric_negative", StringComparison.OrdinalIgnoreCase) >= 0
                || html.IndexOf("metric_alert", StringComparison.OrdinalIgnoreCase) >= 0
                || html.IndexOf("METRIC_CARD_START", StringComparison.Ordinal) >= 0;
        }

        /// <summary>Wraps a lone metric_positive/negative/alert line and the text after it as a metric section block; existing section blocks are left untouched.</summary>
        private static string ApplyMetricFallbackStyle(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            var metricBlockOriginals = new List<string>();
            // Each pass hides the first outermost section block (with anything nested in it)
            // behind a placeholder, so the solitary-line rule only sees text outside existing
            // blocks. The loop ends when no start marker is left or a block cannot be closed.
            while (html.IndexOf(SectionBlockStartMarker, StringComparison.Ordinal) >= 0)
            {
                int setStart = html.IndexOf(SectionBlockStartMarker, StringComparison.Ordinal);
                // IndexOf returns -1 when "-->" is missing, which makes startTagEnd 2 and triggers
                // the break.
                int startTagEnd = html.IndexOf("-->", setStart, StringComparison.Ordinal) + 3;
                if (startTagEnd < 3) break;
                int endIndex = FindMatchingSectionBlockEnd(html, startTagEnd);
                if (endIndex < 0) break;
                string fullBlock = html.Substring(setStart, endIndex + SectionBlockEndMarker.Length - setStart);
                metricBlockOriginals.Add(fullBlock);
                html = html.Remove(setStart, fullBlock.Length).Insert(setStart, MetricBlockPlaceholderPrefix + (metricBlockOriginals.Count - 1) + MetricBlockPlaceholderSuffix);
            }
            // "metric_positive\nReceita\nmetric_negative\nCusto" becomes two section blocks; each
            // takes the text up to the next metric line or the end of the input.
            html = SolitaryMetricTypeRegex.Replace(html, m =>
            {
                string prefix = m.Groups[1].Value + m.Groups[2].Value;
                string metricType = m.Groups[3].Value;
                string afterSpace = m.Groups[5].Value.Trim();
                string wrapType = "metric_" + metricType;
                // The wrapped block has only a type attribute, so RenderOneSection takes its title
                // from the first body line.
                return prefix + "<!-- SECTION_BLOCK_START type=\"" + wrapType + "\" -->\n" + afterSpace + "\n<!-- SECTION_BLOCK_END -->";
            });
            // Original blocks go back only after wrapping, so their contents are never wrapped a
            // second time.
            for (int i = 0; i < metricBlockOriginals.Count; i++)
                html = html.Replace(MetricBlockPlaceholderPrefix + i + MetricBlockPlaceholderSuffix, metricBlockOriginals[i]);
            return html;
        }

        public static string ApplySectionBlockNewStyle(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            // Each pass renders the first outermost block; nested blocks are handled by the
            // recursive call on its body, so the inner ones render first.
            while (html.IndexOf(SectionBlockStartMarker, StringComparison.Ordinal) >= 0)
            {
                int setStart = html.IndexOf(SectionBlockStartMarker, StringComparison.Ordinal);
                int startTagEnd = html.IndexOf("-->", setStart, StringComparison.Ordinal) + 3;
                // A start tag with no "-->", or a block with no matching end, stops the loop and
                // leaves the rest of the document unrendered.
                if (startTagEnd < 3) break;
                int endIndex = FindMatchingSectionBlockEnd(html, startTagEnd);
                if (endIndex < 0) break;
                string startTagStr = html.Substring(setStart, startTagEnd - setStart);
                // Backslash-escaped quotes in the tag are unescaped so the attribute regex can
                // match them.
                startTagStr = startTagStr.Replace("\\\"", "\"");
                string body = html.Substring(startTagEnd, endIndex - startTagEnd).Trim();
                string fullBlock = html.Substring(setStart, endIndex + SectionBlockEndMarker.Length - setStart);
                var start = SectionBlockStartTagRegex.Match(startTagStr);
                // The attributes must come in the order title, color, type, show_border, and type
                // is required; a tag that does not match stops the loop, leaving this block and
                // all later ones raw.
                if (!start.Success) break;
                string titleAttr = start.Groups[1].Value.Trim();
                bool hasTitle = !string.IsNullOrEmpty(titleAttr);
                string titleHtml = "";
                string titleRaw = "";
                if (hasTitle)
                {
                    // &quot; is turned into a quote before decoding, then the title is cleaned in
                    // the same order as subtitle content.
                    titleRaw = WebUtility.HtmlDecode(titleAttr.Replace("&quot;", "\"")).Trim();
                    titleRaw = DataTransformer.SanitizeTitleForDisplay(titleRaw);
                    titleRaw = StripMarkdownHeadingPrefix(titleRaw);
                    titleRaw = InsertZwspAfterEmojiRun(titleRaw);
                    SplitLeadingIconAndText(titleRaw, out string leadingIcon, out string subTitleContent);
                    titleHtml = string.IsNullOrEmpty(leadingIcon)
                        ? ApplyBoldMarkersToWholeHtml(titleRaw)
                        : "<span class=\"tria-title-with-icon\" style=\"display:inline-flex;align-items:center;gap:0.35em\"><span class=\"tria-title-icon\">"
                        + WebUtility.HtmlEncode(leadingIcon) + "</span><span>" + ApplyBoldMarkersToWholeHtml(subTitleContent) + "</span></span>";
                    titleHtml = RestoreStrongTags(titleHtml);
                    var subtitleMatch = SubtitleBlockRegex.Match(body);
                    string bodyTrim = body.Trim();
                    string bodyFirstSubtitleContent = DataTransformer.SanitizeTitleForDisplay(StripMarkdownHeadingPrefix(WebUtility.HtmlDecode(subtitleMatch.Groups[2].Value.Trim())));
                    // When the body is only a subtitle block (at most 20 extra characters) that
                    // repeats the title, the section is reduced to a colored title line with no
                    // box.
                    if (subtitleMatch.Success && subtitleMatch.Index == 0 && bodyTrim.Length <= subtitleMatch.Length + 20
                        && string.Equals(bodyFirstSubtitleContent, titleRaw, StringComparison.Ordinal))
                    {
                        string titleColorForInlineTitle = ResolveSectionColorFromType(start.Groups[2].Value.Trim(), start.Groups[3].Value.Trim());
                        string inlineTitleHtml = "<div class=\"tria-section-title-only\" style=\"margin: 0.12rem 0;\">" +
                            "<h3 class=\"section-title tria-section-header\" style=\"font-size: var(--fontSize-16, 16px); font-weight: 600; color: " + titleColorForInlineTitle + "; margin: 0; padding: 0; border: none;\">" + titleHtml + "</h3></div>";
                        // string.Replace changes every identical copy of this block text at once;
                        // continue then looks for the next start marker.
                        html = html.Replace(fullBlock, inlineTitleHtml);
                        continue;
                    }
                    var matchStart = SubtitleBlockRegex.Match(body);
                    // A leading subtitle that repeats the title is cut from the body so the title
                    // is not shown twice.
                    if (matchStart.Success && matchStart.Index == 0)
                    {
                        string contentOnly = DataTransformer.SanitizeTitleForDisplay(StripMarkdownHeadingPrefix(WebUtility.HtmlDecode(matchStart.Groups[2].Value.Trim())));
                        if (string.Equals(contentOnly, titleRaw, StringComparison.Ordinal))
                            body = body.Substring(matchStart.Length).TrimStart();
                    }
                }
                // The recursion renders nested section blocks inside the body before this block is
                // wrapped.
                string bodyToStyle = ApplySectionBlockNewStyle(body);
                string typeAttr = start.Groups[3].Value.Trim();
                string colorAttr = ResolveSectionColorFromType(start.Groups[2].Value.Trim(), typeAttr);
                // A missing show_border attribute counts as "true", so the border is drawn.
                string showBorderAttr = start.Groups[4].Success ? start.Groups[4].Value.Trim() : "true";
                string titleColorFinal = colorAttr;
                string replacement = RenderOneSection(colorAttr, typeAttr, showBorderAttr, bodyToStyle, hasTitle, titleHtml, titleColorFinal);
                // The rendered HTML has no start marker, so the next pass moves on to the next
                // block.
                html = html.Replace(fullBlock, replacement);
            }
            return html;
        }

        /// <summary>Replaces each section block with header + body.</summary>
        public static string ApplySectionStyle(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            return SectionBlockRegex.Replace(html, m =>
            {
                // A block without the title markers is headed "Seção".
                string rawTitle = (m.Groups[1].Success) ? m.Groups[1].Value.Trim() : "Seção";
                rawTitle = DataTransformer.SanitizeTitleForDisplay(WebUtility.HtmlDecode(rawTitle));
                rawTitle = StripMarkdownHeadingPrefix(rawTitle);
                string body = m.Groups[2].Value.Trim();
                // The title is encoded, but the body is inserted as HTML with its line breaks
                // turned into <br/>.
                string title = WebUtility.HtmlEncode(rawTitle);
                string bodyHtml = body.Replace("\r\n", "<br/>").Replace("\n", "<br/>").Replace("\r", "<br/>");
                // This older format always uses the fixed background and a left accent bar, with
                // no type, color or border options.
                return "<div class=\"tria-section\" style=\"display: flex; gap: 16px; margin: 0.12rem 0; align-items: flex-start; background-color: #FFF8E7; border-radius: 8px; padding: 14px 16px; border: 1px solid #F5E6D3;\">" +
                    "<div class=\"section-border\" style=\"width: 4px; min-height: 100%; border-radius: 2px; flex-shrink: 0; background-color: #D64000;\"></div>" +
                    "<div class=\"section-content\" style=\"flex: 1; min-width: 0;\">" +
                    "<h3 class=\"section-title\" style=\"font-size: 1.2rem; font-weight: 600; color: var(--color-primary, #D64000); margin: 0 0 6px 0; padding-bottom: 6px; border-bottom: 1px solid #e0e0e0;\">" + title + "</h3>" +
                    "<div class=\"section-body\" style=\"color: #666; line-height: 1.6; font-size: 0.95rem;\">" + bodyHtml + "</div></div></div>";
            });
        }
    }
}
