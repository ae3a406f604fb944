/*
 * Reads company codes, companies, attendances, dates and a company Guid through one shared
 * database connection, then filters and merges some of them. ObterCodigosEmpresa and ObterEmpresas
 * each select their records and the attendances. They keep a record only when its matched
 * attendance passes DeveSalvar, then append registry subkeys not yet listed. Most reads build a
 * select from an entity, copy its Parameters into an ODBCManager, run GetDataTable and load rows
 * with LoadFromRow. ObterDados fills missing last-query dates through ObterData, and Salvar
 * replaces a row by delete then insert in a transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using atendimento.Solbenor.Contabil.Database.Attributes;
using atendimento.Solbenor.Comunicacao.Enums;
using atendimento.AtendimentoOnvio.Custos.Banco;
using TorreTro.Sincronizadores.Garvelia._3.Importacao.Entidades;
using TorreTro.Sincronizadores.Garvelia._3.UltimaConsultaImportacao.Entidades;

namespace 꽫
{
    /// <summary>
    /// Repository over the office database, the Windows registry and the 꽀.InteracaoBancoServico service. Read methods
    /// swallow failures and return an empty list, a default value or a partly filled object, so
    /// callers cannot tell "not found" from "query failed".
    /// </summary>
    public class AtendimentoRepositorio
    {
        /// <summary>
        /// Used for every query and transaction in this class and also handed to servico and
        /// Complemento in the constructor, so all three work on the same connection object.
        /// </summary>
        public readonly MultiConexaoSybase Conexao;

        /// <summary>
        /// Only ConsultarStatus, ConsultarDisponibilidade and ObterCodigo use it, each passing
        /// straight through.
        /// </summary>
        private readonly 꽀.InteracaoBancoServico servico;

        public 꽫꽹 Complemento { get; private set; }

        /// <summary>
        /// Stores multiConexao and builds servico and Complemento from that same object.
        /// </summary>
        public AtendimentoRepositorio(MultiConexaoSybase multiConexao)
        {
            this.Conexao = multiConexao;
            this.servico = new 꽀.InteracaoBancoServico(multiConexao);
            this.Complemento = new 꽫꽹(multiConexao);
        }

        /// <summary>
        /// Returns the code pairs whose rows meet the condition from a.gv.꽍꽊(), with its one
        /// parameter bound to 1, the same number as StatusPadrao.
        /// </summary>
        public List<AtendimentoCodigoEmpresa> ListarCodigosEmpresa()
        {
            var list = new List<AtendimentoCodigoEmpresa>();
            var item = new AtendimentoCodigoEmpresa
            {
                Status = AtendimentoCodigoEmpresa.StatusPadrao
            };

            item.Condition = a.gv.꽍꽊();
            try
            {
                var command = item.BuildSelect(true);
                // Added after BuildSelect but still bound, because the ForEach below copies
                // Parameters into the ODBCManager only afterwards.
                item.Parameters.Add(new PredicateValue(a.gv.꼨꼢(), 1));
                var parameters = new ODBCManager
                {
                    CommandModel = command.ToString(),
                    TableName = a.gv.꽍꽲()
                };
                item.Parameters.ForEach(x => parameters.AddArgumentsValue(x.Predicate, x.Value));
                using (var result = this.Conexao.GetDataTable(parameters, false))
                {
                    foreach (DataRow dr in result.Rows)
                    {
                        // A fresh entity per row keeps one row's values out of the next; only the
                        // two codes are copied, so every returned item has Status 0 whatever the
                        // row held.
                        item = new AtendimentoCodigoEmpresa();
                        item.LoadFromRow(dr);
                        list.Add(new AtendimentoCodigoEmpresa
                        {
                            CodigoSequencialAtendimento = item.CodigoSequencialAtendimento,
                            CodigoEmpresaContabil = item.CodigoEmpresaContabil
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                
            }

            // After an exception the list holds the rows added before it, possibly none.
            return list;
        }

        /// <summary>
        /// Follows the same steps as ListarCodigosEmpresa, with condition a.gv.꽍꾇() and table
        /// a.gv.꽍꽴(); each item keeps only Codigo and GuidOnvio.
        /// </summary>
        public List<Empresa> ListarEmpresas()
        {
            var list = new List<Empresa>();
            var item = new Empresa();

            item.Condition = a.gv.꽍꾇();
            try
            {
                var command = item.BuildSelect(true);
                item.Parameters.Add(new PredicateValue(a.gv.꼨꼢(), 1));
                var parameters = new ODBCManager
                {
                    CommandModel = command.ToString(),
                    TableName = a.gv.꽍꽴()
                };
                item.Parameters.ForEach(x => parameters.AddArgumentsValue(x.Predicate, x.Value));
                using (var result = this.Conexao.GetDataTable(parameters, false))
                {
                    foreach (DataRow dr in result.Rows)
                    {
                        item = new Empresa();
                        item.LoadFromRow(dr);
                        list.Add(new Empresa
                        {
                            Codigo = item.Codigo,
                            GuidOnvio = item.GuidOnvio
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                
            }

            return list;
        }

        /// <summary>
        /// Selects attendances with no Condition and no extra parameters, so only what BuildSelect
        /// itself leaves in Parameters is bound. Each Filtrar method calls this once, so every
        /// ObterCodigosEmpresa or ObterEmpresas call repeats the select.
        /// </summary>
        public List<ContabilEmpresaEntity> ListarAtendimentos()
        {
            var list = new List<ContabilEmpresaEntity>();
            var item = new ContabilEmpresaEntity();
            try
            {
                var command = item.BuildSelect(true);
                var parameters = new ODBCManager
                {
                    CommandModel = command.ToString(),
                    TableName = a.gv.꽍꾕()
                };
                item.Parameters.ForEach(x => parameters.AddArgumentsValue(x.Predicate, x.Value));
                using (var result = this.Conexao.GetDataTable(parameters, false))
                {
                    foreach (DataRow dr in result.Rows)
                    {
                        item = new ContabilEmpresaEntity();
                        item.LoadFromRow(dr);
                        // Copies ten fields into a new entity; any other column loaded by
                        // LoadFromRow stays at its default in the returned item.
                        list.Add(new ContabilEmpresaEntity
                        {
                            CodigoSequenciaAtendimento = item.CodigoSequenciaAtendimento,
                            GuidOnvioEmpresa = item.GuidOnvioEmpresa,
                            TipoLicenca = item.TipoLicenca,
                            EnviarClientes = item.EnviarClientes,
                            EnviarFornecedores = item.EnviarFornecedores,
                            EnviarProdutos = item.EnviarProdutos,
                            EnvioICMSInterestadual = item.EnvioICMSInterestadual,
                            EnvioICMSSimples = item.EnvioICMSSimples,
                            EnvioConcluido = item.EnvioConcluido,
                            Ativa = item.Ativa
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                
            }

            return list;
        }

        /// <summary>
        /// Returns the loaded entity only when exactly one row matches codigo; a null codigo is
        /// bound as it is.
        /// </summary>
        public ContabilEmpresaEntity ObterAtendimento(int? codigo)
        {
            var item = new ContabilEmpresaEntity();
            try
            {
                item.Condition = a.gv.꽍꽬();
                var command = item.BuildSelect(true);
                item.Parameters.Add(new PredicateValue(a.gv.꽇꽭(), codigo));
                var parameters = new ODBCManager
                {
                    CommandModel = command.ToString(),
                    TableName = a.gv.꽍꾕()
                };
                item.Parameters.ForEach(x => parameters.AddArgumentsValue(x.Predicate, x.Value));
                using (var result = this.Conexao.GetDataTable(parameters, false))
                {
                    // With zero rows, or two or more, nothing is loaded, so the caller gets a new
                    // ContabilEmpresaEntity with default fields rather than null.
                    if (result.Rows.Count == 1)
                    {
                        item.LoadFromRow(result.Rows[0]);
                    }
                }
            }
            catch
            {
                // Only an exception yields null here, so callers need both a null check and a
                // check for unfilled fields.
                item = null;
            }

            return item;
        }

        /// <summary>
        /// Appends, in place, an entry with CodigoSequencialAtendimento 0 for each subkey name that
        /// parses as a positive int not yet listed by CodigoEmpresaContabil. Example: names 12,
        /// abc, -5 and 34, with 12 already listed, add only 34.
        /// </summary>
        private void AdicionarEmpresasDoRegistro(List<AtendimentoCodigoEmpresa> lista)
        {
            try
            {
                // An exception from 꽫꽢.꽀() or from the loop stops the merge and keeps the entries
                // already appended.
                var chave = 꽫꽢.꽀();
                foreach (var sub in chave.GetSubKeyNames())
                {
                    // TryParse rejects names like abc without throwing, and codigo > 0 drops 0 and
                    // negatives.
                    if (int.TryParse(sub, out var codigo) && codigo > 0)
                    {
                        if (lista.Find(x => x.CodigoEmpresaContabil == codigo) == null)
                        {
                            lista.Add(new AtendimentoCodigoEmpresa
                            {
                                CodigoEmpresaContabil = codigo,
                                CodigoSequencialAtendimento = 0
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Appends an Empresa with Codigo 0 for each subkey name that parses as a Guid other than
        /// Guid.Empty and is not yet listed by GuidOnvio.
        /// </summary>
        private void AdicionarGuidsDoRegistro(List<Empresa> lista)
        {
            try
            {
                var chave = 꽫꽢.꽀();
                foreach (var sub in chave.GetSubKeyNames())
                {
                    try
                    {
                        // The Guid constructor throws on a name that is not a Guid; the inner
                        // catch skips just that subkey, so the loop continues.
                        var codigo = new Guid(sub);
                        if (codigo != Guid.Empty)
                        {
                            // A listed company with a null GuidOnvio never equals a parsed Guid,
                            // so it does not block the addition.
                            if (lista.Find(x => x.GuidOnvio == codigo) == null)
                            {
                                lista.Add(new Empresa
                                {
                                    GuidOnvio = codigo,
                                    Codigo = 0
                                });
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Joins each code row to an attendance by sequential code and drops rows with no match.
        /// </summary>
        private List<AtendimentoCodigoEmpresa> FiltrarCodigosEmpresaLicenciados()
        {
            var registros = this.ListarCodigosEmpresa();
            // These are two independent selects; if either comes back empty, for example after a
            // swallowed failure, the result is empty.
            var list = this.ListarAtendimentos();

            var result = new List<AtendimentoCodigoEmpresa>();

            foreach (var registro in registros)
            {
                // Find returns the first match, so when several attendances share a code only the
                // first one's Ativa and TipoLicenca decide.
                var empre = list.Find(x => x.CodigoSequenciaAtendimento == registro.CodigoSequencialAtendimento);
                if (empre != null)
                {
                    var is_free_trial = empre.Ativa == 1;
                    // is_free_trial is passed as permitir, so a record is kept only when Ativa is 1
                    // and the license type is one of the four listed in DeveSalvar.
                    if (this.DeveSalvar(empre.TipoLicenca, false, is_free_trial))
                    {
                        result.Add(registro);
                    }
                }
            }

            return result;
        }

        private List<Empresa> FiltrarEmpresasLicenciadas()
        {
            var registros = this.ListarEmpresas();
            // As in FiltrarCodigosEmpresaLicenciados, an empty result from either select gives an
            // empty list here.
            var list = this.ListarAtendimentos();

            var result = new List<Empresa>();

            foreach (var registro in registros)
            {
                // Matching is by GuidOnvio. A company with a null GuidOnvio matches only an
                // attendance whose GuidOnvioEmpresa is also null.
                var empre = list.Find(x => x.GuidOnvioEmpresa == registro.GuidOnvio);
                if (empre != null)
                {
                    var is_free_trial = empre.Ativa == 1;
                    if (this.DeveSalvar(empre.TipoLicenca, false, is_free_trial))
                    {
                        result.Add(registro);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Filtering runs before the registry merge, so codes added from the registry skip the
        /// license check.
        /// </summary>
        public List<AtendimentoCodigoEmpresa> ObterCodigosEmpresa()
        {
            var registros = this.FiltrarCodigosEmpresaLicenciados();

            this.AdicionarEmpresasDoRegistro(registros);

            return registros;
        }

        /// <summary>
        /// Registry GUIDs are appended after filtering, so they skip the license check and carry
        /// Codigo 0.
        /// </summary>
        public List<Empresa> ObterEmpresas()
        {
            var registros = this.FiltrarEmpresasLicenciadas();

            this.AdicionarGuidsDoRegistro(registros);

            return registros;
        }

        /// <summary>
        /// Sets the key column's Format from a.gv.꽒꽇() before BuildSelect, then returns that column
        /// from the first row. No row or a failed query returns 0, so 0 also means not found.
        /// </summary>
        public int ObterCodigoCliente()
        {
            var codigoCliente = 0;

            var dados = new AtendimentoDadosEscritorio();

            dados.CodigoCliente.Format = a.gv.꽒꽇();
            try
            {
                var command = dados.BuildSelect(true);
                var parameters = new ODBCManager
                {
                    CommandModel = command.ToString(),
                    TableName = a.gv.꽒꽋()
                };
                dados.Parameters.ForEach(x => parameters.AddArgumentsValue(x.Predicate, x.Value));
                using (var result = this.Conexao.GetDataTable(parameters, false))
                {
                    if (result.Rows.Count > 0)
                    {
                        dados.LoadFromRow(result.Rows[0]);
                        codigoCliente = dados.CodigoCliente.Value;
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return codigoCliente;
        }

        /// <summary>
        /// Runs the fixed command text from a.gv.꽍꽕() with codigo and guid bound and returns true
        /// on at least one row; a failed query returns false, the same as no row.
        /// </summary>
        public bool ExisteVinculo(int codigo, Guid guid)
        {
            try
            {
                var command = a.gv.꽍꽕();
                var parameters = new ODBCManager
                {
                    CommandModel = command.ToString(),
                    TableName = a.gv.꽍꼶()
                };

                parameters.AddArgumentsValue(a.gv.꽷(), codigo);
                parameters.AddArgumentsValue(a.gv.꽍꼟(), guid);

                using (var result = this.Conexao.GetDataTable(parameters, false))
                {
                    if (result.Rows.Count > 0)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return false;
        }

        /// <summary>
        /// Returns InicioEfetivo of the first EfParametro row for CodigoEmpresa; no row, a null
        /// InicioEfetivo or a failure all give default(DateTime), which is DateTime.MinValue.
        /// </summary>
        private DateTime ObterData(int codigo)
        {
            DateTime value = default;
            var item = new EfParametro
            {
                CodigoEmpresa = codigo
            };
            try
            {
                var command = item.BuildSelect(true);
                var parameters = new ODBCManager
                {
                    CommandModel = command.ToString(),
                    TableName = a.gv.꽍꾒()
                };
                item.Parameters.ForEach(x => parameters.AddArgumentsValue(x.Predicate, x.Value));
                using (var result = this.Conexao.GetDataTable(parameters, false))
                {
                    if (result.Rows.Count > 0)
                    {
                        item.LoadFromRow(result.Rows[0]);
                        value = item.InicioEfetivo ?? default;
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return value;
        }

        /// <summary>
        /// Loads the last-query record for CodigoPessoa, then fills each missing date from
        /// ObterData(codigo). If the select fails, item still has CodigoPessoa set and all three
        /// fields missing, so all three get the fallback.
        /// </summary>
        public ContabilUltimaConsultaImportacaoEntity ObterDados(int codigo)
        {
            var item = new ContabilUltimaConsultaImportacaoEntity
            {
                CodigoPessoa = codigo
            };
            try
            {
                var command = item.BuildSelect(true);
                var parameters = new ODBCManager
                {
                    CommandModel = command.ToString(),
                    TableName = a.gv.꽍꽞()
                };
                item.Parameters.ForEach(x => parameters.AddArgumentsValue(x.Predicate, x.Value));
                using (var result = this.Conexao.GetDataTable(parameters, false))
                {
                    if (result.Rows.Count > 0)
                    {
                        item.LoadFromRow(result.Rows[0]);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            // An empty string counts as missing for the two string fields, while
            // UltimaConsultaNotasSaida is missing only when null.
            if (string.IsNullOrEmpty(item.UltimaConsultaNotasServico))
            {
                // ObterData runs once per missing field, so up to three extra selects run; when it
                // finds nothing, the value passed is DateTime.MinValue.
                item.DefinirDataUltimaConsultaNotasServico(this.ObterData(codigo));
            }

            if (item.UltimaConsultaNotasSaida == null)
            {
                item.DefinirDataUltimaConsultaNotasSaida(this.ObterData(codigo));
            }

            if (string.IsNullOrEmpty(item.UltimaConsultaNotasConsumidorSaida))
            {
                item.DefinirDataUltimaConsultaNotasConsumidorSaida(this.ObterData(codigo));
            }

            return item;
        }

        /// <summary>
        /// Writes only when novo.Atualizar(atual) returns true, replacing the row by a primary-key
        /// delete then an insert of novo in one transaction. If BeginTransaction returns false,
        /// nothing is written and no error is raised.
        /// </summary>
        public void Salvar(ContabilUltimaConsultaImportacaoEntity novo, ContabilUltimaConsultaImportacaoEntity atual)
        {
            if (novo.Atualizar(atual))
            {
                try
                {
                    if (this.Conexao.BeginTransaction())
                    {
                        var odbcmanager = new ODBCManager();
                        var command = novo.BuildDelete(DbProperty.PrimaryKey, true);
                        odbcmanager.CommandModel = command.ToString();
                        novo.Parameters.ForEach(x => odbcmanager.AddArgumentsValue(x.Predicate, x.Value));
                        var is_ok = this.Conexao.ExecuteCommand(odbcmanager, true);
                        // Any non-negative result, including 0, goes on to the insert; only a
                        // negative one rolls back.
                        if (is_ok >= 0)
                        {
                            var odbcmanager2 = new ODBCManager();
                            var commandlog = novo.BuildInsert(true);
                            odbcmanager2.CommandModel = commandlog.ToString();
                            novo.Parameters.ForEach(x => odbcmanager2.AddArgumentsValue(x.Predicate, x.Value));
                            is_ok = this.Conexao.ExecuteCommand(odbcmanager2, true);
                            if (is_ok >= 0)
                            {
                                // Commits only after both commands return non-negative; a negative
                                // insert result also rolls back the delete.
                                this.Conexao.CommitTransaction();
                            }
                            else
                            {
                                this.Conexao.RollbackTransaction();
                            }
                        }
                        else
                        {
                            this.Conexao.RollbackTransaction();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Rolls back and rethrows, so unlike the readers this method passes failures
                    // to its caller.
                    this.Conexao.RollbackTransaction();
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Builds an update from registro and runs it without copying Parameters, so no arguments
        /// are bound. True means any non-negative result, and exceptions are not caught.
        /// </summary>
        public bool Executar(IDbEntity registro)
        {
            var command = registro.BuildUpdate(false, false);
            var parameters = new ODBCManager
            {
                CommandModel = command.ToString()
            };

            return this.Conexao.ExecuteCommand(parameters, false) >= 0;
        }

        /// <summary>
        /// Works like the update overload but builds a delete keyed by propriedade.
        /// </summary>
        public bool Executar(IDbEntity registro, DbProperty propriedade)
        {
            var command = registro.BuildDelete(propriedade, false);
            var parameters = new ODBCManager
            {
                CommandModel = command.ToString()
            };

            return this.Conexao.ExecuteCommand(parameters, false) >= 0;
        }

        /// <summary>
        /// Returns true whenever no exception occurs, whether or not 꽒() returned a value and
        /// whatever ExecuteCommand returns; an exception from Guid parsing or from the command
        /// yields false.
        /// </summary>
        public bool Registrar(FormularioIntegracao registro)
        {
            var log_command = a.gv.꽵();
            var command = a.gv.꽵();
            // These two calls run before the try, so an exception from them reaches the caller
            // instead of returning false.
            var url_separada = registro.꽫().Tabela().NomeTabela();
            var endpoint_separado = registro.꽫().Tabela().Criador();
            var sucesso = false;
            try
            {
                // Keeps the text after the first occurrence of a.gv.꽍꼧(), skipping one character
                // from the match start; if the separator is absent, IndexOf gives -1 and
                // Substring(0) keeps the whole string.
                command = registro.꾈().Substring(registro.꾈().IndexOf(a.gv.꽍꼧()) + 1);

                if (registro.꽒() != null)
                {
                    // The two values read before the try are spliced into the statement text by
                    // concatenation; only the two Guids below are bound as arguments.
                    log_command = a.gv.꽍꽝() + endpoint_separado + a.gv.꼻꽊() + url_separada + a.gv.꽍꼜();
                    var parameters = new ODBCManager
                    {
                        CommandModel = log_command.ToString()
                    };

                    parameters.AddArgumentsValue(a.gv.꼨꽣(), new Guid(registro.꽒()));
                    // new Guid throws FormatException on text that is not a Guid, and the catch
                    // turns that into false.
                    parameters.AddArgumentsValue(a.gv.꼨꽘(), new Guid(command));

                    this.Conexao.ExecuteCommand(parameters, false);
                }

                sucesso = true;
            }
            catch (Exception ex)
            {
                sucesso = false;
            }
            return sucesso;
        }

        /// <summary>
        /// forcar sets true first, but the license check runs after it, so for the four listed
        /// types permitir alone decides; forcar only matters for other or null types. Examples:
        /// (FreeTrial, false, true) gives true, (Paga, true, false) gives false, (null, true,
        /// false) gives true and (null, false, true) gives false.
        /// </summary>
        public bool DeveSalvar(SgdTipoLicenca? tipoLicenca, bool forcar = false, bool permitir = true)
        {
            var salvar = false;

            if (forcar)
            {
                salvar = true;
            }

            //Somenta as licenças Free Trial, Golden Ticket, Paga escritorio e Paga cliente irão salvar as informações
            if (tipoLicenca == SgdTipoLicenca.FreeTrial || tipoLicenca == SgdTipoLicenca.GoldenTicket || tipoLicenca == SgdTipoLicenca.Paga || tipoLicenca == SgdTipoLicenca.PagaEscritorio)
            {
                salvar = true;

                if (!permitir)
                {
                    salvar = false;
                }
            }

            return salvar;
        }

        /// <summary>
        /// Passes straight to servico with no exception handling, unlike the readers above; the
        /// same holds for the next two methods.
        /// </summary>
        public bool ConsultarStatus()
        {
            return this.servico.ModoMonoUsuario();
        }

        public bool ConsultarDisponibilidade()
        {
            return this.servico.PermiteConsultarBanco();
        }

        public int ObterCodigo(Guid guid)
        {
            return this.servico.CodigoOnvioEmpresa(guid);
        }

        /// <summary>
        /// Reads the DadosSessaoCompany row with Id 1 and returns its CompanyId; no row, a null
        /// CompanyId or any failure all give Guid.Empty.
        /// </summary>
        public Guid ObterGuidParceiro()
        {
            var id = Guid.Empty;
            try
            {
                var attributes = new DadosSessaoCompany
                {
                    Id = 1
                };
                var command = attributes.BuildSelect(true);
                var odbcmanager = new ODBCManager
                {
                    CommandModel = command.ToString(),
                    TableName = a.gv.꾃꼵()
                };
                attributes.Parameters.ForEach(x => odbcmanager.AddArgumentsValue(x.Predicate, x.Value));
                using (var result = this.Conexao.GetDataTable(odbcmanager, false))
                {
                    if (result.Rows.Count > 0)
                    {
                        // Row values are loaded into a new instance, leaving the query entity
                        // untouched.
                        var interno = new DadosSessaoCompany();
                        interno.LoadFromRow(result.Rows[0]);
                        id = interno.CompanyId.GetValueOrDefault();
                    }
                }
            }
            catch
            {
            }
            return id;
        }
    }
}
