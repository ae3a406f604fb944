/*
 * Turns each group element in the XML into database rows, one row per detail element inside that
 * group. Processar reads the group-level values into fields and passes the group to
 * ProcessarDetalhes, which reads each detail into more fields and calls Gravar. Gravar sends all
 * of these fields, plus the batch context, to the insert command, so the fields carry state
 * between the three methods and must be set in that order. A group with three details writes three
 * rows, each repeating the same group code, classification and group value.
 */
namespace MigracaoDocumentos.Importadores {
    public class ImportadorGrupos : ImportadorXml {
        private string CodigoDetalhe { get; set; }
        private string CodigoGrupo { get; set; }
        private string Classificacao { get; set; }
        private decimal ValorGrupo { get; set; }
        private decimal ValorDetalhe { get; set; }
        private decimal ValorComplementar { get; set; }
        public ImportadorGrupos(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, 꽀.LogGrupo log, System.Xml.XmlNode xml, 꼻.ReinfEnvioLote contexto)
            : base(conexao, log, xml, contexto) {
        }
        public override bool Processar() {
            // Groups are searched at any depth below the node the two indexers reach. If either
            // indexed child is absent, the indexer yields null and the loop throws.
            foreach (System.Xml.XmlNode item in this.Xml[a.gv.꽡꾃()][a.gv.꾅꽎()].GetElementsByTagName(a.gv.꽡꼺())) {
                if (item.HasChildNodes) {
                    // Classificacao and ValorGrupo start from defaults for every group, but
                    // CodigoGrupo is not reset, so a group without that child reuses the previous
                    // group's code.
                    this.Classificacao = a.gv.꽵();
                    this.ValorGrupo = decimal.Zero;
                    foreach (System.Xml.XmlNode childNode in item.ChildNodes) {
                        if (childNode.Name == a.gv.꽡꼥()) {
                            this.CodigoGrupo = childNode.InnerText;
                        }

                        if (childNode.Name == a.gv.꽡꼦()) {
                            this.Classificacao = childNode.InnerText;
                        }

                        if (childNode.Name == a.gv.꽡꼴()) {
                            // Text that Convert.ToDecimal cannot read throws out of Processar,
                            // because this parse sits outside Gravar's try.
                            this.ValorGrupo = System.Convert.ToDecimal(childNode.InnerText);
                        }
                    }

                    this.ProcessarDetalhes(item);
                }
            }

            return true;
        }

        private bool ProcessarDetalhes(System.Xml.XmlNode grupo) {
            foreach (System.Xml.XmlNode item in grupo.ChildNodes) {
                // Only direct children of the group count as details, and any other child is
                // ignored.
                if (item.Name == a.gv.꽡꽆()) {
                    // The two detail values are reset for each detail, but CodigoDetalhe is not,
                    // so it carries over when a detail lacks that child.
                    this.ValorDetalhe = decimal.Zero;
                    this.ValorComplementar = decimal.Zero;
                    foreach (System.Xml.XmlNode childNode in item.ChildNodes) {
                        if (childNode.Name == a.gv.꽡꽏()) {
                            this.CodigoDetalhe = childNode.InnerText;
                        }

                        if (childNode.Name == a.gv.꽡꾑()) {
                            this.ValorDetalhe = System.Convert.ToDecimal(childNode.InnerText);
                        }

                        if (childNode.Name == a.gv.꽡꼱()) {
                            this.ValorComplementar = System.Convert.ToDecimal(childNode.InnerText);
                        }
                    }

                    this.Gravar();
                }
            }

            return true;
        }

        private bool Gravar() {
            try {
                var command = 꼻.꼻꾓.꾐();
                var manager = new ConexoesDBODBC.Util.ODBCManager {
                    CommandModel = command.ToString()
                };
                manager.AddArgumentsValue(a.gv.꾃꽱(), this.Contexto.GetEmpresa().꽀());
                manager.AddArgumentsValue(a.gv.꽎꽂(), this.Contexto.GetIdentificador());
                manager.AddArgumentsValue(a.gv.꽫꽃(), this.Contexto.GetSequencial());
                manager.AddArgumentsValue(a.gv.꽡꾐(), this.CodigoDetalhe);
                manager.AddArgumentsValue(a.gv.꽡꾊(), this.CodigoGrupo);
                manager.AddArgumentsValue(a.gv.꽐꽼(), this.ValorGrupo);
                manager.AddArgumentsValue(a.gv.꽡꽪(), this.ValorDetalhe);
                manager.AddArgumentsValue(a.gv.꽡꽟(), this.Classificacao);
                manager.AddArgumentsValue(a.gv.꽡꽌(), this.ValorComplementar);

                ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)this.Conexao).ExecuteCommand(manager, false);
            } catch (System.Data.DBConcurrencyException) {
                // A concurrency failure leaves the importer and stops the remaining rows. Any
                // other failure is logged with the company and the message, and the loop goes on.
                throw new System.Data.DBConcurrencyException();
            } catch (System.Exception ex) {
                this.Log.GravarLog($"{a.gv.꽡꼫()}{this.Contexto.GetEmpresa().꽀()}{a.gv.꾅꽺()}{ex.Message}", 1L, 0L, atendimento.Enums.SolutionCodes.None);
            }

            return true;
        }
    }
}
