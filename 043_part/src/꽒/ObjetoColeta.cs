using ConexoesDBODBC.Sybase;
using System;
using System.Collections.Generic;
using System.Data;

namespace 꽒
{
    public sealed class ObjetoColeta
    {
        /// <summary>
        /// This passes an explicit null date to the query that takes one, unlike Objeto02's
        /// two-argument query. Keep the argument when editing.
        /// </summary>
        public static readonly ObjetoColeta Objeto01 = new(a.gv.꾔꼦(), a.gv.꾔꽆(), a.gv.꾔꽏(), (coletor, conexao, codigoCliente) => coletor.ConsultarExecucoes(conexao, codigoCliente, default(DateTime?)));
        public static readonly ObjetoColeta Objeto02 = new(a.gv.꾔꾑(), a.gv.꾔꼱(), a.gv.꾔꾊(), (coletor, conexao, codigoCliente) => coletor.ConsultarEmpresas(conexao, codigoCliente));
        public static readonly ObjetoColeta Objeto03 = new(a.gv.꾔꽟(), a.gv.꾔꽌(), a.gv.꾔꼫(), (coletor, conexao, codigoCliente) => coletor.ConsultarParametros(conexao, codigoCliente));
        public static readonly ObjetoColeta Objeto04 = new(a.gv.꾔꽤(), a.gv.꾔꾂(), a.gv.꾔꽖(), (coletor, conexao, codigoCliente) => coletor.ConsultarHistorico(conexao, codigoCliente));
        public static readonly ObjetoColeta Objeto05 = new(a.gv.꾔꾔(), a.gv.꾔꽢(), a.gv.꾔꾋(), (coletor, conexao, codigoCliente) => coletor.ConsultarConfiguracoes(conexao, codigoCliente));
        public static readonly ObjetoColeta Objeto06 = new(a.gv.꾔꽐(), a.gv.꾔꼾(), a.gv.꾔꼩(), (coletor, conexao, codigoCliente) => coletor.ConsultarUsuarios(conexao, codigoCliente));
        public static readonly ObjetoColeta Objeto07 = new(a.gv.꾔꼘(), a.gv.꾔꼣(), a.gv.꾔꼮(), (coletor, conexao, codigoCliente) => coletor.ConsultarRotinas(conexao, codigoCliente));
        public static readonly ObjetoColeta Objeto08 = new(a.gv.꾔꾗(), a.gv.꾔꽯(), a.gv.꾔꽻(), (coletor, conexao, codigoCliente) => coletor.ConsultarAgendamentos(conexao, codigoCliente));
        public static readonly ObjetoColeta Objeto09 = new(a.gv.꾔꽥(), a.gv.꾔꽸(), a.gv.꾔꼚(), (coletor, conexao, codigoCliente) => coletor.ConsultarTarefas(conexao, codigoCliente));

        public static readonly IReadOnlyList<ObjetoColeta> Todos = new[]
        {
            Objeto01, Objeto02, Objeto03, Objeto04, Objeto05, Objeto06, Objeto07, Objeto08, Objeto09
        };

        /// <summary>
        /// Nothing is validated here; a null delegate would fail only when ObterDados runs.
        /// </summary>
        private ObjetoColeta(string nome, string identificador, string descricao, Func<atendimento.Compartilhados.Interfaces.IExecutorAutomatico, MultiConexaoSybase, string, DataTable> obterDados)
        {
            this.nome = nome;
            this.identificador = identificador;
            this.descricao = descricao;
            this.obterDados = obterDados;
        }

        public string Nome { get => nome; }
        public string Identificador { get => identificador; }
        public string Descricao { get => descricao; }

        /// <summary>
        /// Returns whatever the delegate returns, including null, which the caller reports
        /// separately from a failed send.
        /// </summary>
        public DataTable ObterDados(atendimento.Compartilhados.Interfaces.IExecutorAutomatico coletor, MultiConexaoSybase conexao, string codigoCliente)
        {
            return obterDados(coletor, conexao, codigoCliente);
        }

        /// <summary>
        /// Logs and string formatting therefore show Nome.
        /// </summary>
        public override string ToString()
        {
            return Nome;
        }

        private readonly Func<atendimento.Compartilhados.Interfaces.IExecutorAutomatico, MultiConexaoSybase, string, DataTable> obterDados;
        private readonly string nome;
        private readonly string identificador;
        private readonly string descricao;
    }
}
