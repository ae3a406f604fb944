using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Xunit;

// The rules of the service's named folders (framework, integrations and models) that run here, one
// group per folder. Everything else in these folders reads its SQL, names and addresses
// from hidden tables and stops there (README, "043 TorreTro").

/// <summary>ClienteLocalIa: the certificate envelope (AES-256-CBC data, key and IV wrapped by RSA).</summary>
public class ClienteLocalIaTests
{
    /// <summary>
    /// Mono has no RSACng and no OAEP-SHA256 on its RSA, so the envelope is built with an RSA whose
    /// "encryption" hands the block back as is: the test reads the layout the real key would wrap.
    /// </summary>
    private sealed class RsaTransparente : RSA
    {
        public RSAEncryptionPadding Preenchimento;

        public override RSAParameters ExportParameters(bool includePrivateParameters) { throw new NotSupportedException(); }

        public override void ImportParameters(RSAParameters parameters) { }

        public override byte[] Encrypt(byte[] data, RSAEncryptionPadding padding)
        {
            Preenchimento = padding;
            return (byte[])data.Clone();
        }
    }

    [Fact]
    public void EnvelopeLevaChaveEIvEmbrulhadosEDadosCifradosComElas()
    {
        RsaTransparente rsa = new RsaTransparente();
        byte[] dados = Encoding.UTF8.GetBytes("certificado do escritório, PFX em base64");

        byte[] envelope = ClienteLocalIa.Deteccao.CertificadoCriptografia.CifrarEnvelope(dados, rsa);

        Assert.Equal(RSAEncryptionPadding.OaepSHA256, rsa.Preenchimento);
        using (BinaryReader leitor = new BinaryReader(new MemoryStream(envelope)))
        {
            int tamanhoBloco = leitor.ReadInt32();
            Assert.Equal(4 + 32 + 4 + 16, tamanhoBloco);
            Assert.Equal(32, leitor.ReadInt32());
            byte[] chave = leitor.ReadBytes(32);
            Assert.Equal(16, leitor.ReadInt32());
            byte[] iv = leitor.ReadBytes(16);
            byte[] cifrado = leitor.ReadBytes(envelope.Length - 4 - tamanhoBloco);
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                using (ICryptoTransform decifrador = aes.CreateDecryptor(chave, iv))
                {
                    Assert.Equal(dados, decifrador.TransformFinalBlock(cifrado, 0, cifrado.Length));
                }
            }
        }
    }

    [Fact]
    public void EnvelopeRecusaDadosVazios()
    {
        Assert.Throws<ArgumentException>(() => ClienteLocalIa.Deteccao.CertificadoCriptografia.CifrarEnvelope(new byte[0], new RsaTransparente()));
    }

    [Fact]
    public void TextoNuloECifradoComoVazio()
    {
        RsaTransparente rsa = new RsaTransparente();
        Assert.Equal(string.Empty, ClienteLocalIa.Deteccao.CertificadoCriptografia.CifrarTexto(null, rsa));
        Assert.Equal(RSAEncryptionPadding.OaepSHA256, rsa.Preenchimento);
    }

    [Fact]
    public void ChavePublicaMalFormadaERecusadaAntesDeChegarAoRsa()
    {
        Assert.Throws<ArgumentException>(() => ClienteLocalIa.Deteccao.CertificadoCriptografia.CriarChaveRsa("  "));
        // A SubjectPublicKeyInfo must open with a SEQUENCE (0x30).
        CryptographicException semSequencia = Assert.Throws<CryptographicException>(() => ClienteLocalIa.Deteccao.CertificadoCriptografia.CriarChaveRsa(Convert.ToBase64String(new byte[] { 0x02, 0x01, 0x00 })));
        Assert.Equal("tag_inesperada_30", semSequencia.Message);
        // SEQUENCE { SEQUENCE {} , BIT STRING with 1 unused bit }: a key has no unused bits.
        byte[] bitsSobrando = { 0x30, 0x06, 0x30, 0x00, 0x03, 0x02, 0x01, 0x00 };
        CryptographicException bitString = Assert.Throws<CryptographicException>(() => ClienteLocalIa.Deteccao.CertificadoCriptografia.CriarChaveRsa(Convert.ToBase64String(bitsSobrando)));
        Assert.Equal("bitstring_invalido", bitString.Message);
    }

    [Fact]
    public void TipoDeDocumentoReinfEXlSemDiferencaDeCaixa()
    {
        Assert.Equal("XL", ClienteLocalIa.Deteccao.CertificateManagerConstantes.DeterminarTipoDocumento("EFD_Reinf_R-4020_Pagamentos PJ a PF"));
        Assert.Null(ClienteLocalIa.Deteccao.CertificateManagerConstantes.DeterminarTipoDocumento("efd_reinf_r-4020_pagamentos pj  a pf"));
        Assert.Null(ClienteLocalIa.Deteccao.CertificateManagerConstantes.DeterminarTipoDocumento(null));
    }
}

/// <summary>Mensageria: the working-day rules that answer without the holiday table.</summary>
public class MensageriaTests
{
    [Fact]
    public void SabadoEDomingoSaoFimDeSemanaENaoSaoDiaUtil()
    {
        Assert.True(Mensageria.UtilHelpers.EhFinalDeSemana(new DateTime(2024, 6, 8)));
        Assert.True(Mensageria.UtilHelpers.EhFinalDeSemana(new DateTime(2024, 6, 9)));
        Assert.False(Mensageria.UtilHelpers.EhFinalDeSemana(new DateTime(2024, 6, 7)));
        // The weekend is tested first, so no holiday lookup (and no connection) is needed.
        Assert.False(Mensageria.UtilHelpers.EhDiaUtil(new DateTime(2024, 6, 8), null));
    }

    [Fact]
    public void PrimeiroDeJaneiroEFeriadoSemConsultarOBanco()
    {
        Assert.True(Mensageria.UtilHelpers.EhFeriado(new DateTime(2025, 1, 1, 15, 30, 0), null));
        Assert.False(Mensageria.UtilHelpers.EhDiaUtil(new DateTime(2025, 1, 1), null));
    }
}

/// <summary>DorleVexCore: the CSV that Atendimento027 uploads, its name and the temp-folder cleanup.</summary>
public class DorleVexCoreTests
{
    [Fact]
    public void CsvSaneiaCamposEFormataDatasENumeros()
    {
        DataTable tabela = new DataTable();
        tabela.Columns.Add("Nome;\"Empresa\"", typeof(string));
        tabela.Columns.Add("Dia", typeof(DateTime));
        tabela.Columns.Add("Momento", typeof(DateTime));
        tabela.Columns.Add("Valor", typeof(decimal));
        DateTime momento = new DateTime(2024, 3, 5, 14, 5, 9, DateTimeKind.Utc);
        tabela.Rows.Add("A;B\r\n\"C\"", new DateTime(2024, 3, 5), momento, 1234.5m);
        tabela.Rows.Add(DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
        string arquivo = Path.GetTempFileName();
        try
        {
            DorleVexCore.Atendimento.Atendimento027.GenerateCsvFile(tabela, arquivo);
            byte[] bytes = File.ReadAllBytes(arquivo);
            Assert.NotEqual(0xEF, bytes[0]);
            string[] linhas = Encoding.UTF8.GetString(bytes).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal("NomeEmpresa;Dia;Momento;Valor", linhas[0]);
            Assert.Equal("ABC;05/03/2024;2024-03-05 14:05:09;1234.5", linhas[1]);
            Assert.Equal(";;;", linhas[2]);
        }
        finally
        {
            File.Delete(arquivo);
        }
    }

    [Fact]
    public void NomeDoCsvLevaOMesAnteriorComODiaLimitado()
    {
        DomFrame01.RotinaObj rotina = new DomFrame01.RotinaObj("123", "parceiro", "verificacao");
        string nome = DorleVexCore.Atendimento.Atendimento027.GenerateCsvFileName(rotina, "base", new DateTime(2024, 3, 31, 14, 5, 9));
        Assert.Equal("123|base|02-2024-29-14-05-09.csv", nome);
        Assert.StartsWith("123|default|", DorleVexCore.Atendimento.Atendimento027.GenerateCsvFileName(rotina, string.Empty, new DateTime(2024, 3, 31)));
    }

    [Fact]
    public void PedidoDoEnderecoDeUploadLevaNomeTokenEParceiroEmSeusCabecalhos()
    {
        System.Net.Sockets.TcpListener livre = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        livre.Start();
        string endereco = "http://127.0.0.1:" + ((System.Net.IPEndPoint)livre.LocalEndpoint).Port + "/upload/";
        livre.Stop();
        using (System.Net.HttpListener servidor = new System.Net.HttpListener())
        {
            servidor.Prefixes.Add(endereco);
            servidor.Start();
            var recebido = servidor.GetContextAsync();
            var envio = (System.Threading.Tasks.Task<bool>)typeof(DorleVexCore.Atendimento.Atendimento027)
                .GetMethod("DoUploadAsync", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(new DorleVexCore.Atendimento.Atendimento027(), new object[] { endereco, "parceiro", "arquivo.csv", "Bearer token", "nenhum.csv" });
            Assert.True(recebido.Wait(TimeSpan.FromSeconds(30)));
            System.Net.HttpListenerRequest pedido = recebido.Result.Request;
            Assert.Equal("arquivo.csv", pedido.Headers["uploadName"]);
            Assert.Equal("Bearer token", pedido.Headers["Authorization"]);
            Assert.Equal("dorlevex-dev-parceiro", pedido.Headers["partner-id"]);
            recebido.Result.Response.StatusCode = 404;
            recebido.Result.Response.Close();
            Assert.False(envio.Result);
        }
    }

    [Fact]
    public void LimpezaApagaSoArquivosDeUmaHoraOuMais()
    {
        string pasta = Path.Combine(Path.GetTempPath(), "atendimento027-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(pasta);
        try
        {
            DateTime agora = DateTime.UtcNow;
            string velho = Path.Combine(pasta, "velho.csv");
            string novo = Path.Combine(pasta, "novo.csv");
            File.WriteAllText(velho, "x");
            File.WriteAllText(novo, "x");
            File.SetLastWriteTimeUtc(velho, agora.AddHours(-1));
            File.SetLastWriteTimeUtc(novo, agora.AddMinutes(-59));

            DorleVexCore.Atendimento.Atendimento027.CleanupStaleFiles(pasta, agora);

            Assert.False(File.Exists(velho));
            Assert.True(File.Exists(novo));
        }
        finally
        {
            Directory.Delete(pasta, true);
        }
    }
}

/// <summary>Servicos: the enum helpers of Utilitarios and the orchestrator client, against the orchestrator stand-in.</summary>
public class ServicosTests
{
    [Fact]
    public void ValorDeEnumPorNomeEZeroParaNomeDesconhecidoOuNulo()
    {
        Assert.Equal((long)DayOfWeek.Friday, Servicos.Utilitarios.ValorEnum<DayOfWeek>("Friday"));
        Assert.Equal(0L, Servicos.Utilitarios.ValorEnum<DayOfWeek>("friday"));
        Assert.Equal(0L, Servicos.Utilitarios.ValorEnum<DayOfWeek>(null));
    }

    [Fact]
    public void ConversaoDeEnumDaNuloParaValorForaDoEnum()
    {
        Assert.Equal(DayOfWeek.Monday, Servicos.Utilitarios.ConverterEnum<DayOfWeek>(1));
        Assert.Null(Servicos.Utilitarios.ConverterEnum<DayOfWeek>(9));
        Assert.Equal(0, Servicos.Utilitarios.Comparar("ação", "AÇÃO"));
    }

    private static Dominio.RotinasAutomaticas.Client.OrchestratorApi.Agendamento Novo()
    {
        return new Dominio.RotinasAutomaticas.Client.OrchestratorApi.Agendamento
        {
            Id = Guid.NewGuid(),
            Descricao = "Checkpoint Progress",
            Conexao = "dsn"
        };
    }

    [Fact]
    public void AgendamentoAusenteEhNuloEExcluiloDeNovoEhSucesso()
    {
        using (OrchestratorStandIn.OrchestratorServer servidor = new OrchestratorStandIn.OrchestratorServer())
        {
            Servicos.Clients.OrchestratorProgressClientWin cliente = new Servicos.Clients.OrchestratorProgressClientWin(servidor.BaseUrl, null, 10);
            System.Threading.CancellationToken ct = System.Threading.CancellationToken.None;
            Assert.True(cliente.VerificarDisponibilidadeAsync(ct).Result);

            Dominio.RotinasAutomaticas.Client.OrchestratorApi.Agendamento criado = cliente.CriarAgendamentoAsync(Novo(), ct).Result;
            Assert.Equal("Checkpoint Progress", cliente.ObterAgendamentoAsync(criado.Id, ct).Result.Descricao);

            Assert.True(cliente.ExcluirAgendamentoAsync(criado.Id, ct).Result);
            // The 404 of a missing schedule becomes null on reads and success on deletes.
            Assert.Null(cliente.ObterAgendamentoAsync(criado.Id, ct).Result);
            Assert.True(cliente.ExcluirAgendamentoAsync(criado.Id, ct).Result);
        }
    }

    [Fact]
    public void OrquestradorForaDoArNaoEstaDisponivelESemEnderecoNaoHaCliente()
    {
        string endereco;
        using (OrchestratorStandIn.OrchestratorServer servidor = new OrchestratorStandIn.OrchestratorServer())
        {
            endereco = servidor.BaseUrl;
        }
        Servicos.Clients.OrchestratorProgressClientWin cliente = new Servicos.Clients.OrchestratorProgressClientWin(endereco, null, 5);
        Assert.False(cliente.VerificarDisponibilidadeAsync(System.Threading.CancellationToken.None).Result);
        Assert.Throws<ArgumentException>(() => new Servicos.Clients.OrchestratorProgressClientWin(" "));
    }
}
