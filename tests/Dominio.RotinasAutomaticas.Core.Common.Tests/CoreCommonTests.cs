using System;
using System.IO;
using Dominio.RotinasAutomaticas.Core.Common.Logging;
using Dominio.RotinasAutomaticas.Core.Common.Messaging;
using Microsoft.Extensions.Logging;
using Xunit;

namespace Dominio.RotinasAutomaticas.Core.Common.Tests
{
    public class CoreCommonTests
    {
        [Fact]
        public void FileLogger_grava_no_arquivo_do_dia_a_partir_do_nivel_minimo()
        {
            var dir = Path.Combine(Path.GetTempPath(), "rotinas-log-" + Guid.NewGuid().ToString("N"));
            try
            {
                using var provider = new FileLoggerProvider(new FileLoggerOptions
                {
                    Directory = dir, DailyFilePrefix = "pbinterop", MinimumLevel = LogLevel.Information, BracketTimestamp = true
                });
                var logger = provider.CreateLogger("Restore");
                logger.LogDebug("descartada");
                logger.LogError(new InvalidOperationException("falhou"), "Falha em {Metodo}", "RestaurarBackup");

                var texto = File.ReadAllText(Path.Combine(dir, $"pbinterop-{DateTime.Now:yyyyMMdd}.log"));
                Assert.StartsWith("[", texto);
                Assert.Contains("[Error] Restore: Falha em RestaurarBackup", texto);
                Assert.Contains("System.InvalidOperationException: falhou", texto);
                Assert.DoesNotContain("descartada", texto);

                Assert.Throws<ArgumentException>(() => new FileLoggerProvider(new FileLoggerOptions()));
                Assert.Throws<ArgumentException>(() => new FileLoggerProvider(new FileLoggerOptions { Directory = dir, FilePath = Path.Combine(dir, "x.log") }));
            }
            finally
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void MessagingOptionsValidator_recusa_combinacoes_invalidas()
        {
            var validator = new MessagingOptionsValidator();
            MessagingOptions Sqs() => new()
            {
                Transport = MessagingTransport.AmazonSqs,
                SagaPersistence = SagaPersistence.DynamoDb,
                SagaDynamoDb = { TableName = "sagas" },
                Sqs = { Region = "us-east-1", VisibilityTimeoutSeconds = 30, MaxVisibilityTimeoutSeconds = 30, PrefetchCount = 10, ConcurrentMessageLimit = 10 }
            };
            Assert.True(validator.Validate(null, Sqs()).Succeeded);

            var semTabela = new MessagingOptions { SagaPersistence = SagaPersistence.DynamoDb };
            Assert.Contains("TableName", validator.Validate(null, semTabela).FailureMessage);

            var emMemoria = Sqs();
            emMemoria.SagaPersistence = SagaPersistence.InMemory;
            Assert.Contains("exige SagaPersistence", validator.Validate(null, emMemoria).FailureMessage);

            var concorrenciaAlta = Sqs();
            concorrenciaAlta.Sqs.ConcurrentMessageLimit = 11;
            Assert.Contains("ConcurrentMessageLimit deve ser <= PrefetchCount", validator.Validate(null, concorrenciaAlta).FailureMessage);
        }
    }
}
