/*
 * Builds a DadosBackup from a backup file's name and uploads the file in parts through API, with
 * up to three whole-file attempts. Enviar is the entry point. Each attempt in EnviarTentativa
 * registers the upload, sends the file part by part from the start and then finalizes it, so a
 * failed attempt starts over with a new API instance.
 */
namespace ServicoBackupNuvem
{
    using System;
    using System.IO;
    using System.Threading;
    using BackupNuvem;
    using BackupNuvem.Banco;
    using BackupNuvem.Comum;

    public static class gerarBackup
    {
        public static DadosBackup MontarDadosBackup(string caminho)
        {
            int ano, mes, dia, hora, minuto;
            string[] partes;
            string horario;
            DadosBackup backup = new DadosBackup();

            // One text is removed from the name, which is then split on another with empty pieces
            // dropped. Piece 1 must be a yyyyMMdd date, and piece 2 an HHmm time followed by one
            // character that selects the type. Fewer than three pieces, or shorter text, throws.
            partes = Path.GetFileName(caminho).Replace(a.m.꺗(), a.m.껫()).Split(new[] { a.m.껬() }, StringSplitOptions.RemoveEmptyEntries);
            string data = partes[1];
            horario = partes[2].Substring(0, partes[2].Length - 1);

            if (Utils.compararString(partes[2].Substring(partes[2].Length - 1, 1), a.m.껃()) == 0)
            {
                backup.tipo = 2;
            }
            else
            {
                backup.tipo = 1;
            }

            ano = Convert.ToInt16(data.Substring(0, 4));
            mes = Convert.ToInt16(data.Substring(4, 2));
            dia = Convert.ToInt16(data.Substring(6, 2));
            hora = Convert.ToInt16(horario.Substring(0, 2));
            minuto = Convert.ToInt16(horario.Substring(2, 2));

            // Seconds are zero and the kind is Unspecified.
            backup.dataHoraAgendada = new DateTime(ano, mes, dia, hora, minuto, 0, DateTimeKind.Unspecified);
            backup.adaptarUploadS3 = 3;
            return backup;
        }

        public static Retorno Enviar(string caminho, Guid sequencial, int codigoErro)
        {
            Retorno retorno = new Retorno(true);
            long tamanho = new FileInfo(caminho).Length;

            ControleLog.inserirLogBanco(null, a.m.꺫() + caminho + a.m.꼉() + tamanho + a.m.꼈());

            // There are up to three attempts, with a one-minute wait between them but not after
            // the last. For example, two failures followed by a success add about two minutes of
            // waiting.
            var tentativas = 3;
            for (int tentativa = 0; tentativa < tentativas; tentativa++)
            {
                retorno = EnviarTentativa(caminho, sequencial, tamanho);
                if (retorno.ibSucesso)
                {
                    ControleLog.inserirLogBanco(null, a.m.껆() + caminho);
                    break;
                }

                ControleLog.inserirLogBanco(null, a.m.꺸() + (tentativa + 1) + a.m.껹() + tentativas + a.m.꺾() + retorno.isMensagemRetorno);
                if (tentativa < tentativas - 1)
                {
                    Thread.Sleep(TimeSpan.FromMinutes(1));
                }
            }

            // After the last failure, that attempt's message is replaced by a general error that
            // carries codigoErro.
            if (!retorno.ibSucesso)
            {
                retorno = ControleLog.novoRetornoErroComLog(null, a.m.꺿() + tentativas + a.m.껷() + caminho);
                retorno.iiCodigoAdicional = codigoErro;
            }

            return retorno;
        }

        private static Retorno EnviarTentativa(string caminho, Guid sequencial, long tamanho)
        {
            Retorno retorno;
            var ultimaParte = false;
            var envio = new API(caminho, sequencial);
            retorno = envio.RegistraEnvio();
            if (retorno.ibSucesso)
            {
                // The buffer holds at most one part. After each part it is resized to what
                // remains, so the last part is sent at its exact length. For example, a 10 MB file
                // with 4 MB parts is sent as 4, 4 and 2 MB.
                var tamanhoParte = Utils.getTamanhoPartes(tamanho);
                var parte = 1;
                var buffer = new byte[Math.Min(tamanhoParte, tamanho)];
                using (var arquivo = new FileStream(caminho, FileMode.Open, FileAccess.Read))
                {
                    // A zero-length file sends no part and goes straight to FinalizaEnvio.
                    while (arquivo.Read(buffer, 0, buffer.Length) != 0)
                    {
                        retorno = envio.EnviaParte(parte, buffer, ref ultimaParte, 0);
                        if (!retorno.ibSucesso)
                        {
                            // A failed part stops the loop, and FinalizaEnvio is then skipped
                            // because retorno reports failure.
                            break;
                        }

                        parte++;
                        long restante = tamanho - arquivo.Position;
                        int proximoTamanho = (int)Math.Min(tamanhoParte, restante);
                        if (proximoTamanho > 0 && proximoTamanho != buffer.Length)
                        {
                            buffer = new byte[proximoTamanho];
                        }
                    }
                }

                if (retorno.ibSucesso)
                {
                    retorno = envio.FinalizaEnvio();
                }
            }

            return retorno;
        }
    }
}
