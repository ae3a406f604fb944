/*
 * Writes messages to the Windows event log under a source created on demand in a custom log. The
 * constructor and each of_write_log call try to register the source and fail silently. Only
 * of_createEventSource(true) turns a failure into a prompt, which either exits the process or asks
 * the external helper, through ControlServiceDominio, to register the source.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace atendimento
{
    public class GenericEventLog
    {
        #region Variables
        private string FolderName = "Dominio Sistemas - Now Part of CyvaVio";
        private string ServiceName = "TorreTroLog";
        #endregion Variables

        #region Methods
        public GenericEventLog()
        {
            try
            {
                of_createEventSource();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Creating a source needs administrative rights, so an unelevated process lands in the
        /// catch. With abForcar set, answering No exits with code 0. After Yes, the process also
        /// exits when the helper fails and the source still does not exist; otherwise execution
        /// continues.
        /// </summary>
        public void of_createEventSource(bool abForcar = false)
        {
            try
            {
                if (!EventLog.SourceExists(ServiceName))
                    EventLog.CreateEventSource(ServiceName, FolderName);
            }
            catch
            {
                if (abForcar)
                {
                    DialogResult dr = MessageBox.Show("É necessário o Log de Eventos.\nDeseja Configurar agora?", "Aviso", MessageBoxButtons.YesNo);
                    if (dr == DialogResult.No)
                        Environment.Exit(0);
                    else
                    {
                        string sspar = " Eventos=\"GRAVAREVENTOS\"";

                        // Constructing ControlServiceDominio builds its own GenericEventLog, whose
                        // constructor calls of_createEventSource without forcing, so no second
                        // prompt appears. That constructor still exits the application if the
                        // service is not installed.
                        ControlServiceDominio lo_Servicocontrol = new ControlServiceDominio();

                        if (!lo_Servicocontrol.executarAgenteRegedit(sspar, true) && !EventLog.SourceExists(ServiceName))
                        {
                            MessageBox.Show("Erro tentando configurar log de serviço");
                            Environment.Exit(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-checks the source before every write, so writes start succeeding once the source
        /// appears; any failure, such as a missing source, drops the message silently.
        /// </summary>
        public void of_write_log(string asMessage)
        {
            try
            {
                of_createEventSource();
                EventLog.WriteEntry(ServiceName, asMessage);
            }
            catch
            { }
        }
        #endregion Methods
    }
}
