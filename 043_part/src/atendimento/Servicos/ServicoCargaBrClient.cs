/*
 * Builds one company's JSON payload from the first row of a query result and from related lookups.
 * Processar loads the table and Empresa maps the main fields. Helpers add the activity list,
 * address, PIS/COFINS/IPI regime history, accountant and further lookups, all reading columns
 * through Dado, which always takes row 0. Extra ODBC queries go through DataSet(), and the
 * finished model is serialized with null and default values left out. Any failure is rethrown as a
 * plain Exception carrying the original message.
 */
using atendimento.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace atendimento.Servicos
{
    public class ServicoCargaBrClient : Base.ServicoBase
    {
        protected const string FormatoData = "yyyy-MM-dd";

        /// <summary>
        /// When the table has no rows, the empty model is still serialized and Success is returned.
        /// The helpers read row 0 through Dado, so they only run inside the row check.
        /// </summary>
        public override GeneralReturns Processar(string dtBBox, out string Return, bool Futura = false)
        {
            var retorno = new Models.EmpresaBrClientModel();
            Return = ""; // Retorno padrao esta OK
            try
            {
                using (DataTable dataTable = base.Dados(dtBBox))
                {
                    if (dataTable.Rows.Count > 0)
                    {
                        retorno = this.Empresa(dataTable);
                        retorno.AtividadePrincipal = this.AcaoPorEntity(this.Dado(dataTable, "ATIVIDADES"));
                        retorno.Endereco = this.Endereco(dataTable);
                        retorno.RegimePisCofinsIPIHistory = this.RegimePisCofinsIPI(dataTable);
                        retorno.Contador = this.Contador(dataTable);
                        // GetAtividadeEconomica is given the MUNICIPIO value, and its result is
                        // stored in MunicipioIBGE.
                        retorno.MunicipioIBGE = this.GetAtividadeEconomica(this.Dado(dataTable, "MUNICIPIO"));
                        retorno.NireBase = this.GetAtendimentoRespostaMongo(this.Dado(dataTable, "NIRE"));
                    }
                }

                // Null and default-valued members are left out of the JSON, so a lookup that
                // returns null, such as Contador or GetAtividadeEconomica, simply drops that key.
                var jsonSerializerSettings = new JsonSerializerSettings
                {
                    DefaultValueHandling = DefaultValueHandling.Ignore,
                    NullValueHandling = NullValueHandling.Ignore
                };

                Return = JsonConvert.SerializeObject(retorno, jsonSerializerSettings);

                return GeneralReturns.Success;
            }
            catch (Exception ErrorLerBBox)
            {
                throw new Exception("Falha ao ler o comando de busca: " + ErrorLerBBox.Message);
            }
        }

        /// <summary>
        /// Looks up a stored action response by the NIRE value, through an AtendimentoMongo built
        /// on this service's data set.
        /// </summary>
        private Models.AcaoResponseModel GetAtendimentoRespostaMongo(string dtBBox)
        {
            var dbMongo = new AtendimentoMongo(this.DataSet());
            var result = dbMongo.GetAcaoResponse(dtBBox);

            return result;
        }

        /// <summary>
        /// Splits on ';', trims each part, skips empty parts and keeps only the text before the
        /// first '#'; for example " 01#x; ;02 " gives ["01", "02"]. Input comes from Dado, which is
        /// the ToString of a cell, so DBNull arrives as an empty string and yields an empty list.
        /// </summary>
        protected List<string> AcaoPorEntity(string AcoesGravadas)
        {
            string Item;
            List<string> acoes = new List<string>();
            string[] array = AcoesGravadas.Split(new char[]{';'});
            for (int i = 0; i < array.Length; i++)
            {
                Item = array[i].Trim();
                if (!string.IsNullOrEmpty(Item))
                {
                    if (Item.Contains("#"))
                    {
                        Item = Item.Substring(0, Item.IndexOf("#"));
                    }
                    acoes.Add(Item);
                }
            }
            return acoes;
        }

        /// <summary>
        /// Runs SelectAtividadeEconomica with the MUNICIPIO argument set to the value passed in and
        /// returns null when no row matches. Otherwise only the ATIVIDADEPRINCIPALLAST column of
        /// the first result row is kept.
        /// </summary>
        private Models.AtividadeEconomicaModel GetAtividadeEconomica(string nire)
        {
            Models.AtividadeEconomicaModel oAtiEconomica = null;
            var db = new ConexoesDBODBC.Util.ODBCManager()
            {
                CommandModel = Models.AtendimentoConstants.SelectAtividadeEconomica,
                TableName = a.gv.꽖꽐()
            };

            db.AddArgumentsValue("MUNICIPIO", nire);

            var dataSetEmpresa = this.DataSet();
            using (DataTable atividadeEconomicaResult = dataSetEmpresa.GetDataTable(db, false))
            {
                if (atividadeEconomicaResult.Rows.Count > 0)
                    oAtiEconomica = new Models.AtividadeEconomicaModel
                    {
                        AtividadePrincipal = this.Dado(atividadeEconomicaResult, "ATIVIDADEPRINCIPALLAST")
                    };
            }

            return oAtiEconomica;
        }

        /// <summary>
        /// Copies the address columns of the first row as text; DBNull cells become empty strings.
        /// </summary>
        private Models.EnderecoModel Endereco(DataTable dataTable)
        {
            var oEndereco = new Models.EnderecoModel
            {
                Cep = this.Dado(dataTable, "CEP"),
                Bairro = this.Dado(dataTable, "BAIRRO"),
                Natureza = this.Dado(dataTable, "NATUREZA"),
                ComplementoEndereco = this.Dado(dataTable, "COMPLEMENTO"),
                Numero = this.Dado(dataTable, "NUMERO"),
                Logradouro = this.Dado(dataTable, "LOGRADOURO"),
                Origem = this.Dado(dataTable, "ORIGEM"),
                OrigemDados = this.Dado(dataTable, a.gv.꽴꼠()),
                OrigemDadosEsocial = this.Dado(dataTable, "ORIGEMCODIGO")
            };

            return oEndereco;
        }

        /// <summary>
        /// Dates go through ConverterData and the phone through Data, so unparsable dates and
        /// overlong phone values become empty strings instead of failing.
        /// </summary>
        private Models.EmpresaBrClientModel Empresa(DataTable dataTable)
        { //Função chamadas para preencher a entidade principal de criação de empresa
            var oEmpresa = new Models.EmpresaBrClientModel
            {
                Codi_emp = this.Dado(dataTable, a.gv.꼨꽣()),
                NirePorBase = this.Dado(dataTable, "NIRE"),
                CNPJ = this.Dado(dataTable, a.gv.꽴꽗()),
                RazaoSocial = this.Dado(dataTable, a.gv.꽇()),
                DataAberturaEmpresa = this.ConverterData(this.Dado(dataTable, a.gv.꽴꽮())),
                DataEncerramento = this.ConverterData(this.Dado(dataTable, a.gv.꽴꽣())),
                NomeFantasia = this.Dado(dataTable, a.gv.꽋()),
                InscricaoMunicipal = this.Dado(dataTable, a.gv.꽰()),
                InscricaoEstadual = this.Dado(dataTable, a.gv.꽴꽃()),
                NumeroCrcEmpresa = this.Dado(dataTable, a.gv.꽴꽦()),
                OptanteSimples = this.Dado(dataTable, a.gv.꽴꽎()),
                OptanteFolha = this.Dado(dataTable, a.gv.꾅()),
                SituacaoCadastralCode = this.Dado(dataTable, a.gv.꽴꽼()),
                DataSituacaoCadastral = this.Dado(dataTable, a.gv.꽴꽵()),
                TipoTributacao = this.Dado(dataTable, a.gv.꽴꼹()),
                RegimeTributarioHistory = this.RegimeTributario(dataTable),
                Telefone = this.Data(this.Dado(dataTable, a.gv.꽴꼺())),
                Email = this.Dado(dataTable, a.gv.꽴꼥()),
                TipoInscricaoFederal = this.Dado(dataTable, a.gv.꼨꼢()),
                FilialUnificada = this.Dado(dataTable, a.gv.꽴꼦()),
                TipoCentroCusto = this.Dado(dataTable, a.gv.꽒꽫()),
                NaturezaJuridica = this.Dado(dataTable, a.gv.꽴꽆()),
                CodPessoaReceita = this.Dado(dataTable, a.gv.꽴꽏()),
                HistoryRegimeTributario = this.Dado(dataTable, a.gv.꽴꾑()),
                HistoryRegimePisCofins = this.Dado(dataTable, a.gv.꽴꼱())
            };

            return oEmpresa;
        }

        /// <summary>
        /// Compares the TIPO_TRIB value with the listed codes after removing the characters the
        /// pattern matches. A value that matches a listed code after stripping gives an empty
        /// string. Any other value is returned unmodified, not stripped.
        /// </summary>
        private string RegimeTributario(DataTable dataTable)
        {
            var tipoTrib = this.Dado(dataTable, "TIPO_TRIB");
            var ignorados = new string[] { a.gv.꽴꽟(), a.gv.꽴꽌(), a.gv.꽴꼫(), a.gv.꽴꽤(), a.gv.꽴꾂(), a.gv.꽴꽖() };
            if (!ignorados.Contains(Regex.Replace(tipoTrib, a.gv.꽴꾔(), "")))
            {
                return tipoTrib;
            }
            return "";
        }

        /// <summary>
        /// Builds the regime history from the old regime values. Each non-empty value is translated
        /// by RegimeTributario(string) and added only if that translation is not yet present; the
        /// first entry gets 2019-01-01 and every later entry 2021-01-01. For example, ["A", "",
        /// "B", "A"] translating to X, Y, X yields X on 2019-01-01 and Y on 2021-01-01.
        /// </summary>
        private List<Models.RegimeModel> RegimePisCofinsIPI(DataTable dataTable)
        {
            var RegimesAntigos = this.ObterRegimesAntigos(dataTable);
            bool primeira = true;
            string pis = "";
            List<Models.RegimeModel> regimes = new List<Models.RegimeModel>();

            foreach (var regAntigo in RegimesAntigos)
            {
                if (!string.IsNullOrEmpty(regAntigo))
                {
                    pis = this.RegimeTributario(regAntigo);

                    if (!regimes.Exists(x => x.Reg == pis))
                    {
                        var reg = new Models.RegimeModel
                        {
                            Data = primeira ? "2019-01-01" : "2021-01-01",
                            Reg = pis
                        };
                        // Cleared only after an entry is really added, so a skipped duplicate or
                        // empty value never takes the first date.
                        primeira = false;
                        regimes.Add(reg);
                    }
                }
            }
            return regimes;
        }

        /// <summary>
        /// Returns null when either the name column or the CPF column is empty, and Processar's
        /// serializer settings then leave the accountant out of the JSON.
        /// </summary>
        private Models.ContadorModel Contador(DataTable dataTable)
        {
            string[] ufsValidas = new string[] { a.gv.꽴꽐(), a.gv.꽴꼾(), a.gv.꽴꼩(), a.gv.꽴꼘(), a.gv.꽴꼣(), a.gv.꽴꼮(), a.gv.꽴꾗(), a.gv.꽴꽯(), a.gv.꽴꽻(), a.gv.꽴꽥(), a.gv.꽴꽸(), a.gv.꽴꼚(), a.gv.꽴꽹(), a.gv.꽴꽜(), a.gv.꽴꽾(), a.gv.꽴꾍(), a.gv.꽴꼳(), a.gv.꽴꼙(), a.gv.꽴꽡(), a.gv.꽴꽽(), a.gv.꽴꽘(), a.gv.꽴꼝(), a.gv.꽴꽶(), a.gv.꽴꽊(), a.gv.꽴꽲(), a.gv.꽴꾇(), a.gv.꽴꽴() };

            if (string.IsNullOrEmpty(this.Dado(dataTable, a.gv.꽴꾕())) || string.IsNullOrEmpty(this.Dado(dataTable, a.gv.꽴꽬())))
            {
                return null;
            }

            var oContador = new Models.ContadorModel();
            oContador.Nome = this.Dado(dataTable, a.gv.꽴꾕());
            oContador.Cpf = this.Dado(dataTable, a.gv.꽴꽬());
            oContador.Crc = this.Dado(dataTable, a.gv.꽴꽕());
            oContador.UfCrc = this.Dado(dataTable, a.gv.꽴꼶());
            // The check is case-insensitive, but a valid value is stored in its original case; an
            // unknown value is blanked instead of rejected.
            if (!ufsValidas.Contains(oContador.UfCrc.ToUpper()))
            {
                oContador.UfCrc = "";
            }
            oContador.DataRegistroCrc = this.ConverterData(this.Dado(dataTable, a.gv.꽴꼟()));
            oContador.Atividades = this.AcaoPorEntity(this.Dado(dataTable, a.gv.꽴꾒()));
            oContador.Email = this.Dado(dataTable, a.gv.꽴꽞());
            oContador.Cnpj = this.Dado(dataTable, a.gv.꽴꼧());
            oContador.Categoria = this.Dado(dataTable, a.gv.꽴꽝());
            // Any category containing 777, such as "777 - X", is reduced to just "777".
            if (oContador.Categoria.ToUpper().Contains("777"))
            {
                oContador.Categoria = "777";
            }
            oContador.Cep = this.Dado(dataTable, a.gv.꽴꼜());
            oContador.Logradouro = this.Dado(dataTable, a.gv.꽴꽠());
            oContador.Numero = this.Dado(dataTable, a.gv.꽴꼽());
            oContador.Complemento = this.Dado(dataTable, a.gv.꽴꼡());
            oContador.Bairro = this.Dado(dataTable, a.gv.꽴꼯());
            oContador.Municipio = this.Dado(dataTable, a.gv.꽴꼿());
            oContador.Uf = this.Dado(dataTable, a.gv.꽴꽔());
            oContador.Pais = this.Dado(dataTable, a.gv.꽴꽉());
            oContador.Telefone = this.Data(this.Dado(dataTable, a.gv.꽴꼷()));
            oContador.Celular = this.Dado(dataTable, a.gv.꽴꼼());
            oContador.Fax = this.Dado(dataTable, a.gv.꽴꽚());
            oContador.Contato = this.Dado(dataTable, a.gv.꽴꼪());
            oContador.Site = this.Dado(dataTable, a.gv.꽴꽓());
            return oContador;
        }

        /// <summary>
        /// Starts with the value from the current row, then appends one value for each row of a
        /// second ODBC query bound to that row's NIRE. Duplicates are kept here and removed later
        /// by RegimePisCofinsIPI.
        /// </summary>
        private List<string> ObterRegimesAntigos(DataTable dataTable)
        {
            List<string> regimesAntigos = new List<string> { this.Dado(dataTable, a.gv.꽴꽨()) };
            var db = new ConexoesDBODBC.Util.ODBCManager()
            {
                CommandModel = a.gv.꽴꽅(),
                TableName = a.gv.꽴꽧()
            };
            db.AddArgumentsValue("NIRE", this.Dado(dataTable, "NIRE"));

            using (DataTable regimesResult = this.DataSet().GetDataTable(db, false))
            {
                foreach (DataRow row in regimesResult.Rows)
                {
                    regimesAntigos.Add(row[a.gv.꽴꾁()].ToString());
                }
            }
            return regimesAntigos;
        }

        /// <summary>
        /// Reads the named column from row 0 only. An empty table or an unknown column throws, and
        /// a DBNull cell returns an empty string.
        /// </summary>
        public string Dado(DataTable DataTable, string Nome)
        {
            return DataTable.Rows[0][DataTable.Columns[Nome]].ToString();
        }

        /// <summary>
        /// Removes the characters matched by the shared pattern and returns an empty string when
        /// more than 11 characters remain; a 12-character result becomes empty, while one of 11
        /// characters is kept.
        /// </summary>
        protected string Data(string SDataAModificar)
        {
            string SRet = Regex.Replace(SDataAModificar, a.gv.꽴꾔(), "");
            if (SRet.Length > 11)
            {
                SRet = "";
            }
            return SRet;
        }

        /// <summary>
        /// Translates an old regime code by exact, case-sensitive comparison against twelve pairs.
        /// The first equal pair wins, and a value matching none of them is returned unchanged.
        /// </summary>
        private string RegimeTributario(string sOldLR)
        {
            string SRet = sOldLR;
            if (sOldLR == a.gv.꽴꼭())
                SRet = a.gv.꽴꽱();
            else if (sOldLR == a.gv.꽴꼛())
                SRet = a.gv.꽴꾌();
            else if (sOldLR == a.gv.꽴꼸())
                SRet = a.gv.꽴꼤();
            else if (sOldLR == a.gv.꽴꾆())
                SRet = a.gv.꽴꾖();
            else if (sOldLR == a.gv.꽴꽁())
                SRet = a.gv.꽴꾎();
            else if (sOldLR == a.gv.꽴꽳())
                SRet = a.gv.꽴꽺();
            else if (sOldLR == a.gv.꽴꽛())
                SRet = a.gv.꽴꽙();
            else if (sOldLR == a.gv.꽴꽑())
                SRet = a.gv.꽴꾀();
            else if (sOldLR == a.gv.꽴꽂())
                SRet = a.gv.꽴꼞();
            else if (sOldLR == a.gv.꽴꾄())
                SRet = a.gv.꽴꼢();
            else if (sOldLR == a.gv.꽴꼬())
                SRet = a.gv.꽴꾏();
            else if (sOldLR == a.gv.꽴꽭())
                SRet = a.gv.꽴꽈();
            return SRet;
        }

        /// <summary>
        /// Returns an empty string for null, empty or unparsable input. DateTime.Parse follows the
        /// current culture, so text like 03/04/2020 may be read day-first or month-first depending
        /// on the machine.
        /// </summary>
        protected string ConverterData(string sData)
        {
            string sRetorno = "";
            try
            {
                if (!string.IsNullOrEmpty(sData))
                {
                    sRetorno = DateTime.Parse(sData).ToString(a.gv.꼻꽕());
                }
            }
            catch (Exception)
            {
                sRetorno = "";
            }
            return sRetorno;
        }

        /// <summary>
        /// Returns the cell as text, with DBNull giving an empty string; an unknown column name
        /// throws.
        /// </summary>
        protected string OriginalValue(DataRow Row, string NomeColuna)
        {
            return Row[NomeColuna].ToString();
        }
    }
}
