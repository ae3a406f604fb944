/*
 * Works through the CBS assessment items returned by repositorioFila.꽀. Each item's JSON becomes
 * an ApuracaoCbs whose debits gravadorDebitos writes inside one transaction per item. A successful
 * item is followed by repositorioFila.꽀 with item.꽀(). Any exception is logged and the
 * three-argument overload runs instead, so later items still run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json;

namespace 꼻 {
    /// <summary>
    /// Processa os itens pendentes de apuração de CBS: desserializa o JSON de cada item
    /// e grava os débitos de cada período de apuração dentro de uma transação.
    /// </summary>
    public class ProcessadorApuracaoCbs {
        /// <summary>Itera sobre itens executando cada um e aplicando parada antecipada opcional.</summary>
        public static int Percorrer<T>(IEnumerable<T> itens, Func<bool> parar, Action<T> acao) {
            // Counts only the actions that actually ran. parar is checked before each item, and a
            // null parar lets every item run.
            int executados = 0;
            foreach (T item in itens) {
                if (parar != null && parar.Invoke()) {
                    break;
                }

                acao(item);
                executados++;
            }

            return executados;
        }

        readonly FilaApuracaoCbs repositorioFila = new FilaApuracaoCbs();
        readonly GravadorDebitosApuracaoCbs gravadorDebitos = new GravadorDebitosApuracaoCbs();


        public void Processar(MultiConexaoSybase conexao, Func<bool> parar = null) {
            Percorrer<ItemFilaApuracaoCbs>(repositorioFila.꽀(conexao), parar, item => {
                try {
                    ProcessarItem(conexao, item);
                    repositorioFila.꽀(conexao, item.꽀());
                } catch (Exception ex) {
                    global::꽀.EventLogServico.IncluirLog(a.gv.꽡꽰() + item.꽀() + a.gv.꽡꾅() + item.꽫() + a.gv.꽫꼶() + ex.Message, Thread.CurrentThread.Name, a.gv.꽡꼲(), a.gv.꼣(), conexao);
                    repositorioFila.꽀(conexao, item.꽀(), item.꼨());
                }
            });
        }

        private void ProcessarItem(MultiConexaoSybase conexao, ItemFilaApuracaoCbs item) {
            ApuracaoCbs conteudo = JsonConvert.DeserializeObject<ApuracaoCbs>(item.꼻());
            // A null result, as for the JSON text null, throws before any transaction is opened.
            if (conteudo == null) {
                throw new InvalidOperationException(a.gv.꼹꽰());
            }

            // A failure in any period rolls back the whole item and rethrows to Processar, while a
            // null Apuracao commits an empty transaction.
            conexao.BeginTransaction();
            try {
                if (conteudo.Apuracao != null) {
                    foreach (PeriodoApuracao periodo in conteudo.Apuracao) {
                        GravarPeriodo(conexao, item.꽫(), conteudo, periodo);
                    }
                }

                conexao.CommitTransaction();
            } catch {
                conexao.RollbackTransaction();
                throw;
            }
        }

        private void GravarPeriodo(MultiConexaoSybase conexao, long sequencia, ApuracaoCbs conteudo, PeriodoApuracao periodo) {
            // Null periods and periods without a debit list are skipped. Each debit is written
            // with item.꽫() as sequencia and with the period's Pa.
            if (periodo?.Debitos == null) {
                return;
            }
            foreach (DebitoApuracao debito in periodo.Debitos) {
                gravadorDebitos.꽀(conexao, sequencia, conteudo, periodo.Pa, debito);
            }
        }
    }
}
