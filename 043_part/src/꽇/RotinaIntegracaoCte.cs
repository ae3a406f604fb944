/*
 * Periodically turns pending database records that hold JSON into complete CT-e event documents
 * and hands each one to EnvioDocumentoCte.꽀. A pass runs only when the activation query returns
 * any row. Each pending record's JSON is deserialized, and a company code and then a document code
 * are looked up. Detail rows then replace the event's item list, and the event is serialized
 * again. When the hand-off returns true, the record's status column is set to 2 and written back.
 * Executar connects through the base class's shared connection and runs one pass or loops until
 * Parado(), and every pass ends by waiting on the cancellation handle.
 */
using 꽀;
using atendimento.Enums;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using ListaItens = System.Collections.Generic.List<꽷.ItemEventoCte>;

namespace 꽇
{

    /// <summary>
    /// Overrides Executar without calling CarregarTarefas or FinalizarExecucao, so Tarefas stays
    /// empty and the base task machinery is not used here.
    /// </summary>
    internal class RotinaIntegracaoCte : 꽫.RotinaBase
    {
        /// <summary>
        /// Waits the group's interval, or until the group's cancellation, as the other routines of
        /// the group do (GrupoExecucaoProcessamentoEsocial).
        /// </summary>
        protected override void AguardarIntervalo()
        {
            // WaitOne returns as soon as the cancellation token is signalled, otherwise after the
            // timeout; an IdGrupoExecucao() of 5 blocks at most 5 minutes. Its result is ignored,
            // so callers learn of a stop only through Controle.Parado().
            this.Controle.Cancelamento().Token.WaitHandle.WaitOne(TimeSpan.FromMinutes(this.Controle.IdGrupoExecucao()));
        }

        protected override void AguardarCiclo()
        {
            // Iniciar calls this between passes when ControleFalha() is true; since that single
            // pass already ends with AguardarIntervalo inside ProcessarTarefas, such a cycle waits
            // twice.
            this.AguardarIntervalo();
        }

        #region Métodos principais

        //Processa as etapas principais das TASKs do serviço
        protected override GeneralReturns ProcessarTarefas()
        {
            // retorno is never reassigned, so Success comes back on every path that does not
            // throw, and Executar does not read it.
            Int32 retorno = (Int32)GeneralReturns.Success;

            if (this.IntegracaoAtiva())
            {
                this.ProcessarDocumentos();
            }

            // The wait happens even when the integration is inactive, so the loop in Executar
            // polls IntegracaoAtiva at most once per interval.
            this.AguardarIntervalo();

            return (GeneralReturns)retorno;
        }

        //Executa as tarefas do Serviço
        protected override void Executar()
        {
            try
            {
                if (this.Conectar())
                {
                    this.ValidarExecucao();

                    // True means one pass, with Iniciar repeating Executar; otherwise passes
                    // repeat until Parado(), which is checked before each pass.
                    if (this.Controle.ControleFalha())
                    {
                        this.ProcessarTarefas();
                    }
                    else
                    {
                        while (true)
                        {
                            if (this.Controle.Parado())
                            {
                                break;
                            }

                            this.ProcessarTarefas();
                        }
                    }

                    this.StatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.Stopped);
                    this.Conexao.Desconectar();
                }
            }
            catch (Exception erro)
            {
                // Only the message is logged; unlike the base Executar, the group status is not
                // set to WithError here.
                this.Log.GravarLog(a.gv.꽶꽖() + erro.Message, 1L, 0L, SolutionCodes.None);
            }
            finally
            {
                // Runs on every path, so the connection is closed and the sent flag on Controle
                // reset even after an exception.
                this.Conexao.Desconectar();
                this.Controle.DefinirIntegracaoEnviada(false);
            }
        }
        #endregion

        #region Métodos auxiliares

        private void ProcessarDocumentos()
        {
            StringBuilder comando = new StringBuilder();
            꽫.EnvioDocumentoCte envio = new 꽫.EnvioDocumentoCte();

            // The same consulta object serves the read, each UpdateDataTable write-back and the
            // closing ExecuteCommand.
            comando.Append(a.gv.꽶꾔());
            comando.Append(a.gv.꽶꽢());

            ODBCManager consulta = new ODBCManager()
            {
                CommandModel = comando.ToString(),
                TableName = a.gv.꽏꼜()
            };

            // This call is outside the try, so a failing query goes straight to Executar's catch
            // with no table to dispose.
            DataTable registros = this.Conexao.GetDataTable(consulta, false);

            try
            {
                foreach (DataRow registro in registros.Rows)
                {
                    String documento = a.gv.꽵();

                    // False (unknown company, unknown document, or no detail rows) leaves the
                    // row's status unchanged and sends nothing.
                    if (this.MontarDocumento(registro[a.gv.꼺꽽()].ToString(), out documento))
                    {
                        if (envio.꽀(documento))
                        {
                            // Each success is written back at once, so if a later row throws
                            // (malformed JSON, a non-numeric code), rows already marked 2 keep
                            // that status and the remaining rows are not processed.
                            registro[a.gv.꼺꽘()] = 2;
                            this.Conexao.UpdateDataTable(registros, consulta, false);
                        }
                    }
                }

                // After the loop, the command used for the read is run once more as a command.
                this.Conexao.ExecuteCommand(consulta, false);
            }
            finally
            {
                registros?.Dispose();
            }

        }
        /// <summary>
        /// Returns true only when the detail query yields at least one row; zero rows leave
        /// documento empty and return false.
        /// </summary>
        private Boolean MontarDocumento(String conteudo, out String documento)
        {
            StringBuilder comando = new StringBuilder();
            ListaItens itens = new ListaItens();
            JsonSerializerSettings configuracoes = new JsonSerializerSettings()
            {
                // Define as configurações para lidar com propriedades inconsistentes (ausentes ou nulas)
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };

            // These settings affect only this read; the serialization below uses Json.NET
            // defaults.
            꽷.EventoCte evento = JsonConvert.DeserializeObject<꽷.EventoCte>(conteudo, configuracoes);
            documento = a.gv.꽵();
            // An unknown event company yields a code of 0, and the record is skipped.
            Int64 codigoEmpresa = this.ObterCodigoEmpresa(evento);
            if (codigoEmpresa == 0)
            {
                return false;
            }

            // The document lookup is scoped by the company code just found plus a field of the
            // event's 꽾꽰 member.
            Int64 codigoDocumento = this.ObterCodigoDocumento(evento, codigoEmpresa);
            if (codigoDocumento == 0)
            {
                return false;
            }

            comando.Append(a.gv.꽶꾋());
            comando.Append(a.gv.꽶꽐());

            ODBCManager consulta = new ODBCManager()
            {
                CommandModel = comando.ToString(),
                TableName = a.gv.꽶꼾()
            };

            consulta.AddArgumentsValue(a.gv.꽷(), codigoEmpresa.ToString());
            consulta.AddArgumentsValue(a.gv.꾊꽀(), codigoDocumento.ToString());

            using (DataTable tabela = this.Conexao.GetDataTable(consulta, false))
            {
                if (tabela.Rows.Count > 0)
                {
                    foreach (DataRow linha in tabela.Rows)
                    {
                        // Every column is read with ToString, so a DBNull cell becomes an empty
                        // string in the item.
                        꽷.ItemEventoCte item = new 꽷.ItemEventoCte();
                        item.꽀(linha[a.gv.꼪()].ToString());
                        item.꽫(linha[a.gv.꽏꾊()].ToString());
                        item.꼻(linha[a.gv.꽟꼬()].ToString());
                        item.꼨(linha[a.gv.꼥꾔()].ToString());
                        item.꽒(linha[a.gv.꽟꽨()].ToString());
                        item.꾈(linha[a.gv.꽟꽁()].ToString());
                        item.꽷(linha[a.gv.꼱꾎()].ToString());
                        itens.Add(item);
                    }

                    // Replaces whatever item list came in the JSON with the database rows.
                    evento.꽾꾅 = itens;
                    // Default settings apply here, so null properties are written out as null.
                    documento = JsonConvert.SerializeObject(evento, Formatting.Indented);
                    return true;
                }
            }
            documento = a.gv.꽵();
            return false;
        }
        /// <summary>
        /// Returns 0 when no row matches, which MontarDocumento treats as a reason to skip the
        /// record.
        /// </summary>
        private Int64 ObterCodigoDocumento(꽷.EventoCte evento, Int64 codigoEmpresa)
        {
            Int64 codigo = 0;

            String comando = a.gv.꽶꼩();

            ODBCManager consulta = new ODBCManager()
            {
                CommandModel = comando,
                TableName = a.gv.꼱꽈()
            };

            consulta.AddArgumentsValue(a.gv.꽷(), codigoEmpresa.ToString());
            consulta.AddArgumentsValue(a.gv.꼦꼢(), evento.꽾꽰.꾗꽍.ToString());

            using (DataTable tabela = this.Conexao.GetDataTable(consulta, false))
            {
                if (tabela.Rows.Count > 0)
                {
                    // Only the first row counts; Int64.Parse throws FormatException on a
                    // non-numeric or DBNull cell, aborting ProcessarDocumentos' loop.
                    codigo = Int64.Parse(tabela.Rows[0][a.gv.꾊꽀()].ToString());
                }
            }

            return codigo;
        }
        /// <summary>
        /// Same shape as ObterCodigoDocumento, keyed only on a field of the event's 꽾꽰 member; no
        /// row gives 0.
        /// </summary>
        private Int64 ObterCodigoEmpresa(꽷.EventoCte evento)
        {
            Int64 codigo = 0;

            String comando = a.gv.꼦꼹();

            ODBCManager consulta = new ODBCManager()
            {
                CommandModel = comando,
                TableName = a.gv.꽦꾀()
            };

            consulta.AddArgumentsValue(a.gv.꼨꽣(), (evento.꽾꽰.꾗꼠).ToString());

            using (DataTable tabela = this.Conexao.GetDataTable(consulta, false))
            {
                if (tabela.Rows.Count > 0)
                {
                    codigo = Int64.Parse(tabela.Rows[0][a.gv.꽷()].ToString());
                }
            }

            return codigo;
        }

        //Testa se a integração de CTEn está ativada
        public Boolean IntegracaoAtiva()
        {
            Boolean ativa = false;
            String comando = a.gv.꽶꼘();

            ODBCManager consulta = new ODBCManager()
            {
                CommandModel = comando,
                TableName = a.gv.꽆꼯()
            };

            using (DataTable tabela = this.Conexao.GetDataTable(consulta, false))
            {
                // Row contents are never read: any row means active, zero rows inactive.
                if (tabela.Rows.Count > 0)
                {
                    ativa = true;
                }
            }

            return ativa;
        }
        #endregion
    }
}
