/*
 * Reads and updates rows in the Textos-named pending table. ListarPendencias returns each row as a
 * Pendencia. A caller then either concludes one by its code or records a failed attempt. A failure
 * raises the stored attempt count, and from the sixth attempt on the situation is set to -1
 * instead of 0. Each method catches every exception and passes its message to
 * 꽀.EventLogServico.IncluirLog with the current thread name, so database errors never reach the
 * caller.
 */
namespace Comum
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Threading;
    using ConexoesDBODBC.ConexoesDBBase;
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;
    using Nucleo;
    using Recursos;

    public class PendenciaDAO
    {
        /// <summary>
        /// Compared with the count after the increment, so a row reaches -1 on its sixth recorded
        /// failure.
        /// </summary>
        private const int LIMITE_TENTATIVAS = 6;

        public List<Pendencia> ListarPendencias(MultiConexaoSybase conexao)
        {
            List<Pendencia> pendencias = new List<Pendencia>();
            try
            {
                ODBCManager manager = new ODBCManager()
                {
                    CommandModel = Textos.SqlListarPendencias(),
                    TableName = Textos.TabelaPendencias()
                };
                using (DataTable tabela = conexao.GetDataTable(manager, false))
                {
                    // If a row fails conversion, for example a DBNull in a numeric column, the
                    // loop stops. The catch then returns the rows already added, so the list can
                    // be partial rather than empty.
                    foreach (DataRow linha in tabela.Rows)
                    {
                        pendencias.Add(new Pendencia()
                        {
                            Codigo = Convert.ToInt64(linha[Textos.ColunaCodigoPendencia()]),
                            CodigoEmpresa = Convert.ToInt64(linha[Textos.ColunaEmpresa()]),
                            Conteudo = linha[Textos.ColunaConteudo()].ToString(),
                            Tentativas = Convert.ToInt32(linha[Textos.ColunaTentativas()])
                        });
                    }
                }
                return pendencias;
            }
            catch (Exception ex)
            {
                꽀.EventLogServico.IncluirLog(Textos.MensagemErroListarPendencias() + ex.Message, Thread.CurrentThread.Name, Textos.OrigemListarPendencias(), Textos.ServicoOrigem(), conexao);
                return pendencias;
            }
        }

        public void ConcluirPendencia(MultiConexaoSybase conexao, long codigo)
        {
            try
            {
                ODBCManager manager = new ODBCManager()
                {
                    CommandModel = Textos.SqlConcluirPendencia(),
                    TableName = Textos.TabelaPendencias()
                };
                manager.AddArgumentsValue(Textos.ColunaCodigoPendencia(), codigo);
                ((ConexaoDBODBC)conexao).ExecuteCommand(manager, false);
            }
            catch (Exception ex)
            {
                // Errors are only passed on here, so the caller cannot tell whether the row was
                // actually concluded.
                꽀.EventLogServico.IncluirLog(Textos.MensagemErroConcluirPendencia() + codigo.ToString() + Textos.SeparadorErro() + ex.Message, Thread.CurrentThread.Name, Textos.OrigemConcluirPendencia(), Textos.ServicoOrigem(), conexao);
            }
        }

        public void RegistrarFalha(MultiConexaoSybase conexao, long codigo, int tentativas)
        {
            try
            {
                int novasTentativas = tentativas + 1;
                // The new count comes from the value the caller passes in, not from the database.
                // A stored 4 becomes 5 with situation 0; a stored 5 becomes 6, which reaches the
                // limit and gives -1.
                int situacao = novasTentativas >= LIMITE_TENTATIVAS ? -1 : 0;
                ODBCManager manager = new ODBCManager()
                {
                    CommandModel = Textos.SqlRegistrarFalha(),
                    TableName = Textos.TabelaPendencias()
                };
                manager.AddArgumentsValue(Textos.ColunaSituacao(), situacao);
                manager.AddArgumentsValue(Textos.ColunaTentativas(), novasTentativas);
                manager.AddArgumentsValue(Textos.ColunaCodigoPendencia(), codigo);
                ((ConexaoDBODBC)conexao).ExecuteCommand(manager, false);
            }
            catch (Exception ex)
            {
                꽀.EventLogServico.IncluirLog(Textos.MensagemErroRegistrarFalha() + codigo.ToString() + Textos.SeparadorErro() + ex.Message, Thread.CurrentThread.Name, Textos.OrigemRegistrarFalha(), Textos.ServicoOrigem(), conexao);
            }
        }
    }
}
