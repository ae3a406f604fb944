/*
 * Carries one finished assistant response: the request's path and query, its raw body and the text
 * extracted from it.
 */
using System;

namespace BelviLor.Providers
{
    public sealed class AssistantResponseCompletedEventArgs : EventArgs
    {
        public string PathAndQuery { get; set; }
        public string RawBody { get; set; }
        public string ExtractedText { get; set; }
    }
}
