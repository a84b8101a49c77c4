/*
 * A list of strings parsed from one comma-separated string and packed back into one. Blank input
 * and input with no non-empty pieces both give an empty list, and PackedString joins the items
 * back with commas.
 */
using System;
using System.Collections.Generic;
using oracle.adf.client.windows.common.logging;

namespace oracle.adf.client.windows.excel.common.compdef
{
    internal sealed class CommaSepStringList : List<String>
    {
        /// <summary>
        /// SeparatorStr is a const, so reading it here is valid even though it is declared below.
        /// </summary>
        static readonly Char[] Separator = SeparatorStr.ToCharArray();

        const string SeparatorStr = ",";

        internal CommaSepStringList(string raw)
        {
            if (String.IsNullOrWhiteSpace(raw))
            {
                Logger.CommonLogger.LogVerbose("raw input is empty");
                return;
            }

            // RemoveEmptyEntries drops empty pieces, so "a,,b," gives ["a","b"]. Pieces made only
            // of spaces, such as " ", are kept untrimmed.
            String[] extracted = raw.Split(Separator, StringSplitOptions.RemoveEmptyEntries);
            
            if (extracted == null ||  extracted.Length == 0)
            {
                Logger.CommonLogger.LogVerbose("parsed list is empty");
                return;
            }
            Logger.CommonLogger.LogVerbose("successfully parsed list from input: {0}", raw);
            AddRange(extracted);
        }

        internal CommaSepStringList(IEnumerable<string> stringColl) : base(stringColl) 
        { }

        internal string PackedString
        {
            get
            {
                if (Count == 0)
                {
                    return String.Empty;
                }
                // Reverses the parse, so ["a","b"] packs to "a,b".
                return string.Join(SeparatorStr, this);
            }
        }
    }
}
