using System;
using System.Data.Odbc;
using System.Reflection;
using System.Runtime.InteropServices;
using Xunit;
using Painel = ApuracaoAssistida.Com.ApuracaoAssistida;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The COM object as the host makes it: created, handed the host's ODBC connection (here one opened
/// through unixODBC on the database stand-in, stubs/Sybase, whose 050-apuracao.sql holds the rows:
/// group 1501 + 1502, competence 10/2025; 1503 has no data).
/// </summary>
public sealed class Host : IDisposable
{
    private readonly IntPtr ambiente, hdbc;
    public readonly Painel Com = new Painel();

    public Host()
    {
        SybaseStandIn.Start();
        SQLAllocHandle(1, IntPtr.Zero, out ambiente);
        SQLSetEnvAttr(ambiente, 200, new IntPtr(3), 0);
        SQLAllocHandle(2, ambiente, out hdbc);
        if (SQLConnect(hdbc, SybaseStandIn.Dsn, -3, SybaseStandIn.Usuario, -3, SybaseStandIn.Senha, -3) < 0)
            throw new InvalidOperationException("No connection to the database stand-in: source stubs/env.sh first.");
        Assert.True(Com.ConfigureHandle(unchecked((int)hdbc.ToInt64())));
        // ConfigureHandle(int) holds a 32-bit host's handle; this process's is 64-bit, so each service gets it whole.
        foreach (FieldInfo campo in typeof(Painel).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            campo.FieldType.GetMethod("ConfigureHandle")?.Invoke(campo.GetValue(Com), new object[] { hdbc });
    }

    public static int Executar(string sql, params object[] valores)
    {
        using (var conexao = new OdbcConnection($"Dsn={SybaseStandIn.Dsn};UID={SybaseStandIn.Usuario};PWD={SybaseStandIn.Senha}"))
        using (var comando = new OdbcCommand(sql, conexao))
        {
            conexao.Open();
            foreach (object valor in valores) comando.Parameters.AddWithValue("p" + comando.Parameters.Count, valor);
            return comando.ExecuteNonQuery();
        }
    }

    public void Dispose()
    {
        SQLDisconnect(hdbc);
        SQLFreeHandle(2, hdbc);
        SQLFreeHandle(1, ambiente);
    }

    [DllImport("odbc32.dll")] private static extern short SQLAllocHandle(short tipo, IntPtr entrada, out IntPtr saida);
    [DllImport("odbc32.dll")] private static extern short SQLSetEnvAttr(IntPtr ambiente, int atributo, IntPtr valor, int tamanho);
    [DllImport("odbc32.dll", CharSet = CharSet.Ansi)] private static extern short SQLConnect(IntPtr hdbc, string dsn, short t1, string usuario, short t2, string senha, short t3);
    [DllImport("odbc32.dll")] private static extern short SQLDisconnect(IntPtr hdbc);
    [DllImport("odbc32.dll")] private static extern short SQLFreeHandle(short tipo, IntPtr handle);
}

public sealed class ApuracaoAssistidaTests : IClassFixture<Host>
{
    private const string Competencia = "10/2025";
    private readonly Painel com;

    public ApuracaoAssistidaTests(Host host) => com = host.Com;

    private static string Ok(string json)
    {
        Assert.False(json.Contains("erroDiagnostico"), json);
        return json;
    }

    [Fact]
    public void Apuracao_soma_os_debitos_do_grupo_da_matriz_por_guia()
    {
        string json = Ok(com.GetApuracaoJson(1502, Competencia));
        Assert.Contains("\"nome\":\"1502 - ALFA COMERCIO LTDA FILIAL\"}", json);
        Assert.Contains("\"resultado\":{\"debitos\":{\"processados\":150.00}", json);
        Assert.Contains("\"registrosPosteriores\":{\"processados\":30.00,", json);
    }

    [Fact]
    public void Debitos_por_pagina_com_nota_escriturada_e_filtros()
    {
        string json = Ok(com.GetDebitosPaginaJson(1501, Competencia, 1, "", "", "", "", "", "", "", ""));
        Assert.Contains("\"totalDocumentos\":3,\"temProximaPagina\":false,\"empresas\":[\"1501 - ALFA COMERCIO LTDA\",\"1502 - ALFA COMERCIO LTDA FILIAL\"],\"clientesDisponiveis\":[\"CLIENTE ALFA\"]", json);
        Assert.Contains("\"documento\":\"101\",\"cliente\":\"CLIENTE ALFA\",\"escriturado\":\"Sim\",", json);
        Assert.Contains("\"documento\":\"102\",\"cliente\":\"\",\"escriturado\":\"Não\",\"situacao\":\"Extinto total\",\"debitoCBS\":50.00,\"cbsExtinto\":50.00,\"saldoPagar\":0.00}", json);

        json = Ok(com.GetDebitosPaginaJson(1501, Competencia, 1, "2025-10-07", "2025-10-07", "1502 - FILIAL", "", "Não", "Extinto parcial", "103", "saldoAtualizado"));
        Assert.Contains("\"totalDocumentos\":1,", json);
        Assert.Contains("\"empresaCodigo\":\"1502\",", json);
        Assert.Contains("\"erroDiagnostico\":true", com.GetDebitosPaginaJson(1501, Competencia, 1, "07/10/2025", "", "", "", "", "", "", ""));
    }

    [Fact]
    public void Debito_sem_valor_extinto_entra_na_pagina()
    {
        const string chave = "43251033444555000190550010000009011000009011";
        Host.Executar("INSERT INTO bethadba.efapuracao_assistida_debitos VALUES (1501, 9001, '2025-10-01', '2025-10-08', '55', ?, 'T9', '2025-10-20 10:00:00', 'N')", chave);
        Host.Executar("INSERT INTO bethadba.efapuracao_assistida_debitos_cbs VALUES (1501, 9001, 40, NULL, 40)");
        try
        {
            string json = Ok(com.GetDebitosPaginaJson(1501, Competencia, 1, "", "", "", "", "", "", "", ""));
            Assert.Contains("\"chave\":\"" + chave + "\",", json);
            Assert.Contains("\"debitoCBS\":40.00,\"cbsExtinto\":0.00,\"saldoPagar\":40.00}", json);
        }
        finally
        {
            Host.Executar("DELETE FROM bethadba.efapuracao_assistida_debitos_cbs WHERE codi_emp = 1501 AND sequencial = 9001");
            Host.Executar("DELETE FROM bethadba.efapuracao_assistida_debitos WHERE codi_emp = 1501 AND sequencial = 9001");
        }
    }

    [Fact]
    public void Retorno_do_evento()
    {
        Assert.Equal("{\"mensagens\":[{\"codigo\":\"225\",\"mensagem\":\"Rejeicao\",\"descricao\":\"Falha no schema XML do evento\"}]}",
            com.GetRetornoEventoJson(1501, 1, 211124, 300));
    }

    [Fact]
    public void Ajustes_contam_so_o_ultimo_envio_e_paginam_por_situacao()
    {
        Assert.StartsWith("{\"rejeitados\":1,\"emProcessamento\":1,\"processados\":2,\"empresas\":[\"1501", Ok(com.GetAjustesContadoresJson(1501, Competencia, "")));
        Assert.Equal("{\"situacao\":\"rejeitados\",\"pagina\":1,\"temProximaPagina\":false,\"linhas\":[{\"iEnvio\":1,\"idEvento\":211124,\"codiNota\":300,\"empresaCodigo\":1501," +
            "\"empresa\":\"1501 - ALFA COMERCIO LTDA\",\"inscricao\":\"33.444.555/0001-90\",\"competencia\":\"10/2025\",\"numeroDocumento\":\"\",\"tipoEvento\":\"Perecimento, perda, roubo ou furto " +
            "durante o transporte contratado pelo adquirente\",\"situacao\":\"Rejeitado\",\"situacaoCor\":\"vermelho\",\"dataHoraEnvio\":\"21/10/2025 - 14:07:09\"}]}",
            com.GetAjustesPaginaJson(1501, Competencia, "rejeitados", 1, ""));
        Assert.Contains("\"iEnvio\":2,\"idEvento\":211130,", Ok(com.GetAjustesPaginaJson(1501, Competencia, "processados", 1, "")));
        Assert.Contains("\"erroDiagnostico\":true", com.GetAjustesPaginaJson(1501, Competencia, "Rejeitados", 1, ""));
    }

    [Fact]
    public void Painel_de_empresas_soma_o_grupo_na_matriz()
    {
        Assert.Equal("{\"resumo\":{\"erro\":1,\"atencao\":0,\"sucesso\":0},\"avisoCicloAutomatico\":true,\"empresas\":[{\"status\":\"Erro\",\"codigo\":\"1501\",\"razaoSocial\":\"ALFA COMERCIO LTDA\",\"inscricao\":\"33.444.555/0001-90\",\"saldoCbs\":120.00,\"creditosCbs\":0.00,\"atualizacaoCbs\":\"21/10/2025 - 08:30:00\",\"cicloAutomaticoPendente\":true}]}",
            com.GetPainelEmpresasJson(1501, Competencia));
    }

    [Fact]
    public void Auditoria_compara_a_apuracao_com_a_escrituracao()
    {
        Assert.Contains("\"comparativo\":{\"debitos\":{\"assistida\":180.00,\"dominio\":140.00}", Ok(com.GetAuditoriaJson(1501, Competencia)));
        string json = Ok(com.GetDebitosAuditadosJson(1501, Competencia));
        Assert.Contains("\"documento\":\"101\",\"cliente\":\"CLIENTE ALFA\",\"escriturado\":\"Sim\",\"situacao\":\"Conferido\",\"cbsAssistida\":100.00,\"cbsDominio\":100.00,\"diferenca\":0.00}", json);
        Assert.Contains("\"documento\":\"102\",\"cliente\":\"\",\"escriturado\":\"Não\",\"situacao\":\"Divergente\",\"cbsAssistida\":50.00,\"cbsDominio\":0.00,", json);
        Assert.Contains("\"documento\":\"104\",\"cliente\":\"CLIENTE BETA\",\"escriturado\":\"Sim\",\"situacao\":\"Divergente\",\"cbsAssistida\":null,\"cbsDominio\":40.00,", json);
        Assert.DoesNotContain("\"103\"", json);
    }

    [Fact]
    public void Comunicacao_e_suas_mensagens()
    {
        string json = Ok(com.GetComunicacaoJson(1501, Competencia, ""));
        Assert.Contains("\"sequencial\":1,\"temMensagem\":false,\"tipoArquivo\":\"Débitos\",\"tiqueteSolicitacao\":\"T1\",\"tiqueteDownload\":\"D1\",\"situacao\":\"Sucesso\",\"situacaoCor\":\"verde\",\"dataHora\":\"20/10/2025 - 10:00:00\"}", json);
        Assert.Contains("\"sequencial\":2,\"temMensagem\":true,\"tipoArquivo\":\"Débitos\",\"tiqueteSolicitacao\":\"T2\",\"situacao\":\"Rejeitado\",", json);
        Assert.Equal("{\"mensagens\":[{\"codigo\":\"E403\",\"descricao\":\"Credencial recusada\"}]}", com.GetMensagensComunicacaoJson(1501, 1502, 2, Competencia));
    }

    private const string Dw211150 = "SELECT H.CODI_EMP, E.RAZAO_EMP AS EMPRESA, H.NUME_ENT AS NUMERO_DOCUMENTO, H.CODI_ENT AS CODI_NOTA, " +
        "H.CODI_ENT AS CODI_NOTA_PRINCIPAL, H.CODI_FOR AS CODI_FOR_CLI, F.NOME_FOR AS FOR_CLI_NOME, 1102 AS CFOP, H.DENT_ENT AS DATA_EMISSAO, " +
        "H.DENT_ENT AS DATA_ENTRADA, M.NUME_MEP AS SEQUENCIAL_ITEM, 1 AS SEQUENCIAL_ESTOQUE, M.CODI_PDI, P.DESC_PDI, 2 AS QUANTIDADE, " +
        "2 AS QUANTIDADE_NOTA, 'UN' AS UNIDADE, 0.4 AS VALOR_IBS, 3.6 AS VALOR_CBS, 0.4 AS VALOR_IBS_INTEGRAL, 3.6 AS VALOR_CBS_INTEGRAL " +
        "FROM BETHADBA.EFENTRADAS H JOIN BETHADBA.GEEMPRE E ON E.CODI_EMP = H.CODI_EMP " +
        "JOIN BETHADBA.EFFORNECE F ON F.CODI_EMP = H.CODI_EMP AND F.CODI_FOR = H.CODI_FOR " +
        "JOIN BETHADBA.EFMVEPRO M ON M.CODI_EMP = H.CODI_EMP AND M.CODI_ENT = H.CODI_ENT " +
        "JOIN BETHADBA.EFPRODUTOS P ON P.CODI_EMP = M.CODI_EMP AND P.CODI_PDI = M.CODI_PDI " +
        "JOIN BETHADBA.EFACUMULADOR_VIGENCIA AV ON AV.CODI_EMP = H.CODI_EMP AND AV.CODI_ACU = H.CODI_ACU " +
        "WHERE H.CODI_EMP IN (:alCodiEmp) AND H.DENT_ENT BETWEEN :adPeriodoIni AND :adPeriodoFim AND :alTipoEvento > 0 AND 1 = 1 ORDER BY H.CODI_ENT";

    [Fact]
    public void Pendentes_com_o_select_da_DataWindow()
    {
        string selects = "[{\"idEvento\":211150,\"select\":\"" + Dw211150 + "\",\"argumentos\":\"alCodiEmp number[]\\nadPeriodoIni date\\nadPeriodoFim date\\nalTipoEvento number\"}]";
        const string filtros = "{\"periodoInicio\":\"2025-10-01\",\"periodoFim\":\"2025-10-31\",\"tipoEvento\":211150}";
        string json = Ok(com.GetPendentesJson(1501, Competencia, "CBS", filtros, 1, 50, selects));
        Assert.Contains("{\"total\":1,\"pagina\":1,\"temProximaPagina\":false,\"excedeuLimite\":false,\"linhas\":[{\"empresaCodigo\":1501,\"empresa\":\"ALFA COMERCIO LTDA\",\"inscricao\":\"CNPJ: 33.444.555/0001-90\",\"movimento\":\"Entrada\",", json);
        Assert.Contains("\"tipoEvento\":\"211150 - Solicitação de Apropriação de Crédito para bens e serviços que dependem de atividade do adquirente\",\"codiForCli\":5,\"clienteFornecedor\":\"FORNECEDOR ALFA\",\"cfop\":\"1102\",\"dataNota\":\"10/10/2025\"", json);
        Assert.Contains("\"codiPdi\":\"P1\",\"produto\":\"CERVEJA\"", json);
        Assert.Contains("\"total\":0,", Ok(com.GetPendentesJson(1501, Competencia, "IBS", filtros, 1, 50, selects)));
        Assert.Contains("nao enviou o select do evento 211130", com.GetPendentesJson(1501, Competencia, "CBS", filtros.Replace("211150", "0"), 1, 50, selects));
    }

    [Fact]
    public void Documentos_fiscais_itens_e_detalhe_da_divergencia()
    {
        string json = Ok(com.GetDocumentosFiscaisJson(1501, Competencia, "{}", 1, 25, 1));
        Assert.StartsWith("{\"cartoes\":{\"totalDocumentos\":2,\"conferidos\":1,\"divergentes\":1},\"empresas\":[{\"codigo\":\"1501\",\"rotulo\":\"1501 - ALFA COMERCIO LTDA\"},{\"codigo\":\"1502\",", json);
        Assert.Contains("\"modelos\":[{\"valor\":\"55\",\"rotulo\":\"55 (NF-e)\"}],\"totalDocumentos\":2,\"totalItens\":3,\"pagina\":1,\"documentos\":[{\"chave\":\"S|1501|201\",", json);
        json = Ok(com.GetDocumentoFiscalItensJson(1501, Competencia, "{\"situacao\":\"Divergente\"}", "S|1501|201", 0, 5));
        Assert.StartsWith("{\"itens\":[{\"id\":2,\"produto\":\"P2 - NOTEBOOK\",\"tipoFiscal\":\"NCM\",\"ncmNbs\":\"8471.30.12\",\"situacao\":\"Divergente\"", json);
        Assert.EndsWith("],\"totalItensFiltrados\":1}", json);
        json = Ok(com.GetDetalheDivergenciaJson(1501, Competencia, "S|1501|201", 2));
        Assert.Contains("\"mensagens\":[\"O NCM 8471.30.12 não possui cClassTrib no Classificador Tributário de Produtos e Operações.\"", json);
        Assert.Contains("\"erroValidacao\"", com.GetDocumentosFiscaisJson(1501, Competencia, "{\"emissao\":\"2025-09-30\"}", 1, 25, 0));
    }

    [Fact]
    public void Atualizacao_da_apuracao_CBS_separa_elegiveis_e_impedidas()
    {
        string json = Ok(com.AtualizarApuracaoCbsJson(1501, "1501;1502,1599", "ana", 1));
        Assert.Contains("\"elegiveis\":[1501],\"emProcessamento\":[],\"impedidas\":[{\"empresa\":1502,\"motivos\":[\"Empresa filial\",\"Credenciais Client ID e Client Secret não informadas no cadastro da empresa\",\"Imposto 184-CBS sem vigência em período igual ou superior a 01/2026\"]},{\"empresa\":1599,\"motivos\":[\"Empresa não encontrada\"]}],\"cnpjs\":[{\"empresa\":1501,\"cnpjBase\":\"33444555\"}]}", json);
    }

    [Fact]
    public void Solicitacao_manual_grava_cada_item_uma_vez()
    {
        Host.Executar("DELETE FROM bethadba.efapuracao_assistida_comunicacao_apuracao WHERE codi_emp = 1504");
        const string corpo = "[{\"pendingAssessmentId\":\"PA-1\",\"assessmentType\":\"debitos\",\"status\":\"PENDING\",\"reservationId\":\"R-1\"},{\"pendingAssessmentId\":\"PA-2\",\"assessmentType\":\"outro\"}]";
        string competencia = DateTime.Today.ToString("MM/yyyy");
        Assert.Equal("{\"empresa\":1504,\"sucesso\":true,\"linhas\":1,\"competencia\":\"" + competencia + "\"}", com.RegistrarSolicitacaoManualJson(1504, " ana ", 202, corpo));
        Assert.Equal("{\"empresa\":1504,\"sucesso\":true,\"linhas\":0,\"competencia\":\"" + competencia + "\"}", com.RegistrarSolicitacaoManualJson(1504, "ana", 202, corpo));
        Assert.Equal(1, Host.Executar("UPDATE bethadba.efapuracao_assistida_comunicacao_apuracao SET usuario = usuario WHERE codi_emp = 1504 " +
            "AND tiquete_download = 'PA-1' AND tiquete_solicitacao = 'R-1' AND usuario = 'ana' AND origem_solicitacao = 'M' AND situacao = 1 AND tipo_arquivo = 1"));
        Assert.Equal("{\"empresa\":1504,\"sucesso\":false,\"codigo\":\"QUOTA_EXHAUSTED\",\"mensagem\":\"As consultas do dia para este CNPJ já foram usadas\",\"statusHttp\":429}",
            com.RegistrarSolicitacaoManualJson(1504, "ana", 429, "{\"code\":\"QUOTA_EXHAUSTED\"}"));
    }

    [Fact]
    public void Empresa_sem_dados()
    {
        Assert.Contains("\"processados\":0.00}", Ok(com.GetApuracaoJson(1503, Competencia)));
        Assert.Contains("\"totalPaginas\":1,\"totalDocumentos\":0,", Ok(com.GetDebitosPaginaJson(1503, Competencia, 1, "", "", "", "", "", "", "", "")));
        Assert.Equal("{\"mensagens\":[]}", com.GetRetornoEventoJson(1503, 1, 211124, 1));
        Assert.StartsWith("{\"rejeitados\":0,\"emProcessamento\":0,\"processados\":0,", Ok(com.GetAjustesContadoresJson(1503, Competencia, "")));
        Assert.Contains("\"linhas\":[]", Ok(com.GetAjustesPaginaJson(1503, Competencia, "rejeitados", 1, "")));
        Assert.Contains("{\"assistida\":0.00,\"dominio\":0.00}", Ok(com.GetAuditoriaJson(1503, Competencia)));
        Assert.Equal("{\"empresas\":[\"1503 - BETA SERVICOS LTDA\"],\"documentos\":[]}", com.GetDebitosAuditadosJson(1503, Competencia));
        Assert.Equal("{\"linhas\":[]}", com.GetComunicacaoJson(1503, Competencia, ""));
        Assert.Equal("{\"mensagens\":[]}", com.GetMensagensComunicacaoJson(1503, 1503, 1, Competencia));
        Assert.Contains("\"total\":0,", Ok(com.GetPendentesJson(1503, Competencia, "CBS", "{\"periodoInicio\":\"2025-10-01\",\"periodoFim\":\"2025-10-31\",\"tipoEvento\":211150}", 1, 50,
            "[{\"idEvento\":211150,\"select\":\"" + Dw211150 + "\",\"argumentos\":\"alCodiEmp number[]\\nadPeriodoIni date\\nadPeriodoFim date\\nalTipoEvento number\"}]")));
        Assert.StartsWith("{\"cartoes\":{\"totalDocumentos\":0,", Ok(com.GetDocumentosFiscaisJson(1503, Competencia, "{}", 1, 25, 1)));
        Assert.Contains("\"impedidas\":[{\"empresa\":1503,\"motivos\":[\"Credenciais", Ok(com.AtualizarApuracaoCbsJson(1503, "", "ana", 1)));
    }
}
