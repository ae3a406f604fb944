// Stand-in for the PowerBuilder host, for a COM class built for modern .NET (040's BackupRestore),
// which stubs/PbHost (net48 under Mono) can't load and whose COM activation is Windows-only. It
// loads the DLL in a load context of its own with the dependencies beside it (as the COM host
// does), creates the class once and calls its methods on that object in the order given,
// printing what each returns.
//   dotnet NetComHost.dll <dll> <Namespace.Type> <Method> [args] [+ <Method> [args]] ...
using System.Globalization;
using System.Reflection;
using System.Runtime.Loader;

var dll = Path.GetFullPath(args[0]);
var type = new ComponentContext(dll).LoadFromAssemblyPath(dll).GetType(args[1], throwOnError: true)!;
var instance = Activator.CreateInstance(type)!;

var call = new List<string>();
foreach (var arg in args.Skip(2).Append("+"))
{
    if (arg != "+")
    {
        call.Add(arg);
        continue;
    }
    var method = type.GetMethods().Single(m => m.Name == call[0] && m.GetParameters().Length == call.Count - 1);
    var values = method.GetParameters()
        .Select((p, i) => Convert.ChangeType(call[i + 1], p.ParameterType, CultureInfo.InvariantCulture))
        .ToArray();
    Console.WriteLine($"{call[0]} -> {method.Invoke(instance, values)}");
    call.Clear();
}

internal sealed class ComponentContext(string dll) : AssemblyLoadContext
{
    private readonly AssemblyDependencyResolver _resolver = new(dll);

    protected override Assembly? Load(AssemblyName name) =>
        _resolver.ResolveAssemblyToPath(name) is { } path ? LoadFromAssemblyPath(path) : null;
}
