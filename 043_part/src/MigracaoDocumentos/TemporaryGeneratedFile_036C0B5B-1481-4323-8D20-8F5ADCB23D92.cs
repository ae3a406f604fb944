/*
 * Declares DadosDocumento, a data holder of two integers and four strings with no behaviour, and
 * ImportadorTotalizadores, which writes one numbered row per matching entry in the XML. Unlike the
 * other importers, it looks one indexer level below the root node instead of two. Processar
 * restarts the counter and reads each entry's Codigo and Valor, and Gravar increments the counter
 * before sending it with those fields and the batch context.
 */
namespace MigracaoDocumentos {
    public class DadosDocumento {
        public int Codigo { get; set; }

        public int Sequencia { get; set; }

        public string Chave { get; set; }

        public string Serie { get; set; }

        public string Numero { get; set; }

        public string Complemento { get; set; }
    }
}

namespace MigracaoDocumentos.Importadores {
    public class ImportadorTotalizadores : ImportadorXml {
        private int Sequencia { get; set; }

        private string Codigo { get; set; }

        private decimal Valor { get; set; }

        public ImportadorTotalizadores(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, 꽀.LogGrupo log, System.Xml.XmlNode xml, 꼻.ReinfEnvioLote contexto)
            : base(conexao, log, xml, contexto) {
        }

        public override bool Processar() {
            this.Sequencia = 0;
            // If the indexed child is absent, the indexer yields null and this line throws.
            // Entries without child nodes write nothing and take no number.
            foreach (System.Xml.XmlNode item in this.Xml[a.gv.꽡꽿()].GetElementsByTagName(a.gv.꽡꾉())) {
                if (item.HasChildNodes) {
                    this.Codigo = null;
                    this.Valor = 0m;
                    foreach (System.Xml.XmlNode childNode in item.ChildNodes) {
                        if (childNode.Name == a.gv.꽡꽄()) {
                            // Codigo and Valor are reset for each entry, so an entry missing
                            // one of them writes the default rather than the previous entry's value.
                            this.Codigo = childNode.InnerText;
                        }

                        if (childNode.Name == a.gv.꽡꼵()) {
                            // Text that Convert.ToDecimal cannot read throws out of Processar,
                            // since this parse is outside Gravar's try.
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
                // The number is taken before the insert runs, so if the second insert fails and is
                // logged, the next row gets 3.
                int property = this.Sequencia + 1;
                this.Sequencia = property;
                var command = 꼻.꼻꾓.꽎();
                var manager = new ConexoesDBODBC.Util.ODBCManager {
                    CommandModel = command.ToString()
                };
                manager.AddArgumentsValue(a.gv.꾃꽱(), this.Contexto.GetEmpresa().꽀());
                manager.AddArgumentsValue(a.gv.꽎꽂(), this.Contexto.GetIdentificador());
                manager.AddArgumentsValue(a.gv.꽫꽃(), this.Contexto.GetSequencial());
                manager.AddArgumentsValue(a.gv.꾅꽫(), this.Sequencia);
                manager.AddArgumentsValue(a.gv.꽡꾐(), this.Codigo);
                manager.AddArgumentsValue(a.gv.꽡꽪(), this.Valor);

                ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)this.Conexao).ExecuteCommand(manager, false);
            } catch (System.Data.DBConcurrencyException) {
                // Concurrency failures stop the loop. Other errors are logged, and the next entry
                // is still processed.
                throw new System.Data.DBConcurrencyException();
            } catch (System.Exception ex) {
                this.Log.GravarLog($"{a.gv.꽡꼰()}{this.Contexto.GetEmpresa().꽀()}{a.gv.꾅꽺()}{ex.Message}", 1L, 0L, atendimento.Enums.SolutionCodes.None);
            }

            return true;
        }
    }
}
