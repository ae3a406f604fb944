/*
 * Describes a database command as a command model, a table name and an ordered list of named
 * argument values. Values are appended by AddArgumentsValue, each kept as a name paired with an
 * object value.
 */
using System.Collections.Generic;

namespace RENRATOR.InvoiceEvents.Application.Ports;

public sealed class SybaseCommand
{
    private readonly List<SybaseCommandParameter> _parameters = new List<SybaseCommandParameter>();

    public string CommandModel { get; set; }

    public string TableName { get; set; }

    public IReadOnlyList<SybaseCommandParameter> Parameters => _parameters;

    public void AddArgumentsValue(string name, object value)
    {
        _parameters.Add(new SybaseCommandParameter(name, value));
    }
}

public struct SybaseCommandParameter
{
    public SybaseCommandParameter(string name, object value)
    {
        Name = name;
        Value = value;
    }

    public string Name { get; }

    public object Value { get; }
}
