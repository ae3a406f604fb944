using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ScintillaNET;
using Xunit;

// One window at a time: WinForms under Mono keeps one set of open forms for the process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs each test's window on one UI thread with a message loop, as the editor's process has. Mono
// posts every await's continuation to the thread that made the first WinForms control, so that
// thread is started before any test makes a control (Iniciar). A timer hands each modal window
// (message box, dialog) to the test's aoModal, or answers or closes it; the captions of the ones it
// answers or closes are kept.
internal static class Janela
{
    private static Control fila;
    private static Action<Form> tratarModal;
    private static List<string> mensagens;

    // the answer given to message boxes; none closes them
    public static DialogResult? Resposta;

    public static void Iniciar() => Fila();

    private static Control Fila()
    {
        if (fila == null)
        {
            var pronto = new ManualResetEventSlim();
            var tela = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                fila = new Control();
                fila.CreateControl();
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        if (tratarModal != null && f.GetType().Name != "MessageBoxForm")
                        {
                            tratarModal(f);
                        }
                        else
                        {
                            mensagens.Add(f.Text);
                            if (Resposta.HasValue) f.DialogResult = Resposta.Value; else f.Close();
                        }
                    }
                };
                timer.Start();
                pronto.Set();
                Application.Run();
            }) { IsBackground = true };
            tela.SetApartmentState(ApartmentState.STA);
            tela.Start();
            pronto.Wait();
        }
        return fila;
    }

    public static List<string> Rodar(Func<Form> cria, Action<Form> usuario, Action<Form> aoModal = null)
    {
        var lista = new List<string>();
        Exception erro = null;
        var fim = new ManualResetEventSlim();
        Fila().BeginInvoke(new Action(() =>
        {
            // Mono runs an invoked call in the caller's context (here xunit's): the window's
            // awaits must come back to this thread, as under the editor's message loop
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            mensagens = lista;
            tratarModal = aoModal;
            try
            {
                using (Form janela = cria())
                {
                    janela.Show();
                    Esperar(() => janela.Visible);
                    usuario(janela);
                    janela.Close();
                }
            }
            catch (Exception ex) { erro = ex; }
            fim.Set();
        }));
        Assert.True(fim.Wait(60000), "the window did not close");
        if (erro != null) throw erro;
        return lista;
    }

    public static void Esperar(Func<bool> condicao, int ms = 15000)
    {
        DateTime limite = DateTime.Now.AddMilliseconds(ms);
        while (!condicao())
        {
            Assert.True(DateTime.Now < limite, "timed out");
            Application.DoEvents();
            Thread.Sleep(20);
        }
        for (int i = 0; i < 5; i++, Thread.Sleep(20)) Application.DoEvents();
    }

    public static Scintilla Editor(Form janela) =>
        janela.Controls.Find("pnlEditor", true).Single().Controls.OfType<Scintilla>().Single();

    public static Scintilla Editor2(Form janela) => janela.Controls.OfType<Scintilla>().Single();

    public static T Controle<T>(Form janela, string nome) where T : Control => (T)janela.Controls.Find(nome, true).Single();

    public static void Menu(Form janela, string nome)
    {
        foreach (ToolStripMenuItem item in janela.MainMenuStrip.Items)
        {
            foreach (ToolStripItem subitem in item.DropDownItems)
            {
                if (subitem.Name == nome) subitem.PerformClick();
            }
        }
    }
}
