/*
 * Wraps a managed client WebSocket that exchanges JSON SocketMessage objects with a server and
 * reports everything through delegates given to the constructor. StartAsync connects with a token
 * in the query string and an optional proxy, sends an offset from a callback, then stays in
 * Receive. Receive rebuilds each message from its frames, sorts it by code and type, hands it to
 * the matching callback and in most cases sends an ACKNOWLEDGE back. When the loop ends or a start
 * fails, and StopAsync has not set the stop flag, the code waits a minute and starts again.
 */
using Newtonsoft.Json;
using OnvioMessengerCommons.Models;
using SyleTor.Converter;
using SyleTor.Model;
using SyleTor.Model.Enums;
using SyleTor.Util;
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.WebSockets;
using System.Net.WebSockets.Managed;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SyleTor.WebSocket
{
    public class DranenexWebSocket
    {
        /// <summary>
        /// These delegates are the only outputs of the class: message data, errors and raw text
        /// reach the caller through them, not through return values.
        /// </summary>
        public delegate void ActionCallback(DranenexChatbotMessage returnMessage, Guid messageUuid, DateTime receivedAt, MessageStatus messageStatus);

        public delegate void ErroCallback(string erro);

        public delegate void GeneralCallback(string returnMessage);

        public delegate void DranenexParametrosWebSocketCallback(SocketMessage returnMessage);

        /// <summary>
        /// Supplies the time sent in the OFFSET message on each connection; returning
        /// default(DateTime) skips that message.
        /// </summary>
        public delegate DateTime GetOffsetCallBack();

        public delegate void NotificationCallback(dynamic notificationList);

        public delegate void ProcessStatusCodeMessageCallback(SocketMessage returnMessage);

        public DranenexWebSocket(OnvioMessengerConfiguration configuration, ErroCallback erroReturn, GeneralCallback generalReturn,
            ActionCallback actionReturn, GetOffsetCallBack getOffset, NotificationCallback notificationReturn,
            ProcessStatusCodeMessageCallback processStatusCodeMessageError, DranenexParametrosWebSocketCallback dranenexParametrosWebSocketCallback)
        {
            CommunicationConfiguration = configuration;
            ErroReturn = erroReturn;
            GeneralReturn = generalReturn;
            ActionReturn = actionReturn;
            GetOffset = getOffset;
            NotificationReturn = notificationReturn;
            ProcessStatusCodeMessage = processStatusCodeMessageError;
            // One token source is created per instance and shared by every connect, send and
            // receive; once StopAsync cancels it, later operations on this instance get a
            // cancelled token.
            WebSocketCancellationTokenSource = new CancellationTokenSource();
            WebSocketCancellationToken = WebSocketCancellationTokenSource.Token;
            DranenexParametrosWebSocket = dranenexParametrosWebSocketCallback;
        }

        private ActionCallback ActionReturn { get; set; }

        private OnvioMessengerConfiguration CommunicationConfiguration { get; set; }

        private ErroCallback ErroReturn { get; set; }

        private GeneralCallback GeneralReturn { get; set; }

        private ProcessStatusCodeMessageCallback ProcessStatusCodeMessage { get; set; }

        private DranenexParametrosWebSocketCallback DranenexParametrosWebSocket { get; set; }

        private GetOffsetCallBack GetOffset { get; set; }

        private NotificationCallback NotificationReturn { get; set; }

        /// <summary>
        /// Set only by StopAsync; both reconnect paths check it, so a requested stop does not open
        /// a new connection.
        /// </summary>
        private bool StopWebsocket { get; set; }

        private CancellationToken WebSocketCancellationToken { get; set; }

        private CancellationTokenSource WebSocketCancellationTokenSource { get; set; }

        /// <summary>
        /// Replaced by a new client on every StartAsync, reconnects included; the public methods
        /// use whichever client is current and throw a NullReferenceException if called before the
        /// first StartAsync has created one.
        /// </summary>
        private System.Net.WebSockets.Managed.ClientWebSocket WebSocketClient { get; set; }

        /// <summary>
        /// The close status is null while no close has been received; the description is also
        /// pushed to GeneralReturn, so every status check produces a general callback.
        /// </summary>
        public WebSocketCloseStatus? GetCloseStatus(out string closeStatusDescription)
        {
            closeStatusDescription = WebSocketClient.CloseStatusDescription;

            GeneralReturn(closeStatusDescription);
            return WebSocketClient.CloseStatus;
        }

        public bool SendMessageConclusion(Guid messageId, string response)
        {
            bool sendResult = false;
            // When the socket is not Open nothing is sent and false is returned. True means the
            // send has finished, because Wait blocks until SendAsync completes and rethrows a
            // failure wrapped in an AggregateException.
            if (WebSocketClient.State == WebSocketState.Open)
            {
                // An UPDATE carries the id of the message being answered in Metadata and the
                // response text in Update.
                SocketMessage cmMessage = new SocketMessage
                {
                    Action = MessageAction.UPDATE,
                    Metadata = new Metadata
                    {
                        MessageUuid = messageId
                    },
                    Update = new Update
                    {
                        Response = response
                    }
                };
                ArraySegment<byte> dataToSend = FormatMessageToSend(cmMessage);

                WebSocketClient.SendAsync(dataToSend, WebSocketMessageType.Text, true, WebSocketCancellationToken).Wait();

                sendResult = true;
            }
            return sendResult;

        }

        public async Task StartAsync()
        {
            // Setting Query replaces any query already present in UrlWebSocket, and the token goes
            // into it as plain text taken from the SecureString.
            var builder = new UriBuilder(CommunicationConfiguration.UrlWebSocket)
            {
                Query = "token=" + SecureStringToString.Convert(CommunicationConfiguration.Token)
            };

            try
            {
                // A new client is built on every attempt, so no state from an earlier connection
                // carries over.
                WebSocketClient = new System.Net.WebSockets.Managed.ClientWebSocket();

                if (CommunicationConfiguration.UseProxy)
                {
                    WebProxy proxy = new WebProxy(CommunicationConfiguration.HostProxy, CommunicationConfiguration.PortProxy);

                    // Credentials are attached only when a proxy user name is given; otherwise the
                    // proxy is used without credentials.
                    if (!string.IsNullOrEmpty(CommunicationConfiguration.UserProxy))
                    {
                        proxy.Credentials = new NetworkCredential(CommunicationConfiguration.UserProxy, CommunicationConfiguration.PasswordProxy);
                    }

                    WebSocketClient.Options.Proxy = proxy;
                }

                // The offset is sent only after the handshake succeeds, and Receive is awaited
                // last, so StartAsync does not complete until the receive loop ends.
                await WebSocketClient.ConnectAsync(builder.Uri, WebSocketCancellationToken);

                await SendOffSet();

                await Receive();


            }
            catch (Exception ex)
            {
                Log.WriteLine("erro StartAsync", ex);

                // On any failure, a failed connect or an error leaving Receive, the thread sleeps
                // 60 seconds and a new start begins unless StopAsync was called; that StartAsync
                // is not awaited, so this call returns while the retry runs.
                if (!this.StopWebsocket)
                {
                    Thread.Sleep(60000);
                    StartAsync();
                }
            }
        }

        public async Task StopAsync()
        {
            // The flag is set before closing, so the receive loop, which stops once the socket
            // leaves the Open state, sees it and does not reconnect. CloseOutputAsync sends the
            // close frame, and the shared token is cancelled afterwards.
            StopWebsocket = true;
            await WebSocketClient.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);

            WebSocketCancellationTokenSource.Cancel();
        }

        private ArraySegment<byte> FormatMessageToSend(SocketMessage message)
        {
            // Every outgoing message is a SocketMessage serialized to JSON, encoded as UTF-8 and
            // sent as one complete text frame.
            string jsonData = JsonConvert.SerializeObject(message);
            return new ArraySegment<byte>(Encoding.UTF8.GetBytes(jsonData));
        }

        private async Task Receive()
        {
            // The loop runs while the socket is Open, and a received close status ends it early;
            // both exits fall through to the reconnect step at the end.
            while (WebSocketClient.State == WebSocketState.Open)
            {
                if (WebSocketClient.CloseStatus.HasValue)
                {
                    GeneralReturn(WebSocketClient.CloseStatusDescription);
                    break;
                }

                // Frames are read through an 8192-byte buffer and appended to a memory stream
                // until EndOfMessage, so messages longer than the buffer are rebuilt whole; a
                // 20000-byte message takes at least three reads, such as 8192, 8192 and 3616
                // bytes.
                var buffer = new ArraySegment<byte>(new byte[8192]);


                WebSocketReceiveResult result = null;
                using (var ms = new MemoryStream())
                {
                    try
                    {
                        do
                        {
                            result = await WebSocketClient.ReceiveAsync(buffer, WebSocketCancellationToken);
                            ms.Write(buffer.Array, buffer.Offset, result.Count);
                        } while (!result.EndOfMessage);

                        ms.Seek(0, SeekOrigin.Begin);

                        using (var reader = new StreamReader(ms, Encoding.UTF8))
                        {
                            string message = reader.ReadToEnd();

                            try
                            {
                                GenericReturn gr = new GenericReturn();

                                // A message whose type fails validation is logged, reported to
                                // both callbacks and then acknowledged with the id GenericReturn
                                // read from it.
                                if (!gr.isValidType(message))
                                {
                                    Log.WriteLine("Receive TYPE_MESSAGE_INVALID : O tipo da menssagem é inválida.");
                                    GeneralReturn("Receive TYPE_MESSAGE_INVALID : O tipo da menssagem é inválida.");
                                    ErroReturn("Receive TYPE_MESSAGE_INVALID : O tipo da menssagem é inválida.");

                                    await SendReceiptConfirmation(gr.messageGenericData.MessageUuid);

                                }
                                else
                                {
                                    SocketMessage cmMessage = JsonConvert.DeserializeObject<SocketMessage>(message);



                                    // A message without Data goes only to GeneralReturn and is not
                                    // acknowledged.
                                    if (cmMessage.Data != null)
                                    {
                                        string json = Convert.ToString(cmMessage.Data.Metadata);


                                        // Code is trimmed and lower-cased before comparing, so "
                                        // Message.Offset " also matches. These messages go to
                                        // ActionReturn with the status carried in Data.
                                        if (cmMessage.Code != null && cmMessage.Code.Trim().ToLower().Equals("message.offset"))
                                        {
                                            /// Mensagem pendente, nao envia confirmacao de recebimento
                                            try
                                            {
                                                DranenexChatbotMessage responseOffset = JsonConvert.DeserializeObject<DranenexChatbotMessage>(json);
                                                ActionReturn(responseOffset, cmMessage.Data.MessageUuid, cmMessage.Data.ReceivedAt, cmMessage.Data.Status);

                                            }
                                            catch (Exception exOfset)
                                            {
                                                Log.WriteLine("Receive OffSet :" + exOfset.Message);
                                                GeneralReturn("Receive OffSet :" + message);
                                                ErroReturn("Receive OffSet :" + exOfset.Message);
                                            }




                                        }
                                        else
                                        {


                                            // Other messages are dispatched on Data.Type.
                                            // Acknowledgement differs by case: the bot message and
                                            // the parameters update only after their callback
                                            // succeeds, the unread count even after a failure, and
                                            // the default case never.
                                            switch (cmMessage.Data.Type)
                                            {
                                                case MessageType.DOMINIO_CONTABIL_BOT:
                                                    try
                                                    {
                                                        // Data.Metadata, turned back into JSON text above,
                                                        // is deserialized as DranenexChatbotMessage; the
                                                        // status passed on is always NONE in this case.
                                                        DranenexChatbotMessage commandM = JsonConvert.DeserializeObject<DranenexChatbotMessage>(json);
                                                        ActionReturn(commandM, cmMessage.Data.MessageUuid, cmMessage.Data.ReceivedAt, MessageStatus.NONE);

                                                        await SendReceiptConfirmation(cmMessage.Data.MessageUuid);
                                                    }
                                                    catch (Exception exDominio)
                                                    {
                                                        Log.WriteLine("Receive DOMINIO_CONTABIL_BOT :" + exDominio.Message);
                                                        GeneralReturn("Receive DOMINIO_CONTABIL_BOT :" + message);
                                                        ErroReturn("Receive DOMINIO_CONTABIL_BOT: " + exDominio.Message);
                                                    }
                                                    break;

                                                case MessageType.DOMINIO_CONTABIL_MESSENGER_UNREAD_COUNT:

                                                    try
                                                    {
                                                        // Metadata is handed on as dynamic, without a typed
                                                        // model.
                                                        dynamic responseNot = cmMessage.Data.Metadata;
                                                        NotificationReturn(responseNot);

                                                        await SendReceiptConfirmation(cmMessage.Data.MessageUuid);
                                                    }
                                                    catch (Exception exNot)
                                                    {
                                                        Log.WriteLine("Receive DOMINIO_CONTABIL_MESSENGER_UNREAD_COUNT :" + exNot.Message);
                                                        GeneralReturn("Receive DOMINIO_CONTABIL_MESSENGER_UNREAD_COUNT :" + message);
                                                        ErroReturn("Receive DOMINIO_CONTABIL_MESSENGER_UNREAD_COUNT: " + exNot.Message);

                                                        // Here the acknowledgement is also sent when the
                                                        // callback fails.
                                                        await SendReceiptConfirmation(cmMessage.Data.MessageUuid);
                                                    }

                                                    break;

                                                case MessageType.DOMINIO_CONTABIL_UPDATE_BOT_SERVICE_PARAMETERS:

                                                    try
                                                    {
                                                        // The whole SocketMessage, not just its metadata,
                                                        // goes to the parameters callback.
                                                        DranenexParametrosWebSocket(cmMessage);
                                                        await SendReceiptConfirmation(cmMessage.Data.MessageUuid);
                                                    }
                                                    catch (Exception exNot)
                                                    {
                                                        Log.WriteLine("Receive DOMINIO_CONTABIL_UPDATE_BOT_SERVICE_PARAMETERS :" + exNot.Message);
                                                        GeneralReturn("Receive DOMINIO_CONTABIL_UPDATE_BOT_SERVICE_PARAMETERS :" + message);
                                                        ErroReturn("Receive DOMINIO_CONTABIL_UPDATE_BOT_SERVICE_PARAMETERS: " + exNot.Message);
                                                    }
                                                    break;


                                                // Types with no case of their own reach both
                                                // GeneralReturn and ProcessStatusCodeMessage.
                                                default:
                                                    GeneralReturn(message);
                                                    ProcessStatusCodeMessage(cmMessage);
                                                    break;
                                            }

                                        }

                                    }
                                    else
                                    {
                                        GeneralReturn(message);
                                    }

                                }

                            }
                            catch (Exception exReader)
                            {
                                // Parse and callback errors are reported, and the loop goes on
                                // with the next message.
                                ErroReturn("Receive reader: " + exReader.Message);
                            }

                        }

                    }
                    catch (WebSocketException exW)
                    {
                        // A WebSocketException ends the loop and leads to the reconnect below; any
                        // other exception is reported and reading continues.
                        ErroReturn("Receive WebSocketException:" + exW.Message);
                        break;
                    }
                    catch (Exception ex)
                    {
                        ErroReturn("Receive:" + ex.Message);
                    }
                }
            }

            if (!this.StopWebsocket)
            {
                // Same one-minute wait and unawaited restart as in StartAsync, skipped once
                // StopAsync has run.
                Thread.Sleep(60000);
                StartAsync();
            }
        }

        private async Task SendOffSet()
        {
            // GetOffset is called once per connection; default(DateTime) means there is no offset,
            // and nothing is sent.
            DateTime offset = GetOffset();

            if (offset != default(DateTime))
            {
                SocketMessage srm = new SocketMessage
                {
                    Action = MessageAction.OFFSET,
                    Metadata = new Metadata
                    {
                        ReceivedAt = offset
                    }
                };

                await WebSocketClient.SendAsync(FormatMessageToSend(srm), WebSocketMessageType.Text, true, WebSocketCancellationToken);
            }
        }

        private async Task SendReceiptConfirmation(Guid MessageId)
        {
            // An ACKNOWLEDGE carries only the id of the message received.
            SocketMessage cmMessage = new SocketMessage
            {
                Action = MessageAction.ACKNOWLEDGE,
                Metadata = new Metadata
                {
                    MessageUuid = MessageId
                }
            };


            await WebSocketClient.SendAsync(FormatMessageToSend(cmMessage), WebSocketMessageType.Text, true, WebSocketCancellationToken);
        }

        /// <summary>
        /// Same as SendMessageConclusion with an IGNORE action and no response: false when the
        /// socket is not Open, true after a blocking send.
        /// </summary>
        public bool SendMessageIgnore(Guid messageId)
        {
            bool sendResult = false;
            if (WebSocketClient.State == WebSocketState.Open)
            {
                SocketMessage cmMessage = new SocketMessage
                {
                    Action = MessageAction.IGNORE,
                    Metadata = new Metadata
                    {
                        MessageUuid = messageId
                    }
                };

                ArraySegment<byte> dataToSend = FormatMessageToSend(cmMessage);
                WebSocketClient.SendAsync(dataToSend, WebSocketMessageType.Text, true, WebSocketCancellationToken).Wait();

                sendResult = true;
            }
            return sendResult;

        }
    }
}
