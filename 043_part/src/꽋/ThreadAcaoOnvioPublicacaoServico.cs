/*
 * Decides through connection queries whether an action may run. Actions outside the OnvioPayroll,
 * OnvioPublication and OnvioMessengerPublication groups are allowed, and so are those with company
 * code 0. For the rest, a company lookup gives the first answer, and outside single-user mode two
 * employee tables are then refused. Two fallback queries can allow PublicacaoPortalEmpregado or
 * PublicacaoDranenexProcessos again. A final branch lookup runs only when a branch code is set and
 * the action is still allowed.
 */
namespace 꽋
{
    using System.Collections.Generic;
    using ConexoesDBODBC.Util;
    using atendimento.Enums;

    /// <summary>
    /// Classe Base dos processos do Atendimento Onvio para o Atendimento Publicacao
    /// </summary>
    public class ThreadAcaoOnvioPublicacaoServico : ThreadAcaoOnvioGlobalServico
    {
        /// <summary>
        /// True only for PublicacaoPortalEmpregado; the override uses it to choose which refused
        /// actions get the second company lookup.
        /// </summary>
        public static bool 꽀(TransferTables tabela)
        {
            switch (tabela)
            {
                case TransferTables.PublicacaoPortalEmpregado:
                    return true;
                default:
                    return false;
            }
        }
        protected override bool 꽀(꽀.DadosAcaoServico acao)
        {
            var comando = new System.Text.StringBuilder();
            bool permitido = true;
            List<ExecutionGroup> grupos = new List<ExecutionGroup>
            {
                ExecutionGroup.OnvioPayroll,
                ExecutionGroup.OnvioPublication,
                ExecutionGroup.OnvioMessengerPublication
            };
            if (grupos.Contains(acao.Tabela().Grupo()))
            {
                // A code of 0 counts as absent. Without a company nothing is queried and the
                // action stays allowed; without a branch the last lookup is skipped.
                bool possuiEmpresa = acao.CodigoEmpresa() != 0;
                bool possuiEstabelecimento = acao.CodigoFilial() != 0;

                if (possuiEmpresa)
                {
                    comando.Length = 0;
                    comando.Append(a.gv.꼨꼤());
                    comando.Append(a.gv.꽜꼹());
                    comando.Append(a.gv.꽬꽞());
                    comando.Append(a.gv.꽜꼥());
                    var gerenciador = new ODBCManager
                    {
                        CommandModel = comando.ToString(),
                        TableName = a.gv.꽜꼦()
                    };
                    // The company code is passed under two argument keys, and any returned row
                    // allows the action.
                    gerenciador.AddArgumentsValue(a.gv.꽬꼧(), acao.CodigoEmpresa());
                    gerenciador.AddArgumentsValue(a.gv.꽬꽝(), acao.CodigoEmpresa());
                    using (var tabela = this.Conexao.GetDataTable(gerenciador, false))
                    {
                        permitido = tabela.Rows.Count > 0;

                        List<TransferTables> tabelas = new List<TransferTables>
                        {
                            TransferTables.EmpregadosOnvio,
                            TransferTables.PublicacaoPortalEmpregado
                        };
                        // When ModoMonoUsuario() is false, employee actions and employee portal publication are
                        // refused, whatever the first query found.
                        if (!this.ModoMonoUsuario() && tabelas.Contains(acao.Tabela().Tabela()))
                        {
                            permitido = false;
                        }

                        // Runs after the single-user check, so outside that mode
                        // PublicacaoPortalEmpregado is refused above and allowed again here when
                        // this query, given 1 and the company code as text, returns rows.
                        // EmpregadosOnvio has no such fallback and stays refused.
                        if (!permitido && 꽀(acao.Tabela().Tabela()))
                        {
                            comando.Length = 0;
                            comando.Append(a.gv.꼨꼤());
                            comando.Append(a.gv.꽜꽏());
                            comando.Append(a.gv.꽜꾑());
                            comando.Append(a.gv.꽦꽙());

                            gerenciador = new ODBCManager
                            {
                                CommandModel = comando.ToString(),
                                TableName = a.gv.꽦꾀()
                            };
                            gerenciador.AddArgumentsValue(a.gv.꽒꽫(), 1);
                            gerenciador.AddArgumentsValue(a.gv.꽷(), acao.CodigoEmpresa().ToString());
                            using (var resultado = this.Conexao.GetDataTable(gerenciador, false))
                            {
                                permitido = resultado.Rows.Count > 0;
                            }
                        }

                        // Reached only while the action is still refused. The first row's column
                        // is read with bool.TryParse, which accepts True or False in any case. A
                        // value such as 1, or no row at all, refuses the action.
                        if (!permitido && acao.Tabela().Tabela() == TransferTables.PublicacaoDranenexProcessos)
                        {
                            comando.Length = 0;
                            comando.Append(a.gv.꽜꼱());

                            gerenciador = new ODBCManager
                            {
                                CommandModel = comando.ToString(),
                                TableName = a.gv.꼴꼘()
                            };
                            using (var resultado = this.Conexao.GetDataTable(gerenciador, false))
                            {
                                if (resultado.Rows.Count > 0)
                                {
                                    if (!bool.TryParse(resultado.Rows[0][a.gv.꽜꾊()].ToString(), out bool ativo))
                                    {
                                        ativo = false;
                                    }
                                    permitido = ativo;
                                }
                                else
                                {
                                    permitido = false;
                                }
                            }
                        }

                        // Needs a branch code and a still-allowed action. The company and branch
                        // codes are appended into the command text, and the action stays allowed
                        // only if the query returns rows.
                        if (possuiEstabelecimento && permitido)
                        {
                            comando.Length = 0;
                            comando.Append(a.gv.꼨꼤());
                            comando.Append(a.gv.꽜꽟());
                            comando.Append(a.gv.꽜꽌());
                            comando.Append(a.gv.꽜꼫() + acao.CodigoEmpresa().ToString());
                            comando.Append(a.gv.꽜꽤() + acao.CodigoFilial().ToString());

                            gerenciador = new ODBCManager
                            {
                                CommandModel = comando.ToString(),
                                TableName = a.gv.꽜꾂()
                            };
                            using (var resultado = this.Conexao.GetDataTable(gerenciador, false))
                            {
                                permitido = resultado.Rows.Count > 0;
                            }
                        }
                    }
                }
            }

            return permitido;
        }

        public ThreadAcaoOnvioPublicacaoServico()
        {

        }
    }
}
