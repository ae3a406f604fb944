using System.Threading;
using Xunit;

// Namespace 꽷: the thread-name registry every worker registers with (the callers' 꽷꼨):
// the current thread's id comes from kernel32's GetCurrentThreadId, which TorreTro.exe.config (the
// part's App.config) maps to glibc's gettid under Mono; the first name given to an id stays.
public class RegistroThreadsTests
{
    [Fact]
    public void IdDaThreadAtualVemDoSistema()
    {
        int id = 꽷.ThreadNameRegistry.GetCurrentThreadId();
        Assert.True(id > 0);
        Assert.Equal(id, 꽷.ThreadNameRegistry.GetCurrentThreadId());

        int outra = 0;
        Thread t = new Thread(() => outra = 꽷.ThreadNameRegistry.GetCurrentThreadId());
        t.Start();
        t.Join();
        Assert.True(outra > 0);
        Assert.NotEqual(id, outra);
    }

    [Fact]
    public void PrimeiroNomeFica()
    {
        꽷.ThreadNameRegistry registro = new 꽷.ThreadNameRegistry();
        Assert.True(registro.TryRegister(42, "Primeiro"));
        Assert.True(registro.TryRegister(42, "Segundo"));
        Assert.Equal("Primeiro", registro.GetName(42));
        Assert.Equal("7", registro.GetName(7));
    }
}
