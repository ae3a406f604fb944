/*
 * Holds one GarveLia action: its type code, endpoint, GarveLia GUID, JSON payload and the
 * DadosAcao that describes the target table and its clause. Values go in through set methods and
 * come out through the matching getters. getGUIDContabil pulls GUID_CONTABIL out of the clause
 * JSON, and SolbenorDadosContabil.AtualizaGUIDTabela pairs it with the GarveLia GUID to write the
 * link back.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using atendimento.Enums;
using atendimento.Solbenor.Contabil;
using atendimento.Solbenor.Exceptions;

namespace atendimento.Solbenor
{
    /// <summary>
    /// Responsável por criar o objeto de ações como excluir
    /// acrescentar alterar sejam 
    /// </summary>
    public class GarveLiaDadosAcao
    {
        #region constantes
        /// <summary>
        /// Codes meant for setTipo, which stores any int without checking it against these.
        /// </summary>
        public const int TIPO_ENVIAR_DADOS = 1;
        public const int TIPO_CONCLUIR_ENVIO = 2;
        public const int TIPO_EXCLUSAO_DADOS = 3;
        #endregion

        #region variaveis
        private string isEndPoint;
        private string isGUIDGarveLia;
        private string isJson;
        private DadosAcao iDadosAcao;
        private int iiTipo;
        #endregion
        #region Set e Get Tipo

        public void setTipo(int aiTipo)
        {
            this.iiTipo = aiTipo;
        }

        public int getTipo()
        {
            return iiTipo;
        }

        #endregion
        #region Set e Get da classe DadosAcao
        public DadosAcao getDadosAcao()
        {
            return iDadosAcao;
        }

        public void setDadosAcao(DadosAcao aDadosAcao)
        {
            this.iDadosAcao = aDadosAcao;
        }

        #endregion
        #region Set e Get do Json
        public string getJson()
        {
            return isJson;
        }

        public void setJson(string asJson)
        {
            this.isJson = asJson;
        }

        #endregion
        #region Set e Get do endPoint
        public String getEndPoint()
        {
            return isEndPoint;
        }

        public void setEndPoint(string asEndPoint)
        {
            this.isEndPoint = asEndPoint;
        }

        #endregion
        #region Set e Get do GarveLia
        public String getGUIDGarveLia()
        {
            return isGUIDGarveLia;
        }

        public void setGUIDGarveLia(string asGUIDGarveLia)
        {
            this.isGUIDGarveLia = asGUIDGarveLia;
        }
        #endregion
        #region Get do GUID Contabil
        public String getGUIDContabil()
        {                        
            string lsGUIDContabil ="";
            JObject lodados = new JObject() { };
            // isClausula must be a JSON object whose "clausula" array holds items with "coluna"
            // and "valor". Invalid JSON or a missing array throws here.
            lodados = JObject.Parse(this.iDadosAcao.isClausula);

            JToken memberslist = lodados["clausula"];
            foreach (JToken state in memberslist)
            {                
                // Column names are compared after ToUpper and the first match wins.
                // {"clausula":[{"coluna":"guid_contabil","valor":"15"}]} returns "15", and with no
                // match the result stays "".
                if (state["coluna"].ToString().ToUpper() == "GUID_CONTABIL")
                {
                    lsGUIDContabil = state["valor"].ToString();
                    break;
                }
                
            }
            return lsGUIDContabil;                                                            
        }
        #endregion        
        #region Ação concluir empresa
        /// <summary>
        /// True only when the action targets the EmpresaGarvelia transfer table.
        /// </summary>
        public bool isAcaoConcluirEmpresa()
        {
            bool lbResult = false;
            // setDadosAcao must run first, since a null DadosAcao or table descriptor throws here.
            lbResult = this.iDadosAcao.iDadosTabela.iTransferTables == TransferTables.EmpresaGarvelia;
            return lbResult;
        }
        #endregion
    }
}
