using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Amazon.KeyManagementService;
using Amazon.Runtime;
using AwsStandIn;
using Dominio.RotinasAutomaticas.Client.Common.Aws;
using Dominio.RotinasAutomaticas.Client.Common.Crypto;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using Xunit;

namespace Dominio.RotinasAutomaticas.Client.Common.Tests
{
    public class RelatorioEncryptionServiceTests
    {
        [Fact]
        public async Task Relatorio_cifrado_com_chave_KMS_volta_so_com_o_mesmo_escritorio()
        {
            var dir = Directory.CreateTempSubdirectory("relatorio-").FullName;
            using var aws = new AwsStandInServer(dir);
            using var kms = new AmazonKeyManagementServiceClient(new BasicAWSCredentials("test", "test"),
                new AmazonKeyManagementServiceConfig { ServiceURL = aws.BaseUrl, AuthenticationRegion = "us-east-1" });
            RelatorioEncryptionService Servico(bool kmsAtivo) =>
                new(kms, Options.Create(new KmsOptions { Enabled = kmsAtivo }), NullLogger<RelatorioEncryptionService>.Instance);
            var origem = Path.Combine(dir, "folha.pdf");
            var conteudo = Encoding.UTF8.GetBytes(new string('x', 5000) + "fim");
            File.WriteAllBytes(origem, conteudo);
            var ct = CancellationToken.None;

            var cifrado = await Servico(true).CompressAndEncryptAsync(origem, dir, "5320", ct);
            Assert.EndsWith("folha.pdf.gz.enc", cifrado);
            var envelope = File.ReadAllBytes(cifrado);
            Assert.Equal(conteudo, await Servico(true).DecryptAndDecompressAsync(envelope, "5320", ct));

            await Assert.ThrowsAsync<Amazon.KeyManagementService.Model.InvalidCiphertextException>(() => Servico(true).DecryptAndDecompressAsync(envelope, "9999", ct));
            envelope[^20] ^= 1;
            await Assert.ThrowsAnyAsync<CryptographicException>(() => Servico(true).DecryptAndDecompressAsync(envelope, "5320", ct));
            await Assert.ThrowsAsync<InvalidDataException>(() => Servico(true).DecryptAndDecompressAsync(new byte[40], "5320", ct));

            var comprimido = await Servico(false).CompressAndEncryptAsync(origem, dir, "5320", ct);
            Assert.EndsWith("folha.pdf.gz", comprimido);
            Assert.Equal(conteudo, Servico(false).Decompress(File.ReadAllBytes(comprimido)));
            Directory.Delete(dir, true);
        }
    }

    public class EC2InstanceIdProviderTests
    {
        private static async Task<string> Resolver()
        {
            using var sp = new ServiceCollection().AddLogging().AddEc2InstanceMetadata().BuildServiceProvider();
            return await sp.GetRequiredService<IEC2InstanceIdProvider>().GetInstanceIdAsync();
        }

        [Fact]
        public async Task InstanceId_vem_do_ambiente_do_metadata_ou_do_nome_da_maquina()
        {
            // Stand-in for the EC2 metadata service (IMDSv2): a token by PUT, the id only with it.
            var imds = AwsStandInServer.Listen(0, out int porta);
            var url = $"http://127.0.0.1:{porta}";
            _ = Task.Run(async () =>
            {
                while (imds.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await imds.GetContextAsync(); } catch { return; }
                    var path = ctx.Request.Url!.AbsolutePath;
                    var body = ctx.Request.HttpMethod == "PUT" && path == "/latest/api/token" ? "tok-1"
                        : path == "/latest/meta-data/instance-id" && ctx.Request.Headers["X-aws-ec2-metadata-token"] == "tok-1" ? "i-0abc123" : null;
                    ctx.Response.StatusCode = body is null ? 401 : 200;
                    if (body is not null) ctx.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
                    ctx.Response.Close();
                }
            });

            Environment.SetEnvironmentVariable("AWS_EC2_METADATA_SERVICE_ENDPOINT", url);
            try
            {
                Environment.SetEnvironmentVariable("OTEL_HOST_NAME", "host-do-ambiente");
                Assert.Equal("host-do-ambiente", await Resolver());
                Environment.SetEnvironmentVariable("OTEL_HOST_NAME", null);
                Assert.Equal("i-0abc123", await Resolver());
                imds.Close();
                Assert.Equal(Environment.MachineName, await Resolver());
            }
            finally
            {
                imds.Close();
                Environment.SetEnvironmentVariable("AWS_EC2_METADATA_SERVICE_ENDPOINT", null);
                Environment.SetEnvironmentVariable("OTEL_HOST_NAME", null);
            }
        }
    }
}
