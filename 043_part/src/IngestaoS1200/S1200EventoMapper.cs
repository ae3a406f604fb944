namespace IngestaoS1200
{
    using System;
    using System.Data;

    /// <summary>
    /// Maps a row of the pending-events query (S1200PipelineIngestao.CarregarPendentes) to an
    /// S1200Evento. The column names are the query's, in TextosS1200 like the query itself (not in the project).
    /// A missing or DBNull cell gives null (or no value); the company code is required.
    /// </summary>
    internal static class S1200EventoMapper
    {
        public static S1200Evento Mapear(DataRow linha)
        {
            return new S1200Evento(
                Texto(linha, TextosS1200.ColunaNumeroOrdem()), Texto(linha, TextosS1200.ColunaIdentificador()),
                Texto(linha, TextosS1200.ColunaTipoEvento()), Convert.ToInt64(linha[TextosS1200.ColunaCodigoEmpresa()]),
                Inteiro(linha, TextosS1200.ColunaCodigoEmpregado()), Texto(linha, TextosS1200.ColunaCpf()),
                Texto(linha, TextosS1200.ColunaNome()), Texto(linha, TextosS1200.ColunaMatricula()),
                Texto(linha, TextosS1200.ColunaCpfTsve()), Texto(linha, TextosS1200.ColunaCnpjTsve()),
                Texto(linha, TextosS1200.ColunaCodigoEmpregadoOrigem()), Texto(linha, TextosS1200.ColunaCodigoRemuneracao()),
                Data(linha, TextosS1200.ColunaDataReferencia()), Data(linha, TextosS1200.ColunaInicioObrigatoriedade()),
                Texto(linha, TextosS1200.ColunaFimObrigatoriedade()), Data(linha, TextosS1200.ColunaInicioAnalise()),
                Texto(linha, TextosS1200.ColunaFimAnalise()), Texto(linha, TextosS1200.ColunaInicioEfd()),
                Data(linha, TextosS1200.ColunaDataTermino()), Data(linha, TextosS1200.ColunaDataLeitura()),
                Texto(linha, TextosS1200.ColunaNToolCid()), Texto(linha, TextosS1200.ColunaNToolVer()),
                Texto(linha, TextosS1200.ColunaNToolIp()));
        }

        private static object Valor(DataRow linha, string coluna)
        {
            if (!linha.Table.Columns.Contains(coluna) || linha[coluna] == DBNull.Value)
            {
                return null;
            }

            return linha[coluna];
        }

        private static string Texto(DataRow linha, string coluna)
        {
            object valor = Valor(linha, coluna);
            return valor == null ? null : Convert.ToString(valor);
        }

        private static int? Inteiro(DataRow linha, string coluna)
        {
            object valor = Valor(linha, coluna);
            return valor == null ? (int?)null : Convert.ToInt32(valor);
        }

        private static DateTime? Data(DataRow linha, string coluna)
        {
            object valor = Valor(linha, coluna);
            return valor == null ? (DateTime?)null : Convert.ToDateTime(valor);
        }
    }
}
