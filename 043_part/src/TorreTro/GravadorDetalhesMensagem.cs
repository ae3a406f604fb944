/*
 * Takes a DadosAtualizacao and reads its routine's query text. It replaces the alias names in that
 * text with values from the alias JSON, then runs the query through Conexao. For every row
 * returned, all columns are serialized into a RegistroJson string, and one parameterized command
 * carrying that string and the identifying values is executed per row. Processar stores its
 * argument in the dados field, which the other methods read, so they depend on it being called
 * first.
 */
namespace TorreTro
{
    using System;
    using ConexoesDBODBC.Sybase;
    using atendimento;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Text;
    using atendimento.Enums;
    using System.Management;
    using ConexoesDBODBC.Util;
    using System.Data;
    using System.Globalization;

    using System.Collections.Generic;
    using System.Linq;
    using ConexoesDBODBC.ConexoesDBBase;
    using ColunaJson = TransbordoUniversal.ColunaValor;

    public class GravadorDetalhesMensagem
    {
        /// <summary>
        /// Must be set before Processar is called, because it is used both to read the rows and to
        /// execute each command.
        /// </summary>
        public MultiConexaoSybase Conexao;
        public 꽀.LogGrupo Processo { get; set; }
        /// <summary>
        /// dados para ser atualizados
        /// </summary>
        protected DadosAtualizacao dados;



        /// <summary>
        /// Faz a validação dos dados passados e cria os registros de detalhes a partir da consulta
        /// </summary>
        /// <param name="lei">dados que serão atualizados</param>

        public GeneralReturns Processar(DadosAtualizacao lei)
        {
            // Starting at Error means any exception thrown by the steps below leaves Error as the
            // result.
            GeneralReturns retorno = GeneralReturns.Error;
            string jsonData = a.gv.꽵();

            try
            {
                // This assignment has to come before the other steps, because SubstituirAliases
                // and GravarDetalhes read the field.
                dados = lei;

                jsonData = ObterConsultaComValores();

                retorno = GravarDetalhes(jsonData);

            }
            catch (Exception da)
            {
                // insere linha no log e adiciona no array de mensagens se tiver
                string coLei = a.gv.꽵();
                // If the failure happens while the query is being built, jsonData still holds its
                // initial value, so the message has no query text.
                coLei = a.gv.꾈꽾() + da.Message + a.gv.꾈꾍() + jsonData;
                this.Processo.GravarLog(coLei, 1L, 0L, SolutionCodes.None);

                // When lei is null, the first step throws and so does this call, and that second
                // exception leaves Processar.
                dados.AdicionarMensagem(coLei);
            }


            return retorno;
        }



        /// <summary>
        /// Substitui os Aliases pelos valores reais dos campos
        /// </summary>
        /// <param name="consulta"></param>
        /// <returns></returns>
        private string SubstituirAliases(string consulta)
        {
            string retorno = a.gv.꽵(),
                   alias = a.gv.꽵();

            // With an empty alias string, parsing is skipped and the query is returned unchanged,
            // with its original case.
            if (dados.ObterAliases().Length > 0)
            {
                foreach (ColunaJson item in JsonConvert.DeserializeObject<RegistroJson>(dados.ObterAliases()).Colunas)
                {
                    alias = item.Coluna.ToUpper().Replace(a.gv.꾈꼳(), a.gv.꽵());
                    // The whole query is upper-cased on every pass, so matching ignores case. A
                    // value inserted on one pass is upper-cased on the later passes, while the
                    // value from the last alias keeps its case.
                    consulta = consulta.ToUpper().Replace(alias, item.Valor.ToString());
                }

                retorno = consulta;

            }
            else
            {
                retorno = consulta;
            }
            return retorno;
        }



        /// <summary>
        /// Substitui os aliases pelos valores no próprio SQL da consulta da rotina
        /// </summary>
        /// <returns></returns>
        private string ObterConsultaComValores()
        {
            return this.SubstituirAliases(dados.ObterRotina().ObterConsulta());
        }

        /// <summary>
        /// Grava cada registro retornado pela consulta como json na tabela de detalhes
        /// </summary>
        /// <param name="consulta">Consulta que recupera os registros que serão gravados</param>
        /// <returns></returns>
        protected virtual GeneralReturns GravarDetalhes(string consulta)
        {
            GeneralReturns retorno = GeneralReturns.Error;
            ActionType situacao;
            string comando;
            string registroJson = a.gv.꽵();
            StringBuilder coLei = new StringBuilder();



            // An empty query returns Error without touching the connection.
            if (consulta.Length > 0)
            {

                using (DataTable tabela = this.Conexao.GetDataTable(new ODBCManager { CommandModel = consulta, TableName = a.gv.꾈꼙() }, false))
                {

                    foreach (DataRow linha in tabela.Rows)
                    {
                        RegistroJson fraseJson = new RegistroJson();
                        fraseJson.Colunas = new List<ColunaJson>();
                        ODBCManager comandoInsercao;
                        // The message number is read again for each row and becomes the default
                        // for the numeric parameter below.
                        long numeroMensagem = dados.ObterNumeroMensagem();
                        comando = numeroMensagem.ToString();
                        // Percorrendo as colunas para montar o json
                        foreach (DataColumn coluna in tabela.Columns)
                        {
                            ColunaJson column = new ColunaJson();
                            column.Coluna = coluna.ToString();
                            // For a null cell, DBNull.ToString gives an empty string.
                            column.Valor = linha[column.Coluna].ToString();
                            // Formata campo data se existir
                            if (coluna.DataType.ToString().ToLower().Contains(a.gv.꾈꽡()) && !linha.IsNull(coluna))
                            {
                                ColunaJson colunaData = column;
                                DateTime data = Convert.ToDateTime(column.Valor);
                                colunaData.Valor = data.ToString(a.gv.꾈꽽(), CultureInfo.InvariantCulture);
                            }

                            // Only when the stored message number is 0, the group is Processes and
                            // the table is EmpresaProcessos does a matching column value replace
                            // the message number. A later match in the same row overwrites an
                            // earlier one.
                            if (column.Coluna.ToLower().Equals(a.gv.꾈꽘()) && dados.ObterNumeroMensagem() == 0 && dados.ObterRotina().ObterGrupoExecucao() == ExecutionGroup.Processes && dados.ObterRotina().ObterTabelaTransferencia() == TransferTables.EmpresaProcessos)
                            {
                                comando = column.Valor.ToString();
                            }

                            fraseJson.Colunas.Add(column);
                        }

                        registroJson = Newtonsoft.Json.JsonConvert.SerializeObject(fraseJson);
                        // InitialLoad becomes Insert, and every other action becomes Delete.
                        if (dados.ObterTipoAcao() == ActionType.InitialLoad)
                        {
                            situacao = ActionType.Insert;
                        }
                        else
                        {
                            situacao = ActionType.Delete;
                        }
                        // The builder is emptied so that each row's command text does not
                        // accumulate.
                        coLei.Length = 0;
                        coLei.Append(a.gv.꾈꼝());
                        coLei.Append(a.gv.꾈꽶());
                        coLei.Append(a.gv.꾈꽊());
                        comandoInsercao = new ODBCManager { CommandModel = coLei.ToString() };
                        comandoInsercao.AddArgumentsValue(a.gv.꾈꽲(), registroJson);
                        comandoInsercao.AddArgumentsValue(a.gv.꾈꾇(), (int)dados.ObterRotina().ObterTabelaTransferencia());
                        comandoInsercao.AddArgumentsValue(a.gv.꾈꽴(), (int)situacao);
                        comandoInsercao.AddArgumentsValue(a.gv.꼻꽮(), 0);
                        // int.Parse throws if the column value is not an integer. Rows already
                        // written stay written, and Processar returns Error.
                        comandoInsercao.AddArgumentsValue(a.gv.꾈꽘(), int.Parse(comando));
                        comandoInsercao.AddArgumentsValue(a.gv.꾈꾕(), dados.ObterRotina().ObterCodigo());
                        comandoInsercao.AddArgumentsValue(a.gv.꾈꽬(), 1);
                        comandoInsercao.AddArgumentsValue(a.gv.꾈꽕(), dados.ObterCodigoOrigem());
                        comandoInsercao.AddArgumentsValue(a.gv.꾈꼶(), dados.ObterIdentificadorExecucao());
                        // Each row is executed on its own, so a failure part-way leaves the
                        // earlier rows in place.
                        this.Conexao.ExecuteCommand(comandoInsercao, false);
                    }
                }

                // Success is returned even when the query returns no rows.
                retorno = GeneralReturns.Success;
            }

            return retorno;
        }

    }
}
