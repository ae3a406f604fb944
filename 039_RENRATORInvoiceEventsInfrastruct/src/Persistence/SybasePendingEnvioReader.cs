/*
 * Reads pending event submissions for one company from Sybase tables and turns the rows into
 * PendingEnvio objects, each holding PendingEnvioItem lines. ReadPending runs one query for every
 * pending 211124 submission of the company, and GroupRows splits the rows by submission and note.
 * ReadEnvio loads a single submission in a fixed order. It first reads the company tax number and
 * state, then picks a detail loader and key column from the event number, and builds one item per
 * row. For 110001 it also reads a stored return XML of the earlier submission. Every query goes
 * through the injected executor, and the internal loader delegates can be reassigned by code in
 * the same assembly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using RENRATOR.InvoiceEvents.Application.Models;
using RENRATOR.InvoiceEvents.Application.Ports;
using ConexoesDBODBC.Sybase;

namespace RENRATOR.InvoiceEvents.Infrastructure.Persistence
{
    /// <summary>
    /// Leitura read-only das tabelas EFEVENTOS_ENVIO_ARQUIVOS e EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO.
    /// </summary>
    public class SybasePendingEnvioReader : IPendingEnvioReader
    {
        /// <summary>
        /// ReadPending runs this query with a single marker, bound to the company. It joins header
        /// and detail on company, submission, event and note. The INNER JOIN to entry notes drops
        /// any detail row whose note has no entry record. The LEFT JOINs to company and supplier
        /// keep rows even when those records are missing, which leaves CGCE_EMP or NOME_FOR null.
        /// GroupRows does the grouping through a dictionary, so ORDER BY only fixes the order of
        /// submissions and items.
        /// </summary>
        public static readonly string SelectSql =
@"SELECT ENV.I_ENVIO,
       DET.SEQUENCIAL_EVENTO,
       DET.CODI_NOTA,
       DET.SEQUENCIAL_ITEM,
       DET.CODI_PDI,
       DET.SEQUENCIAL_ESTOQUE,
       DET.QTDE,
       DET.UNIDADE,
       DET.VALOR_IBS,
       DET.VALOR_CBS,
       DET.NUMERO_DOCUMENTO,
       ENV.TIPO_AMBIENTE,
       ENV.COMPETENCIA,
       NOTA.CHAVE_NFE_ENT,
       DET.CODI_FOR_CLI,
       FORN.NOME_FOR,
       EMP.CGCE_EMP
FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ENV INNER JOIN
     BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO AS DET
       ON DET.CODI_EMP = ENV.CODI_EMP AND
          DET.I_ENVIO = ENV.I_ENVIO AND
          DET.ID_EVENTO = ENV.ID_EVENTO AND
          DET.CODI_NOTA = ENV.CODI_NOTA INNER JOIN
     BETHADBA.EFENTRADAS AS NOTA
       ON NOTA.CODI_EMP = DET.CODI_EMP AND
          NOTA.CODI_ENT = DET.CODI_NOTA LEFT JOIN
     BETHADBA.GEEMPRE AS EMP
       ON EMP.CODI_EMP = ENV.CODI_EMP LEFT JOIN
     BETHADBA.EFFORNECE AS FORN
       ON FORN.CODI_EMP = DET.CODI_EMP AND
          FORN.CODI_FOR = DET.CODI_FOR_CLI
WHERE ENV.CODI_EMP = ? AND
      ENV.ID_EVENTO = 211124 AND
      ENV.SITUACAO = 1 AND
      DET.TIPO_NOTA = 'E'
ORDER BY ENV.I_ENVIO, DET.SEQUENCIAL_EVENTO";

        /// <summary>
        /// This query matches one submission through three markers: company, submission and note,
        /// in that order. The event is fixed at 211124 and the note type at 'E'. The company join
        /// is INNER here, so a submission whose company row is missing returns no rows, and
        /// ReadEnvio then returns null. Its text is the same as the query ConsultarDetalhe builds
        /// inline.
        /// </summary>
        public static readonly string SelectEnvioPorEnvioSql =
@"SELECT ENV.I_ENVIO,
       DET.CODI_NOTA,
       DET.SEQUENCIAL_ITEM,
       DET.QTDE,
       DET.UNIDADE,
       DET.VALOR_IBS,
       DET.VALOR_CBS,
       DET.NUMERO_DOCUMENTO,
       ENV.TIPO_AMBIENTE,
       NOTA.CHAVE_NFE_ENT,
       EMP.CGCE_EMP,
       EMP.ESTA_EMP,
       ENV.COMPETENCIA,
       DET.CODI_FOR_CLI,
       FORN.NOME_FOR AS RAZAO_SOCIAL_FOR_CLI
FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ENV INNER JOIN
     BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO AS DET
       ON DET.CODI_EMP = ENV.CODI_EMP AND
          DET.I_ENVIO = ENV.I_ENVIO AND
          DET.ID_EVENTO = ENV.ID_EVENTO AND
          DET.CODI_NOTA = ENV.CODI_NOTA INNER JOIN
     BETHADBA.EFENTRADAS AS NOTA
       ON NOTA.CODI_EMP = DET.CODI_EMP AND
          NOTA.CODI_ENT = DET.CODI_NOTA INNER JOIN
     BETHADBA.GEEMPRE AS EMP
       ON EMP.CODI_EMP = ENV.CODI_EMP LEFT JOIN
     BETHADBA.EFFORNECE AS FORN
       ON FORN.CODI_EMP = DET.CODI_EMP AND
          FORN.CODI_FOR = DET.CODI_FOR_CLI
WHERE ENV.CODI_EMP = ? AND
      ENV.I_ENVIO = ? AND
      ENV.CODI_NOTA = ? AND
      ENV.ID_EVENTO = 211124 AND
      ENV.SITUACAO = 1 AND
      DET.TIPO_NOTA = 'E'
ORDER BY DET.SEQUENCIAL_ITEM";

        /// <summary>
        /// For 112140 the query reads exit notes and client names. It returns CHAVE_NFE_SAI in
        /// place of CHAVE_NFE_ENT, and the client name is aliased to RAZAO_SOCIAL_FOR_CLI.
        /// ReadEnvio reads that one column name for both suppliers and clients.
        /// </summary>
        public static readonly string SelectEnvioPorEnvioSaida112140Sql =
@"SELECT ENV.I_ENVIO,
       DET.CODI_NOTA,
       DET.SEQUENCIAL_ITEM,
       DET.QTDE,
       DET.UNIDADE,
       DET.VALOR_IBS,
       DET.VALOR_CBS,
       DET.NUMERO_DOCUMENTO,
       ENV.TIPO_AMBIENTE,
       NOTA.CHAVE_NFE_SAI,
       EMP.CGCE_EMP,
       EMP.ESTA_EMP,
       ENV.COMPETENCIA,
       DET.CODI_FOR_CLI,
       CLI.NOME_CLI AS RAZAO_SOCIAL_FOR_CLI
FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ENV INNER JOIN
     BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO AS DET
       ON DET.CODI_EMP = ENV.CODI_EMP AND
          DET.I_ENVIO = ENV.I_ENVIO AND
          DET.ID_EVENTO = ENV.ID_EVENTO AND
          DET.CODI_NOTA = ENV.CODI_NOTA INNER JOIN
     BETHADBA.EFSAIDAS AS NOTA
       ON NOTA.CODI_EMP = DET.CODI_EMP AND
          NOTA.CODI_SAI = DET.CODI_NOTA INNER JOIN
     BETHADBA.GEEMPRE AS EMP
       ON EMP.CODI_EMP = ENV.CODI_EMP LEFT JOIN
     BETHADBA.EFCLIENTES AS CLI
       ON CLI.CODI_EMP = DET.CODI_EMP AND
          CLI.CODI_CLI = DET.CODI_FOR_CLI
WHERE ENV.CODI_EMP = ? AND
      ENV.I_ENVIO = ? AND
      ENV.CODI_NOTA = ? AND
      ENV.ID_EVENTO = 112140 AND
      ENV.SITUACAO = 1 AND
      DET.TIPO_NOTA = 'S'
ORDER BY DET.SEQUENCIAL_ITEM";

        /// <summary>
        /// For 112130 the query adds the columns VALOR_PROPORCIONAL_IBS and VALOR_PROPORCIONAL_CBS.
        /// ReadEnvio reads these only when the event is 112130.
        /// </summary>
        public static readonly string SelectEnvioPorEnvioSaida112130Sql =
@"SELECT ENV.I_ENVIO,
       DET.CODI_NOTA,
       DET.SEQUENCIAL_ITEM,
       DET.QTDE,
       DET.UNIDADE,
       DET.VALOR_IBS,
       DET.VALOR_CBS,
       DET.VALOR_PROPORCIONAL_IBS,
       DET.VALOR_PROPORCIONAL_CBS,
       DET.NUMERO_DOCUMENTO,
       ENV.TIPO_AMBIENTE,
       NOTA.CHAVE_NFE_SAI,
       EMP.CGCE_EMP,
       EMP.ESTA_EMP,
       ENV.COMPETENCIA,
       DET.CODI_FOR_CLI,
       CLI.NOME_CLI AS RAZAO_SOCIAL_FOR_CLI
FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ENV INNER JOIN
     BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO AS DET
       ON DET.CODI_EMP = ENV.CODI_EMP AND
          DET.I_ENVIO = ENV.I_ENVIO AND
          DET.ID_EVENTO = ENV.ID_EVENTO AND
          DET.CODI_NOTA = ENV.CODI_NOTA INNER JOIN
     BETHADBA.EFSAIDAS AS NOTA
       ON NOTA.CODI_EMP = DET.CODI_EMP AND
          NOTA.CODI_SAI = DET.CODI_NOTA INNER JOIN
     BETHADBA.GEEMPRE AS EMP
       ON EMP.CODI_EMP = ENV.CODI_EMP LEFT JOIN
     BETHADBA.EFCLIENTES AS CLI
       ON CLI.CODI_EMP = DET.CODI_EMP AND
          CLI.CODI_CLI = DET.CODI_FOR_CLI
WHERE ENV.CODI_EMP = ? AND
      ENV.I_ENVIO = ? AND
      ENV.CODI_NOTA = ? AND
      ENV.ID_EVENTO = 112130 AND
      ENV.SITUACAO = 1 AND
      DET.TIPO_NOTA = 'S'
ORDER BY DET.SEQUENCIAL_ITEM";

        /// <summary>
        /// For 211150 the query keeps the entry-note shape: CHAVE_NFE_ENT, the supplier name
        /// aliased to RAZAO_SOCIAL_FOR_CLI, and note type 'E'.
        /// </summary>
        public static readonly string SelectEnvioPorEnvio211150Sql =
@"SELECT ENV.I_ENVIO,
       DET.CODI_NOTA,
       DET.SEQUENCIAL_ITEM,
       DET.QTDE,
       DET.UNIDADE,
       DET.VALOR_IBS,
       DET.VALOR_CBS,
       DET.NUMERO_DOCUMENTO,
       ENV.TIPO_AMBIENTE,
       NOTA.CHAVE_NFE_ENT,
       EMP.CGCE_EMP,
       EMP.ESTA_EMP,
       ENV.COMPETENCIA,
       DET.CODI_FOR_CLI,
       FORN.NOME_FOR AS RAZAO_SOCIAL_FOR_CLI
FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ENV INNER JOIN
     BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO AS DET
       ON DET.CODI_EMP = ENV.CODI_EMP AND
          DET.I_ENVIO = ENV.I_ENVIO AND
          DET.ID_EVENTO = ENV.ID_EVENTO AND
          DET.CODI_NOTA = ENV.CODI_NOTA INNER JOIN
     BETHADBA.EFENTRADAS AS NOTA
       ON NOTA.CODI_EMP = DET.CODI_EMP AND
          NOTA.CODI_ENT = DET.CODI_NOTA INNER JOIN
     BETHADBA.GEEMPRE AS EMP
       ON EMP.CODI_EMP = ENV.CODI_EMP LEFT JOIN
     BETHADBA.EFFORNECE AS FORN
       ON FORN.CODI_EMP = DET.CODI_EMP AND
          FORN.CODI_FOR = DET.CODI_FOR_CLI
WHERE ENV.CODI_EMP = ? AND
      ENV.I_ENVIO = ? AND
      ENV.CODI_NOTA = ? AND
      ENV.ID_EVENTO = 211150 AND
      ENV.SITUACAO = 1 AND
      DET.TIPO_NOTA = 'E'
ORDER BY DET.SEQUENCIAL_ITEM";

        /// <summary>
        /// For 112150 the query is the only one that adds NOTA.DATA_ENTREGA. ReadEnvio maps that
        /// column to dataEntregaOrigem when the column is present and not null.
        /// </summary>
        public static readonly string SelectEnvioPorEnvioSaida112150Sql =
@"SELECT ENV.I_ENVIO,
       DET.CODI_NOTA,
       DET.SEQUENCIAL_ITEM,
       DET.QTDE,
       DET.UNIDADE,
       DET.VALOR_IBS,
       DET.VALOR_CBS,
       DET.NUMERO_DOCUMENTO,
       ENV.TIPO_AMBIENTE,
       NOTA.CHAVE_NFE_SAI,
       NOTA.DATA_ENTREGA,
       EMP.CGCE_EMP,
       EMP.ESTA_EMP,
       ENV.COMPETENCIA,
       DET.CODI_FOR_CLI,
       CLI.NOME_CLI AS RAZAO_SOCIAL_FOR_CLI
FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ENV INNER JOIN
     BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO AS DET
       ON DET.CODI_EMP = ENV.CODI_EMP AND
          DET.I_ENVIO = ENV.I_ENVIO AND
          DET.ID_EVENTO = ENV.ID_EVENTO AND
          DET.CODI_NOTA = ENV.CODI_NOTA INNER JOIN
     BETHADBA.EFSAIDAS AS NOTA
       ON NOTA.CODI_EMP = DET.CODI_EMP AND
          NOTA.CODI_SAI = DET.CODI_NOTA INNER JOIN
     BETHADBA.GEEMPRE AS EMP
       ON EMP.CODI_EMP = ENV.CODI_EMP LEFT JOIN
     BETHADBA.EFCLIENTES AS CLI
       ON CLI.CODI_EMP = DET.CODI_EMP AND
          CLI.CODI_CLI = DET.CODI_FOR_CLI
WHERE ENV.CODI_EMP = ? AND
      ENV.I_ENVIO = ? AND
      ENV.CODI_NOTA = ? AND
      ENV.ID_EVENTO = 112150 AND
      ENV.SITUACAO = 1 AND
      DET.TIPO_NOTA = 'S'
ORDER BY DET.SEQUENCIAL_ITEM";

        /// <summary>
        /// For 112110 the query has the exit-note shape: EFSAIDAS, CHAVE_NFE_SAI, client name and
        /// note type 'S'.
        /// </summary>
        public static readonly string SelectEnvioPorEnvioSaida112110Sql =
@"SELECT ENV.I_ENVIO,
       DET.CODI_NOTA,
       DET.SEQUENCIAL_ITEM,
       DET.QTDE,
       DET.UNIDADE,
       DET.VALOR_IBS,
       DET.VALOR_CBS,
       DET.NUMERO_DOCUMENTO,
       ENV.TIPO_AMBIENTE,
       NOTA.CHAVE_NFE_SAI,
       EMP.CGCE_EMP,
       EMP.ESTA_EMP,
       ENV.COMPETENCIA,
       DET.CODI_FOR_CLI,
       CLI.NOME_CLI AS RAZAO_SOCIAL_FOR_CLI
FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ENV INNER JOIN
     BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO AS DET
       ON DET.CODI_EMP = ENV.CODI_EMP AND
          DET.I_ENVIO = ENV.I_ENVIO AND
          DET.ID_EVENTO = ENV.ID_EVENTO AND
          DET.CODI_NOTA = ENV.CODI_NOTA INNER JOIN
     BETHADBA.EFSAIDAS AS NOTA
       ON NOTA.CODI_EMP = DET.CODI_EMP AND
          NOTA.CODI_SAI = DET.CODI_NOTA INNER JOIN
     BETHADBA.GEEMPRE AS EMP
       ON EMP.CODI_EMP = ENV.CODI_EMP LEFT JOIN
     BETHADBA.EFCLIENTES AS CLI
       ON CLI.CODI_EMP = DET.CODI_EMP AND
          CLI.CODI_CLI = DET.CODI_FOR_CLI
WHERE ENV.CODI_EMP = ? AND
      ENV.I_ENVIO = ? AND
      ENV.CODI_NOTA = ? AND
      ENV.ID_EVENTO = 112110 AND
      ENV.SITUACAO = 1 AND
      DET.TIPO_NOTA = 'S'
ORDER BY DET.SEQUENCIAL_ITEM";

        /// <summary>
        /// For 211130 the query has the entry-note shape: EFENTRADAS, CHAVE_NFE_ENT, supplier name
        /// and note type 'E'.
        /// </summary>
        public static readonly string SelectEnvioPorEnvio211130Sql =
@"SELECT ENV.I_ENVIO,
       DET.CODI_NOTA,
       DET.SEQUENCIAL_ITEM,
       DET.QTDE,
       DET.UNIDADE,
       DET.VALOR_IBS,
       DET.VALOR_CBS,
       DET.NUMERO_DOCUMENTO,
       ENV.TIPO_AMBIENTE,
       NOTA.CHAVE_NFE_ENT,
       EMP.CGCE_EMP,
       EMP.ESTA_EMP,
       ENV.COMPETENCIA,
       DET.CODI_FOR_CLI,
       FORN.NOME_FOR AS RAZAO_SOCIAL_FOR_CLI
FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ENV INNER JOIN
     BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO AS DET
       ON DET.CODI_EMP = ENV.CODI_EMP AND
          DET.I_ENVIO = ENV.I_ENVIO AND
          DET.ID_EVENTO = ENV.ID_EVENTO AND
          DET.CODI_NOTA = ENV.CODI_NOTA INNER JOIN
     BETHADBA.EFENTRADAS AS NOTA
       ON NOTA.CODI_EMP = DET.CODI_EMP AND
          NOTA.CODI_ENT = DET.CODI_NOTA INNER JOIN
     BETHADBA.GEEMPRE AS EMP
       ON EMP.CODI_EMP = ENV.CODI_EMP LEFT JOIN
     BETHADBA.EFFORNECE AS FORN
       ON FORN.CODI_EMP = DET.CODI_EMP AND
          FORN.CODI_FOR = DET.CODI_FOR_CLI
WHERE ENV.CODI_EMP = ? AND
      ENV.I_ENVIO = ? AND
      ENV.CODI_NOTA = ? AND
      ENV.ID_EVENTO = 211130 AND
      ENV.SITUACAO = 1 AND
      DET.TIPO_NOTA = 'E'
ORDER BY DET.SEQUENCIAL_ITEM";

        /// <summary>
        /// For 112120 the query reads entry notes and suppliers with note type 'E', the same shape
        /// as the 211xxx queries, even though the event number starts with 112.
        /// </summary>
        public static readonly string SelectEnvioPorEnvio112120Sql =
@"SELECT ENV.I_ENVIO,
       DET.CODI_NOTA,
       DET.SEQUENCIAL_ITEM,
       DET.QTDE,
       DET.UNIDADE,
       DET.VALOR_IBS,
       DET.VALOR_CBS,
       DET.NUMERO_DOCUMENTO,
       ENV.TIPO_AMBIENTE,
       NOTA.CHAVE_NFE_ENT,
       EMP.CGCE_EMP,
       EMP.ESTA_EMP,
       ENV.COMPETENCIA,
       DET.CODI_FOR_CLI,
       FORN.NOME_FOR AS RAZAO_SOCIAL_FOR_CLI
FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ENV INNER JOIN
     BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO AS DET
       ON DET.CODI_EMP = ENV.CODI_EMP AND
          DET.I_ENVIO = ENV.I_ENVIO AND
          DET.ID_EVENTO = ENV.ID_EVENTO AND
          DET.CODI_NOTA = ENV.CODI_NOTA INNER JOIN
     BETHADBA.EFENTRADAS AS NOTA
       ON NOTA.CODI_EMP = DET.CODI_EMP AND
          NOTA.CODI_ENT = DET.CODI_NOTA INNER JOIN
     BETHADBA.GEEMPRE AS EMP
       ON EMP.CODI_EMP = ENV.CODI_EMP LEFT JOIN
     BETHADBA.EFFORNECE AS FORN
       ON FORN.CODI_EMP = DET.CODI_EMP AND
          FORN.CODI_FOR = DET.CODI_FOR_CLI
WHERE ENV.CODI_EMP = ? AND
      ENV.I_ENVIO = ? AND
      ENV.CODI_NOTA = ? AND
      ENV.ID_EVENTO = 112120 AND
      ENV.SITUACAO = 1 AND
      DET.TIPO_NOTA = 'E'
ORDER BY DET.SEQUENCIAL_ITEM";

        /// <summary>
        /// The 110001 query has no note-type filter. Each LEFT JOIN is guarded by DET.TIPO_NOTA, so
        /// a row joins either the entry note and supplier or the exit note and client. The CASE
        /// expressions fold these into one key column and one name column. A missing note gives a
        /// null CHAVE_NFE_ORIGEM, which becomes an empty key. The query has no company join and
        /// also returns ID_EVENTO_ORIGEM and I_ENVIO_ORIGEM.
        /// </summary>
        public static readonly string SelectEnvioPorEnvio110001Sql =
@"SELECT ENV.I_ENVIO,
       DET.CODI_NOTA,
       DET.SEQUENCIAL_ITEM,
       DET.QTDE,
       DET.UNIDADE,
       DET.VALOR_IBS,
       DET.VALOR_CBS,
       DET.NUMERO_DOCUMENTO,
       ENV.TIPO_AMBIENTE,
       CASE WHEN DET.TIPO_NOTA = 'E' THEN NOTA_ENT.CHAVE_NFE_ENT ELSE NOTA_SAI.CHAVE_NFE_SAI END AS CHAVE_NFE_ORIGEM,
       ENV.COMPETENCIA,
       DET.CODI_FOR_CLI,
       CASE WHEN DET.TIPO_NOTA = 'E' THEN FORN.NOME_FOR ELSE CLI.NOME_CLI END AS RAZAO_SOCIAL_FOR_CLI,
       ENV.ID_EVENTO_ORIGEM,
       ENV.I_ENVIO_ORIGEM
FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ENV INNER JOIN
     BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO AS DET
       ON DET.CODI_EMP = ENV.CODI_EMP AND
          DET.I_ENVIO = ENV.I_ENVIO AND
          DET.ID_EVENTO = ENV.ID_EVENTO AND
          DET.CODI_NOTA = ENV.CODI_NOTA LEFT JOIN
     BETHADBA.EFENTRADAS AS NOTA_ENT
       ON DET.TIPO_NOTA = 'E' AND
          NOTA_ENT.CODI_EMP = DET.CODI_EMP AND
          NOTA_ENT.CODI_ENT = DET.CODI_NOTA LEFT JOIN
     BETHADBA.EFSAIDAS AS NOTA_SAI
       ON DET.TIPO_NOTA = 'S' AND
          NOTA_SAI.CODI_EMP = DET.CODI_EMP AND
          NOTA_SAI.CODI_SAI = DET.CODI_NOTA LEFT JOIN
     BETHADBA.EFFORNECE AS FORN
       ON DET.TIPO_NOTA = 'E' AND
          FORN.CODI_EMP = DET.CODI_EMP AND
          FORN.CODI_FOR = DET.CODI_FOR_CLI LEFT JOIN
     BETHADBA.EFCLIENTES AS CLI
       ON DET.TIPO_NOTA = 'S' AND
          CLI.CODI_EMP = DET.CODI_EMP AND
          CLI.CODI_CLI = DET.CODI_FOR_CLI
WHERE ENV.CODI_EMP = ? AND
      ENV.I_ENVIO = ? AND
      ENV.CODI_NOTA = ? AND
      ENV.ID_EVENTO = 110001 AND
      ENV.SITUACAO = 1
ORDER BY DET.SEQUENCIAL_ITEM";

        /// <summary>
        /// ReadEnvio compares idEvento against these numbers to pick both the loader and the key
        /// column. Each value equals the ID_EVENTO literal in the matching query, so a change here
        /// needs the same change in that query.
        /// </summary>
        private const int EventoSaida112140 = 112140;
        private const int EventoSaida112130 = 112130;
        private const int EventoEntrada211150 = 211150;
        private const int EventoSaida112150 = 112150;
        private const int EventoSaida112110 = 112110;
        private const int EventoEntrada211130 = 211130;
        private const int EventoEntrada112120 = 112120;
        /// <summary>
        /// Only 110001 turns on the reading of origin event fields and the lookup of the earlier
        /// return XML in ReadEnvio.
        /// </summary>
        private const int EventoCancelamento110001 = 110001;

        /// <summary>
        /// Every query of this class runs through this executor, including the company lookup and
        /// the return XML lookup.
        /// </summary>
        private readonly ISybaseExecutor _executor;

        /// <summary>
        /// Must return a table with CGCE_EMP and ESTA_EMP columns. ReadEnvio reads only the first
        /// row and disposes the table.
        /// </summary>
        internal Func<int, DataTable> EmpresaLoader;
        /// <summary>
        /// This is the fallback loader. ReadEnvio uses it for any event number not matched below,
        /// such as 211124, and it queries rows with the event fixed at 211124. Its arguments are
        /// company, submission and note.
        /// </summary>
        internal Func<int, int, int, DataTable> DetalheLoader;
        /// <summary>
        /// Serves event 112140. The returned table must contain CHAVE_NFE_SAI, because ReadEnvio
        /// reads that column for this event.
        /// </summary>
        internal Func<int, int, int, DataTable> DetalheLoaderSaida;
        /// <summary>
        /// Serves 112130. Its table must also carry both proportional value columns, which
        /// ReadEnvio reads without a null check.
        /// </summary>
        internal Func<int, int, int, DataTable> DetalheLoaderSaida112130;
        internal Func<int, int, int, DataTable> DetalheLoaderEntrada211150;
        internal Func<int, int, int, DataTable> DetalheLoaderSaida112150;
        internal Func<int, int, int, DataTable> DetalheLoaderSaida112110;
        internal Func<int, int, int, DataTable> DetalheLoaderEntrada211130;
        internal Func<int, int, int, DataTable> DetalheLoaderEntrada112120;
        /// <summary>
        /// Serves 110001. Its table must provide CHAVE_NFE_ORIGEM, and it may provide the origin
        /// event and submission columns.
        /// </summary>
        internal Func<int, int, int, DataTable> DetalheLoaderCancelamento110001;
        /// <summary>
        /// Takes company, origin submission, origin event and note. The returned table needs an
        /// ARQUIVO_XML column; a non-empty byte array there is decoded as UTF-8.
        /// </summary>
        internal Func<int, int, int, int, DataTable> XmlRetornoLoader;

        /// <summary>
        /// Each delegate is bound to the private query method of the same event. Replacing a
        /// delegate after construction changes what ReadEnvio reads for that event.
        /// </summary>
        public SybasePendingEnvioReader(ISybaseExecutor executor)
        {
            // The null check runs first, so no delegate is assigned when the executor is null.
            _executor = executor ?? throw new ArgumentNullException(nameof(executor));
            EmpresaLoader = ConsultarEmpresa;
            DetalheLoader = ConsultarDetalhe;
            DetalheLoaderSaida = ConsultarDetalheSaida;
            DetalheLoaderSaida112130 = ConsultarDetalheSaida112130;
            DetalheLoaderEntrada211150 = ConsultarDetalheEntrada211150;
            DetalheLoaderSaida112150 = ConsultarDetalheSaida112150;
            DetalheLoaderSaida112110 = ConsultarDetalheSaida112110;
            DetalheLoaderEntrada211130 = ConsultarDetalheEntrada211130;
            DetalheLoaderEntrada112120 = ConsultarDetalheEntrada112120;
            DetalheLoaderCancelamento110001 = ConsultarDetalheCancelamento110001;
            XmlRetornoLoader = ConsultarXmlRetornoOrigem;
        }

        /// <summary>
        /// Wraps the connection in a MultiConexaoSybaseExecutor and then runs the main constructor,
        /// so both paths get the same delegate setup.
        /// </summary>
        public SybasePendingEnvioReader(MultiConexaoSybase conexao)
            : this(new MultiConexaoSybaseExecutor(conexao))
        {
        }

        /// <summary>
        /// Lists all pending 211124 submissions of the company, grouped by submission and note.
        /// The company state is not loaded here.
        /// </summary>
        public IReadOnlyList<PendingEnvio> ReadPending(int codiEmp)
        {
            // TableName only names the resulting DataTable. The query itself is SelectSql.
            var cmd = new SybaseCommand
            {
                CommandModel = SelectSql,
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS"
            };
            // This binds the single marker in SelectSql; no other argument is needed.
            cmd.AddArgumentsValue("CODI_EMP", codiEmp);

            // The table is disposed after GroupRows has copied every value into new objects, so
            // the returned list does not depend on it.
            using (var dt = _executor.GetDataTable(cmd))
            {
                return GroupRows(dt);
            }
        }

        /// <summary>
        /// Returns null when the chosen loader yields no rows. The company query runs first, even
        /// then. The returned PendingEnvio always carries the idEvento and codiEmp passed in.
        /// </summary>
        public PendingEnvio ReadEnvio(int codiEmp, int iEnvio, int idEvento, int codiNota)
        {
            // Both stay empty when the company query returns no row.
            string cnpj = string.Empty;
            string cUF = string.Empty;

            // Tax number and state come from this separate query, not from the detail rows. They
            // are applied to every item and to the header.
            using (var emp = EmpresaLoader(codiEmp))
            {
                // Only the first company row is used.
                if (emp.Rows.Count > 0)
                {
                    // Convert.ToString turns DBNull into an empty string, so a null column gives
                    // an empty result.
                    string cgce = Convert.ToString(emp.Rows[0]["CGCE_EMP"]) ?? string.Empty;
                    string esta = Convert.ToString(emp.Rows[0]["ESTA_EMP"]) ?? string.Empty;
                    // Only digits are kept. For example "12.345.678/0001-90" becomes
                    // "12345678000190". The capacity of 14 is just a starting size and does not
                    // cap the length.
                    var sbCnpj = new StringBuilder(14);
                    foreach (char c in cgce)
                    {
                        if (char.IsDigit(c))
                            sbCnpj.Append(c);
                    }
                    cnpj = sbCnpj.ToString();
                    // Trimmed and uppercased, so " sp " becomes "SP".
                    cUF = esta.Trim().ToUpperInvariant();
                }
            }

            // Each flag compares with a different constant, so at most one of them is true.
            bool eventoSaida = idEvento == EventoSaida112140;
            bool eventoSaida112130 = idEvento == EventoSaida112130;
            bool eventoSaida112150 = idEvento == EventoSaida112150;
            bool eventoSaida112110 = idEvento == EventoSaida112110;
            // isSaida groups the four events whose queries read exit notes. It is used only to
            // choose the key column.
            bool isSaida = eventoSaida || eventoSaida112130 || eventoSaida112150 || eventoSaida112110;
            bool eventoEntrada211150 = idEvento == EventoEntrada211150;
            bool eventoEntrada211130 = idEvento == EventoEntrada211130;
            bool eventoEntrada112120 = idEvento == EventoEntrada112120;
            bool eventoCancelamento110001 = idEvento == EventoCancelamento110001;

            // The column name must match what the chosen loader returns. 110001 returns
            // CHAVE_NFE_ORIGEM, the four exit events return CHAVE_NFE_SAI, and every other value,
            // including 211124 and unknown numbers, reads CHAVE_NFE_ENT. For example, 112150 gives
            // CHAVE_NFE_SAI.
            string chaveCol = eventoCancelamento110001 ? "CHAVE_NFE_ORIGEM"
                            : isSaida ? "CHAVE_NFE_SAI"
                            : "CHAVE_NFE_ENT";

            // The flags are exclusive, so the order of this chain does not change the result. An
            // event that matches nothing, such as 211124, falls through to DetalheLoader.
            Func<int, int, int, DataTable> loader =
                eventoSaida112130 ? DetalheLoaderSaida112130 :
                eventoSaida112150 ? DetalheLoaderSaida112150 :
                eventoSaida112110 ? DetalheLoaderSaida112110 :
                eventoSaida ? DetalheLoaderSaida :
                eventoEntrada112120 ? DetalheLoaderEntrada112120 :
                eventoCancelamento110001 ? DetalheLoaderCancelamento110001 :
                eventoEntrada211130 ? DetalheLoaderEntrada211130 :
                eventoEntrada211150 ? DetalheLoaderEntrada211150 : DetalheLoader;

            // These locals keep their defaults whenever a column is absent from the chosen query
            // or is null in the first row.
            var items = new List<PendingEnvioItem>();
            var chave = string.Empty;
            // The 1 is replaced by TIPO_AMBIENTE from the first row, and every item gets that same
            // value.
            int tipoAmbiente = 1;
            bool chaveLoaded = false;

            // Stays DateTime.MinValue when COMPETENCIA is null.
            DateTime competenciaOrigem = default(DateTime);
            int codiPartOrigem = 0;
            string razaoSocialOrigem = null;
            DateTime? dataEntregaOrigem = null;
            string idEventoOrigem = null;
            string protEventoOrigem = null;
            int? nSeqEventoOrigem = null;
            // Both stay 0 when a 110001 row lacks the origin columns. LerRetornoOrigem is then
            // called with zeros.
            int idEventoOrigemNum = 0;
            int iEnvioOrigem = 0;

            // Disposing the table at the end of the block is safe, because the values are copied
            // into items and locals first.
            using (var dt = loader(codiEmp, iEnvio, codiNota))
            {
                // Returning here skips both building the items and the return XML lookup.
                if (dt.Rows.Count == 0)
                    return null;

                foreach (DataRow row in dt.Rows)
                {
                    // Header fields are taken from the first row only. Values in later rows are
                    // ignored.
                    if (!chaveLoaded)
                    {
                        // If the loader's table lacks chaveCol, the DataRow indexer throws. A null
                        // key becomes an empty string.
                        chave = (Convert.ToString(row[chaveCol]) ?? string.Empty).Trim();
                        // A null TIPO_AMBIENTE makes Convert.ToInt32 throw, and the whole read
                        // fails.
                        tipoAmbiente = Convert.ToInt32(row["TIPO_AMBIENTE"], System.Globalization.CultureInfo.InvariantCulture);
                        // The Columns.Contains guards let one reading path serve every query.
                        // DATA_ENTREGA exists only for 112150, and ID_EVENTO_ORIGEM and
                        // I_ENVIO_ORIGEM exist only for 110001.
                        if (row.Table.Columns.Contains("COMPETENCIA") && row["COMPETENCIA"] != DBNull.Value)
                            competenciaOrigem = Convert.ToDateTime(row["COMPETENCIA"], System.Globalization.CultureInfo.InvariantCulture);
                        if (row.Table.Columns.Contains("CODI_FOR_CLI") && row["CODI_FOR_CLI"] != DBNull.Value)
                            codiPartOrigem = Convert.ToInt32(row["CODI_FOR_CLI"], System.Globalization.CultureInfo.InvariantCulture);
                        // A supplier or client missing from the LEFT JOIN leaves razaoSocialOrigem
                        // null rather than empty.
                        if (row.Table.Columns.Contains("RAZAO_SOCIAL_FOR_CLI") && row["RAZAO_SOCIAL_FOR_CLI"] != DBNull.Value)
                            razaoSocialOrigem = (Convert.ToString(row["RAZAO_SOCIAL_FOR_CLI"]) ?? string.Empty).Trim();
                        if (row.Table.Columns.Contains("DATA_ENTREGA") && row["DATA_ENTREGA"] != DBNull.Value)
                            dataEntregaOrigem = Convert.ToDateTime(row["DATA_ENTREGA"]);
                        if (row.Table.Columns.Contains("ID_EVENTO_ORIGEM") && row["ID_EVENTO_ORIGEM"] != DBNull.Value)
                            idEventoOrigemNum = Convert.ToInt32(row["ID_EVENTO_ORIGEM"], System.Globalization.CultureInfo.InvariantCulture);
                        if (row.Table.Columns.Contains("I_ENVIO_ORIGEM") && row["I_ENVIO_ORIGEM"] != DBNull.Value)
                            iEnvioOrigem = Convert.ToInt32(row["I_ENVIO_ORIGEM"], System.Globalization.CultureInfo.InvariantCulture);
                        // Once set, header reading is skipped for the remaining rows.
                        chaveLoaded = true;
                    }

                    // A null quantity stays null on the item rather than becoming zero.
                    decimal? qtde = null;
                    if (row["QTDE"] != DBNull.Value)
                        qtde = Convert.ToDecimal(row["QTDE"], System.Globalization.CultureInfo.InvariantCulture);

                    // Null for every event except 112130.
                    decimal? vibProp = null;
                    decimal? vcbsProp = null;

                    // For 112130 these columns are read without a DBNull check, so a null value
                    // throws.
                    if (eventoSaida112130)
                    {
                        vibProp = Convert.ToDecimal(row["VALOR_PROPORCIONAL_IBS"], System.Globalization.CultureInfo.InvariantCulture);
                        vcbsProp = Convert.ToDecimal(row["VALOR_PROPORCIONAL_CBS"], System.Globalization.CultureInfo.InvariantCulture);
                    }

                    // Items are added in query row order, which is SEQUENCIAL_ITEM. Each item
                    // repeats the first-row key and environment and the company-query tax number
                    // and state. A null in VALOR_IBS, VALOR_CBS or NUMERO_DOCUMENTO throws.
                    items.Add(new PendingEnvioItem(
                        Convert.ToInt32(row["I_ENVIO"], System.Globalization.CultureInfo.InvariantCulture),
                        Convert.ToInt32(row["CODI_NOTA"], System.Globalization.CultureInfo.InvariantCulture),
                        Convert.ToInt32(row["SEQUENCIAL_ITEM"], System.Globalization.CultureInfo.InvariantCulture),
                        qtde,
                        (Convert.ToString(row["UNIDADE"]) ?? string.Empty).Trim(),
                        Convert.ToDecimal(row["VALOR_IBS"], System.Globalization.CultureInfo.InvariantCulture),
                        Convert.ToDecimal(row["VALOR_CBS"], System.Globalization.CultureInfo.InvariantCulture),
                        Convert.ToInt64(row["NUMERO_DOCUMENTO"], System.Globalization.CultureInfo.InvariantCulture),
                        tipoAmbiente,
                        chave,
                        cnpj,
                        cUF,
                        vibProp,
                        vcbsProp));
                }
            }

            // Leitura do nProtEvento e nSeqEventoOrigem do retorno anterior (só para 110001)
            if (eventoCancelamento110001)
            {
                // The origin event becomes text, so 112110 gives "112110", and a missing column
                // gives "0". For other events the value stays null.
                idEventoOrigem = idEventoOrigemNum.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // The lookup uses the current submission's codiNota together with the origin
                // submission and event.
                LerRetornoOrigem(codiEmp, iEnvioOrigem, idEventoOrigemNum, codiNota, out protEventoOrigem, out nSeqEventoOrigem);
            }

            // For events other than 110001 the origin event, protocol and sequence are passed as
            // null.
            return new PendingEnvio(
                iEnvio,
                chave,
                cnpj,
                cUF,
                tipoAmbiente,
                items,
                idEvento,
                codiEmp,
                competenciaOrigem,
                codiPartOrigem,
                razaoSocialOrigem,
                dataEntregaOrigem,
                idEventoOrigem,
                protEventoOrigem,
                nSeqEventoOrigem);
        }

        /// <summary>
        /// Uses one marker, bound to the company. A missing company gives an empty table, and
        /// ReadEnvio then keeps an empty tax number and state.
        /// </summary>
        private DataTable ConsultarEmpresa(int codiEmp)
        {
            var cmd = new SybaseCommand
            {
                CommandModel = "SELECT CGCE_EMP, ESTA_EMP FROM BETHADBA.GEEMPRE WHERE CODI_EMP = ?",
                TableName = "GEEMPRE"
            };
            cmd.AddArgumentsValue("CODI_EMP", codiEmp);
            return _executor.GetDataTable(cmd);
        }

        /// <summary>
        /// Default detail query for event 211124, using entry notes and suppliers. It returns rows
        /// only when the submission's situation is 1 and the note type is 'E'.
        /// </summary>
        private DataTable ConsultarDetalhe(int codiEmp, int iEnvio, int codiNota)
        {
            var cmd = new SybaseCommand
            {
                CommandModel =
@"SELECT ENV.I_ENVIO,
       DET.CODI_NOTA,
       DET.SEQUENCIAL_ITEM,
       DET.QTDE,
       DET.UNIDADE,
       DET.VALOR_IBS,
       DET.VALOR_CBS,
       DET.NUMERO_DOCUMENTO,
       ENV.TIPO_AMBIENTE,
       NOTA.CHAVE_NFE_ENT,
       EMP.CGCE_EMP,
       EMP.ESTA_EMP,
       ENV.COMPETENCIA,
       DET.CODI_FOR_CLI,
       FORN.NOME_FOR AS RAZAO_SOCIAL_FOR_CLI
FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ENV INNER JOIN
     BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO AS DET
       ON DET.CODI_EMP = ENV.CODI_EMP AND
          DET.I_ENVIO = ENV.I_ENVIO AND
          DET.ID_EVENTO = ENV.ID_EVENTO AND
          DET.CODI_NOTA = ENV.CODI_NOTA INNER JOIN
     BETHADBA.EFENTRADAS AS NOTA
       ON NOTA.CODI_EMP = DET.CODI_EMP AND
          NOTA.CODI_ENT = DET.CODI_NOTA INNER JOIN
     BETHADBA.GEEMPRE AS EMP
       ON EMP.CODI_EMP = ENV.CODI_EMP LEFT JOIN
     BETHADBA.EFFORNECE AS FORN
       ON FORN.CODI_EMP = DET.CODI_EMP AND
          FORN.CODI_FOR = DET.CODI_FOR_CLI
WHERE ENV.CODI_EMP = ? AND
      ENV.I_ENVIO = ? AND
      ENV.CODI_NOTA = ? AND
      ENV.ID_EVENTO = 211124 AND
      ENV.SITUACAO = 1 AND
      DET.TIPO_NOTA = 'E'
ORDER BY DET.SEQUENCIAL_ITEM",
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS"
            };
            // The ? markers are positional, so the arguments are added in WHERE-clause order:
            // company, submission, note.
            cmd.AddArgumentsValue("CODI_EMP", codiEmp);
            cmd.AddArgumentsValue("I_ENVIO", iEnvio);
            cmd.AddArgumentsValue("CODI_NOTA", codiNota);

            return _executor.GetDataTable(cmd);
        }

        /// <summary>
        /// Serves 112140 through DetalheLoaderSaida. It joins exit notes and clients and filters
        /// note type 'S'.
        /// </summary>
        private DataTable ConsultarDetalheSaida(int codiEmp, int iEnvio, int codiNota)
        {
            var cmd = new SybaseCommand
            {
                CommandModel =
@"SELECT ENV.I_ENVIO,
       DET.CODI_NOTA,
       DET.SEQUENCIAL_ITEM,
       DET.QTDE,
       DET.UNIDADE,
       DET.VALOR_IBS,
       DET.VALOR_CBS,
       DET.NUMERO_DOCUMENTO,
       ENV.TIPO_AMBIENTE,
       NOTA.CHAVE_NFE_SAI,
       EMP.CGCE_EMP,
       EMP.ESTA_EMP,
       ENV.COMPETENCIA,
       DET.CODI_FOR_CLI,
       CLI.NOME_CLI AS RAZAO_SOCIAL_FOR_CLI
FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ENV INNER JOIN
     BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO AS DET
       ON DET.CODI_EMP = ENV.CODI_EMP AND
          DET.I_ENVIO = ENV.I_ENVIO AND
          DET.ID_EVENTO = ENV.ID_EVENTO AND
          DET.CODI_NOTA = ENV.CODI_NOTA INNER JOIN
     BETHADBA.EFSAIDAS AS NOTA
       ON NOTA.CODI_EMP = DET.CODI_EMP AND
          NOTA.CODI_SAI = DET.CODI_NOTA INNER JOIN
     BETHADBA.GEEMPRE AS EMP
       ON EMP.CODI_EMP = ENV.CODI_EMP LEFT JOIN
     BETHADBA.EFCLIENTES AS CLI
       ON CLI.CODI_EMP = DET.CODI_EMP AND
          CLI.CODI_CLI = DET.CODI_FOR_CLI
WHERE ENV.CODI_EMP = ? AND
      ENV.I_ENVIO = ? AND
      ENV.CODI_NOTA = ? AND
      ENV.ID_EVENTO = 112140 AND
      ENV.SITUACAO = 1 AND
      DET.TIPO_NOTA = 'S'
ORDER BY DET.SEQUENCIAL_ITEM",
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS"
            };
            cmd.AddArgumentsValue("CODI_EMP", codiEmp);
            cmd.AddArgumentsValue("I_ENVIO", iEnvio);
            cmd.AddArgumentsValue("CODI_NOTA", codiNota);

            return _executor.GetDataTable(cmd);
        }

        /// <summary>
        /// Serves 112130, and the only query returning both proportional columns. ReadEnvio reads
        /// those columns for this event alone.
        /// </summary>
        private DataTable ConsultarDetalheSaida112130(int codiEmp, int iEnvio, int codiNota)
        {
            var cmd = new SybaseCommand
            {
                CommandModel =
@"SELECT ENV.I_ENVIO,
       DET.CODI_NOTA,
       DET.SEQUENCIAL_ITEM,
       DET.QTDE,
       DET.UNIDADE,
       DET.VALOR_IBS,
       DET.VALOR_CBS,
       DET.VALOR_PROPORCIONAL_IBS,
       DET.VALOR_PROPORCIONAL_CBS,
       DET.NUMERO_DOCUMENTO,
       ENV.TIPO_AMBIENTE,
       NOTA.CHAVE_NFE_SAI,
       EMP.CGCE_EMP,
       EMP.ESTA_EMP,
       ENV.COMPETENCIA,
       DET.CODI_FOR_CLI,
       CLI.NOME_CLI AS RAZAO_SOCIAL_FOR_CLI
FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ENV INNER JOIN
     BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO AS DET
       ON DET.CODI_EMP = ENV.CODI_EMP AND
          DET.I_ENVIO = ENV.I_ENVIO AND
          DET.ID_EVENTO = ENV.ID_EVENTO AND
          DET.CODI_NOTA = ENV.CODI_NOTA INNER JOIN
     BETHADBA.EFSAIDAS AS NOTA
       ON NOTA.CODI_EMP = DET.CODI_EMP AND
          NOTA.CODI_SAI = DET.CODI_NOTA INNER JOIN
     BETHADBA.GEEMPRE AS EMP
       ON EMP.CODI_EMP = ENV.CODI_EMP LEFT JOIN
     BETHADBA.EFCLIENTES AS CLI
       ON CLI.CODI_EMP = DET.CODI_EMP AND
          CLI.CODI_CLI = DET.CODI_FOR_CLI
WHERE ENV.CODI_EMP = ? AND
      ENV.I_ENVIO = ? AND
      ENV.CODI_NOTA = ? AND
      ENV.ID_EVENTO = 112130 AND
      ENV.SITUACAO = 1 AND
      DET.TIPO_NOTA = 'S'
ORDER BY DET.SEQUENCIAL_ITEM",
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS"
            };
            // Same positional order as the other detail queries: company, submission, note.
            cmd.AddArgumentsValue("CODI_EMP", codiEmp);
            cmd.AddArgumentsValue("I_ENVIO", iEnvio);
            cmd.AddArgumentsValue("CODI_NOTA", codiNota);

            return _executor.GetDataTable(cmd);
        }

        /// <summary>
        /// Serves 211130 with entry notes, supplier names and note type 'E'.
        /// </summary>
        private DataTable ConsultarDetalheEntrada211130(int codiEmp, int iEnvio, int codiNota)
        {
            var cmd = new SybaseCommand
            {
                CommandModel =
@"SELECT ENV.I_ENVIO,
       DET.CODI_NOTA,
       DET.SEQUENCIAL_ITEM,
       DET.QTDE,
       DET.UNIDADE,
       DET.VALOR_IBS,
       DET.VALOR_CBS,
       DET.NUMERO_DOCUMENTO,
       ENV.TIPO_AMBIENTE,
       NOTA.CHAVE_NFE_ENT,
       EMP.CGCE_EMP,
       EMP.ESTA_EMP,
       ENV.COMPETENCIA,
       DET.CODI_FOR_CLI,
       FORN.NOME_FOR AS RAZAO_SOCIAL_FOR_CLI
FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ENV INNER JOIN
     BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO AS DET
       ON DET.CODI_EMP = ENV.CODI_EMP AND
          DET.I_ENVIO = ENV.I_ENVIO AND
          DET.ID_EVENTO = ENV.ID_EVENTO AND
          DET.CODI_NOTA = ENV.CODI_NOTA INNER JOIN
     BETHADBA.EFENTRADAS AS NOTA
       ON NOTA.CODI_EMP = DET.CODI_EMP AND
          NOTA.CODI_ENT = DET.CODI_NOTA INNER JOIN
     BETHADBA.GEEMPRE AS EMP
       ON EMP.CODI_EMP = ENV.CODI_EMP LEFT JOIN
     BETHADBA.EFFORNECE AS FORN
       ON FORN.CODI_EMP = DET.CODI_EMP AND
          FORN.CODI_FOR = DET.CODI_FOR_CLI
WHERE ENV.CODI_EMP = ? AND
      ENV.I_ENVIO = ? AND
      ENV.CODI_NOTA = ? AND
      ENV.ID_EVENTO = 211130 AND
      ENV.SITUACAO = 1 AND
      DET.TIPO_NOTA = 'E'
ORDER BY DET.SEQUENCIAL_ITEM",
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS"
            };
            cmd.AddArgumentsValue("CODI_EMP", codiEmp);
            cmd.AddArgumentsValue("I_ENVIO", iEnvio);
            cmd.AddArgumentsValue("CODI_NOTA", codiNota);

            return _executor.GetDataTable(cmd);
        }

        /// <summary>
        /// Serves 112120. It reads entry notes and suppliers with note type 'E', so ReadEnvio reads
        /// CHAVE_NFE_ENT for it.
        /// </summary>
        private DataTable ConsultarDetalheEntrada112120(int codiEmp, int iEnvio, int codiNota)
        {
            var cmd = new SybaseCommand
            {
                CommandModel =
@"SELECT ENV.I_ENVIO,
       DET.CODI_NOTA,
       DET.SEQUENCIAL_ITEM,
       DET.QTDE,
       DET.UNIDADE,
       DET.VALOR_IBS,
       DET.VALOR_CBS,
       DET.NUMERO_DOCUMENTO,
       ENV.TIPO_AMBIENTE,
       NOTA.CHAVE_NFE_ENT,
       EMP.CGCE_EMP,
       EMP.ESTA_EMP,
       ENV.COMPETENCIA,
       DET.CODI_FOR_CLI,
       FORN.NOME_FOR AS RAZAO_SOCIAL_FOR_CLI
FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ENV INNER JOIN
     BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO AS DET
       ON DET.CODI_EMP = ENV.CODI_EMP AND
          DET.I_ENVIO = ENV.I_ENVIO AND
          DET.ID_EVENTO = ENV.ID_EVENTO AND
          DET.CODI_NOTA = ENV.CODI_NOTA INNER JOIN
     BETHADBA.EFENTRADAS AS NOTA
       ON NOTA.CODI_EMP = DET.CODI_EMP AND
          NOTA.CODI_ENT = DET.CODI_NOTA INNER JOIN
     BETHADBA.GEEMPRE AS EMP
       ON EMP.CODI_EMP = ENV.CODI_EMP LEFT JOIN
     BETHADBA.EFFORNECE AS FORN
       ON FORN.CODI_EMP = DET.CODI_EMP AND
          FORN.CODI_FOR = DET.CODI_FOR_CLI
WHERE ENV.CODI_EMP = ? AND
      ENV.I_ENVIO = ? AND
      ENV.CODI_NOTA = ? AND
      ENV.ID_EVENTO = 112120 AND
      ENV.SITUACAO = 1 AND
      DET.TIPO_NOTA = 'E'
ORDER BY DET.SEQUENCIAL_ITEM",
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS"
            };
            cmd.AddArgumentsValue("CODI_EMP", codiEmp);
            cmd.AddArgumentsValue("I_ENVIO", iEnvio);
            cmd.AddArgumentsValue("CODI_NOTA", codiNota);

            return _executor.GetDataTable(cmd);
        }

        /// <summary>
        /// Serves 211150 with entry notes, supplier names and note type 'E'.
        /// </summary>
        private DataTable ConsultarDetalheEntrada211150(int codiEmp, int iEnvio, int codiNota)
        {
            var cmd = new SybaseCommand
            {
                CommandModel =
@"SELECT ENV.I_ENVIO,
       DET.CODI_NOTA,
       DET.SEQUENCIAL_ITEM,
       DET.QTDE,
       DET.UNIDADE,
       DET.VALOR_IBS,
       DET.VALOR_CBS,
       DET.NUMERO_DOCUMENTO,
       ENV.TIPO_AMBIENTE,
       NOTA.CHAVE_NFE_ENT,
       EMP.CGCE_EMP,
       EMP.ESTA_EMP,
       ENV.COMPETENCIA,
       DET.CODI_FOR_CLI,
       FORN.NOME_FOR AS RAZAO_SOCIAL_FOR_CLI
FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ENV INNER JOIN
     BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO AS DET
       ON DET.CODI_EMP = ENV.CODI_EMP AND
          DET.I_ENVIO = ENV.I_ENVIO AND
          DET.ID_EVENTO = ENV.ID_EVENTO AND
          DET.CODI_NOTA = ENV.CODI_NOTA INNER JOIN
     BETHADBA.EFENTRADAS AS NOTA
       ON NOTA.CODI_EMP = DET.CODI_EMP AND
          NOTA.CODI_ENT = DET.CODI_NOTA INNER JOIN
     BETHADBA.GEEMPRE AS EMP
       ON EMP.CODI_EMP = ENV.CODI_EMP LEFT JOIN
     BETHADBA.EFFORNECE AS FORN
       ON FORN.CODI_EMP = DET.CODI_EMP AND
          FORN.CODI_FOR = DET.CODI_FOR_CLI
WHERE ENV.CODI_EMP = ? AND
      ENV.I_ENVIO = ? AND
      ENV.CODI_NOTA = ? AND
      ENV.ID_EVENTO = 211150 AND
      ENV.SITUACAO = 1 AND
      DET.TIPO_NOTA = 'E'
ORDER BY DET.SEQUENCIAL_ITEM",
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS"
            };
            cmd.AddArgumentsValue("CODI_EMP", codiEmp);
            cmd.AddArgumentsValue("I_ENVIO", iEnvio);
            cmd.AddArgumentsValue("CODI_NOTA", codiNota);

            return _executor.GetDataTable(cmd);
        }

        /// <summary>
        /// Serves 112150. It adds NOTA.DATA_ENTREGA from the exit note, which ReadEnvio turns into
        /// dataEntregaOrigem.
        /// </summary>
        private DataTable ConsultarDetalheSaida112150(int codiEmp, int iEnvio, int codiNota)
        {
            var cmd = new SybaseCommand
            {
                CommandModel =
@"SELECT ENV.I_ENVIO,
       DET.CODI_NOTA,
       DET.SEQUENCIAL_ITEM,
       DET.QTDE,
       DET.UNIDADE,
       DET.VALOR_IBS,
       DET.VALOR_CBS,
       DET.NUMERO_DOCUMENTO,
       ENV.TIPO_AMBIENTE,
       NOTA.CHAVE_NFE_SAI,
       NOTA.DATA_ENTREGA,
       EMP.CGCE_EMP,
       EMP.ESTA_EMP,
       ENV.COMPETENCIA,
       DET.CODI_FOR_CLI,
       CLI.NOME_CLI AS RAZAO_SOCIAL_FOR_CLI
FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ENV INNER JOIN
     BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO AS DET
       ON DET.CODI_EMP = ENV.CODI_EMP AND
          DET.I_ENVIO = ENV.I_ENVIO AND
          DET.ID_EVENTO = ENV.ID_EVENTO AND
          DET.CODI_NOTA = ENV.CODI_NOTA INNER JOIN
     BETHADBA.EFSAIDAS AS NOTA
       ON NOTA.CODI_EMP = DET.CODI_EMP AND
          NOTA.CODI_SAI = DET.CODI_NOTA INNER JOIN
     BETHADBA.GEEMPRE AS EMP
       ON EMP.CODI_EMP = ENV.CODI_EMP LEFT JOIN
     BETHADBA.EFCLIENTES AS CLI
       ON CLI.CODI_EMP = DET.CODI_EMP AND
          CLI.CODI_CLI = DET.CODI_FOR_CLI
WHERE ENV.CODI_EMP = ? AND
      ENV.I_ENVIO = ? AND
      ENV.CODI_NOTA = ? AND
      ENV.ID_EVENTO = 112150 AND
      ENV.SITUACAO = 1 AND
      DET.TIPO_NOTA = 'S'
ORDER BY DET.SEQUENCIAL_ITEM",
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS"
            };
            cmd.AddArgumentsValue("CODI_EMP", codiEmp);
            cmd.AddArgumentsValue("I_ENVIO", iEnvio);
            cmd.AddArgumentsValue("CODI_NOTA", codiNota);

            return _executor.GetDataTable(cmd);
        }

        /// <summary>
        /// Serves 110001 and covers both entry and exit notes. Without a company join it returns no
        /// CGCE_EMP or ESTA_EMP, but ReadEnvio takes those from EmpresaLoader anyway.
        /// </summary>
        private DataTable ConsultarDetalheCancelamento110001(int codiEmp, int iEnvio, int codiNota)
        {
            var cmd = new SybaseCommand
            {
                CommandModel =
@"SELECT ENV.I_ENVIO,
       DET.CODI_NOTA,
       DET.SEQUENCIAL_ITEM,
       DET.QTDE,
       DET.UNIDADE,
       DET.VALOR_IBS,
       DET.VALOR_CBS,
       DET.NUMERO_DOCUMENTO,
       ENV.TIPO_AMBIENTE,
       CASE WHEN DET.TIPO_NOTA = 'E' THEN NOTA_ENT.CHAVE_NFE_ENT ELSE NOTA_SAI.CHAVE_NFE_SAI END AS CHAVE_NFE_ORIGEM,
       ENV.COMPETENCIA,
       DET.CODI_FOR_CLI,
       CASE WHEN DET.TIPO_NOTA = 'E' THEN FORN.NOME_FOR ELSE CLI.NOME_CLI END AS RAZAO_SOCIAL_FOR_CLI,
       ENV.ID_EVENTO_ORIGEM,
       ENV.I_ENVIO_ORIGEM
FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ENV INNER JOIN
     BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO AS DET
       ON DET.CODI_EMP = ENV.CODI_EMP AND
          DET.I_ENVIO = ENV.I_ENVIO AND
          DET.ID_EVENTO = ENV.ID_EVENTO AND
          DET.CODI_NOTA = ENV.CODI_NOTA LEFT JOIN
     BETHADBA.EFENTRADAS AS NOTA_ENT
       ON DET.TIPO_NOTA = 'E' AND
          NOTA_ENT.CODI_EMP = DET.CODI_EMP AND
          NOTA_ENT.CODI_ENT = DET.CODI_NOTA LEFT JOIN
     BETHADBA.EFSAIDAS AS NOTA_SAI
       ON DET.TIPO_NOTA = 'S' AND
          NOTA_SAI.CODI_EMP = DET.CODI_EMP AND
          NOTA_SAI.CODI_SAI = DET.CODI_NOTA LEFT JOIN
     BETHADBA.EFFORNECE AS FORN
       ON DET.TIPO_NOTA = 'E' AND
          FORN.CODI_EMP = DET.CODI_EMP AND
          FORN.CODI_FOR = DET.CODI_FOR_CLI LEFT JOIN
     BETHADBA.EFCLIENTES AS CLI
       ON DET.TIPO_NOTA = 'S' AND
          CLI.CODI_EMP = DET.CODI_EMP AND
          CLI.CODI_CLI = DET.CODI_FOR_CLI
WHERE ENV.CODI_EMP = ? AND
      ENV.I_ENVIO = ? AND
      ENV.CODI_NOTA = ? AND
      ENV.ID_EVENTO = 110001 AND
      ENV.SITUACAO = 1
ORDER BY DET.SEQUENCIAL_ITEM",
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS"
            };

            // The positional order matches the three markers in the WHERE clause.
            cmd.AddArgumentsValue("CODI_EMP", codiEmp);
            cmd.AddArgumentsValue("I_ENVIO", iEnvio);
            cmd.AddArgumentsValue("CODI_NOTA", codiNota);

            return _executor.GetDataTable(cmd);
        }

        /// <summary>
        /// Runs the shared SelectXmlByTipo query from SybaseEventRepository, with the file type
        /// fixed to "R".
        /// </summary>
        private DataTable ConsultarXmlRetornoOrigem(int codiEmp, int iEnvioOrigem, int idEventoOrigem, int codiNota)
        {
            var cmd = new SybaseCommand
            {
                CommandModel = SybaseEventRepository.SelectXmlByTipo,
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS_XML"
            };
            // Arguments are added in this order: company, origin submission, origin event, note,
            // file type.
            cmd.AddArgumentsValue("CODI_EMP", codiEmp);
            cmd.AddArgumentsValue("I_ENVIO", iEnvioOrigem);
            cmd.AddArgumentsValue("ID_EVENTO", idEventoOrigem);
            cmd.AddArgumentsValue("CODI_NOTA", codiNota);
            cmd.AddArgumentsValue("TIPO_ARQUIVO", "R");
            return _executor.GetDataTable(cmd);
        }

        /// <summary>
        /// Fills the protocol number and the event sequence of an earlier return. Both outputs stay
        /// null when no row exists or the stored bytes are null or empty.
        /// </summary>
        private void LerRetornoOrigem(int codiEmp, int iEnvioOrigem, int idEventoOrigem, int codiNota,
            out string nProtEvento, out int? nSeqEventoOrigem)
        {
            // Outputs are set up front, because the early returns below leave them untouched.
            nProtEvento = null;
            nSeqEventoOrigem = null;

            using (var dt = XmlRetornoLoader(codiEmp, iEnvioOrigem, idEventoOrigem, codiNota))
            {
                // Only the first returned row is used.
                if (dt.Rows.Count == 0) return;

                // `as byte[]` yields null for DBNull or any non-byte value, and that ends the
                // lookup quietly.
                byte[] bytes = dt.Rows[0]["ARQUIVO_XML"] as byte[];
                if (bytes == null || bytes.Length == 0) return;

                // The stored bytes are decoded as UTF-8 before both parses.
                string xml = System.Text.Encoding.UTF8.GetString(bytes);
                var parser = new Soap.RetEnvEventoParser();
                var retorno = parser.Parse(xml);
                // The protocol is assigned before the second parse. If XDocument.Parse throws, the
                // exception reaches the caller and ReadEnvio builds no result.
                nProtEvento = retorno.ProtocolNumber;

                // The XML is parsed a second time with LINQ to XML to reach nSeqEvento, using the
                // namespace given by this string.
                var doc = System.Xml.Linq.XDocument.Parse(xml);
                var ns = (System.Xml.Linq.XNamespace)"http://www.portalfiscal.inf.br/nfe";
                // Descendants finds retEvento at any depth, and the Elements steps walk direct
                // children. When several retEvento elements exist, the first match wins.
                var nSeqElem = doc.Descendants(ns + "retEvento")
                                  .Elements(ns + "infEvento")
                                  .Elements(ns + "nSeqEvento")
                                  .FirstOrDefault();
                // NumberStyles.None accepts digits only, so "1" gives 1, while " 1", "+1" or an
                // overflowing value leave the output null.
                if (nSeqElem != null && int.TryParse(nSeqElem.Value, System.Globalization.NumberStyles.None,
                                                     CultureInfo.InvariantCulture, out int nSeqVal))
                    nSeqEventoOrigem = nSeqVal;
            }
        }

        /// <summary>
        /// Serves 112110 with exit notes, client names and note type 'S'.
        /// </summary>
        private DataTable ConsultarDetalheSaida112110(int codiEmp, int iEnvio, int codiNota)
        {
            var cmd = new SybaseCommand
            {
                CommandModel =
@"SELECT ENV.I_ENVIO,
       DET.CODI_NOTA,
       DET.SEQUENCIAL_ITEM,
       DET.QTDE,
       DET.UNIDADE,
       DET.VALOR_IBS,
       DET.VALOR_CBS,
       DET.NUMERO_DOCUMENTO,
       ENV.TIPO_AMBIENTE,
       NOTA.CHAVE_NFE_SAI,
       EMP.CGCE_EMP,
       EMP.ESTA_EMP,
       ENV.COMPETENCIA,
       DET.CODI_FOR_CLI,
       CLI.NOME_CLI AS RAZAO_SOCIAL_FOR_CLI
FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ENV INNER JOIN
     BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_DETALHAMENTO AS DET
       ON DET.CODI_EMP = ENV.CODI_EMP AND
          DET.I_ENVIO = ENV.I_ENVIO AND
          DET.ID_EVENTO = ENV.ID_EVENTO AND
          DET.CODI_NOTA = ENV.CODI_NOTA INNER JOIN
     BETHADBA.EFSAIDAS AS NOTA
       ON NOTA.CODI_EMP = DET.CODI_EMP AND
          NOTA.CODI_SAI = DET.CODI_NOTA INNER JOIN
     BETHADBA.GEEMPRE AS EMP
       ON EMP.CODI_EMP = ENV.CODI_EMP LEFT JOIN
     BETHADBA.EFCLIENTES AS CLI
       ON CLI.CODI_EMP = DET.CODI_EMP AND
          CLI.CODI_CLI = DET.CODI_FOR_CLI
WHERE ENV.CODI_EMP = ? AND
      ENV.I_ENVIO = ? AND
      ENV.CODI_NOTA = ? AND
      ENV.ID_EVENTO = 112110 AND
      ENV.SITUACAO = 1 AND
      DET.TIPO_NOTA = 'S'
ORDER BY DET.SEQUENCIAL_ITEM",
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS"
            };
            // Same positional order as the other detail queries: company, submission, note.
            cmd.AddArgumentsValue("CODI_EMP", codiEmp);
            cmd.AddArgumentsValue("I_ENVIO", iEnvio);
            cmd.AddArgumentsValue("CODI_NOTA", codiNota);

            return _executor.GetDataTable(cmd);
        }

        /// <summary>
        /// Groups rows by the (submission, note) pair. Tuple equality compares by value, so rows
        /// (5,10), (5,10) and (6,10) give two submissions, the first with two items.
        /// </summary>
        private static IReadOnlyList<PendingEnvio> GroupRows(DataTable dt)
        {
            var list = new List<PendingEnvio>();
            // The map finds an existing submission by key, and the list keeps the order in which
            // each key first appears.
            var map = new Dictionary<Tuple<int, int>, PendingEnvio>();

            foreach (DataRow row in dt.Rows)
            {
                // A null I_ENVIO or CODI_NOTA makes Convert.ToInt32 throw.
                int iEnvio = Convert.ToInt32(row["I_ENVIO"], System.Globalization.CultureInfo.InvariantCulture);
                int codiNota = Convert.ToInt32(row["CODI_NOTA"], System.Globalization.CultureInfo.InvariantCulture);
                var key = Tuple.Create(iEnvio, codiNota);

                // Header values come from the first row of each key. Later rows with the same key
                // only add items.
                if (!map.ContainsKey(key))
                {
                    // In this path the company tax number is kept to its digits and
                    // the state is empty. The event is fixed at 211124 and the company at 0,
                    // whatever codiEmp was queried.
                    var env = new PendingEnvio(
                        iEnvio,
                        (Convert.ToString(row["CHAVE_NFE_ENT"]) ?? string.Empty).Trim(),
                        new string((Convert.ToString(row["CGCE_EMP"]) ?? string.Empty).Where(char.IsDigit).ToArray()),
                        string.Empty,
                        Convert.ToInt32(row["TIPO_AMBIENTE"], System.Globalization.CultureInfo.InvariantCulture),
                        new List<PendingEnvioItem>(),
                        211124,
                        0,
                        default(DateTime),
                        0,
                        null,
                        null,
                        null,
                        null,
                        null);
                    // The same object goes into both the map and the list, so items added through
                    // the map appear in the returned list.
                    map[key] = env;
                    list.Add(env);
                }

                // A null quantity stays null, as in ReadEnvio.
                decimal? qtde = null;
                if (row["QTDE"] != DBNull.Value)
                    qtde = Convert.ToDecimal(row["QTDE"], System.Globalization.CultureInfo.InvariantCulture);

                // Each item repeats the company tax number in the tax number position and has no
                // proportional values. A NULL in IBS, CBS or the document number throws.
                map[key].AddItem(new PendingEnvioItem(
                    iEnvio,
                    codiNota,
                    Convert.ToInt32(row["SEQUENCIAL_ITEM"], System.Globalization.CultureInfo.InvariantCulture),
                    qtde,
                    (Convert.ToString(row["UNIDADE"]) ?? string.Empty).Trim(),
                    Convert.ToDecimal(row["VALOR_IBS"], System.Globalization.CultureInfo.InvariantCulture),
                    Convert.ToDecimal(row["VALOR_CBS"], System.Globalization.CultureInfo.InvariantCulture),
                    Convert.ToInt64(row["NUMERO_DOCUMENTO"], System.Globalization.CultureInfo.InvariantCulture),
                    Convert.ToInt32(row["TIPO_AMBIENTE"], System.Globalization.CultureInfo.InvariantCulture),
                    (Convert.ToString(row["CHAVE_NFE_ENT"]) ?? string.Empty).Trim(),
                    new string((Convert.ToString(row["CGCE_EMP"]) ?? string.Empty).Where(char.IsDigit).ToArray()),
                    string.Empty,
                    null,
                    null));
            }

            // An empty table gives an empty list, not null.
            return list;
        }
    }
}
