// The xunit test framework of every test project (tests/Directory.Build.props links this file and
// names it): before an assembly's tests start, it waits until the same assembly run from another
// checkout (the README's test command run side by side) has ended, since the two copies of one
// assembly use the same rows of the database stand-in, registry keys, printers and temporary
// folders. A POSIX lock (lockf) of a file in the temporary folder named after the assembly, held
// by the test host until it ends; a lock of the process, so a second AppDomain of the host has it too.
// It also hands the runner the assembly's last message (TestAssemblyFinished) only after xunit's message
// bus has ended: on that message the runner unloads the tests' AppDomain, and under Mono a thread of
// that AppDomain still returning from the runner's AppDomain gets an AppDomainUnloadedException; the
// bus's thread caught it and reported it to the runner as a fatal error of a run whose tests had passed.
using System;
using System.Collections.Generic;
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

    protected override ITestFrameworkExecutor CreateExecutor(AssemblyName assemblyName) =>
        new Executor(assemblyName, SourceInformationProvider, DiagnosticMessageSink);

    class Executor : XunitTestFrameworkExecutor
    {
        public Executor(AssemblyName assemblyName, ISourceInformationProvider fontes, IMessageSink diagnostico)
            : base(assemblyName, fontes, diagnostico) { }

        protected override async void RunTestCases(IEnumerable<IXunitTestCase> testCases, IMessageSink executionMessageSink, ITestFrameworkExecutionOptions executionOptions)
        {
            var retido = new FimRetido(executionMessageSink);
            using (var runner = new XunitTestAssemblyRunner(TestAssembly, testCases, DiagnosticMessageSink, retido, executionOptions))
                await runner.RunAsync();
            // The bus's thread has ended; this one has nothing left to report if the unload ends its return.
            try { if (retido.Fim != null) executionMessageSink.OnMessage(retido.Fim); }
            catch (AppDomainUnloadedException) { }
        }
    }

    class FimRetido : Xunit.LongLivedMarshalByRefObject, IMessageSink
    {
        readonly IMessageSink sink;
        public ITestAssemblyFinished Fim;

        public FimRetido(IMessageSink sink) { this.sink = sink; }

        public bool OnMessage(IMessageSinkMessage message)
        {
            if (message is ITestAssemblyFinished fim) { Fim = fim; return true; }
            return sink.OnMessage(message);
        }
    }
}
