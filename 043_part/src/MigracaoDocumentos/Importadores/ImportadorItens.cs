/*
 * Writes one database row per item element found in the XML. Processar reads each item's children
 * into the fields and calls Gravar, which copies those fields and the batch context into the
 * insert command, so every field must hold its final value before Gravar runs. Gravar returns true
 * both when the insert succeeds and when its failure is only logged.
 */
namespace MigracaoDocumentos.Importadores {
    public class ImportadorItens : ImportadorXml {
        private int Codigo { get; set; }
        private string Descricao { get; set; }
        private decimal Valor { get; set; }
        private decimal ValorBase { get; set; }
        private decimal ValorReducao { get; set; }
        private decimal ValorOutros { get; set; }
        public ImportadorItens(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, 꽀.LogGrupo log, System.Xml.XmlNode xml, 꼻.ReinfEnvioLote contexto)
            : base(conexao, log, xml, contexto) {
        }
        public override bool Processar() {
            foreach (System.Xml.XmlNode item in this.Xml[a.gv.꽡꾃()][a.gv.꾅꽎()].GetElementsByTagName(a.gv.꽡꽩())) {
                if (item.HasChildNodes) {
                    // Only ValorReducao and ValorOutros are reset for each item. Codigo,
                    // Descricao, Valor and ValorBase keep the previous item's values when a child
                    // is missing, and on a fresh instance the first item gets zero or null for
                    // them.
                    this.ValorReducao = decimal.Zero;
                    this.ValorOutros = decimal.Zero;
                    foreach (System.Xml.XmlNode childNode in item.ChildNodes) {
                        if (childNode.Name == a.gv.꽡꼠()) {
                            // Convert.ToInt32 throws on text that is not a whole number within int
                            // range, for example "12.5". Like the decimal parses, this happens
                            // outside Gravar's try and ends Processar.
                            this.Codigo = System.Convert.ToInt32(childNode.InnerText);
                        }

                        if (childNode.Name == a.gv.꽡꽍()) {
                            this.Descricao = childNode.InnerText;
                        }

                        if (childNode.Name == a.gv.꽡꼴()) {
                            this.Valor = System.Convert.ToDecimal(childNode.InnerText);
                        }

                        if (childNode.Name == a.gv.꽡꽗()) {
                            this.ValorBase = System.Convert.ToDecimal(childNode.InnerText);
                        }

                        if (childNode.Name == a.gv.꽡꽮()) {
                            this.ValorReducao = System.Convert.ToDecimal(childNode.InnerText);
                        }

                        if (childNode.Name == a.gv.꽡꽣()) {
                            this.ValorOutros = System.Convert.ToDecimal(childNode.InnerText);
                        }
                    }

                    this.Gravar();
                }
            }

            return true;
        }

        private bool Gravar() {
            try {
                var command = 꼻.꼻꾓.꽪();
                var manager = new ConexoesDBODBC.Util.ODBCManager {
                    CommandModel = command.ToString()
                };
                manager.AddArgumentsValue(a.gv.꾃꽱(), this.Contexto.GetEmpresa().꽀());
                manager.AddArgumentsValue(a.gv.꽎꽂(), this.Contexto.GetIdentificador());
                manager.AddArgumentsValue(a.gv.꽫꽃(), this.Contexto.GetSequencial());
                manager.AddArgumentsValue(a.gv.꽡꽃(), this.Codigo);
                manager.AddArgumentsValue(a.gv.꽡꽦(), this.Descricao);
                manager.AddArgumentsValue(a.gv.꽐꽼(), this.Valor);
                manager.AddArgumentsValue(a.gv.꽡꽎(), this.ValorBase);
                manager.AddArgumentsValue(a.gv.꽡꽼(), this.ValorReducao);
                manager.AddArgumentsValue(a.gv.꽡꽵(), this.ValorOutros);

                ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)this.Conexao).ExecuteCommand(manager, false);
            } catch (System.Data.DBConcurrencyException) {
                // A concurrency failure is rethrown and stops the remaining items. Other errors
                // are only logged, so that item is skipped and the loop continues.
                throw new System.Data.DBConcurrencyException();
            } catch (System.Exception ex) {
                this.Log.GravarLog($"{a.gv.꽡꼹()}{this.Contexto.GetEmpresa().꽀()}{a.gv.꾅꽺()}{ex.Message}", 1L, 0L, atendimento.Enums.SolutionCodes.None);
            }

            return true;
        }
    }
}
