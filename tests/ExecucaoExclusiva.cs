// The xunit test framework of every test project (tests/Directory.Build.props links this file and
// names it): before an assembly's tests start, it waits until the same assembly run from another
// checkout (the README's test command run side by side) has ended, since the two copies of one
// assembly use the same rows of the database stand-in, registry keys, printers and temporary
// folders. A POSIX lock (lockf) of a file in the temporary folder named after the assembly, held
// by the test host until it ends; a lock of the process, so a second AppDomain of the host has it too.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Xunit.Abstractions;
using Xunit.Sdk;

public class ExecucaoExclusiva : XunitTestFramework
{
    [DllImport("libc.so.6", SetLastError = true)]
    static extern int open(string caminho, int flags, int modo);

    [DllImport("libc.so.6", SetLastError = true)]
    static extern int lockf(int descritor, int comando, long tamanho);

    public ExecucaoExclusiva(IMessageSink sink) : base(sink)
    {
        string arquivo = Path.Combine(Path.GetTempPath(), "agente-testes-" + Assembly.GetExecutingAssembly().GetName().Name + ".lock");
        // O_RDWR | O_CREAT, rw-rw-rw-; F_LOCK of the whole file. The descriptor stays open: closing it ends the lock.
        int descritor = open(arquivo, 0x42, 438);
        if (descritor < 0 || lockf(descritor, 1, 0) != 0)
            throw new IOException("No lock of " + arquivo + ": errno " + Marshal.GetLastWin32Error());
    }
}
