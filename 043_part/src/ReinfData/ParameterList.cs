using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// The parameters of a job as JSON (the message's parameters, and the operation log's JSON):
    /// a list of named values.
    /// </summary>
    public class ParameterList
    {
        public List<Parameter> Items { get; set; }
    }
}
