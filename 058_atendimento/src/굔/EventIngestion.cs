/*
 * Sends events in batches, reads each HTTP response and writes every event's outcome back to the
 * database; it also holds feature flags, query filters, run metrics and monitor-event queueing.
 * EventBatchSender groups events by an integer key and splits each group into batches of 100. Each
 * batch goes out through one call on the client, and the response or exception decides whether
 * EventStatusWriter marks each event published, schedules a retry or marks it failed. One
 * IngestionMetrics instance is passed through every step and gathers counts and batch latency,
 * which Save writes as a single JSON record. IngestionFeatureFlags and EventQueryFilters keep
 * lookups in lock-guarded static fields, and MonitorEventEnqueuer uses both when it builds its
 * candidate query.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using ConexoesDBODBC.Sybase;

namespace 굔
{
    internal static class EventBatchSender
    {
        /// <summary>
        /// Status code written with a retry when no HTTP status is available: when the call throws,
        /// or when response.궊() reports true before any status is read.
        /// </summary>
        private const int NoStatusCode = 0;
        /// <summary>
        /// Largest number of events sent in one call; SendInBatches slices every list into runs of
        /// this size.
        /// </summary>
        public const int BatchSize = 100;

        /// <summary>
        /// Events that share the same 귀() key are never mixed in one batch, because each group is
        /// sliced on its own. For example, 120 events with key 1 and 30 with key 2 produce three
        /// calls: 100 events, then 20, then 30.
        /// </summary>
        public static void SendGrouped(MultiConexaoSybase connection, 굔궊 client, List<굔궄> events, IngestionMetrics metrics, bool ignoreAttemptLimit = false)
        {
            foreach (List<굔궄> group in GroupByKey(events))
            {
                SendInBatches(connection, client, group, metrics, ignoreAttemptLimit);
            }
        }

        /// <summary>
        /// Slices the list in order without changing it. For 250 events the offsets are 0, 100 and
        /// 200, and Math.Min gives counts of 100, 100 and 50. An empty list sends nothing.
        /// </summary>
        public static void SendInBatches(MultiConexaoSybase connection, 굔궊 client, List<굔궄> events, IngestionMetrics metrics, bool ignoreAttemptLimit = false)
        {
            for (int offset = 0; offset < events.Count; offset += BatchSize)
            {
                int count = Math.Min(BatchSize, events.Count - offset);
                // GetRange copies the slice into a new list, so SendBatch works on that list and
                // not on the caller's.
                List<굔궄> batch = events.GetRange(offset, count);
                SendBatch(connection, client, batch, metrics, ignoreAttemptLimit);
            }
        }

        /// <summary>
        /// Counts every event as received before sending, so received always includes events that
        /// later fail. Every event in the batch then gets exactly one outcome: published, retry or
        /// failed.
        /// </summary>
        private static void SendBatch(MultiConexaoSybase connection, 굔궊 client, List<굔궄> events, IngestionMetrics metrics, bool ignoreAttemptLimit)
        {
            foreach (굔궄 item in events)
            {
                metrics.IncrementReceived();
            }

            // The timer covers only serialization and the client call. RecordLatency is called
            // once per batch, so the latency figures are per call, not per event.
            Stopwatch stopwatch = Stopwatch.StartNew();
            try
            {
                string payload = 굔굯.궊(events);
                global::궊.굓 response = client.굔(payload);
                stopwatch.Stop();
                metrics.RecordLatency(stopwatch.ElapsedMilliseconds);
                // HandleResponse runs inside the try block, so an exception thrown while writing
                // statuses also reaches the catch. There it triggers a retry for every event in
                // the batch.
                HandleResponse(connection, events, response, metrics, ignoreAttemptLimit);
            }
            catch (Exception ex)
            {
                stopwatch.Stop();
                // Any exception from serialization or the call schedules each event for retry with
                // NoStatusCode and the exception message, passing on ignoreAttemptLimit. The
                // failure is then logged once for the whole batch.
                foreach (굔궄 item in events)
                {
                    metrics.IncrementError();
                    EventStatusWriter.ScheduleRetry(connection, item.궊(), item.굗(), NoStatusCode, ex.Message, ignoreAttemptLimit);
                }
                global::궊.궕.궊(a.hj.굾궿() + ex.Message, a.hj.굾굽(), Guid.NewGuid().ToString(), a.hj.귀궹(), null);
            }
        }

        /// <summary>
        /// Checks run in order and each one ends the method. First, response.궊() true means a retry
        /// with no status. Next, a status accepted by 궘.궊 marks every event published. Next, a
        /// status accepted by 궘.굔 schedules a retry. Any other status marks every event permanently
        /// failed.
        /// </summary>
        private static void HandleResponse(MultiConexaoSybase connection, List<굔궄> events, global::궊.굓 response, IngestionMetrics metrics, bool ignoreAttemptLimit)
        {
            // Checked before the status is read, so the status from response.굔() is never
            // consulted on this path. Events are written with NoStatusCode.
            if (response.궊())
            {
                foreach (굔궄 item in events)
                {
                    metrics.IncrementError();
                    EventStatusWriter.ScheduleRetry(connection, item.궊(), item.굗(), NoStatusCode, response.굡(), ignoreAttemptLimit);
                }
                return;
            }

            System.Net.HttpStatusCode status = response.굔();
            int statusCode = (int)status;
            if (global::궊.궘.궊(status))
            {
                // A 204 NoContent still marks each event published in the database, but it counts
                // as a duplicate in the metrics instead of a published event.
                bool duplicate = status == System.Net.HttpStatusCode.NoContent;
                foreach (굔궄 item in events)
                {
                    if (duplicate) metrics.IncrementDuplicate(); else metrics.IncrementPublished();
                    // The real numeric status is stored, so a duplicate is stored as 204 and a
                    // plain success keeps its own code.
                    EventStatusWriter.MarkPublished(connection, item.궊(), statusCode);
                }
                return;
            }
            if (global::궊.궘.굔(status))
            {
                // One message is built for the whole batch and shared by every event's retry
                // entry.
                string retryMessage = DescribeError(response);
                foreach (굔궄 item in events)
                {
                    metrics.IncrementError();
                    EventStatusWriter.ScheduleRetry(connection, item.궊(), item.굗(), statusCode, retryMessage, ignoreAttemptLimit);
                }
                return;
            }

            // Statuses that neither check accepts end here. MarkFailed sets no next attempt, so
            // these events skip the retry path and its attempt count.
            string failureMessage = DescribeError(response);
            foreach (굔궄 item in events)
            {
                metrics.IncrementError();
                EventStatusWriter.MarkFailed(connection, item.궊(), statusCode, failureMessage);
            }
        }

        /// <summary>
        /// This is an iterator, so it groups nothing until the result is first enumerated. It then
        /// walks the whole list once. Groups come out in order of each key's first appearance, and
        /// items keep their input order inside a group. Keys 5, 3, 5 for items a, b, c give [a, c]
        /// and then [b].
        /// </summary>
        public static IEnumerable<List<굔궄>> GroupByKey(List<굔궄> events)
        {
            Dictionary<int, List<굔궄>> groups = new Dictionary<int, List<굔궄>>();
            // A Dictionary does not promise enumeration order, so this list records the order in
            // which keys first appeared.
            List<int> keys = new List<int>();
            foreach (굔궄 item in events)
            {
                if (!groups.TryGetValue(item.귀(), out List<굔궄> group))
                {
                    group = new List<굔궄>();
                    groups[item.귀()] = group;
                    keys.Add(item.귀());
                }
                group.Add(item);
            }

            foreach (int key in keys)
            {
                yield return groups[key];
            }
        }

        /// <summary>
        /// Falls back through three sources: 굡(), then 귀() when the first is blank or whitespace,
        /// then a fixed prefix plus the numeric status. For example, when both texts are blank and
        /// the status is 503, the result is the prefix followed by "503".
        /// </summary>
        private static string DescribeError(global::궊.굓 response)
        {
            string message = response.굡();
            if (string.IsNullOrWhiteSpace(message))
            {
                message = response.귀();
            }
            if (!string.IsNullOrWhiteSpace(message))
            {
                return message;
            }
            return a.hj.굾궵() + ((int)response.굔()).ToString();
        }
    }

    internal static class IngestionFeatureFlags
    {
        /// <summary>
        /// One lock covers both cached flags, so a lookup for one flag waits while the other flag
        /// is being read.
        /// </summary>
        private static readonly object CacheLock = new object();
        /// <summary>
        /// Null means not yet read. Each flag has its own value and read time, and GetCached
        /// updates both through ref.
        /// </summary>
        private static bool? simulatorEnabled = null;
        private static DateTime simulatorCheckedAt = DateTime.MinValue;
        private static bool? nightlyAnytimeEnabled = null;
        private static DateTime nightlyAnytimeCheckedAt = DateTime.MinValue;
        /// <summary>
        /// A cached value is reused for less than this many minutes. After that, the next call
        /// reads the sources again.
        /// </summary>
        private const int CacheMinutes = 5;
        public const string SimulatorEnabledKey = "connect.ingestion.simulator.enabled";
        public const string NightlyAnytimeKey = "connect.ingestion.nightly.anytime";
        private const string ModuleName = "agente_comunicacao";
        private const string SimulatorRegistryValue = "connect_ingestion_simulador";
        private const string TestWindowRegistryValue = "connect_ingestion_janela_teste";
        private const string RegistryPath = "SOFTWARE\\Domínio Sistemas Ltda.\\DorleVex";

        public static bool IsSimulatorEnabled(MultiConexaoSybase connection)
        {
            return GetCached(connection, a.hj.굾궈(), a.hj.굾궛(), ref simulatorEnabled, ref simulatorCheckedAt);
        }

        public static bool IsNightlyAnytimeEnabled(MultiConexaoSybase connection)
        {
            return GetCached(connection, a.hj.굾궘(), a.hj.굾굓(), ref nightlyAnytimeEnabled, ref nightlyAnytimeCheckedAt);
        }

        /// <summary>
        /// Returns the cached value while it is under five minutes old. Otherwise it reads the flag
        /// again and stores the result and the current time, all while holding the lock. When the
        /// read throws, the error is logged and false is returned, and the cache is left as it was.
        /// A stale value then stays stale and is tried again on the next call.
        /// </summary>
        private static bool GetCached(MultiConexaoSybase connection, string settingKey, string registryValue, ref bool? cachedValue, ref DateTime checkedAt)
        {
            try
            {
                lock (CacheLock)
                {
                    // Age is measured with local DateTime.Now on both sides. A value read 4.9
                    // minutes ago is reused, and one read 5.0 minutes ago is read again.
                    if (cachedValue.HasValue && DateTime.Now.Subtract(checkedAt).TotalMinutes < CacheMinutes)
                    {
                        return cachedValue.Value;
                    }
                    bool value = ReadFlag(connection, settingKey, registryValue);
                    cachedValue = value;
                    checkedAt = DateTime.Now;
                    return value;
                }
            }
            catch (Exception ex)
            {
                global::궊.궕.궊(a.hj.국궊() + registryValue + a.hj.굶궡() + ex.Message, a.hj.국굔(), Guid.NewGuid().ToString(), a.hj.귀궹(), null);
                return false;
            }
        }

        /// <summary>
        /// The database setting wins whenever it holds a non-null value, even when that value is
        /// false. The registry is read only when the database gives no answer. When neither source
        /// has a value, the flag is false.
        /// </summary>
        private static bool ReadFlag(MultiConexaoSybase connection, string settingKey, string registryValue)
        {
            bool? databaseValue = ReadFromDatabase(connection, settingKey);
            if (databaseValue.HasValue)
            {
                return databaseValue.Value;
            }
            bool? registryFlag = ReadFromRegistry(registryValue);
            return registryFlag.HasValue && registryFlag.Value;
        }

        /// <summary>
        /// A null connection returns null, so the registry is used instead. Query exceptions are
        /// not caught here; they propagate to GetCached, which then returns false without trying
        /// the registry.
        /// </summary>
        private static bool? ReadFromDatabase(MultiConexaoSybase connection, string settingKey)
        {
            if (connection == null)
            {
                return null;
            }
            var manager = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = a.hj.국귀(),
                TableName = a.hj.국굡()
            };
            manager.AddArgumentsValue(a.hj.궏굵(), a.hj.국굙());
            manager.AddArgumentsValue(a.hj.궏궉(), settingKey);
            using (System.Data.DataTable table = connection.GetDataTable(manager, false))
            {
                // When no row comes back, or the value column is DBNull, the result counts as no
                // answer rather than false.
                if (table.Rows.Count == 0 || table.Rows[0][a.hj.궏궮()] == DBNull.Value)
                {
                    return null;
                }
                return ParseFlag(table.Rows[0][a.hj.궏궮()].ToString());
            }
        }

        /// <summary>
        /// Every failure becomes null: a missing key (key is null, so value is null), a missing
        /// value, or any exception while opening the key. ReadFlag then treats null as false.
        /// </summary>
        private static bool? ReadFromRegistry(string valueName)
        {
            try
            {
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(a.hj.국굶()))
                {
                    object value = key?.GetValue(valueName);
                    if (value == null)
                    {
                        return null;
                    }
                    return ParseFlag(value.ToString());
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Blank text is false. Other text is trimmed and lowercased with the invariant culture,
        /// then compared exactly with four accepted tokens. Any other value is false, so an
        /// unrecognised spelling turns the flag off.
        /// </summary>
        private static bool ParseFlag(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            string normalized = text.Trim().ToLowerInvariant();
            return normalized == a.hj.굡굶() || normalized == a.hj.국궏() || normalized == a.hj.국궸() || normalized == a.hj.국귇();
        }
    }

    internal static class EventStatusWriter
    {
        /// <summary>
        /// Status values that the three writers build into their statements as literals: 0 for
        /// pending retry, 1 for published, 2 for failed.
        /// </summary>
        private const int StatusPending = 0;
        private const int StatusPublished = 1;
        private const int StatusFailed = 2;
        /// <summary>
        /// A scheduled retry is set this many minutes after the local time of the failure.
        /// </summary>
        private const int RetryDelayMinutes = 15;
        /// <summary>
        /// ScheduleRetry marks an event failed once the attempt after the current one would reach
        /// this count.
        /// </summary>
        private const int MaxAttempts = 10;
        private const int MaxErrorLength = 2048;

        /// <summary>
        /// Writes status 1 with the HTTP status code for one event id. The text of the statement
        /// comes entirely from fixed fragments plus the status literal; only the code and the id
        /// are passed as arguments.
        /// </summary>
        public static void MarkPublished(MultiConexaoSybase connection, string eventId, int statusCode)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.hj.국굗());
            sql.Append(a.hj.국궾()).Append(StatusPublished).Append(a.hj.굙궟());
            sql.Append(a.hj.국굧());
            sql.Append(a.hj.국굘());
            sql.Append(a.hj.국궼());
            sql.Append(a.hj.국궯());
            sql.Append(a.hj.국굯());
            sql.Append(a.hj.국굾());
            var manager = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = a.hj.굾궙()
            };
            manager.AddArgumentsValue(a.hj.국국(), statusCode);
            manager.AddArgumentsValue(a.hj.국굷(), eventId);
            global::궊.궛.궊(connection, manager);
        }

        /// <summary>
        /// attempts is the event's count before this failure, read from 굗() by the sender. For
        /// example, attempts 8 gives 9, under 10, so the event gets a retry in 15 minutes. Attempts
        /// 9 gives 10, so the event is marked failed with a prefixed message. With
        /// ignoreAttemptLimit the count is skipped and the event always gets a retry.
        /// </summary>
        public static void ScheduleRetry(MultiConexaoSybase connection, string eventId, int attempts, int statusCode, string error, bool ignoreAttemptLimit = false)
        {
            if (!ignoreAttemptLimit && attempts + 1 >= MaxAttempts)
            {
                // A null error becomes an empty string here, so the failure message is at least
                // the prefix.
                MarkFailed(connection, eventId, statusCode, a.hj.국굱() + (error ?? string.Empty));
                return;
            }

            // The next attempt time is computed here and passed as an argument, not computed by
            // the database.
            DateTime nextAttempt = DateTime.Now.AddMinutes(RetryDelayMinutes);
            StringBuilder sql = new StringBuilder();
            sql.Append(a.hj.국굗());
            sql.Append(a.hj.국궾()).Append(StatusPending).Append(a.hj.굙궟());
            sql.Append(a.hj.국굧());
            sql.Append(a.hj.국굘());
            sql.Append(a.hj.국궄());
            sql.Append(a.hj.국궨());
            sql.Append(a.hj.국굾());
            var manager = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = a.hj.굾궙()
            };
            manager.AddArgumentsValue(a.hj.국국(), statusCode);
            manager.AddArgumentsValue(a.hj.국궖(), nextAttempt);
            // Truncate turns an empty or null message into null and limits long ones to
            // MaxErrorLength.
            manager.AddArgumentsValue(a.hj.귀굥(), Truncate(error));
            manager.AddArgumentsValue(a.hj.국굷(), eventId);
            global::궊.궛.궊(connection, manager);
        }

        /// <summary>
        /// Writes status 2, the status code and the truncated error for one event id. ScheduleRetry
        /// reuses it when the attempt limit is reached, and HandleResponse calls it for statuses
        /// that allow no retry.
        /// </summary>
        public static void MarkFailed(MultiConexaoSybase connection, string eventId, int statusCode, string error)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.hj.국굗());
            sql.Append(a.hj.국궾()).Append(StatusFailed).Append(a.hj.굙궟());
            sql.Append(a.hj.국굧());
            sql.Append(a.hj.국굘());
            sql.Append(a.hj.국궯());
            sql.Append(a.hj.국궨());
            sql.Append(a.hj.국굾());
            var manager = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = a.hj.굾궙()
            };
            manager.AddArgumentsValue(a.hj.국국(), statusCode);
            manager.AddArgumentsValue(a.hj.귀굥(), Truncate(error));
            manager.AddArgumentsValue(a.hj.국굷(), eventId);
            global::궊.궛.궊(connection, manager);
        }

        /// <summary>
        /// A null or empty string becomes null. Text of up to 2048 characters is returned as it is.
        /// Anything longer is cut to its first 2048 characters; for example, 3000 characters become
        /// 2048.
        /// </summary>
        private static string Truncate(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            if (text.Length <= MaxErrorLength)
            {
                return text;
            }
            return text.Substring(0, MaxErrorLength);
        }
    }

    internal static class EventQueryFilters
    {
        /// <summary>
        /// Codes that BuildExclusionFilter writes, in this order, into the exclusion condition.
        /// </summary>
        private static readonly int[] ExcludedCodes = new int[]
        {
            9996,
            9997,
            9998,
            9999
        };

        private const string ReferenceCode = "1011023120215";
        private const string Code4 = "4";
        private const string Code5 = "5";
        private const string Code6 = "6";
        private const string Code7 = "7";
        private static readonly object CacheLock = new object();
        /// <summary>
        /// Null means not yet read. Once set, even to an empty string after a failed read, the
        /// value is reused for the life of the process, and the database is never queried again.
        /// </summary>
        private static string cachedMarker = null;

        /// <summary>
        /// Builds a condition by placing the given column name between fixed fragments. The column
        /// text is inserted directly, so callers pass names built in code, as LoadCandidates does.
        /// </summary>
        public static string BuildFilter(string column)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.hj.국궷());
            sql.Append(a.hj.국귅()).Append(column).Append(a.hj.굔권());
            sql.Append(a.hj.국굜());
            sql.Append(a.hj.국궲());
            return sql.ToString();
        }

        /// <summary>
        /// When the simulator flag is on, a fixed fragment is returned and the column is not used.
        /// Otherwise the column is placed between a different set of fragments.
        /// </summary>
        public static string BuildFilter(string column, bool simulatorEnabled)
        {
            if (simulatorEnabled)
            {
                return a.hj.국궰();
            }
            StringBuilder sql = new StringBuilder();
            sql.Append(a.hj.국궥());
            sql.Append(a.hj.국궞()).Append(column).Append(a.hj.굔권());
            sql.Append(a.hj.국궣());
            return sql.ToString();
        }

        /// <summary>
        /// Writes the column, an opening fragment, and then each excluded code with the separator
        /// fragment between codes but not after the last, followed by a closing fragment.
        /// </summary>
        public static string BuildExclusionFilter(string column)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(column).Append(a.hj.국굦());
            for (int index = 0; index < ExcludedCodes.Length; index++)
            {
                if (index > 0)
                {
                    sql.Append(a.hj.굙궟());
                }
                sql.Append(ExcludedCodes[index]);
            }
            sql.Append(a.hj.굔궋());
            return sql.ToString();
        }

        /// <summary>
        /// The machine check runs first, so the database marker is read only when the machine check
        /// fails.
        /// </summary>
        public static bool IsTestEnvironment(MultiConexaoSybase connection)
        {
            return IsTestMachine() || IsTestDatabase(connection);
        }

        private static bool IsTestMachine()
        {
            // A null value counts as an empty string. Surrounding whitespace is trimmed before the
            // exact, case-sensitive comparison.
            return (global::궊.궙.굙귁 ?? string.Empty).Trim().Equals(a.hj.국굴());
        }

        /// <summary>
        /// Compares the one-character marker with four fixed values. An empty marker matches none
        /// of them unless one of them is itself empty.
        /// </summary>
        private static bool IsTestDatabase(MultiConexaoSybase connection)
        {
            string marker = GetCachedMarker(connection);
            return marker.Equals(a.hj.국귆()) || marker.Equals(a.hj.국굠()) || marker.Equals(a.hj.국궧()) || marker.Equals(a.hj.국궍());
        }

        /// <summary>
        /// The check and the assignment both happen under the lock, so concurrent first calls read
        /// the marker only once.
        /// </summary>
        private static string GetCachedMarker(MultiConexaoSybase connection)
        {
            lock (CacheLock)
            {
                if (cachedMarker != null)
                {
                    return cachedMarker;
                }
                cachedMarker = ReadMarker(connection);
                return cachedMarker;
            }
        }

        /// <summary>
        /// A null connection, no row, a DBNull value or an empty transformed result all give an
        /// empty string. An exception is logged and also gives an empty string, which
        /// GetCachedMarker then keeps.
        /// </summary>
        private static string ReadMarker(MultiConexaoSybase connection)
        {
            if (connection == null)
            {
                return string.Empty;
            }
            try
            {
                var manager = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = a.hj.국궫(),
                    TableName = a.hj.국궎()
                };
                using (System.Data.DataTable table = connection.GetDataTable(manager, false))
                {
                    if (table.Rows.Count == 0 || table.Rows[0][a.hj.굧귃()] == DBNull.Value)
                    {
                        return string.Empty;
                    }
                    string value = table.Rows[0][a.hj.굧귃()].ToString();
                    // This assignment is made just before the value is passed to 궊.궹.궊, and that
                    // call's result replaces the value read from the row.
                    global::궊.궹.귀굞 = global::귀.귀귍.궄();
                    value = global::궊.궹.궊(value);
                    if (string.IsNullOrEmpty(value))
                    {
                        return string.Empty;
                    }
                    // Only the first character of the transformed value is kept, and
                    // IsTestDatabase compares that single character.
                    return value.Substring(0, 1);
                }
            }
            catch (Exception ex)
            {
                global::궊.궕.궊(a.hj.국굫() + ex.Message, a.hj.국귁(), Guid.NewGuid().ToString(), a.hj.귀궹(), null);
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Plain counters for one run, with no locking. Save reads them but does not reset them, so a
    /// second Save on the same instance writes the running totals again.
    /// </summary>
    internal class IngestionMetrics
    {
        public const string ReceivedMetric = "cdm.ingestao.evento.recebido.total";
        public const string PublishedMetric = "cdm.ingestao.evento.publicado.total";
        public const string DuplicateMetric = "cdm.ingestao.evento.duplicado.total";
        public const string ErrorMetric = "cdm.ingestao.evento.erro.total";
        public const string NightlyCancelledMetric = "cdm.ingestao.evento.noturno_cancelado.total";
        public const string WithdrawalMetric = "cdm.ingestao.evento.arrependimento.total";
        public const string MonitorEnqueuedMetric = "cdm.ingestao.evento.monitor_enfileirado.total";
        public const string CompanyCompletedMetric = "cdm.ingestao.carga.empresa_concluida.total";
        public const string CompanyExhaustedMetric = "cdm.ingestao.carga.empresa_esgotada.total";
        public const string LatencyMetric = "cdm.ingestao.evento.latencia.ms";
        private const string ServiceName = "dominio-contabil-tm";
        private const string MetricSource = "ingestao_esocial";
        private int received;
        private int published;
        private int duplicate;
        private int errors;
        private int nightlyCancelled;
        private int withdrawals;
        private int monitorEnqueued;
        private int companiesCompleted;
        private int companiesExhausted;
        /// <summary>
        /// Total and maximum milliseconds across all RecordLatency calls; latencyEvents counts
        /// those calls, which is one per batch.
        /// </summary>
        private long latencyTotalMs;
        private long latencyMaxMs;
        private int latencyEvents;

        public void IncrementReceived()
        {
            received++;
        }

        public void IncrementPublished()
        {
            published++;
        }

        public void IncrementDuplicate()
        {
            duplicate++;
        }

        public void IncrementError()
        {
            errors++;
        }

        /// <summary>
        /// Zero and negative counts are ignored, so these totals never go down. The same rule
        /// applies to AddWithdrawals and AddMonitorEnqueued.
        /// </summary>
        public void AddNightlyCancelled(int count)
        {
            if (count > 0)
            {
                nightlyCancelled += count;
            }
        }

        public void AddWithdrawals(int count)
        {
            if (count > 0)
            {
                withdrawals += count;
            }
        }

        public void AddMonitorEnqueued(int count)
        {
            if (count > 0)
            {
                monitorEnqueued += count;
            }
        }

        public void IncrementCompanyCompleted()
        {
            companiesCompleted++;
        }

        public void IncrementCompanyExhausted()
        {
            companiesExhausted++;
        }

        /// <summary>
        /// Adds to the total, counts the call and keeps the largest value seen. Because
        /// latencyMaxMs starts at 0, a first call of 0 ms leaves the maximum at 0.
        /// </summary>
        public void RecordLatency(long elapsedMs)
        {
            latencyTotalMs += elapsedMs;
            latencyEvents++;
            if (elapsedMs > latencyMaxMs)
            {
                latencyMaxMs = elapsedMs;
            }
        }

        /// <summary>
        /// True when any counter is positive, so a run with no activity writes no record.
        /// </summary>
        private bool HasData()
        {
            return received > 0 || published > 0 || duplicate > 0 || errors > 0 || nightlyCancelled > 0 || withdrawals > 0 || monitorEnqueued > 0 || companiesCompleted > 0 || companiesExhausted > 0 || latencyEvents > 0;
        }

        /// <summary>
        /// Integer division that truncates; for example, 250 ms over 3 calls gives 83. With no
        /// calls it returns 0, which avoids dividing by zero.
        /// </summary>
        private long AverageLatency()
        {
            if (latencyEvents <= 0)
            {
                return 0;
            }
            return latencyTotalMs / latencyEvents;
        }

        /// <summary>
        /// Returns without writing when the connection is null or nothing was counted. Otherwise it
        /// serializes every counter, each with its metric name, plus the latency average, maximum
        /// and count, into one JSON payload. That payload is written with the local time. Any
        /// failure is logged and not rethrown, so a metrics error never stops the caller.
        /// </summary>
        public void Save(MultiConexaoSybase connection)
        {
            try
            {
                if (connection == null || !HasData())
                {
                    return;
                }
                string payload = Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    service = a.hj.국귉(),
                    timestamp = DateTime.Now,
                    counters = new
                    {
                        received = new { name = a.hj.국굻(), value = received },
                        published = new { name = a.hj.국굲(), value = published },
                        duplicate = new { name = a.hj.국궻(), value = duplicate },
                        error = new { name = a.hj.국궽(), value = errors },
                        nightlyCancelled = new { name = a.hj.국궡(), value = nightlyCancelled },
                        withdrawal = new { name = a.hj.국궁(), value = withdrawals },
                        monitorEnqueued = new { name = a.hj.국굳(), value = monitorEnqueued },
                        companyCompleted = new { name = a.hj.국궦(), value = companiesCompleted },
                        companyExhausted = new { name = a.hj.국굤(), value = companiesExhausted },
                        latency = new { name = a.hj.국귐(), averageMs = this.AverageLatency(), maxMs = latencyMaxMs, events = latencyEvents }
                    }
                });

                var manager = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = a.hj.국궶(),
                    TableName = a.hj.국굩()
                };
                manager.AddArgumentsValue(a.hj.굶귆(), a.hj.국굛());
                manager.AddArgumentsValue(a.hj.국귑(), payload);
                global::궊.궛.궊(connection, manager);
            }
            catch (Exception ex)
            {
                global::궊.궕.궊(a.hj.국궪() + ex.Message, a.hj.국굮(), Guid.NewGuid().ToString(), a.hj.귀궹(), null);
            }
        }
    }

    internal static class MonitorEventEnqueuer
    {
        private const int StatePending = 0;
        private const int StateProcessed = 1;
        private const int StateQueued = 2;
        private const int MaxRows = 500;

        /// <summary>
        /// Loads up to MaxRows candidate rows and tries each row on its own. A row whose conversion
        /// returns null is skipped without counting. A row that throws is logged, and the loop goes
        /// on to the next row. Only rows actually inserted add to monitorEnqueued.
        /// </summary>
        public static void EnqueuePending(MultiConexaoSybase connection, IngestionMetrics metrics)
        {
            if (connection == null)
            {
                return;
            }
            // The DataTable comes from LoadCandidates and is disposed here once every row has been
            // handled.
            using (System.Data.DataTable table = LoadCandidates(connection))
            {
                foreach (System.Data.DataRow row in table.Rows)
                {
                    try
                    {
                        string eventId = Convert.ToString(row[a.hj.국굷()]);
                        DateTime? eventDate = ReadDate(row, a.hj.국궳());
                        string eventData = Convert.ToString(row[a.hj.국굸()]);
                        굔궸 monitorEvent = 굔굱.궊(eventDate, eventData);
                        if (monitorEvent == null)
                        {
                            continue;
                        }
                        InsertMonitorEvent(connection, eventId, monitorEvent);
                        metrics.AddMonitorEnqueued(1);
                    }
                    catch (Exception ex)
                    {
                        global::궊.궕.궊(a.hj.국굝() + ex.Message, a.hj.국궹(), Guid.NewGuid().ToString(), a.hj.귀궹(), null);
                    }
                }
            }
        }

        /// <summary>
        /// The row limit is written into the statement. The four filter conditions, including the
        /// simulator condition chosen by the cached flag, are each wrapped between the same opening
        /// and closing fragments.
        /// </summary>
        private static System.Data.DataTable LoadCandidates(MultiConexaoSybase connection)
        {
            bool simulatorEnabled = IngestionFeatureFlags.IsSimulatorEnabled(connection);
            StringBuilder sql = new StringBuilder();
            sql.Append(a.hj.굾귎()).Append(MaxRows).Append(a.hj.굔권());
            sql.Append(a.hj.국굺());
            sql.Append(a.hj.국궟());
            sql.Append(a.hj.국궗()).Append(a.hj.국굚()).Append(a.hj.국굟());
            sql.Append(a.hj.국구()).Append(1).Append(a.hj.굔권());
            sql.Append(a.hj.국굞()).Append(a.hj.국궬()).Append(a.hj.국굟());
            sql.Append(a.hj.국귋());
            sql.Append(a.hj.국귒());
            sql.Append(a.hj.국굿());
            sql.Append(a.hj.국궩());
            sql.Append(a.hj.국궺());
            sql.Append(a.hj.국궕());
            sql.Append(a.hj.국궃()).Append(a.hj.국굚()).Append(a.hj.국굟());
            sql.Append(a.hj.국귃());
            sql.Append(a.hj.국궱());
            sql.Append(a.hj.궯궅()).Append(EventQueryFilters.BuildFilter(a.hj.국궐())).Append(a.hj.굔권());
            sql.Append(a.hj.궯궅()).Append(EventQueryFilters.BuildFilter(a.hj.국궐(), simulatorEnabled)).Append(a.hj.굔권());
            sql.Append(a.hj.궯궅()).Append(EventQueryFilters.BuildExclusionFilter(a.hj.국궐())).Append(a.hj.굔권());
            sql.Append(a.hj.궯궅()).Append(굔굔.궊(a.hj.국궐())).Append(a.hj.굔권());
            sql.Append(a.hj.국귄());
            var manager = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = a.hj.굾궙()
            };
            return connection.GetDataTable(manager, false);
        }

        /// <summary>
        /// The queued state 2 and the pending value 0 are written as literals into the statement.
        /// Three fields of monitorEvent and the event id are passed as arguments.
        /// </summary>
        private static void InsertMonitorEvent(MultiConexaoSybase connection, string eventId, 굔궸 monitorEvent)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(a.hj.국궴());
            sql.Append(a.hj.국굖());
            sql.Append(a.hj.국궑());
            sql.Append(a.hj.국굣());
            sql.Append(a.hj.국궂());
            sql.Append(a.hj.국궒());
            sql.Append(a.hj.국궭());
            sql.Append(a.hj.국군());
            sql.Append(a.hj.국귂()).Append(2).Append(a.hj.굙궟());
            sql.Append(a.hj.국굢());
            sql.Append(a.hj.국굪());
            sql.Append(a.hj.국귊());
            sql.Append(a.hj.국궇());
            sql.Append(a.hj.국궀());
            sql.Append(a.hj.국굵()).Append(0).Append(a.hj.국궠());
            sql.Append(a.hj.굾궜());
            sql.Append(a.hj.국굾());
            var manager = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = a.hj.굾궙()
            };
            manager.AddArgumentsValue(a.hj.국궉(), monitorEvent.굛굶);
            manager.AddArgumentsValue(a.hj.국굼(), monitorEvent.굛궏);
            manager.AddArgumentsValue(a.hj.국궮(), monitorEvent.굛궸);
            manager.AddArgumentsValue(a.hj.국굷(), eventId);
            global::궊.궛.궊(connection, manager);
        }

        /// <summary>
        /// Null and DBNull become null. Any other value goes through Convert.ToDateTime, which
        /// throws for values it cannot convert; EnqueuePending then logs that exception for the
        /// row.
        /// </summary>
        private static DateTime? ReadDate(System.Data.DataRow row, string column)
        {
            object value = row[column];
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            return Convert.ToDateTime(value);
        }
    }
}
