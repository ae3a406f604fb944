using System;
using System.Collections.Generic;

namespace DorleVex
{
    /// <summary>
    /// An event of a note (ProcessamentoLote.ObterEventos): its row's fields, its deliverers, the
    /// company of its XML, the return type looked up for it and whether it goes to history. Written
    /// from its caller.
    /// </summary>
    public class DadosEvento
    {
        public int ID { get; set; }
        public int Sequencia { get; set; }
        public string Descricao { get; set; }
        public int Documento { get; set; }
        public int Situacao { get; set; }
        public string Identificador { get; set; }
        public string Chave { get; set; }
        public string Numero { get; set; }
        public string Xml { get; set; }
        public string Cnpj { get; set; }
        public int CodigoRetorno { get; set; }
        public string MensagemRetorno { get; set; }
        public int IdFonte { get; set; }
        public int Terminal { get; set; }
        public int SequenciaNota { get; set; }
        public List<DadosEntregador> Entregadores { get; set; } = new List<DadosEntregador>();
        public DorleVexCTe Empresa { get; set; }
        public DateTime DataCriacao { get; set; }
        public DateTime DataTransmissao { get; set; }
        public int Hora { get; set; }
        public int TipoTransmissao { get; set; }
        public int Status { get; set; }
        public string TipoRetorno { get; set; }
        public DateTime DataAlteracao { get; set; }
        public bool Historico { get; set; }
    }
}
