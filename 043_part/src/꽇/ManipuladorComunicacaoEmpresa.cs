/*
 * Handles WebSocket traffic for company communication. Outgoing requests are a composed header
 * string followed by a serialized CloudEvent whose data holds the last execution date read from
 * the database. The context overload stores the current company and contact ids in volatile
 * fields. The background monitor reads those fields through delegates on every call, so it follows
 * later changes. Inbound messages go to ClientRequestProcessor.
 */
using System;
using System.Net.WebSockets.Managed;
using System.Threading;
using System.Threading.Tasks;
using 꼨;

using Newtonsoft.Json;

using ConexoesDBODBC.Sybase;


namespace 꽇
{
    public class ManipuladorComunicacaoEmpresa : 꼨.IManipuladorMensagensWebSocket
    {

        /// <summary>
        /// Written by 꽀(context, connection) and read from the monitoring task's thread; volatile
        /// makes each read see the latest write. Null until that overload first runs.
        /// </summary>
        private volatile String currentCompanyId;
        private volatile String currentContactId;

        public bool 꾈()
        {
            return true;
        }

        public String 꽀()
        {
            return a.gv.꽽꽾();
        }
        public String 꽷()
        {
            return a.gv.꽽꾍();
        }

        public String 꽇()
        {
            return 꽷() + a.gv.꽽꾋();
        }
        public String 꼨()
        {
            return 꽀() + a.gv.꽽꽢();
        }
        public String 꼻()
        {
            // The header wraps 꽇(), which itself is 꽷() plus a suffix; the JSON body is appended
            // after it in 꽀(companyId, contactId, referenceDate).
            return a.gv.꽽꾔() + 꽇() + a.gv.꽇꼠();
        }
        public String 꽫()
        {
            return a.gv.꽽꽖() + 꽀();
        }
        public String 꽒()
        {
            return 꽫();
        }


        public String 꽀(꽒.IConfiguracaoWebSocket context, MultiConexaoSybase connection)
        {
            currentCompanyId = context.꽀();
            currentContactId = context.꽫();

            // Reads context.꽀() and context.꽫() again rather than reusing the fields just stored.
            return 꽀(context.꽀(), context.꽫(), connection);
        }

        public String 꽀(String companyId, String contactId, MultiConexaoSybase connection)
        {
            // Starts as default(DateTime); ObterData may overwrite it through ref before it is
            // used.
            DateTime referenceDate = default(DateTime);
            new 꼨.RegistroUltimaExecucao().ObterData(connection, ref referenceDate);

            return 꽀(companyId, contactId, referenceDate);
        }

        public String 꽀(String companyId, String contactId, DateTime referenceDate)
        {

            var cloudEvent = new 꼨.CloudEvent();
            // Guid.Parse throws on a null or non-GUID id, so both ids must be GUID text. The event
            // id reuses the company id.
            cloudEvent.꾗꾖 = Guid.Parse(companyId);
            cloudEvent.꾗꾌 = 꽇();
            cloudEvent.꾗꼤 = new 꼨.RegistroUltimaExecucao().MontarParametros(referenceDate);
            cloudEvent.꾗꽙 = a.gv.꼴꼨();
            cloudEvent.꾗꾀 = Guid.Parse(companyId);
            cloudEvent.꾗꽺 = Guid.Parse(contactId);

            return 꼻() + JsonConvert.SerializeObject(cloudEvent);
        }


        public void 꽀(MultiConexaoSybase connection, ClientWebSocket webSocket, CancellationToken cancellationToken)
        {
            // Not awaited, so this returns at once and any failure in the monitor stays inside the
            // task; the lambdas re-read the fields each time they are called.
            Task.Run(async () =>
                await new 꼨.NotificadorWebSocket().MonitorarAsync(
                    connection,
                    webSocket,
                    () => currentCompanyId,
                    () => currentContactId,
                    () => 꽀(currentCompanyId, currentContactId, connection),
                    cancellationToken
                )
            );
        }


        public void 꽀(String message, MultiConexaoSybase connection, out bool handled)
        {
            // Stays false unless ProcessMessage sets it through ref.
            handled = false;
            new 꼨.ClientRequestProcessor().ProcessMessage(message, connection, ref handled);
        }
    }
}
