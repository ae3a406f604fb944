/*
 * Builds and consumes company communication messages. BuildMessage reads a server date through the
 * connection, fills a MessageContent from the parameters and a version read from the registry, and
 * prefixes the JSON with a header built around the event type. ProcessMessage hands incoming text
 * to CompanyCommunicationReceiver only while the service lock is not held.
 */
using ConexoesDBODBC.Sybase;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;

namespace Messages {
    public class CompanyCommunicationHandler : Communication.IMessageHandler {
        public string BuildMessage(Transport.MessageParameters parameters, ConexoesDBODBC.Sybase.MultiConexaoSybase connection) {

            System.DateTime serverDate = default(System.DateTime);

            Communication.ServerDateTime dateTime = new Communication.ServerDateTime();

            // serverDate is passed by ref and starts at the DateTime default, so it keeps that
            // value if the read doesn't assign it.
            dateTime.ReadServerDate(connection, ref serverDate);

            var content = new Communication.MessageContent();

            // Guid.Parse throws on a null or malformed id. CompanyId and OwnerId are both parsed
            // from the same company id.
            content.CompanyId = System.Guid.Parse(parameters.GetCompanyId());
            content.Version = ReadRegistryValue();
            content.EventType = GetEventType();
            content.RequestDate = dateTime.ToUtc(serverDate);
            content.Origin = a.gv.꼴꼨();
            content.OwnerId = System.Guid.Parse(parameters.GetCompanyId());
            content.ClientId = System.Guid.Parse(parameters.GetClientId());

            return GetHeader() + JsonConvert.SerializeObject(content);
        }

        public string GetRoute() {
            return GetChannel();
        }

        /// <summary>
        /// Unlike the manifest handler, this header embeds the event type rather than the message
        /// type.
        /// </summary>
        public string GetHeader() {
            return a.gv.꽽꾔() + GetEventType() + a.gv.꽇꼠();
        }

        public string GetMessageType() {
            return GetApplication() + a.gv.꽽꽢();
        }

        public string GetEventType() {
            return GetEventPrefix() + a.gv.꽽꾋();
        }

        public string GetApplication() {
            return a.gv.꽽꼚();
        }

        public string GetEventPrefix() {
            return a.gv.꽽꽹();
        }

        public string GetChannel() {
            return a.gv.꽽꽖() + GetApplication();
        }

        /// <summary>
        /// Returns the initial value when the key chain can't be opened, the value is missing, its
        /// conversion throws, or it equals the compared value. A missing intermediate subkey makes
        /// the chained OpenSubKey call throw, and the outer catch absorbs it.
        /// </summary>
        private string ReadRegistryValue() {
            string value = a.gv.꼦꽫();
            try {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(a.gv.꽨()).OpenSubKey(a.gv.꽅()).OpenSubKey(a.gv.꾃꾃());
                if(key != null) {
                    try {
                        value = key.GetValue(a.gv.꽽꼾()).ToString();
                        if(value == a.gv.꽵()) {
                            value = a.gv.꼦꽫();
                        }
                    } catch {
                        value = a.gv.꼦꽫();
                    }
                }
            } catch {
                value = a.gv.꼦꽫();
            }
            return value;
        }

        public void ProcessMessage(string message, ConexoesDBODBC.Sybase.MultiConexaoSybase connection, out bool processed) {
            processed = false;

            // While the lock is held the message is skipped and processed stays false; otherwise
            // the receiver sets the flag through the ref argument.
            if(!global::Control.ServiceLock.IsLocked(connection)) {
                Communication.CompanyCommunicationReceiver receiver = new Communication.CompanyCommunicationReceiver();
                receiver.Process(message, connection, ref processed);
            }
        }

        public bool RequiresAcknowledgement() {
            return false;
        }
    }
}
