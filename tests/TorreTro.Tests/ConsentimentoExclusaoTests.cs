using System;
using System.Linq;
using System.Threading.Tasks;
using 꽒;
using Xunit;

// Namespace 꽒 (consent, company deletion): the order in which the deletion removes the tables that
// others depend on (OrdenarPorDependencia, which runs without the hidden table once the first pass
// has blanked the tables it placed).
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
}
