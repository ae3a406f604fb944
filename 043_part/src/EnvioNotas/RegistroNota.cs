/*
 * Holds one RegistroNota as a mutable property bag. It covers identifiers, number and series, the
 * XML and target Url, send and return results, timestamps, the retry count, priority, Emitente
 * data and a list of items. Only the constructor assigns values.
 */
using System;
using System.Collections.Generic;

namespace EnvioNotas
{
    public class RegistroNota
    {
        #region Propriedades

        public int Codigo { get; set; }
        public int CodigoEmpresa { get; set; }
        public int Numero { get; set; }
        public string Serie { get; set; }
        public int Modelo { get; set; }
        public int TipoEnvio { get; set; }
        public string Chave { get; set; }
        public string Xml { get; set; }
        public string Protocolo { get; set; }
        public int Situacao { get; set; }
        public int CodigoMunicipio { get; set; }
        public int Ambiente { get; set; }
        public string Url { get; set; }
        public string Retorno { get; set; }
        public string Mensagem { get; set; }
        public DateTime DataEmissao { get; set; }
        public DateTime DataEnvio { get; set; }
        public int Versao { get; set; }
        public int CodigoUsuario { get; set; }
        public DateTime DataAlteracao { get; set; }
        public int Tentativas { get; set; }
        public int CodigoErro { get; set; }
        public int Lote { get; set; }
        public string Observacao { get; set; }
        public DateTime DataRetorno { get; set; }
        public bool Processado { get; set; }
        public int Prioridade { get; set; }
        public DadosEmitente Emitente { get; set; }
        public List<ItemNota> Itens { get; set; }

        #endregion

        #region Construtor Publico

        /// <summary>
        /// Defaults Versao to 1 and Tentativas and Prioridade to 0. Emitente and Itens stay null,
        /// so callers must assign Itens before adding items to it.
        /// </summary>
        public RegistroNota()
        {
            this.Versao = 1; this.Tentativas = 0; this.Prioridade = 0;
        }
        
        #endregion
    }

}
