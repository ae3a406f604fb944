using System;
using System.Data;
using atendimento.Transmissao.OnvioMessenger.DAO;
using Xunit;
using BancoTipo = atendimento.Solbenor.Contabil.Database.Attributes.DbType;
using BancoPropriedade = atendimento.Solbenor.Contabil.Database.Attributes.DbProperty;

// Namespace 꽷: the mini-ORM (DbEntity and its Db*Attribute), the part that maps the
// attributes to columns without the hidden format table: the table and column names come from
// [DbTable]/[DbColumn], a row is loaded by column name (not by property name), a value already set
// is kept, DBNull becomes null, a nullable enum is parsed from the column's number, and a DbField
// wrapper is always filled.
public class MiniOrmTests
{
    [꽷.DbTable("BETHADBA.TESTE_ORM")]
    public class Entidade : 꽷.DbEntity<Entidade>
    {
        [꽷.DbColumn(BancoTipo.Number, "CODIGO", Property = BancoPropriedade.PrimaryKey)]
        public int? Codigo { get; set; }

        [꽷.DbColumn(BancoTipo.String, "NOME_COMPLETO")]
        public string Nome { get; set; }

        [꽷.DbColumn(BancoTipo.DateTime, "DATA_CADASTRO")]
        public DateTime? Cadastro { get; set; }

        [꽷.DbColumn(BancoTipo.Number, "SITUACAO")]
        public StatusLimpezaDados? Situacao { get; set; }

        [꽷.DbColumn(BancoTipo.String, "APELIDO")]
        public 꽷.DbField<string> Apelido { get; set; }

        public string SemColuna { get; set; }

        public string Tabela() => this.GetTableName();

        public string Coluna(string propriedade)
        {
            var p = typeof(Entidade).GetProperty(propriedade);
            return this.GetColumnName((꽷.DbColumnAttribute)Attribute.GetCustomAttribute(p, typeof(꽷.DbColumnAttribute)), p);
        }
    }

    private static DataRow Linha(object codigo, object nome, object cadastro, object situacao, object apelido)
    {
        DataTable t = new DataTable();
        t.Columns.Add("CODIGO", typeof(object));
        t.Columns.Add("NOME_COMPLETO", typeof(object));
        t.Columns.Add("DATA_CADASTRO", typeof(object));
        t.Columns.Add("SITUACAO", typeof(object));
        t.Columns.Add("APELIDO", typeof(object));
        t.Columns.Add("SemColuna", typeof(object));
        t.Columns.Add("Nome", typeof(object));
        DataRow r = t.NewRow();
        r["CODIGO"] = codigo;
        r["NOME_COMPLETO"] = nome;
        r["DATA_CADASTRO"] = cadastro;
        r["SITUACAO"] = situacao;
        r["APELIDO"] = apelido;
        r["SemColuna"] = "não mapeada";
        r["Nome"] = "pelo nome da propriedade";
        t.Rows.Add(r);
        return r;
    }

    [Fact]
    public void TabelaEColunasVemDosAtributos()
    {
        Entidade e = new Entidade();
        Assert.Equal("BETHADBA.TESTE_ORM", e.Tabela());
        Assert.Equal("CODIGO", e.Coluna("Codigo"));
        Assert.Equal("NOME_COMPLETO", e.Coluna("Nome"));
        Assert.Equal("APELIDO", e.Coluna("Apelido"));
    }

    [Fact]
    public void AtributoDeColunaGuardaTipoEPropriedade()
    {
        var chave = (꽷.DbColumnAttribute)Attribute.GetCustomAttribute(typeof(Entidade).GetProperty("Codigo"), typeof(꽷.DbColumnAttribute));
        var simples = (꽷.DbColumnAttribute)Attribute.GetCustomAttribute(typeof(Entidade).GetProperty("Nome"), typeof(꽷.DbColumnAttribute));
        Assert.Equal(BancoPropriedade.PrimaryKey, chave.Property);
        Assert.Equal(BancoPropriedade.SimpleColumn, simples.Property);
        Assert.Throws<NotImplementedException>(() => new 꽷.DbColumnAttribute(BancoTipo.String, ""));
    }

    [Fact]
    public void LinhaCarregaPeloNomeDaColuna()
    {
        DateTime quando = new DateTime(2024, 3, 5, 10, 30, 0);
        Entidade e = new Entidade();
        e.LoadFromRow(Linha(7, "Maria", quando, "2", "Mari"));

        Assert.Equal(7, e.Codigo);
        Assert.Equal("Maria", e.Nome);
        Assert.Equal(quando, e.Cadastro);
        Assert.Equal(StatusLimpezaDados.LimpezaConcluida, e.Situacao);
        Assert.Equal("Mari", e.Apelido.Value);
        // A property without [DbColumn] is never loaded, even from a column of its own name.
        Assert.Null(e.SemColuna);
    }

    [Fact]
    public void ValorJaDefinidoNaoESobrescritoMasODbFieldSim()
    {
        Entidade e = new Entidade { Nome = "já definido" };
        e.Apelido.Value = "antigo";
        e.LoadFromRow(Linha(1, "da linha", DBNull.Value, "1", "novo"));

        Assert.Equal("já definido", e.Nome);
        Assert.Equal("novo", e.Apelido.Value);
        Assert.Equal(StatusLimpezaDados.ExecutarLimpeza, e.Situacao);
    }

    [Fact]
    public void DbNullViraNulo()
    {
        Entidade e = new Entidade();
        e.LoadFromRow(Linha(DBNull.Value, DBNull.Value, DBNull.Value, "0", "x"));
        Assert.Null(e.Codigo);
        Assert.Null(e.Nome);
        Assert.Null(e.Cadastro);
    }

    [Fact]
    public void EnumNuloNoBancoViraNulo()
    {
        Entidade e = new Entidade();
        e.LoadFromRow(Linha(1, "x", DBNull.Value, DBNull.Value, "x"));
        Assert.Null(e.Situacao);
    }

    [Fact]
    public void ColunaAusenteDeixaAPropriedadeComoEstava()
    {
        DataTable t = new DataTable();
        t.Columns.Add("CODIGO", typeof(object));
        DataRow r = t.NewRow();
        r["CODIGO"] = 3;
        t.Rows.Add(r);

        Entidade e = new Entidade();
        e.LoadFromRow(r);
        Assert.Equal(3, e.Codigo);
        Assert.Null(e.Nome);
        Assert.Null(e.Situacao);
    }
}
