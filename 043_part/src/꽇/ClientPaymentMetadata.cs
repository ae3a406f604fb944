using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using atendimento.Transmissao.Enums;

namespace 꽇
{
    public class ClientPaymentMetadata : Pagamentos.PaymentMetadata
    {

        public string 꾍꽭 { get; set; }
    }
}
