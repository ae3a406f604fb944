using System;
using System.Linq;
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
}
