using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using Amazon.KeyManagementService;
using Amazon.Runtime;
using AwsStandIn;
using Dominio.RotinasAutomaticas.Client.Common.Crypto;
using Dominio.RotinasAutomaticas.Client.PbInterop;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using Xunit;

namespace Dominio.RotinasAutomaticas.Client.PbInterop.Tests
{
    /// <summary>
    /// The stand-ins and the backup in the bucket. The COM class builds its container once per
    /// process, so the settings are set here, before the first call.
    /// </summary>
    public sealed class AmbienteRestore : IDisposable
    {
        public readonly string Raiz = Directory.CreateTempSubdirectory("pbinterop-").FullName;
        private readonly AwsStandInServer _aws;
        public readonly OtlpCollector.Collector Otlp;

        public AmbienteRestore()
        {
            var bucket = Directory.CreateDirectory(Path.Combine(Raiz, "s3", "backups")).FullName;
            _aws = new AwsStandInServer(Path.Combine(Raiz, "s3"));
            var livre = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            livre.Start();
            var porta = ((System.Net.IPEndPoint)livre.LocalEndpoint).Port;
            livre.Stop();
            Otlp = new OtlpCollector.Collector(porta);
            foreach (var (nome, valor) in new[]
            {
                ("DOMINIO_PBINTEROP_PbInterop__Bucket", "backups"),
                ("DOMINIO_PBINTEROP_PbInterop__KmsServiceUrl", _aws.BaseUrl),
                ("DOMINIO_PBINTEROP_PbInterop__S3ServerName", _aws.BaseUrl),
                ("DOMINIO_PBINTEROP_Rclone__Provider", "Other"),
                ("DOMINIO_PBINTEROP_Logging__Path", Path.Combine(Raiz, "log")),
                ("ProgramData", Raiz + "/"),
                ("AWS_ACCESS_KEY_ID", "test"), ("AWS_SECRET_ACCESS_KEY", "test"), ("AWS_EC2_METADATA_DISABLED", "true"),
                ("OTEL_HOST_NAME", "pbinterop-teste"), ("AWS_CA_BUNDLE", null),
                ("OTEL_EXPORTER_OTLP_TRACES_ENDPOINT", $"http://127.0.0.1:{porta}/v1/traces")
            })
                Environment.SetEnvironmentVariable(nome, valor);

            // The backup as the runner leaves it: one report encrypted for escritorio 5320, one gzip
            // only, one in a subfolder, one file the restore must skip.
            var kms = new AmazonKeyManagementServiceClient(new BasicAWSCredentials("test", "test"),
                new AmazonKeyManagementServiceConfig { ServiceURL = _aws.BaseUrl, AuthenticationRegion = "us-east-1" });
            var cripto = new RelatorioEncryptionService(kms, Options.Create(new KmsOptions()), NullLogger<RelatorioEncryptionService>.Instance);
            var origem = Path.Combine(Raiz, "relatorio.txt");
            File.WriteAllText(origem, "relatorio cifrado");
            foreach (var pasta in new[] { "5320/Backup", "7777/Backup" })
                cripto.CompressAndEncryptAsync(origem, Directory.CreateDirectory(Path.Combine(bucket, pasta)).FullName, "5320", CancellationToken.None).GetAwaiter().GetResult();
            Gzip(Path.Combine(bucket, "5320/Backup/plano.txt.gz"), "so gzip");
            Gzip(Path.Combine(Directory.CreateDirectory(Path.Combine(bucket, "5320/Backup/sub")).FullName, "fundo.txt.gz"), "subpasta");
            File.WriteAllText(Path.Combine(bucket, "5320/Backup/leiame.txt"), "fora do filtro");
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(bucket, "5320/Outros")).FullName, "leiame.txt"), "fora do filtro");
        }

        private static void Gzip(string arquivo, string texto)
        {
            using var gz = new GZipStream(File.Create(arquivo), CompressionLevel.Optimal);
            gz.Write(Encoding.UTF8.GetBytes(texto));
        }

        public void Dispose()
        {
            _aws.Dispose();
            Otlp.Dispose();
            Directory.Delete(Raiz, true);
        }
    }

    /// <summary>Calls the COM class as its host does: create it, call, read GetLastError.</summary>
    public class BackupRestoreTests(AmbienteRestore ambiente) : IClassFixture<AmbienteRestore>
    {
        private string Destino() => Path.Combine(ambiente.Raiz, "destino-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void RestaurarBackup_e_RestaurarBackupEx_gravam_os_arquivos_decifrados()
        {
            var com = new BackupRestore();
            var destino = Destino();
            Assert.Equal(2, com.RestaurarBackup(@"\5320\Backup\", destino));
            Assert.Equal("", com.GetLastError());
            Assert.Equal("relatorio cifrado", File.ReadAllText(Path.Combine(destino, "relatorio.txt")));
            Assert.Equal("so gzip", File.ReadAllText(Path.Combine(destino, "plano.txt")));
            Assert.Equal(2, Directory.GetFiles(destino).Length);
            Assert.NotNull(ambiente.Otlp.WaitFor(r => r.Path == "/v1/traces" && Encoding.UTF8.GetString(r.Body).Contains("pbinterop.restaurar-backup"), TimeSpan.FromSeconds(5)));

            var recursivo = Destino();
            Assert.Equal(3, com.RestaurarBackupEx("5320/Backup", recursivo, true));
            Assert.Equal("subpasta", File.ReadAllText(Path.Combine(recursivo, "fundo.txt")));
        }

        [Fact]
        public void Falhas_devolvem_zero_e_o_motivo_em_GetLastError()
        {
            IBackupRestore2 com = new BackupRestore();

            Assert.Equal(0, com.RestaurarBackupEx("5320/Outros", Destino(), false));
            Assert.Contains("Tente novamente mais tarde", com.GetLastError());

            // Encrypted for escritorio 5320 but stored under 7777: KMS refuses the data key.
            Assert.Equal(0, com.RestaurarBackup("7777/Backup", Destino()));
            Assert.Contains("ciphertext is invalid", com.GetLastError());

            Assert.Equal(0, com.RestaurarBackup("/", Destino()));
            Assert.Contains("s3Prefix deve começar com o código do escritório", com.GetLastError());
            Assert.Equal(2, com.RestaurarBackup("5320/Backup", Destino()));
            Assert.Equal("", com.GetLastError());
        }
    }
}
