// Stand-in for the PowerBuilder host program, which can't be had here. It loads a built DLL and
// calls its exported functions (public static methods) or creates a COM-visible class and calls
// its methods, the way the host does, with the arguments given on the command line.
//
//   PbHost <dll> <Namespace.Type> <Method> [arg ...] [+ <Method> [arg ...]] ...
//
// A static method is called directly; for an instance method the class is created once (public
// constructor without arguments) and every call after a "+" goes to the same object. An argument
// "@path" is read from that file; "null" passes null. Ref and out values are printed after the call.
// Like the host's OLE objects: "new <name> <Namespace.Type>" creates a further object of the DLL,
// "$name" passes it as an argument, and a method or property may be a path ("Prop.Method",
// "name.Prop.Method") that walks properties from the class's object or from a named one.
// "sleep N" waits N milliseconds (pumping the window messages under --show), so that later calls run
// after the asynchronous work that earlier ones started.
// Flags (before the dll): --events prints every event the object raises; --show puts the object
// (a Control) in a Form and runs the calls on its UI thread; --wait N keeps the Form open N seconds;
// --screenshot file.png saves the Form before it closes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace PbHost
{
    public static class Program
    {
        private static bool events;
        private static bool show;
        private static int waitSeconds = 2;
        private static string screenshot;
        private static readonly Dictionary<string, object> named = new Dictionary<string, object>();

        [STAThread]
        public static int Main(string[] args)
        {
            var rest = new List<string>(args);
            while (rest.Count > 0 && rest[0].StartsWith("--"))
            {
                string flag = rest[0];
                rest.RemoveAt(0);
                if (flag == "--events") events = true;
                else if (flag == "--show") show = true;
                else if (flag == "--wait") { waitSeconds = int.Parse(rest[0]); rest.RemoveAt(0); }
                else if (flag == "--screenshot") { screenshot = rest[0]; rest.RemoveAt(0); show = true; }
                else return Usage("unknown flag " + flag);
            }
            if (rest.Count < 3) return Usage("missing arguments");

            string dll = Path.GetFullPath(rest[0]);
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                string candidate = Path.Combine(Path.GetDirectoryName(dll), new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(candidate) ? Assembly.LoadFrom(candidate) : null;
            };
            Assembly assembly = Assembly.LoadFrom(dll);
            Type type = assembly.GetType(rest[1], false);
            if (type == null) return Usage("type not found: " + rest[1]);

            var calls = new List<List<string>> { new List<string>() };
            foreach (string a in rest.Skip(2))
            {
                if (a == "+") calls.Add(new List<string>());
                else calls[calls.Count - 1].Add(a);
            }

            int exitCode = 0;
            object target = null;
            Action run = () =>
            {
                foreach (var call in calls)
                {
                    if (call.Count == 0) continue;
                    try
                    {
                        if (call[0] == "sleep" && call.Count == 2) Sleep(int.Parse(call[1]));
                        else if (call[0] == "new" && call.Count == 3) named[call[1]] = CreateTarget(assembly.GetType(call[2], true));
                        else Call(type, ref target, call[0], call.Skip(1).ToArray());
                    }
                    catch (Exception ex)
                    {
                        Exception inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                        Console.WriteLine("error: " + inner.GetType().FullName + ": " + inner.Message);
                        exitCode = 1;
                    }
                }
            };

            if (!show)
            {
                run();
                return exitCode;
            }

            target = CreateTarget(type);
            var form = new Form { Text = type.Name, Width = 900, Height = 700 };
            if (target is Control control)
            {
                control.Dock = DockStyle.Fill;
                form.Controls.Add(control);
            }
            form.Shown += (s, e) =>
            {
                run();
                var timer = new System.Windows.Forms.Timer { Interval = Math.Max(1, waitSeconds * 1000) };
                timer.Tick += (s2, e2) =>
                {
                    timer.Stop();
                    if (screenshot != null)
                    {
                        using (var bitmap = new Bitmap(form.Width, form.Height))
                        {
                            using (var graphics = Graphics.FromImage(bitmap)) graphics.CopyFromScreen(form.Location, Point.Empty, form.Size);
                            bitmap.Save(screenshot, System.Drawing.Imaging.ImageFormat.Png);
                        }
                        Console.WriteLine("screenshot: " + screenshot);
                    }
                    form.Close();
                };
                timer.Start();
            };
            Application.Run(form);
            return exitCode;
        }

        private static int Usage(string error)
        {
            Console.Error.WriteLine(error);
            Console.Error.WriteLine("usage: PbHost [--events] [--show] [--wait N] [--screenshot file.png] <dll> <Namespace.Type> <Method> [arg ...] [+ <Method> [arg ...]] ...");
            return 2;
        }

        private static void Sleep(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                if (show) Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private static object CreateTarget(Type type)
        {
            object target = Activator.CreateInstance(type);
            if (events) Subscribe(target);
            return target;
        }

        private static void Call(Type type, ref object target, string name, string[] args)
        {
            int dot = name.LastIndexOf('.');
            if (dot > 0)
            {
                string[] path = name.Substring(0, dot).Split('.');
                object owner;
                if (!named.TryGetValue(path[0], out owner)) owner = target ?? (target = CreateTarget(type));
                foreach (string step in path.Skip(named.ContainsKey(path[0]) ? 1 : 0))
                    owner = owner.GetType().GetProperty(step).GetValue(owner);
                Call(owner.GetType(), ref owner, name.Substring(dot + 1), args);
                return;
            }
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
                .Where(m => m.Name == name && m.GetParameters().Length == args.Length)
                .OrderBy(m => m.IsStatic ? 0 : 1)
                .FirstOrDefault();
            if (method == null)
            {
                PropertyInfo property = type.GetProperty(name);
                if (property == null) throw new MissingMethodException(type.FullName, name + " with " + args.Length + " argument(s)");
                if (target == null) target = CreateTarget(type);
                if (args.Length == 1) property.SetValue(target, Convert(args[0], property.PropertyType));
                else Console.WriteLine(Format(property.GetValue(target)));
                return;
            }
            if (!method.IsStatic && target == null) target = CreateTarget(type);

            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Type parameterType = parameters[i].ParameterType;
                if (parameterType.IsByRef) parameterType = parameterType.GetElementType();
                values[i] = parameters[i].IsOut ? null : Convert(args[i], parameterType);
            }
            object result = method.Invoke(method.IsStatic ? null : target, values);
            if (method.ReturnType != typeof(void)) Console.WriteLine(Format(result));
            for (int i = 0; i < parameters.Length; i++)
            {
                if (parameters[i].ParameterType.IsByRef) Console.WriteLine(parameters[i].Name + " = " + Format(values[i]));
            }
        }

        private static object Convert(string text, Type type)
        {
            if (text == "null") return null;
            if (text.StartsWith("$") && named.ContainsKey(text.Substring(1))) return named[text.Substring(1)];
            if (text.StartsWith("@") && File.Exists(text.Substring(1))) text = File.ReadAllText(text.Substring(1));
            if (type == typeof(string) || type == typeof(object)) return text;
            Type underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying.IsEnum) return Enum.Parse(underlying, text, true);
            if (underlying == typeof(bool) && (text == "0" || text == "1")) return text == "1";
            if (underlying == typeof(IntPtr)) return new IntPtr(long.Parse(text, CultureInfo.InvariantCulture));
            if (underlying == typeof(byte[])) return System.Convert.FromBase64String(text);
            return System.Convert.ChangeType(text, underlying, CultureInfo.InvariantCulture);
        }

        private static string Format(object value)
        {
            if (value == null) return "null";
            if (value is string s) return s;
            if (value is byte[] bytes) return System.Convert.ToBase64String(bytes);
            if (value is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
            return value.ToString();
        }

        private static void Subscribe(object target)
        {
            foreach (EventInfo info in target.GetType().GetEvents())
            {
                MethodInfo invoke = info.EventHandlerType.GetMethod("Invoke");
                if (invoke.ReturnType != typeof(void)) continue;
                ParameterExpression[] parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
                MethodInfo print = typeof(Program).GetMethod(nameof(PrintEvent), BindingFlags.NonPublic | BindingFlags.Static);
                Expression body = Expression.Call(print, Expression.Constant(info.Name),
                    Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object)))));
                info.AddEventHandler(target, Expression.Lambda(info.EventHandlerType, body, parameters).Compile());
            }
        }

        private static void PrintEvent(string name, object[] args)
        {
            Console.WriteLine("event " + name + "(" + string.Join(", ", args.Select(Format)) + ")");
        }
    }
}
