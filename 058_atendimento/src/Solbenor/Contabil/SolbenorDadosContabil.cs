/*
 * Builds the lists of companies that may talk to GarveLia and keeps their query-control records in
 * the Sybase database. The two public list methods each run a separate pipeline. One is keyed by
 * the accounting company code and the other by company GUID. Each loads database rows, keeps those
 * whose GarveLia license passes permiteComunicacao, and then appends companies found only as
 * registry subkey names. Last-query dates fall back to the company's effective start date when no
 * date is stored. Every query and command runs on the connection given to the constructor, which
 * InteracaoBanco and GarveLiaAtendimentoAcoes also receive.
 */
using System;
using System.Collections.Generic;
using ConexoesDBODBC;
using System.Data;
using System.Globalization;
using atendimento.Solbenor.Comunicacao.Enums;
using atendimento.Solbenor.Contabil.Models;

namespace atendimento.Solbenor.Contabil
{
    /// <summary>
    /// Reads and writes accounting company data for the GarveLia link over a single shared Sybase
    /// connection. Most loaders swallow database errors and return what they have, often an empty
    /// list.
    /// </summary>
    public class SolbenorDadosContabil
    {

        /// <summary>
        /// Built once in the constructor on the same connection, and its private setter stops
        /// callers from replacing it.
        /// </summary>
        public GarveLiaAtendimentoAcoes AtendimentoAcoesGarveLia { get; private set; }

        private readonly MultiConexaoSybase conexao;
        /// <summary>
        /// Only the last three methods use this; they forward straight to it.
        /// </summary>
        private readonly InteracaoBanco interacaoBanco;

        public SolbenorDadosContabil(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
            this.interacaoBanco = new InteracaoBanco(conexao);

            this.AtendimentoAcoesGarveLia = new GarveLiaAtendimentoAcoes(this.conexao);
        }

        /// <summary>
        /// Retorna a lista de empresas que possuem GUID gerado do GarveLia e que estão configuradas para comunicar com o GarveLia
        /// </summary>
        /// <returns></returns>
        public List<AtendimentoCodigoEmpresaDao> CarregaListaEmpresasAtendimentoBanco()
        {
            var empresas = new List<AtendimentoCodigoEmpresaDao>();
            // This template only produces the SELECT; each result row is then read into a fresh
            // DAO.
            var dao = new AtendimentoCodigoEmpresaDao
            {
                Status = 1
            };
            // The subquery keeps only rows whose CODI_EMP_CONTABIL matches a GEEMPRE company with
            // USA_DOMINIO_WEB = 1.
            dao.AdditionalWhereExpression = "AND EXISTS (SELECT 1 FROM BETHADBA.GEEMPRE WHERE CODI_EMP = CODI_EMP_CONTABIL AND USA_DOMINIO_WEB = 1)";
            try
            {
                string sqlSelect = dao.GetSelectSQL();
                using (DataTable dataTable = this.conexao.getDadosSelect(sqlSelect, "AtendimentoCodigoEmpresa"))
                {
                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        dao = new AtendimentoCodigoEmpresaDao();
                        dao.ReadDataRow(dataRow);
                        // Only the two codes are copied into the returned object, so no other
                        // column read from the row reaches the caller.
                        empresas.Add(new AtendimentoCodigoEmpresaDao()
                        {
                            CodigoEmpresaAtendimento = dao.CodigoEmpresaAtendimento,
                            CodigoEmpresaContabil = dao.CodigoEmpresaContabil
                        });
                    }
                }
            }
            catch (Exception) { }
            return empresas;
        }

        public List<atendimento.Solbenor.Contabil.Models.EmpresaDao> CarregaListaEmpresasBanco()
        {
            var empresas = new List<EmpresaDao>();
            var dao = new EmpresaDao();
            // Filters the company rows to those with USA_DOMINIO_WEB = 1, and only CodigoEmpresa
            // and GuidOnvio are copied below.
            dao.AdditionalWhereExpression = "USA_DOMINIO_WEB = 1";
            try
            {
                string sqlSelect = dao.GetSelectSQL();
                using (DataTable dataTable = conexao.getDadosSelect(sqlSelect, nameof(EmpresaDao)))
                {
                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        dao = new EmpresaDao();
                        dao.ReadDataRow(dataRow);
                        empresas.Add(new EmpresaDao()
                        {
                            CodigoEmpresa = dao.CodigoEmpresa,
                            GuidOnvio = dao.GuidOnvio
                        });
                    }
                }
            }
            catch (Exception ex) { }
            return empresas;
        }

        public List<GarveLiaEmpresaDao> CarregaListaEmpresasGarveLiaBanco()
        {
            var empresas = new List<GarveLiaEmpresaDao>();
            // No extra filter is set, so every GarveLia company row is loaded along with its
            // license type and send flags, for the license joins further down.
            var dao = new GarveLiaEmpresaDao();
            try
            {
                string sqlSelect = dao.GetSelectSQL();
                using (DataTable dataTable = this.conexao.getDadosSelect(sqlSelect, "GarveLiaEmpresa"))
                {
                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        dao = new GarveLiaEmpresaDao();
                        dao.ReadDataRow(dataRow);
                        empresas.Add(new GarveLiaEmpresaDao()
                        {
                            CodigoEmpresaAtendimento = dao.CodigoEmpresaAtendimento,
                            GuidSolbenorEmpresa = dao.GuidSolbenorEmpresa,
                            TipoLicenca = dao.TipoLicenca,
                            EnviarClientes = dao.EnviarClientes,
                            EnviarFornecedores = dao.EnviarFornecedores,
                            EnviarICMSInterestadual = dao.EnviarICMSInterestadual,
                            EnviarICMSSimples = dao.EnviarICMSSimples,
                            EnviarProdutos = dao.EnviarProdutos,
                            EnvioConcluido = dao.EnvioConcluido,
                            Ativa = dao.Ativa
                        });
                    }
                }
            }
            catch (Exception) { }
            return empresas;
        }

        /// <summary>
        /// Busca uma empresa pelo código sequencial de atendimento
        /// </summary>
        /// <param name="codigoEmpresa"></param>
        /// <returns></returns>
        public GarveLiaEmpresaDao CarregaEmpresaGarveLiaBanco(int? codigoEmpresa)
        {
            // The result has three cases: filled from the row when exactly one row matches; left
            // as a blank default DAO when zero or several rows match; null only when the query
            // throws.
            GarveLiaEmpresaDao empresa = new GarveLiaEmpresaDao();
            try
            {
                // The code is placed straight into the WHERE text, so an argument of 7 gives
                // CODI_SEQ_ATENDIMENTO = 7.
                empresa.AdditionalWhereExpression = $"CODI_SEQ_ATENDIMENTO = {codigoEmpresa}";
                string sqlSelect = empresa.GetSelectSQL();

                using (DataTable dataTable = this.conexao.getDadosSelect(sqlSelect, "GarveLiaEmpresa"))
                {
                    if (dataTable.Rows.Count == 1)
                    {
                        empresa.ReadDataRow(dataTable.Rows[0]);
                    }
                }
            }
            catch
            {
                empresa = null;
            }

            return empresa;
        }

        /// <summary>
        /// Verifica no registro do Windows sub pastas com o código das empresas 
        /// de atendimento. Caso encontre sub pastas com códigos de empresas 
        /// que não existem na base, adiciona essas empresas na lista.
        /// </summary>
        private void CarregaListaEmpresasRegistro(List<AtendimentoCodigoEmpresaDao> empresas)
        {
            // Only subkey names that parse as a positive int count. With the list holding company
            // 12 and subkeys "12", "abc", "0" and "35", only (35, atendimento code 0) is added.
            try
            {
                Microsoft.Win32.RegistryKey rootRegistryKey = Solbenor.GetSolbenorRootRegistryKey();
                String[] subKeys = rootRegistryKey.GetSubKeyNames();
                foreach (string subKey in subKeys)
                {
                    int codigoEmpresa;
                    if (int.TryParse(subKey, out codigoEmpresa) && codigoEmpresa > 0)
                    {
                        var empresa = empresas.Find(item => item.CodigoEmpresaContabil == codigoEmpresa); //Do not use FirstOrDefault (Imcompatibility with .NET < 3.5)
                        if (empresa == null)
                        {
                            empresas.Add(new AtendimentoCodigoEmpresaDao()
                            {
                                CodigoEmpresaContabil = codigoEmpresa,
                                CodigoEmpresaAtendimento = 0
                            });
                        }
                    }
                }
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// This is the GUID version of the registry merge. A subkey becomes a company only when it
        /// parses as a non-empty GUID that is not already present as a GuidOnvio.
        /// </summary>
        private void CarregaListaEmpresasRegistroSolbenor(List<EmpresaDao> empresas)
        {
            try
            {
                Microsoft.Win32.RegistryKey rootRegistryKey = Solbenor.GetSolbenorRootRegistryKey();
                String[] subKeys = rootRegistryKey.GetSubKeyNames();
                foreach (string subKey in subKeys)
                {
                    Guid guidEmpresa;
                    // Chaves fora do formato do Guid() são descartadas
                    try
                    {
                        // new Guid throws on text that is not a GUID, and the inner catch absorbs
                        // that so the loop goes on with the next subkey.
                        guidEmpresa = new Guid(subKey);
                        if (guidEmpresa != Guid.Empty)
                        {
                            var empresa = empresas.Find(item => item.GuidOnvio == guidEmpresa); //Do not use FirstOrDefault (Imcompatibility with .NET < 3.5)
                            if (empresa == null)
                            {
                                // Registry-only companies get CodigoEmpresa 0 because no database
                                // row supplies one.
                                empresas.Add(new EmpresaDao()
                                {
                                    GuidOnvio = guidEmpresa,
                                    CodigoEmpresa = 0
                                });
                            }
                        }
                    }
                    catch{}                            
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Joins the two loads on CodigoEmpresaAtendimento with a linear Find per company, keeping
        /// the order of the first list. permiteComunicacao runs with aGravarEmpresas false, so only
        /// the license type decides.
        /// </summary>
        private List<AtendimentoCodigoEmpresaDao> CarregaListaEmpresasConsultaBanco()
        {
            var empresas = CarregaListaEmpresasAtendimentoBanco();
            var empresasGarveLia = CarregaListaEmpresasGarveLiaBanco();

            List<AtendimentoCodigoEmpresaDao> empresasLicenca = new List<AtendimentoCodigoEmpresaDao>();
            foreach (var empresaAtendimento in empresas)
            {
                // A company with no GarveLia row is left out, as is one whose license does not
                // allow communication.
                GarveLiaEmpresaDao empresa = empresasGarveLia.Find(item => item.CodigoEmpresaAtendimento == empresaAtendimento.CodigoEmpresaAtendimento); //Do not use FirstOrDefault (Imcompatibility with .NET < 3.5)
                if (empresa != null)
                {
                    if (permiteComunicacao(empresa.TipoLicenca) == true)
                    {
                        empresasLicenca.Add(empresaAtendimento);
                    }
                }
            }
            return empresasLicenca;
        }
        private List<EmpresaDao> CarregaListaEmpresasConsultaBancoSolbenor()
        {
            var empresas = CarregaListaEmpresasBanco();
            var empresasGarveLia = CarregaListaEmpresasGarveLiaBanco();

            List<EmpresaDao> empresasLicenca = new List<EmpresaDao>();
            foreach (var empresaAtendimento in empresas)
            {
                // The join key here is the GUID, GuidSolbenorEmpresa against GuidOnvio, instead of
                // the atendimento code.
                GarveLiaEmpresaDao empresa = empresasGarveLia.Find(item => item.GuidSolbenorEmpresa == empresaAtendimento.GuidOnvio); //Do not use FirstOrDefault (Imcompatibility with .NET < 3.5)
                if (empresa != null)
                {
                    if (permiteComunicacao(empresa.TipoLicenca) == true)
                    {
                        empresasLicenca.Add(empresaAtendimento);
                    }
                }
            }
            return empresasLicenca;
        }

        /// <summary>
        /// Faz a busca das empresas salvas no banco de dados e nas chaves de registro do Windows
        /// </summary>
        /// <returns></returns>
        public List<AtendimentoCodigoEmpresaDao> BuscaListaEmpresasConsulta()
        {
            // The license filter runs before the registry merge, so companies added from the
            // registry are never checked against a license.
            List<AtendimentoCodigoEmpresaDao> empresas = CarregaListaEmpresasConsultaBanco();
            CarregaListaEmpresasRegistro(empresas);
            return empresas;
        }
        public List<EmpresaDao> BuscaListaEmpresasConsultaSolbenor()
        {
            List<EmpresaDao> empresas = CarregaListaEmpresasConsultaBancoSolbenor();
            CarregaListaEmpresasRegistroSolbenor(empresas);
            return empresas;
        }

        public int BuscaCodigoClienteEscritorio()
        {
            int codigoCliente = 0;
            AtendimentoEscritorioDao dao = new AtendimentoEscritorioDao();
            // Turns the select into MAX(column) AS column, so the query yields the highest client
            // code in a single row.
            dao.CodigoCliente.SelectExpression = "MAX({0}) AS {0}";
            try
            {
                string sqlSelect = dao.GetSelectSQL();
                using (DataTable dataTable = this.conexao.getDadosSelect(sqlSelect, "AtendimentoEscritorio"))
                {
                    if (dataTable.Rows.Count > 0)
                    {
                        dao.ReadDataRow(dataTable.Rows[0]);
                        codigoCliente = dao.CodigoCliente.Value;
                    }
                }
            }
            catch (Exception)
            {
            }
            // Stays 0 when the query returns no row or throws.
            return codigoCliente;
        }

        public bool VerificaSeCatalogoExisteByGuidGarveLia(int codigoEmpresa, Guid id)
        {
            try
            {
                // Guid.ToString() gives the hyphenated 36-character form, so the stored
                // GARVELIA_GUID must use that same form to match.
                string sql = $"SELECT GARVELIA_GUID FROM BETHADBA.EFGARVELIA_CATALOGO WHERE CODI_EMP = {codigoEmpresa} AND GARVELIA_GUID = '{id.ToString()}'";
                using (DataTable dataTable = conexao.getDadosSelect(sql, "GarveLiaCatalogo"))
                {
                    if (dataTable.Rows.Count > 0)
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
        /// Busca a data de início efetivo do cliente que deve ser a primeira 
        /// execução para a consulta de nota no sitema.
        /// </summary>
        private DateTime BuscaInicioEfetivo(int codigoEmpresa)
        {
            // DateTime.MinValue, returned when no Parametro row exists, the column is null
            // (through GetValueOrDefault), or the query throws.
            DateTime inicioEfetivo = new DateTime();

            ParametroDao dao = new ParametroDao() { CodigoEmpresa = codigoEmpresa };
            try
            {
                string sqlSelect = dao.GetSelectSQL();
                using (DataTable dataTable = this.conexao.getDadosSelect(sqlSelect, "Parametro"))
                {
                    if (dataTable.Rows.Count > 0)
                    {
                        dao.ReadDataRow(dataTable.Rows[0]);
                        inicioEfetivo = dao.InicioEfetivo.GetValueOrDefault();
                    }
                }
            }
            catch (Exception) { }

            return inicioEfetivo;
        }

        /// <summary>
        /// Busca a data da última consulta realizada para comunicação com o GarveLia de uma determinada empresa.
        /// </summary>
        /// <returns></returns>
        public GarveLiaCatalogoControleConsultaDao BuscaUltimaDataConsulta(int codigoEmpresa)
        {
            // CodigoEmpresa is set on the template before GetSelectSQL builds the select for this
            // company's control row.
            GarveLiaCatalogoControleConsultaDao ultimaConsulta = new GarveLiaCatalogoControleConsultaDao() { CodigoEmpresa = codigoEmpresa };

            try
            {
                string sqlSelect = ultimaConsulta.GetSelectSQL();
                using (DataTable dataTable = this.conexao.getDadosSelect(sqlSelect, "UltimaDataConsulta"))
                {
                    if (dataTable.Rows.Count > 0)
                    {
                        ultimaConsulta.ReadDataRow(dataTable.Rows[0]);
                    }
                }
            } catch(Exception) { }

            // The two fallbacks test differently: the service-notes value is treated as a string
            // and checked for null or empty, while the exit-notes value is checked only for null.
            // Each missing one triggers its own BuscaInicioEfetivo query.
            if (String.IsNullOrEmpty(ultimaConsulta.UltimaConsultaNotasServico))
            {
                ultimaConsulta.SetUltimaConsultaNotasServico(this.BuscaInicioEfetivo(codigoEmpresa));
            }

            if (ultimaConsulta.UltimaConsultaNotasSaida == null)
            {
                ultimaConsulta.SetUltimaConsultaNotasSaida(this.BuscaInicioEfetivo(codigoEmpresa));
            }

            return ultimaConsulta;
        }

        public void AtualizaUltimaDataConsulta(GarveLiaCatalogoControleConsultaDao ultimaDataConsulta, GarveLiaCatalogoControleConsultaDao novaConsulta)
        {
            // Nothing is written unless AtualizaUltimaConsulta reports a change.
            if (ultimaDataConsulta.AtualizaUltimaConsulta(novaConsulta) == true)
            {                                                
                // A delete by primary key and an insert are joined with a space into one command,
                // which replaces the stored row instead of updating it in place.
                string strSQL = $"{ultimaDataConsulta.GetDeleteSQL(Database.Attributes.DbProperty.PrimaryKey)} {ultimaDataConsulta.GetInsertSQL()}";
                conexao.executaSQL(strSQL);
            }
        }

        public bool InsereDados(Database.Interfaces.IBaseDao dao)
        {
            string sqlInsert = dao.GetInsertSQL();
            // These three writers return executaSQL's result, and the SQL comes entirely from the
            // DAO passed in.
            return conexao.executaSQL(sqlInsert);
        }
        
        public bool AtualizaDados(Database.Interfaces.IBaseDao dao)
        {
            string sqlInsert = dao.GetUpdateSQL(false);
            return conexao.executaSQL(sqlInsert);
        }

        public bool ApagaDados(Database.Interfaces.IBaseDao dao, Database.Attributes.DbProperty property)
        {
            string sqlInsert = dao.GetDeleteSQL(property);
            return conexao.executaSQL(sqlInsert);
        }

        /// <summary>
        /// Returns true also when there is no GarveLia GUID and nothing is written. It returns
        /// false on a parse or name check failure, or on an exception. The result of executaSQL is
        /// ignored.
        /// </summary>
        public bool AtualizaGUIDTabela(GarveLiaDadosAcao lDados)
        {            
            string strSQLUpdate = "";
            string lsGUIDContabil = "";
            // These two reads happen before the try, so a null action or table descriptor throws
            // to the caller instead of producing false.
            string lsTabela = lDados.getDadosAcao().iDadosTabela.isNomeTabela;
            string lsUsuario = lDados.getDadosAcao().iDadosTabela.isNomeCriador;
            bool lResult = false;

            try
            {            
                // Reading the clause JSON can throw, and the catch below then turns that into
                // false.
                lsGUIDContabil = lDados.getGUIDContabil();
                if (lDados.getGUIDGarveLia() != null)
                {
                    long guidContabil;
                    // The contabil GUID must parse as a long, allowing surrounding spaces and a
                    // leading sign under the invariant culture, so " -42 " becomes -42 while "4x2"
                    // fails. Both names must also pass IsNomeIdentificador before any SQL is
                    // built.
                    if (!long.TryParse(lsGUIDContabil, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out guidContabil)
                        || !IsNomeIdentificador(lsUsuario) || !IsNomeIdentificador(lsTabela))
                    {
                        return false;
                    }
                    // Single quotes in the GarveLia GUID are doubled because the value goes
                    // inside a quoted SQL literal.
                    strSQLUpdate = "UPDATE " + lsUsuario + "." + lsTabela + " SET GUID_SOLBENOR = '" + lDados.getGUIDGarveLia().Replace("'", "''") + "' WHERE GUID_CONTABIL = " + guidContabil.ToString(CultureInfo.InvariantCulture);
                    
                    conexao.executaSQL(strSQLUpdate);
                }            
                lResult = true;
            }catch
            {                
                lResult = false;
            }                                            
            return lResult;
        }

        /// <summary>
        /// Accepts only non-empty names made of letters, digits and underscores.
        /// char.IsLetterOrDigit also admits non-ASCII letters, so "BETHADBA" passes and "dbo.T"
        /// fails on the dot.
        /// </summary>
        private static bool IsNomeIdentificador(string nome)
        {
            if (String.IsNullOrEmpty(nome))
                return false;
            foreach (char c in nome)
            {
                if (!char.IsLetterOrDigit(c) && c != '_')
                    return false;
            }
            return true;
        }
    
        /// <summary>
        /// aGravarEmpresas set to true forces the result to true. Otherwise only the four listed
        /// license types give true, and a null type gives false. For example, (null, true) gives
        /// true and (FreeTrial, false) gives true.
        /// </summary>
        public bool permiteComunicacao(SgdTipoLicenca? aSgdTipoLicenca, bool aGravarEmpresas = false)
        {
            bool lbPermiteComunicacao = false;
            if(aGravarEmpresas)
            {
                lbPermiteComunicacao = true;
            }
            if (aSgdTipoLicenca == SgdTipoLicenca.FreeTrial ||
                aSgdTipoLicenca == SgdTipoLicenca.GoldenTicket ||
                aSgdTipoLicenca == SgdTipoLicenca.Paga ||
                aSgdTipoLicenca == SgdTipoLicenca.PagaEscritorio)
            {
                lbPermiteComunicacao = true;
            }
            return lbPermiteComunicacao;
        }

        public bool isAtendimentoSolbenor()
        {
            // This and the next two methods forward to InteracaoBanco methods named after Onvio.
            return this.interacaoBanco.isAtendimentoOnvio();
        }

        public bool isAtendimentoSolbenorUsuarioGerente()
        {
            return this.interacaoBanco.isAtendimentoOnvioUsuarioGerente();
        }

        public int getCodiSeqSolbenorEmpresa(Guid aGUIDEmpresa)
        {
            return this.interacaoBanco.getCodiSeqOnvioEmpresa(aGUIDEmpresa);
        }
    }
}
