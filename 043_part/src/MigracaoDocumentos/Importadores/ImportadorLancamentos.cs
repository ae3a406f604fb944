/*
 * Writes one numbered row per entry element found in the XML. Processar restarts the counter at
 * zero, reads each entry's children into fields and calls Gravar. Gravar increments the counter
 * and sends it with the fields and the batch context, so within one call the rows get 1, 2, 3 in
 * document order.
 */
namespace MigracaoDocumentos.Importadores {
    public class ImportadorLancamentos : ImportadorXml {
        private int Sequencia { get; set; }
        private string Tipo { get; set; }
        private string Codigo { get; set; }
        private decimal ValorBase { get; set; }
        private decimal Valor { get; set; }
        public ImportadorLancamentos(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, 꽀.LogGrupo log, System.Xml.XmlNode xml, 꼻.ReinfEnvioLote contexto)
            : base(conexao, log, xml, contexto) {
        }
        public override bool Processar() {
            this.Sequencia = 0;
            foreach (System.Xml.XmlNode item in this.Xml[a.gv.꽡꾃()][a.gv.꾅꽎()].GetElementsByTagName(a.gv.꽡꽤())) {
                if (item.HasChildNodes) {
                    // None of these fields is reset between entries, so a missing child reuses the
                    // previous entry's value.
                    foreach (System.Xml.XmlNode childNode in item.ChildNodes) {
                        if (childNode.Name == a.gv.꽡꾂()) {
                            this.Tipo = childNode.InnerText;
                        }

                        if (childNode.Name == a.gv.꽡꽖()) {
                            this.Codigo = childNode.InnerText;
                        }

                        if (childNode.Name == a.gv.꽡꾔()) {
                            // Number text that cannot be read throws out of Processar, since the
                            // parse is outside Gravar's try.
                            this.ValorBase = System.Convert.ToDecimal(childNode.InnerText);
                        }

                        if (childNode.Name == a.gv.꽡꽢()) {
                            this.Valor = System.Convert.ToDecimal(childNode.InnerText);
                        }
                    }

                    this.Gravar();
                }
            }

            return true;
        }

        private bool Gravar() {
            try {
                // The counter advances before the insert runs, so a failed and logged insert still
                // uses its number. If the second insert fails, the third row is written with 3.
                int property = this.Sequencia + 1;
                this.Sequencia = property;
                var command = 꼻.꼻꾓.꼰();
                var manager = new ConexoesDBODBC.Util.ODBCManager {
                    CommandModel = command.ToString()
                };
                manager.AddArgumentsValue(a.gv.꾃꽱(), this.Contexto.GetEmpresa().꽀());
                manager.AddArgumentsValue(a.gv.꽎꽂(), this.Contexto.GetIdentificador());
                manager.AddArgumentsValue(a.gv.꽫꽃(), this.Contexto.GetSequencial());
                manager.AddArgumentsValue(a.gv.꾈꽂(), this.Sequencia);
                manager.AddArgumentsValue(a.gv.꽗꽼(), this.Tipo);
                manager.AddArgumentsValue(a.gv.꽡꾐(), this.Codigo);
                manager.AddArgumentsValue(a.gv.꽡꾋(), this.ValorBase);
                manager.AddArgumentsValue(a.gv.꽡꽪(), this.Valor);

                ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)this.Conexao).ExecuteCommand(manager, false);
            } catch (System.Data.DBConcurrencyException) {
                // Concurrency failures leave the importer and stop the loop. Other errors are
                // logged, and the next entry is still processed.
                throw new System.Data.DBConcurrencyException();
            } catch (System.Exception ex) {
                this.Log.GravarLog($"{a.gv.꽡꽐()}{this.Contexto.GetEmpresa().꽀()}{a.gv.꾅꽺()}{ex.Message}", 1L, 0L, atendimento.Enums.SolutionCodes.None);
            }

            return true;
        }
    }
}
