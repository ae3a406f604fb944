/*
 * Base for the yearly tax calculators. It holds the shared inputs (tax, regime and twelve-month
 * revenue and entry series), a twelve-slot ValorDevedor result array with January at index 0, and
 * the MemoriaCalculoCollection that records each step. Subclasses override Calcula to fill
 * ValorDevedor and call the adicionar helpers. Each helper builds a MemoriaCalculo through one of
 * its factory methods and appends it to the shared collection. Results leave as JSON through
 * Newtonsoft serialization of the whole object, of the result array, or of the memory collection.
 */
using System;
using Renrator.Escrita.Tax.Planning;
using Newtonsoft.Json;

/// <summary>
/// Declared outside any namespace, while the calculators that derive from it live in
/// Renrator.Escrita.Tax.Planning.
/// </summary>
public class CalculoImposto
{
    protected const int MesesAno = 12;
    /// <summary>
    /// These month constants are zero-based array indexes, not calendar month numbers; memory
    /// entries store the calendar number instead.
    /// </summary>
    protected const int ARRAY_MES_JANEIRO = 0;
    protected const int ARRAY_MES_MARCO = 2;
    protected const int ARRAY_MES_ABRIL = 3;
    protected const int ARRAY_MES_JUNHO = 5;
    protected const int ARRAY_MES_SETEMBRO = 8;
    protected const int ARRAY_MES_DEZEMBRO = 11;
    protected const String LUCRO_PRESUMIDO = "P";
    protected const String LUCRO_REAL = "R";

    public Imposto Imposto { get; set; }
    public int Ano { get; set; }
    public String Regime { get; set; }
    /// <summary>
    /// Twelve entries with January at index 0. Subclasses overwrite only the months they calculate.
    /// </summary>
    public Decimal[] ValorDevedor { get; set; }
    /// <summary>
    /// Zero-based first month to calculate; it defaults to January.
    /// </summary>
    public int InicioMesApuracao { get; set; }
    public ReceitasAno ReceitaBrutaComercio { get; set; }
    public ReceitasAno ReceitaBrutaIndustria { get; set; }
    public ReceitasAno ReceitaBrutaServicos { get; set; }
    public ReceitasAno EntradasDebito { get; set; }
    public ReceitasAno DevolucoesComercio { get; set; }
    public ReceitasAno DevolucoesIndustria { get; set; }
    public ReceitasAno EntradasCreditoIndustria { get; set; }
    public ReceitasAno EntradasCreditoComercio { get; set; }
    public String ReduzBaseCalculoIva { get; set; }
    public String ReducaoAliquotaPorNcm { get; set; }
    public MemoriaCalculoCollection MemoriaCalculoCollection { get; set; }
    public bool UtilizaCalculoComMajoracao { get; set; }

    public CalculoImposto()
    {
        ValorDevedor = new Decimal[MesesAno];
        // Taken from the system clock, so the default depends on when the object is built unless
        // Ano is set.
        Ano = DateTime.Today.Year;
        InicioMesApuracao = ARRAY_MES_JANEIRO;
        ReceitaBrutaComercio = new ReceitasAno();
        ReceitaBrutaIndustria = new ReceitasAno();
        ReceitaBrutaServicos = new ReceitasAno();
        EntradasDebito = new ReceitasAno();
        DevolucoesComercio = new ReceitasAno();
        DevolucoesIndustria = new ReceitasAno();
        EntradasCreditoIndustria = new ReceitasAno();
        EntradasCreditoComercio = new ReceitasAno();
        ReduzBaseCalculoIva = "N";
        ReducaoAliquotaPorNcm = "N";
        MemoriaCalculoCollection = new MemoriaCalculoCollection();
        UtilizaCalculoComMajoracao = false;
    }

    /// <summary>
    /// Does nothing here, so a plain CalculoImposto leaves ValorDevedor all zero.
    /// </summary>
    public virtual void Calcula()
    {
    }

    public String ToJson()
    {
        // Serializes every public property, including all revenue series and the memory
        // collection, so adding a public property changes this output.
        return JsonConvert.SerializeObject(this);
    }

    /// <summary>
    /// Produces a JSON array of the twelve monthly amounts only.
    /// </summary>
    public String DevedorToJson()
    {
        return JsonConvert.SerializeObject(this.ValorDevedor);
    }

    public String MemoriaCalculoToJson()
    {
        return JsonConvert.SerializeObject(this.MemoriaCalculoCollection);
    }

    /// <summary>
    /// A null entry is dropped by the collection's Add.
    /// </summary>
    public void adicionarMemoriaCalculo(MemoriaCalculo memoria)
    {
        MemoriaCalculoCollection.Add(memoria);
    }

    /// <summary>
    /// Overwrites Valor on matching annex entries with the share for their tax. Entries are changed
    /// in place and none are added.
    /// </summary>
    public void atualizarImpostoReparticaoMemoriaCalculo(ValoresReparticao Reparticao, int mes, long AnexoId, long SecaoId, long TabelaId)
    {
        foreach (var memoria in MemoriaCalculoCollection)
        {
            // An entry whose ImpostoPartilha is empty is skipped even when every other condition
            // matches.
            bool impostoPartilhaPreenchido = memoria.ImpostoPartilha != "";
            bool saldo = Constantes.DADOS_ANEXO.Equals(memoria.TipoSaldo);
            // memoria.Mes is one-based while mes is a zero-based index, so mes 0 matches entries
            // stored with Mes 1.
            bool mesMemoriaCalculo = memoria.Mes == mes + 1;
            bool ids = memoria.Anexo == AnexoId && memoria.Secao == SecaoId && memoria.Tabela == TabelaId;

            if (saldo && impostoPartilhaPreenchido && mesMemoriaCalculo && ids)
            {
                // A name outside these ten leaves the entry's Valor unchanged.
                if ("IRPJ".Equals(memoria.ImpostoPartilha)) { memoria.Valor = Reparticao.IRPJ; }
                if ("CSLL".Equals(memoria.ImpostoPartilha)) { memoria.Valor = Reparticao.CSLL; }
                if ("PIS".Equals(memoria.ImpostoPartilha)) { memoria.Valor = Reparticao.PIS; }
                if ("COFINS".Equals(memoria.ImpostoPartilha)) { memoria.Valor = Reparticao.COFINS; }
                if ("INSS".Equals(memoria.ImpostoPartilha)) { memoria.Valor = Reparticao.INSS; }
                if ("IPI".Equals(memoria.ImpostoPartilha)) { memoria.Valor = Reparticao.IPI; }
                if ("CBS".Equals(memoria.ImpostoPartilha)) { memoria.Valor = Reparticao.CBS; }
                if ("ICMS".Equals(memoria.ImpostoPartilha)) { memoria.Valor = Reparticao.ICMS; }
                if ("ISS".Equals(memoria.ImpostoPartilha)) { memoria.Valor = Reparticao.ISS; }
                if ("IBS".Equals(memoria.ImpostoPartilha)) { memoria.Valor = Reparticao.IBS; }
            }
        }
    }
    /// <summary>
    /// Each helper here reads Imposto.CodigoImposto, so Imposto must be assigned before any memory
    /// entry is added. The factory takes atividade and both type strings ahead of the amounts.
    /// </summary>
    public void adicionarMemoriaCalculo(int mes, Decimal valorContabil, Decimal presuncao, Decimal baseCalculo, Decimal valor, decimal reducao, decimal aliquota, long atividade, String tipo, String tipoSaldo)
    {
        MemoriaCalculo memoriaCalculo = new MemoriaCalculo().criarMemoriaCalculo(
            mes,
            Imposto.CodigoImposto,
            tipo,
            tipoSaldo,
            atividade,
            valorContabil,
            presuncao,
            baseCalculo,
            aliquota,
            valor,
            reducao
        );

        adicionarMemoriaCalculo(memoriaCalculo);
    }

    /// <summary>
    /// The entry gets TipoSaldo DADOS_ANEXO, and atualizarImpostoReparticaoMemoriaCalculo can later
    /// replace its Valor when month, anexo, secao and tabela match.
    /// </summary>
    public void adicionarDadosAnexoReparticao(String impostoPartilha, int mes, Decimal baseCalculo, decimal aliquota, decimal valor, long anexo, long secao, long tabela)
    {
        MemoriaCalculo memoriaCalculo = new MemoriaCalculo().criarMemoriaCalculoDadosAnexo(
            mes,
            Imposto.CodigoImposto,
            impostoPartilha,
            baseCalculo,
            aliquota,
            valor,
            anexo,
            secao,
            tabela
        );
        adicionarMemoriaCalculo(memoriaCalculo);
    }

    /// <summary>
    /// Payroll entries carry Tipo FOLHA_MENSAL and keep the caller's tipoSaldo as their key.
    /// </summary>
    public void adicionarValoresFolha(int mes, decimal baseCalculo, decimal valor, String tipoSaldo, decimal aliquota)
    {
        MemoriaCalculo memoriaCalculo = new MemoriaCalculo().criarMemoriaCalculoFolha(
            mes,
            Imposto.CodigoImposto,
            baseCalculo,
            valor,
            tipoSaldo,
            aliquota
        );
        adicionarMemoriaCalculo(memoriaCalculo);
    }

    /// <summary>
    /// Simple-regime entries fill ValorInterno, ValorExterno and ValorTotal instead of a base and a
    /// rate.
    /// </summary>
    public void adicionarMemoriaCalculoSimplesNacional(int mes, decimal valorInterno, decimal valorExterno, decimal valorTotal, String tipo, String tipoSaldo)
    {
        MemoriaCalculo memoriaCalculo = new MemoriaCalculo().criarMemoriaCalculoSimplesNacional(
                mes,
                Imposto.CodigoImposto,
                valorInterno,
                valorExterno,
                valorTotal,
                tipo,
                tipoSaldo
            );
        adicionarMemoriaCalculo(memoriaCalculo);
    }

    /// <summary>
    /// Same as the helper above, but it also stamps periodoSaldo on the entry.
    /// </summary>
    public void adicionarMemoriaCalculoSimplesNacionalComPeriodo(int mes, decimal valorInterno, decimal valorExterno, decimal valorTotal, String tipo, String tipoSaldo, DateTime periodoSaldo)
    {
        MemoriaCalculo memoriaCalculo = new MemoriaCalculo().criarMemoriaCalculoSimplesNacionalComPeriodo(
                mes,
                Imposto.CodigoImposto,
                valorInterno,
                valorExterno,
                valorTotal,
                tipo,
                tipoSaldo,
                periodoSaldo
            );
        adicionarMemoriaCalculo(memoriaCalculo);
    }
}
