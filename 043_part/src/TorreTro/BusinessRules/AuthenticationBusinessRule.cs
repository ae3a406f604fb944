/*
 * Builds the request text for an authentication call from the shared GeneralConfig instance. The
 * output of BuildDataTransferApiGetInformation is wrapped in PostEnvio, followed by the routine,
 * the client type with the username appended, one banco entry per primary-key or ODBC column, and
 * the transfer table text. The whole string is upper-cased before it is returned.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using atendimento.Enums;
using TorreTro.Entities;
using TorreTro.Commons;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using TorreTro.Entities.DominioRelacionamento;

namespace TorreTro.BusinessRules
{
    public class AuthenticationBusinessRule : GeneralBusinessRule
    {
        public override string UrlRequest()
        {
            StringBuilder request = new StringBuilder();
            string msgString = String.Empty;

            bool primary = true;


            msgString = this.BuildDataTransferApiGetInformation();
            
            request.Length = 0;
            request.Append("<PostEnvio>");
            request.Append(msgString + "</PostEnvio>");
            // The tipoCliente tag is left open here; the first selected column closes it, and when
            // no column is primary key or ODBC it is closed after the loop.
            request.Append("<Requisicao>" + GeneralConfig.Instance().Routine + "</Requisicao><tipoCliente>" + GeneralConfig.Instance().ExecutionType);

            if (!String.IsNullOrEmpty(GeneralConfig.Instance().Username)) {
                request.Append(GeneralConfig.Instance().Username);
            }
            // Only primary-key and ODBC columns contribute. An ODBC column also opens a
            // softwareHouse tag filled with its default value, while a primary-key column adds
            // only its name.
            foreach (DataColumnTable msg in GeneralConfig.Instance().Columns.FindAll(item => item.IsPrimaryKey() || item.IsOdbc())) {
                // primary stays true until the first selected column is written, so only that
                // column closes tipoCliente.
                if (primary) {
                    if (msg.IsPrimaryKey()) {
                        request.Append("</tipoCliente><banco>" + msg.Name() + "</banco>");
                    } else {
                        request.Append("</tipoCliente><banco>" + msg.Name() + "</banco><softwareHouse>" + msg.DefaultValue());
                    }
                    primary = false;
                } else {
                    if (msg.IsPrimaryKey()) {
                        request.Append("<banco>" + msg.Name() + "</banco>");
                    } else {
                        request.Append("<banco>" + msg.Name() + "</banco><softwareHouse>" + msg.DefaultValue());
                    }
                }
            }

            if (primary) {
                request.Append("</tipoCliente>");
            }

            //build transfer table message
            if (!String.IsNullOrEmpty(GeneralConfig.Instance().TransferTable))
            {
                request.Append(GeneralConfig.Instance().TransferTable);
            }

            // ToUpper applies to tags and values alike, so a column name such as abc is sent as
            // ABC.
            return request.ToString().ToUpper();
        }
    }
}
