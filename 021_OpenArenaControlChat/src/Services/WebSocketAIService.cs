using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using OpenArenaControlChat.Models;
using OpenArenaControlChat.Helpers;

namespace OpenArenaControlChat.Services
{
    /// <summary>
    /// Serviço WebSocket para IA (Versão Inteligente)
    /// </summary>
    public class WebSocketAIService : IDisposable
    {
        /// <summary>
        /// Built once in the constructor from the string returned by a.p.쩐() with the token
        /// appended, and reused on every reconnect.
        /// </summary>
        private readonly string _url;
        private readonly string _workflowId;
        /// <summary>
        /// May be null; then the conversation id, the history payload and the recording of the
        /// exchange are all skipped.
        /// </summary>
        private readonly ChatHistory _chatHistory;
        /// <summary>
        /// Replaced on each reconnect and set to null after a failed connect or a disconnect, so
        /// every use has to tolerate null.
        /// </summary>
        private ClientWebSocket _webSocket;
        /// <summary>
        /// Count 1 and maximum 1, so only one connect or disconnect runs at a time; SendQueryAsync
        /// itself does not take it.
        /// </summary>
        private readonly SemaphoreSlim _semaphore;
        private bool _isConnected;
        private bool _disposed;

        /// <summary>
        /// Both checks are needed: the flag stays true when the peer drops the socket without a
        /// Close frame, but the socket's own State then is no longer Open.
        /// </summary>
        public bool IsConnected => _isConnected && _webSocket != null && _webSocket.State == WebSocketState.Open;

        /// <summary>
        /// Nothing is opened here; the first ConnectAsync or SendQueryAsync call opens the socket.
        /// </summary>
        public WebSocketAIService(string token, string workflowId, ChatHistory chatHistory)
        {
            _url = a.p.쩐() + token;
            _workflowId = workflowId;
            _chatHistory = chatHistory;
            _semaphore = new SemaphoreSlim(1, 1);
        }

        /// <summary>
        /// Conecta ao WebSocket
        /// </summary>
        public async Task<bool> ConnectAsync(CancellationToken cancellationToken = default)
        {
            // Dispose disposes the semaphore, so this check returns before WaitAsync would touch
            // it.
            if (_disposed)
                return false;

            // The wait sits outside the try so that Release in finally runs only after a
            // successful wait; a cancelled wait throws to the caller.
            await _semaphore.WaitAsync(cancellationToken);

            try
            {
                // Another caller may have connected while this one waited, so the state is checked
                // again under the lock.
                if (IsConnected)
                    return true;

                // A ClientWebSocket cannot be reopened once closed or aborted, so the old instance
                // is disposed and a new one is created.
                if (_webSocket != null)
                    _webSocket.Dispose();

                _webSocket = new ClientWebSocket();

                // A malformed address makes the Uri constructor throw, and that is handled below
                // like any failed handshake.
                await _webSocket.ConnectAsync(new Uri(_url), cancellationToken);
                _isConnected = true;

                return true;
            }
            catch (Exception)
            {
                // Any failure, including cancellation during the handshake, ends here and returns
                // false instead of throwing.
                _isConnected = false;
                if (_webSocket != null)
                {
                    _webSocket.Dispose();
                    _webSocket = null;
                }
                return false;
            }
            finally
            {
                 _semaphore.Release();
            }
        }

        /// <summary>
        /// Desconecta do WebSocket
        /// </summary>
        public async Task DisconnectAsync(CancellationToken cancellationToken = default)
        {
            if (_disposed)
                return;

            await _semaphore.WaitAsync(cancellationToken);

            try
            {
                // Cleared first, so IsConnected reads false even if the close below fails.
                _isConnected = false;

                // The close handshake is tried only on an open socket. Its errors are ignored so
                // that the socket is still disposed.
                if (_webSocket != null && _webSocket.State == WebSocketState.Open)
                {
                    try
                    {
                        await _webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, a.p.쨥쩗(), cancellationToken);
                    }
                    catch { }
                }

                if (_webSocket != null)
                {
                    _webSocket.Dispose();
                    _webSocket = null;
                }
            }
            finally
            {
                 _semaphore.Release();
            }
        }

        /// <summary>
        /// Envia query e recebe resposta
        /// </summary>
        public async Task<QueryResponse> SendQueryAsync(
            string message,
            CancellationToken cancellationToken = default,
            bool isPersistenceAllowed = true)
        {
            try
            {
                // Connects on demand. If that fails, an error response with a fresh id is returned
                // and nothing is sent.
                if (!IsConnected)
                {
                    var connected = await ConnectAsync(cancellationToken);
                    if (!connected)
                    {
                        return new QueryResponse
                        {
                            Success = false,
                            ErrorMessage = a.p.쨥쨓(),
                            ResponseId = Guid.NewGuid().ToString(),
                            Timestamp = DateTime.Now
                        };
                    }
                }

                // Built before the exchange is recorded, so the request carries the history's
                // conversation id and history list as they stood before this query.
                var sendMessage = BuildSendMessage(_workflowId, message, isPersistenceAllowed);
                var byteContent = Encoding.UTF8.GetBytes(sendMessage);
                // Sent as a single complete text frame (endOfMessage is true).
                await _webSocket.SendAsync(new ArraySegment<byte>(byteContent), WebSocketMessageType.Text, true, cancellationToken);

                string fullResponse = a.p.쩢();
                string conversationId = null;
                // Stays empty if no cost block arrives, for example when the peer closes first;
                // CalculateTotalTokens then yields 0.
                var costTracker = new Dictionary<string, object>();
                var hasReceivedCostTracker = false;

                // Ends after a message with a cost block, once the socket is no longer open, or
                // when cancellation is seen between messages. Cancellation inside ReceiveAsync
                // surfaces as an exception that the catch below handles.
                while (!hasReceivedCostTracker && IsConnected && !cancellationToken.IsCancellationRequested)
                {
                    // Fragments are read into a buffer of 8192 bytes and collected until the end
                    // of the message, then decoded as one UTF-8 chunk.
                    var rcvBuffer = new byte[8192];
                    var result = await _webSocket.ReceiveAsync(new ArraySegment<byte>(rcvBuffer), cancellationToken);
                    var messageStream = new MemoryStream();
                    messageStream.Write(rcvBuffer, 0, result.Count);
                    // Keeps reading fragments until the message ends or a Close frame arrives in
                    // the middle of it.
                    while (!result.EndOfMessage && result.MessageType != WebSocketMessageType.Close)
                    {
                        result = await _webSocket.ReceiveAsync(new ArraySegment<byte>(rcvBuffer), cancellationToken);
                        messageStream.Write(rcvBuffer, 0, result.Count);
                    }
                    
                    // Binary messages are read but ignored, and the loop goes on.
                    if (result.MessageType == WebSocketMessageType.Text)
                    {
                        string content = Encoding.UTF8.GetString(messageStream.ToArray());
                        
                        if (!string.IsNullOrEmpty(content))
                        {
                            var resultMessage = ParseMessage(content);
                            // Each text message's answer is appended; a message without one adds
                            // nothing, since concatenating null adds an empty string.
                            fullResponse += resultMessage.Answer;

                            // A later non-empty conversation id overwrites an earlier one.
                            if (!string.IsNullOrEmpty(resultMessage.ConversationId))
                                conversationId = resultMessage.ConversationId;

                            // A cost block marks the final message: its counts replace the empty
                            // dictionary and the loop stops.
                            if (resultMessage.CostTracker != null)
                            {
                                costTracker = resultMessage.CostTracker;
                                hasReceivedCostTracker = true;
                            }
                        }
                    }
                    else if (result.MessageType == WebSocketMessageType.Close)
                    {
                        // If the peer closes, the loop ends and whatever was gathered so far is
                        // still recorded and returned with Success true.
                        _isConnected = false;
                        break;
                    }
                }

                // Called even when no message carried a conversation id. The history stores the
                // raw concatenated reply, while the returned Message is the cleaned text.
                if (_chatHistory != null)
                    _chatHistory.SetConversationId(conversationId);

                // Adiciona ao histórico
                if (_chatHistory != null)
                    _chatHistory.AddMessage(message, fullResponse);

                // TokensUsed is the sum of the two counts read from the cost block, or 0 when none
                // arrived.
                return new QueryResponse
                {
                    Success = true,
                    Message = CleanResponse(fullResponse),
                    ResponseId = Guid.NewGuid().ToString(),
                    Timestamp = DateTime.Now,
                    Metadata = new ResponseMetadata
                    {
                        ResponseTime = 0,
                        TokensUsed = CalculateTotalTokens(costTracker),
                        Model = a.p.쩢()
                    }
                };
            }
            catch (Exception ex)
            {
                // Any exception, including one from ConnectAsync or from cancellation, is reported
                // as the a.p.쨥쨻() text followed by the exception message.
                return new QueryResponse
                {
                    Success = false,
                    ErrorMessage = a.p.쨥쨻() + ex.Message,
                    ResponseId = Guid.NewGuid().ToString(),
                    Timestamp = DateTime.Now
                };
            }
        }

        /// <summary>
        /// Constrói a mensagem de envio
        /// </summary>
        private string BuildSendMessage(string workflowId, string query, bool isPersistenceAllowed)
        {
            // Null when there is no history; otherwise whatever id the history holds at this
            // moment.
            var conversationId = _chatHistory?.ConversationId;

            var sendMessage = new WebSocketSendMessage
            {
                action = a.p.쨅(),
                workflow_id = workflowId,
                query = query,
                is_persistence_allowed = isPersistenceAllowed,
                conversation_id = conversationId,
                chat_history = _chatHistory?.chat_history
            };

            return JsonHelper.SerializeObject(sendMessage);
        }

        /// <summary>
        /// Analisa a mensagem recebida
        /// </summary>
        private WebSocketMessageResult ParseMessage(string content)
        {
            // Fields stay at their defaults when a key is absent. Any exception is swallowed, so a
            // malformed message simply contributes nothing.
            var result = new WebSocketMessageResult();

            try
            {
                // Text before the first '{' is skipped, and a message with no '{' yields an empty
                // result.
                var jsonStart = content.IndexOf('{');
                if (jsonStart >= 0)
                {
                    var jsonPart = content.Substring(jsonStart);
                    // Each key is searched separately across the rest of the text, and its first
                    // occurrence wins, even if it sits inside a nested object.
                    var message = ExtractJsonValue(jsonPart, a.p.쨷());
                    
                    if (!string.IsNullOrEmpty(message))
                    {
                        result.Answer = message;
                    }

                    // The cost value is read as a nested object, which ExtractJsonValue returns
                    // with its braces, and is then scanned again for its counts.
                    var costTracker = ExtractJsonValue(jsonPart, a.p.쩰());
                    if (!string.IsNullOrEmpty(costTracker))
                    {
                        result.CostTracker = ParseCostTracker(costTracker);
                    }

                    var conversationId = ExtractJsonValue(jsonPart, a.p.쩸());
                    if (!string.IsNullOrEmpty(conversationId))
                    {
                        result.ConversationId = conversationId;
                    }
                }
            }
            catch (Exception)
            {
                // Ignora erros
            }

            return result;
        }

        /// <summary>
        /// Extrai informações do cost_tracker
        /// </summary>
        private Dictionary<string, object> ParseCostTracker(string json)
        {
            // A key is added only if it is found. One try covers all three parses, so the first
            // failure stops the rest but keeps what was already added. For example, if the first
            // count reads "12" and the second reads "abc", the dictionary holds only the first.
            var result = new Dictionary<string, object>();
            try
            {
                var inputTokens = ExtractJsonValue(json, a.p.쩓());
                var outputTokens = ExtractJsonValue(json, a.p.쨋());
                var cost = ExtractJsonValue(json, a.p.쩟());

                if (!string.IsNullOrEmpty(inputTokens))
                    result[a.p.쩓()] = int.Parse(inputTokens, CultureInfo.InvariantCulture);

                if (!string.IsNullOrEmpty(outputTokens))
                    result[a.p.쨋()] = int.Parse(outputTokens, CultureInfo.InvariantCulture);

                // Invariant culture makes "0.5" parse the same on a machine whose decimal
                // separator is a comma.
                if (!string.IsNullOrEmpty(cost))
                    result[a.p.쩟()] = double.Parse(cost, CultureInfo.InvariantCulture);
            }
            catch (Exception) { }

            return result;
        }

        /// <summary>
        /// Calcula tokens totais
        /// </summary>
        private int CalculateTotalTokens(Dictionary<string, object> costTracker)
        {
            // Missing keys count as zero. For example, counts of 120 and 45 give 165.
            int total = 0;
            if (costTracker.ContainsKey(a.p.쩓()))
                total += Convert.ToInt32(costTracker[a.p.쩓()]);
            
            if (costTracker.ContainsKey(a.p.쨋()))
                total += Convert.ToInt32(costTracker[a.p.쨋()]);
            
            return total;
        }

        /// <summary>
        /// Extrai valor do JSON manualmente
        /// </summary>
        private string ExtractJsonValue(string checkStr, string keyName)
        {
            // Finds the first occurrence of the key wrapped in a.p.짿() on both sides, then reads
            // the value after the next colon. Any exception returns null.
            try
            {
                var target = a.p.짿() + keyName + a.p.짿(); 
                var index = checkStr.IndexOf(target);
                if (index == -1) return null;

                var colonIndex = checkStr.IndexOf(':', index);
                if (colonIndex == -1) return null;

                int valueStart = colonIndex + 1;
                // Only spaces and tabs are skipped. If a newline follows the colon, the
                // plain-value branch stops at once and returns an empty string.
                while (valueStart < checkStr.Length && (checkStr[valueStart] == ' ' || checkStr[valueStart] == '\t'))
                    valueStart++;

                if (valueStart >= checkStr.Length) return null;

                // A string value comes back without its surrounding quotes and with escapes left
                // as written. A backslash skips the next character, so an escaped quote does not
                // end the value.
                if (checkStr[valueStart] == '\"')
                {
                    valueStart++;
                    var closeQuote = valueStart;
                    while (closeQuote < checkStr.Length && checkStr[closeQuote] != '\"')
                    {
                        if (checkStr[closeQuote] == '\\') closeQuote++;
                        closeQuote++;
                    }
                    // An unterminated string returns null.
                    if (closeQuote >= checkStr.Length) return null;
                    return checkStr.Substring(valueStart, closeQuote - valueStart);
                }

                // For an object value, nesting depth is counted until the matching close brace,
                // and the result includes both braces. If the braces never balance, the rest of
                // the text is returned.
                if (checkStr[valueStart] == '{')
                {
                    var braceCount = 1;
                    var i = valueStart + 1;
                    while (i < checkStr.Length && braceCount > 0)
                    {
                        if (checkStr[i] == '{') braceCount++;
                        else if (checkStr[i] == '}') braceCount--;
                        i++;
                    }
                    return checkStr.Substring(valueStart, i - valueStart);
                }

                // Numbers, true, false and null run up to the next comma, closing brace or newline
                // and are then trimmed; for example, ": 42}" gives "42".
                var endIndex = valueStart;
                while (endIndex < checkStr.Length && checkStr[endIndex] != ',' && checkStr[endIndex] != '}' && checkStr[endIndex] != '\n')
                    endIndex++;

                return checkStr.Substring(valueStart, endIndex - valueStart).Trim();
            }
            catch
            {
                return null;
            }
        }

        private string CleanResponse(string content)
        {
            // Null or empty input returns the a.p.쩝() string.
            if (string.IsNullOrEmpty(content))
                return a.p.쩝();

            try
            {
                // Must run before decoding: RemoveThoughts splits lines on a.p.쨇(), the same
                // string the first replacement produces.
                content = content.Replace(a.p.쨿(), a.p.쨇())
                        .Replace(a.p.쨚(), a.p.짿());

                content = DecodeUnicode(content);
                return content.Trim();
            }
            catch (Exception)
            {
                // Returns the content as transformed up to the point where the exception occurred.
                return content;
            }
        }

        private string DecodeUnicode(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            // Marked sections and lines are removed before any escapes are decoded.
            text = RemoveThoughts(text);

            var result = new StringBuilder();
            
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\' && i + 5 < text.Length && text[i + 1] == 'u')
                {
                    // Invalid hex makes Convert throw; then only the backslash is copied and the
                    // scan continues with the next character.
                    string hex = text.Substring(i + 2, 4);
                    try
                    {
                        int code = Convert.ToInt32(hex, 16);
                        
                        if (code >= 0xD800 && code <= 0xDBFF && i + 11 < text.Length && 
                            text[i + 6] == '\\' && text[i + 7] == 'u')
                        {
                            string hex2 = text.Substring(i + 8, 4);
                            try
                            {
                                int code2 = Convert.ToInt32(hex2, 16);
                                if (code2 >= 0xDC00 && code2 <= 0xDFFF)
                                {
                                    char emojiChar1 = (char)code;
                                    char emojiChar2 = (char)code2;
                                    result.Append(emojiChar1);
                                    result.Append(emojiChar2);
                                    // Skips the rest of the 12-character pair; the loop's own
                                    // increment consumes the last character.
                                    i += 11;
                                    continue;
                                }
                            }
                            catch { }
                        }
                        
                        // Lone surrogates and ordinary code units are appended as one char, and i
                        // += 5 together with the loop increment consumes all six characters.
                        result.Append((char)code);
                        i += 5;
                    }
                    catch
                    {
                        result.Append(text[i]);
                    }
                }
                else
                {
                    result.Append(text[i]);
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Two passes cut out sections that open with one of two a.p markers and close with a
        /// shared end marker. Then lines starting with another a.p string are dropped.
        /// </summary>
        private string RemoveThoughts(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            // Repeats until no start marker remains, so each section is removed in turn.
            while (true)
            {
                var thoughtStart = text.IndexOf(a.p.쨳());
                if (thoughtStart == -1) break;

                var cleanupStart = thoughtStart;
                // If the two characters just before the marker equal a.p.쨣(), they are cut as
                // well.
                if (thoughtStart >= 2 && text.Substring(thoughtStart - 2, 2) == a.p.쨣())
                {
                    cleanupStart = thoughtStart - 2;
                }

                // The end search starts 7 characters past the start, and the cut resumes 3
                // characters past the end marker's index. For example, with a start at 10 and an
                // end at 30, characters 0–9 and 33 onward are kept.
                var thoughtEnd = text.IndexOf(a.p.쨠(), thoughtStart + 7);
                if (thoughtEnd == -1)
                {
                    // A section that is never closed removes everything from its start to the end
                    // of the text.
                    text = text.Substring(0, cleanupStart);
                    break;
                }
                
                var before = text.Substring(0, cleanupStart);
                var after = text.Substring(thoughtEnd + 3);
                text = before + after;
            }
            
             // Same rules as the first pass, with a different start marker and the same end
             // marker.
             while (true)
            {
                var msgStart = text.IndexOf(a.p.쩫());
                if (msgStart == -1) break;
                
                var cleanupStart = msgStart;
                if (msgStart >= 2 && text.Substring(msgStart - 2, 2) == a.p.쨣())
                {
                    cleanupStart = msgStart - 2;
                }

                var msgClose = text.IndexOf(a.p.쨠(), msgStart + 7);
                if (msgClose == -1)
                {
                    text = text.Substring(0, cleanupStart);
                    break;
                }
                
                var before = text.Substring(0, cleanupStart);
                var after = text.Substring(msgClose + 3);
                text = before + after;
            }

            // Lines whose text after leading whitespace starts with a.p.쨜() are dropped. Kept
            // lines are rejoined with AppendLine, so the separator becomes Environment.NewLine.
            var lines = text.Split(new[] { a.p.쨇() }, StringSplitOptions.None);
            var sb = new StringBuilder();
            foreach (var line in lines)
            {
                var trimmedStart = line.TrimStart(); 
                if (!trimmedStart.StartsWith(a.p.쨜()))
                {
                    if (sb.Length > 0)
                        sb.AppendLine();
                    
                    sb.Append(line);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Libera recursos
        /// </summary>
        public void Dispose()
        {
            // Guarded so that a second Dispose does nothing.
            if (!_disposed)
            {
                try
                {
                    // Waits at most 5 seconds and ignores errors. _disposed is set only
                    // afterwards, because DisconnectAsync returns immediately once it is true.
                    DisconnectAsync().Wait(5000);
                }
                catch { }

                _disposed = true;

                // The semaphore is disposed last, after the disconnect has released it.
                if (_semaphore != null)
                    _semaphore.Dispose();
            }
        }
    }
}
