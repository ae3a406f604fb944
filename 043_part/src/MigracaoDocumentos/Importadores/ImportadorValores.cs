/*
 * Writes one database row per matching entry found in the XML, each row holding a Codigo and a
 * Valor. Processar reads each entry into those two fields and calls Gravar, which sends them along
 * with the company, identificador and sequencial taken from the batch context. The fields carry
 * the data between the two methods.
 */
namespace MigracaoDocumentos.Importadores {
    public class ImportadorValores : ImportadorXml {
        private string Codigo { get; set; }
        private decimal Valor { get; set; }
        public ImportadorValores(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, 꽀.LogGrupo log, System.Xml.XmlNode xml, 꼻.ReinfEnvioLote contexto)
            : base(conexao, log, xml, contexto) {
        }
        public override bool Processar() {
            // Entries are matched at any depth below the node the two indexers reach. An entry
            // with no child nodes is skipped and writes no row.
            foreach (System.Xml.XmlNode item in this.Xml[a.gv.꽡꾃()][a.gv.꾅꽎()].GetElementsByTagName(a.gv.꽡꼾())) {
                if (item.HasChildNodes) {
                    // Codigo and Valor are reset for each entry, so an entry missing either
                    // child writes the default rather than the previous entry's value. Number
                    // text that cannot be read throws out of Processar, because it is outside
                    // Gravar's try.
                    this.Codigo = null;
                    this.Valor = 0m;
                    foreach (System.Xml.XmlNode childNode in item.ChildNodes) {
                        if (childNode.Name == a.gv.꽡꼩()) {
                            this.Codigo = childNode.InnerText;
                        }

                        if (childNode.Name == a.gv.꽡꼘()) {
                            this.Valor = System.Convert.ToDecimal(childNode.InnerText);
                        }
                    }

                    this.Gravar();
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true even when the insert failed and was only logged.
        /// </summary>
        private bool Gravar() {
            try {
                var command = 꼻.꼻꾓.꾃();
                var manager = new ConexoesDBODBC.Util.ODBCManager {
                    CommandModel = command.ToString()
                };
                manager.AddArgumentsValue(a.gv.꾃꽱(), this.Contexto.GetEmpresa().꽀());
                manager.AddArgumentsValue(a.gv.꽎꽂(), this.Contexto.GetIdentificador());
                manager.AddArgumentsValue(a.gv.꽫꽃(), this.Contexto.GetSequencial());
                manager.AddArgumentsValue(a.gv.꽡꾐(), this.Codigo);
                manager.AddArgumentsValue(a.gv.꽡꽪(), this.Valor);

                ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)this.Conexao).ExecuteCommand(manager, false);
            } catch (System.Data.DBConcurrencyException) {
                // A concurrency failure stops the remaining entries. Other failures are logged
                // with the company and the message, and the loop carries on.
                throw new System.Data.DBConcurrencyException();
            } catch (System.Exception ex) {
                this.Log.GravarLog($"{a.gv.꽡꼣()}{this.Contexto.GetEmpresa().꽀()}{a.gv.꾅꽺()}{ex.Message}", 1L, 0L, atendimento.Enums.SolutionCodes.None);
            }

            return true;
        }
    }
}
