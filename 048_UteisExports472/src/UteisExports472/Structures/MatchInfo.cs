/*
 * Turns a regex Match into a struct whose fields are all strings, so the result can be passed on
 * as text. The constructor, or the implicit conversion that calls it, copies the value, position,
 * length and success flag. It then flattens every group into three comma-joined lists. A null or
 * failed match gets the same fixed defaults as CreateEmpty, with an empty Value. ToString checks
 * Success to choose between a failure message and a summary.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Drawing.Printing;
using System.Runtime.Versioning;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using ZXing;

namespace UteisExports472.Structures
{
    // Structure to return match information as strings
    public struct MatchInfo
    {
        public string Value;
        public string Index;
        public string Length;
        public string Success;
        public string GroupCount;
        /// <summary>
        /// Entry i of Groups, GroupIndexes and GroupLengths all describe group i, and group 0 is
        /// the whole match.
        /// </summary>
        public string Groups;
        public string GroupIndexes;
        public string GroupLengths;
        
        // Helper constructor from Match
        public MatchInfo(System.Text.RegularExpressions.Match match)
        {
            if (match == null || !match.Success)
            {
                Value = string.Empty;
                // -1 marks "no position", since a real match index is never negative.
                Index = "-1";
                Length = "0";
                Success = "false";
                GroupCount = "0";
                Groups = string.Empty;
                GroupIndexes = string.Empty;
                GroupLengths = string.Empty;
                return;
            }
            
            Value = match.Value;
            Index = match.Index.ToString();
            Length = match.Length.ToString();
            // bool.ToString gives "True", so lowering it yields "true", matching the lowercase
            // "false" literal that ToString compares against.
            Success = match.Success.ToString().ToLower();
            GroupCount = match.Groups.Count.ToString();
            
            // Build comma-separated lists for groups
            var groups = new string[match.Groups.Count];
            var groupIndexes = new string[match.Groups.Count];
            var groupLengths = new string[match.Groups.Count];
            
            // Groups.Count includes group 0, so "a(b)(c)" on "abc" gives Groups "abc,b,c",
            // GroupIndexes "0,1,2" and GroupLengths "3,1,1".
            for (int i = 0; i < match.Groups.Count; i++)
            {
                groups[i] = match.Groups[i].Value;
                groupIndexes[i] = match.Groups[i].Index.ToString();
                groupLengths[i] = match.Groups[i].Length.ToString();
            }
            
            Groups = string.Join(",", groups);
            GroupIndexes = string.Join(",", groupIndexes);
            GroupLengths = string.Join(",", groupLengths);
        }
        
        // Helper method to create a MatchInfo with default values
        public static MatchInfo CreateEmpty(string defaultValue = "")
        {
            return new MatchInfo
            {
                Value = defaultValue,
                Index = "-1",
                Length = "0",
                Success = "false",
                GroupCount = "0",
                Groups = string.Empty,
                GroupIndexes = string.Empty,
                GroupLengths = string.Empty
            };
        }
        
        // Override ToString to display match information
        public override string ToString()
        {
            // Any Success other than exactly "false" takes the summary branch, including the null
            // Success of default(MatchInfo).
            if (Success == "false")
                return "Match failed";
                
            return $"Value: '{Value}', Index: {Index}, Length: {Length}, Groups: {GroupCount}";
        }
        
        // Implicit conversion from Match to MatchInfo
        public static implicit operator MatchInfo(System.Text.RegularExpressions.Match match)
        {
            // A null match reaches the constructor's null check and yields the failed defaults.
            return new MatchInfo(match);
        }
    }
}
