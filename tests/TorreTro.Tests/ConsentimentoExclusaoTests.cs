using System;
using System.Linq;
using System.Threading.Tasks;
using 꽒;
using Xunit;

// Namespace 꽒 (consent, company deletion): the order in which the deletion removes the tables that
// others depend on (OrdenarPorDependencia, which runs without the hidden table once the first pass
// has blanked the tables it placed), and the repeat of its delete commands (ExecutarComRetentativa).
public class ConsentimentoExclusaoTests
{
    // ITEM depends on NOTA, NOTA on EMPRESA: the first pass placed ITEM (blanked in the array) and
    // the fixed table (also blanked); the second pass must give NOTA before EMPRESA.
    static NomeTabela[] Tabelas() => new NomeTabela[] { "", "", "NOTA", "EMPRESA" };

    [Fact]
    public void TabelaSoSaiDepoisDasQueDependemDela()
    {
        DependenciaTabela[] dependencias = { ("ITEM", "NOTA"), ("NOTA", "EMPRESA") };
        NomeTabela[] jaOrdenadas = { "ITEM" };

        string[] ordem = Tabelas().OrdenarPorDependencia(dependencias, jaOrdenadas).Select(t => t.Nome).ToArray();

        Assert.Equal(new[] { "NOTA", "EMPRESA" }, ordem);
    }

    [Fact]
    public void OrdemNaoDependeDaOrdemDasRelacoes()
    {
        DependenciaTabela[] dependencias = { ("NOTA", "EMPRESA"), ("ITEM", "NOTA") };
        NomeTabela[] jaOrdenadas = { "ITEM" };

        string[] ordem = Tabelas().OrdenarPorDependencia(dependencias, jaOrdenadas).Select(t => t.Nome).ToArray();

        Assert.Equal(new[] { "NOTA", "EMPRESA" }, ordem);
    }

    // Two tables that depend on each other: neither can go first, so the walk ends (without them)
    // instead of looping forever.
    [Fact]
    public async Task DependenciaCircularTermina()
    {
        DependenciaTabela[] dependencias = { ("A", "B"), ("B", "A") };
        NomeTabela[] tabelas = { "", "A", "B" };
        string[] ordem = null;

        Task tarefa = Task.Run(() => ordem = tabelas.OrdenarPorDependencia(dependencias, new NomeTabela[0]).Select(t => t.Nome).ToArray());

        Assert.Same(tarefa, await Task.WhenAny(tarefa, Task.Delay(TimeSpan.FromSeconds(10))));
        Assert.Empty(ordem);
    }

    // The deletion's first pass fails with -17002 (the command did not run): it is run again, not
    // taken as done.
    [Fact]
    public void ErroMenos17002NaPrimeiraPassagemRepeteOComando()
    {
        Conexao17002 conexao = new Conexao17002();

        conexao.ExecutarComRetentativa(new ConexoesDBODBC.Util.ODBCManager(), System.Threading.CancellationToken.None);

        Assert.Equal(2, conexao.Execucoes);
    }

    // Fails the first command with native error -17002, then affects no rows.
    class Conexao17002 : ConexoesDBODBC.Sybase.MultiConexaoSybase
    {
        public int Execucoes;

        public override int ExecuteCommand(ConexoesDBODBC.Util.ODBCManager manager, bool withTransaction = false)
        {
            if (Execucoes++ > 0)
                return 0;
            const System.Reflection.BindingFlags interno = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static;
            var erros = (System.Data.Odbc.OdbcErrorCollection)Activator.CreateInstance(typeof(System.Data.Odbc.OdbcErrorCollection), true);
            var erro = (System.Data.Odbc.OdbcError)Activator.CreateInstance(typeof(System.Data.Odbc.OdbcError), interno, null, new object[] { "ODBC", "erro", "HY000", -17002 }, null);
            typeof(System.Data.Odbc.OdbcErrorCollection).GetMethod("Add", interno).Invoke(erros, new object[] { erro });
            throw (System.Data.Odbc.OdbcException)typeof(System.Data.Odbc.OdbcException).GetMethod("CreateException", interno).Invoke(null, new object[] { erros, Enum.ToObject(typeof(System.Data.Odbc.OdbcException).Assembly.GetType("System.Data.Odbc.ODBC32+RetCode"), -1) });
        }
    }
}
