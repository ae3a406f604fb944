/*
 * Produces an ordered list of table names from the database's table list and table references, and
 * saves or clears that list in one target table. ObterOrdem combines two groups computed by
 * ExtensoesDependenciaTabelas with a fixed pair, then reverses the result.
 */
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace 꽒
{
    public class OrdemTabelasExclusao
    {
        readonly MultiConexaoSybase conexao;

        public OrdemTabelasExclusao(MultiConexaoSybase mc)
        {
            this.conexao = mc;
        }
        public List<NomeTabela> ObterOrdem()
        {

            // ObterTabelas and ObterDependencias are lazy iterators, so ToArray runs each query
            // exactly once here, and both ordering calls reuse the arrays.
            var tabelas = this.ObterTabelas().ToArray();
            var dependencias = this.ObterDependencias().ToArray();

            var ordenadas = ExtensoesDependenciaTabelas.SemDependencias(tabelas, dependencias).ToArray();

            var restantes = ExtensoesDependenciaTabelas.OrdenarPorDependencia(tabelas, dependencias, ordenadas).ToArray();

            var fixas = this.ObterTabelasFixas().ToArray();

            // Take a first entry X, ordenadas [a, b], restantes [c] and fixas [f1, f2]. Before
            // reversing the list is [X, a, b, c, f1, f2]; after Reverse it is [f2, f1, c, b, a,
            // X], so the fixed pair comes first and X last.
            var ordem = new List<NomeTabela>
            {
               a.gv.꽦꾀()
            };

            ordem.AddRange(ordenadas);
            ordem.AddRange(restantes);
            ordem.AddRange(fixas);
            ordem.Reverse();

            return ordem;
        }

        IEnumerable<NomeTabela> ObterTabelasFixas()
        {
            return new NomeTabela[]
            {
                new NomeTabela { Nome = a.gv.꽢꽇() },
                new NomeTabela { Nome = a.gv.꽢꼘() }
            };
        }

        IEnumerable<NomeTabela> ObterTabelas()
        {
            // Each row yields one name, which becomes a NomeTabela through its implicit conversion
            // from string; nothing is filtered or deduplicated here.
            var tabela = this.conexao.GetDataTable(
                    new ODBCManager
                    {
                        TableName = a.gv.꽘꾏(),
                        CommandModel = a.gv.꽘꽈()
                    },
                    false);

            foreach (System.Data.DataRow row in tabela.Rows)
            {
                var nome = row[a.gv.꽪꽙()].ToString();
                yield return nome;
            }
        }

        IEnumerable<DependenciaTabela> ObterDependencias()
        {
            var tabela = this.conexao.GetDataTable(
                      new ODBCManager
                      {
                          TableName = a.gv.꽘꾀(),
                          CommandModel = a.gv.꽘꽺()
                      },
                      false);

            foreach (System.Data.DataRow linha in tabela.Rows)
            {
                var nomeTabela = linha[a.gv.꽘꼞()].ToString();
                var nomeReferenciada = linha[a.gv.꽘꼢()].ToString();
                yield return (nomeTabela, nomeReferenciada);
            }
        }

        /// <summary>
        /// ExtensoesMensagemErro.AnexarErros builds the command text from a template and the given
        /// list. The cast means the connection must be usable as a ConexaoDBODBC to reach
        /// ExecuteCommand.
        /// </summary>
        public void Gravar(List<NomeTabela> tabelas)
        {
            var comando = new ODBCManager
            {
                TableName = a.gv.꽢꼣(),
                CommandModel = ExtensoesMensagemErro.AnexarErros(a.gv.꽢꼮(), tabelas)
            };

            ((ConexaoDBODBC)this.conexao).ExecuteCommand(comando, false);
        }


        public void Limpar()
        {

            var comando = new ODBCManager
            {
                TableName = a.gv.꽢꼣(),
                CommandModel = a.gv.꽢꾗()
            };

            ((ConexaoDBODBC)this.conexao).ExecuteCommand(comando, false);
        }


    }
}
