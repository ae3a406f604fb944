/*
 * Loads and writes back the database record of one transmitted batch. The record is keyed by the
 * company value from EnvioReinf.꽀() together with identificador and sequencial. Each database step
 * builds an ODBCManager from a command returned by 꼻꾓, binds named arguments and runs it on the
 * shared MultiConexaoSybase. Carregar or CarregarPorProtocolo fills the header fields first. The
 * caller then sets the response fields (codes, protocol, message, XML, occurrences) and calls
 * AtualizarSituacaoRetorno, AtualizarSituacaoResposta, GravarRetorno or GravarOcorrencias to
 * persist them. The try-wrapped methods let DBConcurrencyException escape and write other failures
 * to the LogGrupo.
 */
using System;
using System.Collections.Generic;
using System.Data;
// (using atendimento.DAO removed: no such namespace anywhere, and nothing here uses one)
using atendimento.Enums;
using atendimento.Transmissao.Reinf;

namespace 꼻
{
    /// <summary>
    /// Instances carry state between calls: the load methods set the key and header fields that the
    /// write methods later bind. A write on an unloaded instance therefore uses the keys given to
    /// the constructor, which are 0 for the three-argument form.
    /// </summary>
    public class ReinfEnvioLote
    {
        /// <summary>
        /// Every query and command of the instance runs on this shared connection, and nothing here
        /// disposes it.
        /// </summary>
        private readonly ConexoesDBODBC.Sybase.MultiConexaoSybase conexao;
        private 꽀.LogGrupo log;
        /// <summary>
        /// Its 꽀() value is bound as the first argument of every instance query and command.
        /// </summary>
        private readonly EnvioReinf empresa;

        /// <summary>
        /// With the company value, identificador and sequencial form the key bound by every
        /// instance query and command except CarregarPorProtocolo, which looks them up instead.
        /// Their setters are private, so only the constructors and CarregarPorProtocolo change
        /// them.
        /// </summary>
        private int identificador;
        private int sequencial;
        private DateTime dataEnvio;
        /// <summary>
        /// Set by CarregarDados. A value above 0 is what counts there as a successful load.
        /// </summary>
        private int codigoTransmissao;
        private String identificadorLote;
        private char indicador;
        private string responsavel;
        private int tipoRetorno;
        private string responsavelRetorno;

        /// <summary>
        /// Both codes are set by the caller and are read only to pick the status written by the two
        /// AtualizarSituacao methods.
        /// </summary>
        private ReinfCdRetorno cdRetorno;
        private ReinfCdResposta cdResposta;

        private string descricaoResposta;
        private string protocolo;
        private string mensagemRetorno;
        private string xmlEnvio;
        private string xmlRetorno;
        private string xmlConsulta;

        /// <summary>
        /// Must be non-null before GravarOcorrencias, because InserirOcorrencias iterates it
        /// directly. Its order decides the sequence numbers the inserted rows receive.
        /// </summary>
        private List<ReinfOcorrencia> ocorrencias;

        public ConexoesDBODBC.Sybase.MultiConexaoSybase GetConexao()
        {
            return conexao;
        }

        public 꽀.LogGrupo GetLog()
        {
            return log;
        }

        public void SetLog(꽀.LogGrupo valor)
        {
            log = valor;
        }

        public EnvioReinf GetEmpresa()
        {
            return empresa;
        }

        public int GetIdentificador()
        {
            return identificador;
        }

        private void SetIdentificador(int valor)
        {
            identificador = valor;
        }

        public int GetSequencial()
        {
            return sequencial;
        }

        private void SetSequencial(int valor)
        {
            sequencial = valor;
        }

        public DateTime GetDataEnvio()
        {
            return dataEnvio;
        }

        private void SetDataEnvio(DateTime valor)
        {
            dataEnvio = valor;
        }

        public int GetCodigoTransmissao()
        {
            return codigoTransmissao;
        }

        public void SetCodigoTransmissao(int valor)
        {
            codigoTransmissao = valor;
        }

        public string GetIdentificadorLote()
        {
            return identificadorLote;
        }

        public void SetIdentificadorLote(string valor)
        {
            identificadorLote = valor;
        }

        public char GetIndicador()
        {
            return indicador;
        }

        private void SetIndicador(char valor)
        {
            indicador = valor;
        }

        public string GetResponsavel()
        {
            return responsavel;
        }

        private void SetResponsavel(string valor)
        {
            responsavel = valor;
        }

        public int GetTipoRetorno()
        {
            return tipoRetorno;
        }

        public void SetTipoRetorno(int valor)
        {
            tipoRetorno = valor;
        }

        public string GetResponsavelRetorno()
        {
            return responsavelRetorno;
        }

        public void SetResponsavelRetorno(string valor)
        {
            responsavelRetorno = valor;
        }

        public ReinfCdRetorno GetCdRetorno()
        {
            return cdRetorno;
        }

        public void SetCdRetorno(ReinfCdRetorno valor)
        {
            cdRetorno = valor;
        }

        public ReinfCdResposta GetCdResposta()
        {
            return cdResposta;
        }

        public void SetCdResposta(ReinfCdResposta valor)
        {
            cdResposta = valor;
        }

        public string GetDescricaoResposta()
        {
            return descricaoResposta;
        }

        public void SetDescricaoResposta(string valor)
        {
            descricaoResposta = valor;
        }

        public string GetProtocolo()
        {
            return protocolo;
        }

        public void SetProtocolo(string valor)
        {
            protocolo = valor;
        }

        public string GetMensagemRetorno()
        {
            return mensagemRetorno;
        }

        public void SetMensagemRetorno(string valor)
        {
            mensagemRetorno = valor;
        }

        public string GetXmlEnvio()
        {
            return xmlEnvio;
        }

        public void SetXmlEnvio(string valor)
        {
            xmlEnvio = valor;
        }

        public string GetXmlRetorno()
        {
            return xmlRetorno;
        }

        public void SetXmlRetorno(string valor)
        {
            xmlRetorno = valor;
        }

        public string GetXmlConsulta()
        {
            return xmlConsulta;
        }

        public void SetXmlConsulta(string valor)
        {
            xmlConsulta = valor;
        }

        public List<ReinfOcorrencia> GetOcorrencias()
        {
            return ocorrencias;
        }

        public void SetOcorrencias(List<ReinfOcorrencia> valor)
        {
            ocorrencias = valor;
        }


        //***************************************
        //************* FUNÇÕES *****************
        //***************************************


        public ReinfEnvioLote(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, 꽀.LogGrupo log, EnvioReinf empresa)
        {
            // This form leaves identificador and sequencial at 0, so it suits
            // CarregarPorProtocolo, which fills them from the database.
            this.conexao = conexao;
            this.SetLog(log);
            this.empresa = empresa;
        }

        public ReinfEnvioLote(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, 꽀.LogGrupo log, EnvioReinf empresa, int identificador, int sequencial)
        {
            this.conexao = conexao;
            this.SetLog(log);
            this.empresa = empresa;
            // Supplies the key that Carregar and the write methods bind.
            this.SetIdentificador(identificador);
            this.SetSequencial(sequencial);
        }


        public GeneralReturns Carregar()
        {
            // Succeeds only when both steps succeed. When the header row is missing, the XML step
            // is skipped and XmlEnvio keeps its earlier value.
            if (CarregarDados())
            {
                if (!CarregarXmlEnvio())
                {
                    return GeneralReturns.Error;
                }
            }
            else
            {
                return GeneralReturns.Error;
            }

            return GeneralReturns.Success;
        }

        private bool CarregarDados()
        {
            // Looks up the header row by company, identificador and sequencial.
            var comando = 꼻꾓.꾈();
            var manager = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = comando.ToString(),
                TableName = a.gv.꼹꼹()
            };
            manager.AddArgumentsValue(a.gv.꾃꾏(), GetEmpresa().꽀());
            manager.AddArgumentsValue(a.gv.꽎꽂(), GetIdentificador());
            manager.AddArgumentsValue(a.gv.꽫꽃(), GetSequencial());
            // Only the first row is read and any further rows are ignored. Each column goes
            // through ToString before conversion, so a DBNull column becomes an empty string, and
            // Convert.ToInt32, ToDateTime or ToChar then throw FormatException instead of
            // defaulting.
            using (var tabela = GetConexao().GetDataTable(manager, false))
            {
                if (tabela.Rows.Count > 0)
                {
                    SetCodigoTransmissao(Convert.ToInt32(tabela.Rows[0][a.gv.꽼꽾()].ToString()));
                    SetIdentificadorLote(tabela.Rows[0][a.gv.꽎꾄()].ToString());
                    SetDataEnvio(Convert.ToDateTime(tabela.Rows[0][a.gv.꽼꽸()].ToString()));
                    SetIndicador(Convert.ToChar(tabela.Rows[0][a.gv.꾅꾑()].ToString()));
                    SetResponsavel(tabela.Rows[0][a.gv.꽼꾍()].ToString());
                }
            }
            // With no row, codigoTransmissao keeps its previous value, which is 0 on a fresh
            // instance. A missing batch on a new object thus gives false, and Carregar returns
            // Error.
            return GetCodigoTransmissao() > 0;
        }


        public bool CarregarPorProtocolo(string protocolo)
        {
            // Resetting both keys first makes the final check reflect only this query. With no
            // matching row, identificador stays 0 and the method returns false, even on an object
            // that was loaded before.
            this.SetIdentificador(0);
            this.SetSequencial(0);
            var comando = 꼻꾓.꽒();
            var manager = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = comando.ToString(),
                TableName = a.gv.꼹꼹()
            };
            manager.AddArgumentsValue(a.gv.꾃꾏(), this.GetEmpresa().꽀());
            // Binds the current identificadorLote, so SetIdentificadorLote has to be called first
            // for the lookup to match the intended batch.
            manager.AddArgumentsValue(a.gv.꽎꾄(), this.GetIdentificadorLote());
            manager.AddArgumentsValue(a.gv.꽼꼳(), protocolo);
            using (var tabela = this.GetConexao().GetDataTable(manager, false))
            {
                if (tabela.Rows.Count > 0)
                {
                    this.SetIdentificador(Convert.ToInt32(tabela.Rows[0][a.gv.꽎꽂()].ToString()));
                    this.SetSequencial(Convert.ToInt32(tabela.Rows[0][a.gv.꽫꽃()].ToString()));
                    this.SetDataEnvio(Convert.ToDateTime(tabela.Rows[0][a.gv.꽼꽸()].ToString()));
                    this.SetIndicador(Convert.ToChar(tabela.Rows[0][a.gv.꾅꾑()].ToString()));
                    this.SetResponsavel(tabela.Rows[0][a.gv.꽼꾍()].ToString());
                }
            }
            // Success means the row supplied an identificador above 0.
            return this.GetIdentificador() > 0;
        }




        public GeneralReturns AtualizarSituacaoRetorno()
        {
            // Any cdRetorno outside the three cases below keeps this starting status.
            var situacao = ReinfSituacaoEnvioArquivos.Processando;

            switch (this.GetCdRetorno())
            {
                case ReinfCdRetorno.Sucesso:
                    situacao = ReinfSituacaoEnvioArquivos.Sucesso;
                    break;
                case ReinfCdRetorno.Erro:
                    situacao = ReinfSituacaoEnvioArquivos.Invalidado;
                    break;
                case ReinfCdRetorno.EmProcessamento:
                    situacao = ReinfSituacaoEnvioArquivos.Processando;
                    break;
            }

            try
            {
                var comando = 꼻꾓.꽷();
                var manager = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = comando.ToString()
                };
                // The status is bound as its integer enum value.
                manager.AddArgumentsValue(a.gv.꼨꼟(), Convert.ToInt32(situacao));
                // A null message is replaced by the value from a.gv.꽵() before binding.
                manager.AddArgumentsValue(a.gv.꾅꾉(), GetMensagemRetorno() ?? a.gv.꽵());
                manager.AddArgumentsValue(a.gv.꾃꽱(), this.GetEmpresa().꽀());
                manager.AddArgumentsValue(a.gv.꽎꽂(), this.GetIdentificador());
                manager.AddArgumentsValue(a.gv.꽫꽃(), this.GetSequencial());
                this.GetConexao().ExecuteCommand(manager, false);
            }
            catch (DBConcurrencyException)
            {
                // A concurrency failure reaches the caller as a new DBConcurrencyException. Any
                // other exception is only logged, and the method returns Success whether or not
                // the update ran.
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                this.GetLog().GravarLog(a.gv.꼹꼺() + this.GetEmpresa().꽀() + a.gv.꽷꼲() + ex.Message, 1, 0, SolutionCodes.None);
            }

            return GeneralReturns.Success;
        }


        public GeneralReturns AtualizarSituacaoResposta()
        {
            // Any cdResposta not matched below keeps AguardandoEnvio as the written status.
            var situacao = ReinfSituacaoEnvioArquivos.AguardandoEnvio;

            switch (this.GetCdResposta())
            {
                case ReinfCdResposta.EmProcessamento:
                    situacao = ReinfSituacaoEnvioArquivos.Processando;
                    break;
                case ReinfCdResposta.RejeitadoPossuiOcorrencias:
                    situacao = ReinfSituacaoEnvioArquivos.Invalidado;
                    break;
                case ReinfCdResposta.ErroInterno:
                    situacao = ReinfSituacaoEnvioArquivos.ErroWebservice;
                    break;
            }

            try
            {
                var comando = 꼻꾓.꽇();
                var manager = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = comando.ToString()
                };
                manager.AddArgumentsValue(a.gv.꼨꼟(), Convert.ToInt32(situacao));
                // The protocol is bound as currently set, with no null substitution.
                manager.AddArgumentsValue(a.gv.꽼꼳(), this.GetProtocolo());
                manager.AddArgumentsValue(a.gv.꾃꽱(), this.GetEmpresa().꽀());
                manager.AddArgumentsValue(a.gv.꽎꽂(), this.GetIdentificador());
                manager.AddArgumentsValue(a.gv.꽫꽃(), this.GetSequencial());
                this.GetConexao().ExecuteCommand(manager, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                this.GetLog().GravarLog(a.gv.꼹꼺() + this.GetEmpresa().꽀() + a.gv.꽷꼲() + ex.Message, 1, 0, SolutionCodes.None);
                // Unlike AtualizarSituacaoRetorno, a logged failure here turns into an Error
                // result.
                return GeneralReturns.Error;
            }

            return GeneralReturns.Success;
        }

        /// <summary>
        /// Static, so a batch can be marked without loading an instance. The keys arrive as long
        /// values, while the instance fields are int.
        /// </summary>
        public static GeneralReturns MarcarComoProcessando(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, 꽀.LogGrupo log, long codigoEmpresa, long identificador, long sequencial)
        {
            try
            {
                var comando = 꼻꾓.꽋();
                var manager = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = comando.ToString()
                };
                manager.AddArgumentsValue(a.gv.꼨꼟(), Convert.ToInt32(ReinfSituacaoEnvioArquivos.Processando));
                manager.AddArgumentsValue(a.gv.꾃꽱(), codigoEmpresa);
                manager.AddArgumentsValue(a.gv.꽎꽂(), identificador);
                manager.AddArgumentsValue(a.gv.꽫꽃(), sequencial);
                conexao.ExecuteCommand(manager, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                // The log line uses the codigoEmpresa argument because there is no EnvioReinf
                // here.
                log.GravarLog(a.gv.꼹꼺() + codigoEmpresa + a.gv.꽷꼲() + ex.Message, 1, 0, SolutionCodes.None);
            }

            return GeneralReturns.Success;
        }


        public bool GravarRetorno()
        {
            // When ExisteRetorno reports a stored return, the occurrence rows are deleted first
            // and the return row second, before the new return is inserted. ExcluirOcorrencias has
            // no try block, so any exception from it leaves GravarRetorno before anything is
            // inserted. ExcluirRetorno's result is not checked.
            if (ExisteRetorno())
            {
                ExcluirOcorrencias();
                ExcluirRetorno();
            }

            // InserirRetorno and GravarXmlRetorno log non-concurrency errors and return false.
            // The result is therefore false when a step fails.
            var resultado = InserirRetorno();
            // The XML is written only after the return row was inserted. A failed insert skips it
            // and gives false.
            if (resultado)
            {
                resultado = GravarXmlRetorno();
            }

            return resultado;
        }

        private bool ExisteRetorno()
        {
            // Rows[0] is read without a Count check, so the query has to yield at least one row.
            // An empty result throws IndexOutOfRangeException out of GravarRetorno.
            string valor;
            var comando = 꼻꾓.꽰();
            var manager = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = comando.ToString(),
                TableName = a.gv.꼹꼥()
            };
            manager.AddArgumentsValue(a.gv.꾃꾏(), this.GetEmpresa().꽀());
            manager.AddArgumentsValue(a.gv.꽼꽡(), this.GetIdentificador());
            manager.AddArgumentsValue(a.gv.꼹꼦(), this.GetSequencial());
            using (var tabela = this.GetConexao().GetDataTable(manager, false))
            {
                valor = tabela.Rows[0][a.gv.꽫꽌()].ToString();
            }
            // True only when the read value, as text, equals a.gv.꽓().
            return valor == a.gv.꽓();
        }

        private bool ExcluirRetorno()
        {
            try
            {
                var comando = 꼻꾓.꾅();
                var manager = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = comando.ToString()
                };
                manager.AddArgumentsValue(a.gv.꾃꽱(), this.GetEmpresa().꽀());
                manager.AddArgumentsValue(a.gv.꽎꽂(), this.GetIdentificador());
                manager.AddArgumentsValue(a.gv.꽫꽃(), this.GetSequencial());
                this.GetConexao().ExecuteCommand(manager, false);
            }
            catch (DBConcurrencyException)
            {
                // Concurrency failures propagate. Other failures are logged, and true is returned
                // in every case that does not throw.
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                this.GetLog().GravarLog(a.gv.꼹꽆() + this.GetEmpresa().꽀() + a.gv.꽷꼲() + ex.Message, 1, 0, SolutionCodes.None);
            }

            return true;
        }

        private bool InserirRetorno()
        {
            try
            {
                var comando = 꼻꾓.꼲();
                var manager = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = comando.ToString()
                };
                manager.AddArgumentsValue(a.gv.꾃꽱(), this.GetEmpresa().꽀());
                manager.AddArgumentsValue(a.gv.꽎꽂(), this.GetIdentificador());
                manager.AddArgumentsValue(a.gv.꽫꽃(), this.GetSequencial());
                manager.AddArgumentsValue(a.gv.꽼꽘(), this.GetDescricaoResposta());
                // The timestamp is the local time, formatted with the pattern from a.gv.꼻꽕() and
                // bound as a string.
                manager.AddArgumentsValue(a.gv.꽼꼝(), DateTime.Now.ToString(a.gv.꼻꽕()));
                manager.AddArgumentsValue(a.gv.꾉꼷(), this.GetTipoRetorno());
                manager.AddArgumentsValue(a.gv.꽼꾍(), this.GetResponsavelRetorno());
                this.GetConexao().ExecuteCommand(manager, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                this.GetLog().GravarLog(a.gv.꼹꽏() + this.GetEmpresa().꽀() + a.gv.꾅꽺() + ex.Message, 1, 0, SolutionCodes.None);
                return false;
            }

            return true;
        }


        private bool GravarXmlRetorno()
        {
            try
            {
                var comando = 꼻꾓.꽿();
                var manager = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = comando.ToString()
                };
                manager.AddArgumentsValue(a.gv.꾃꽱(), this.GetEmpresa().꽀());
                manager.AddArgumentsValue(a.gv.꽎꽂(), this.GetIdentificador());
                manager.AddArgumentsValue(a.gv.꽫꽃(), this.GetSequencial());
                // The return XML is turned into bytes with the encoding named by a.gv.꼴꽒(). A null
                // XmlRetorno or an unknown encoding name throws inside the try, so it is logged
                // and gives false.
                manager.AddArgumentsValue(a.gv.꽼꽊(), System.Text.Encoding.GetEncoding(a.gv.꼴꽒()).GetBytes(this.GetXmlRetorno()));
                this.GetConexao().ExecuteCommand(manager, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                this.GetLog().GravarLog(a.gv.꼹꾑() + this.GetEmpresa().꽀() + a.gv.꾅꽺() + ex.Message, 1, 0, SolutionCodes.None);
                return false;
            }

            return true;
        }

        public bool GravarOcorrencias()
        {
            var resultado = false;
            // ExcluirOcorrencias either returns true or throws, so the result is
            // InserirOcorrencias's result. That is true unless an exception escapes.
            if (ExcluirOcorrencias())
            {
                resultado = InserirOcorrencias();
            }

            return resultado;
        }

        private bool ExcluirOcorrencias()
        {
            // Unlike the other delete, this has no try block, so every exception, not only
            // concurrency ones, reaches the caller.
            var comando = 꼻꾓.꾉();
            var manager = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = comando.ToString(),
                TableName = a.gv.꼹꼱()
            };
            manager.AddArgumentsValue(a.gv.꾃꾏(), this.GetEmpresa().꽀());
            manager.AddArgumentsValue(a.gv.꽎꽂(), this.GetIdentificador());
            manager.AddArgumentsValue(a.gv.꽫꽃(), this.GetSequencial());
            this.GetConexao().ExecuteCommand(manager, false);
            return true;
        }

        private bool InserirOcorrencias()
        {
            // The counter is incremented before the try, so each row's number follows its list
            // position even when an earlier insert fails. With three occurrences where the second
            // fails, rows numbered 1 and 3 are written.
            int contador = 0;
            foreach (var ocorrencia in this.GetOcorrencias())
            {
                contador++;
                try
                {
                    var comando = 꼻꾓.꽄();
                    var manager = new ConexoesDBODBC.Util.ODBCManager
                    {
                        CommandModel = comando.ToString(),
                        TableName = a.gv.꼹꼱()
                    };
                    manager.AddArgumentsValue(a.gv.꾃꽱(), this.GetEmpresa().꽀());
                    manager.AddArgumentsValue(a.gv.꽼꽴(), this.GetIdentificador());
                    manager.AddArgumentsValue(a.gv.꽇꾏(), contador);
                    manager.AddArgumentsValue(a.gv.꼹꾊(), this.GetSequencial());
                    manager.AddArgumentsValue(a.gv.꽼꾕(), ocorrencia.꽫());
                    manager.AddArgumentsValue(a.gv.꽼꽬(), ocorrencia.꼻());
                    // The two nullable text values are replaced by a.gv.꽵() when null. The other
                    // three values are bound as returned.
                    manager.AddArgumentsValue(a.gv.꼹꽟(), ocorrencia.꼨() ?? a.gv.꽵());
                    manager.AddArgumentsValue(a.gv.꽼꽕(), ocorrencia.꽒() ?? a.gv.꽵());
                    manager.AddArgumentsValue(a.gv.꽼꼶(), ocorrencia.꾈());
                    this.GetConexao().ExecuteCommand(manager, false);
                }
                catch (DBConcurrencyException)
                {
                    throw new DBConcurrencyException();
                }
                catch (Exception ex)
                {
                    // A failed insert is logged and the loop moves to the next occurrence. The
                    // method still returns true afterwards.
                    this.GetLog().GravarLog(a.gv.꼹꽌() + this.GetEmpresa().꽀() + a.gv.꾅꽺() + ex.Message, 1, 0, SolutionCodes.None);
                }
            }
            return true;
        }


        private bool CarregarXmlEnvio()
        {
            // XmlEnvio is seeded with a.gv.꽵() so the final comparison tells whether a row
            // supplied content. Decoded content equal to that value also counts as failure.
            this.SetXmlEnvio(a.gv.꽵());
            var comando = 꼻꾓.꼵();
            var manager = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = comando.ToString(),
                TableName = a.gv.꼹꼲()
            };
            manager.AddArgumentsValue(a.gv.꾃꾏(), this.GetEmpresa().꽀());
            manager.AddArgumentsValue(a.gv.꽎꽂(), this.GetIdentificador());
            manager.AddArgumentsValue(a.gv.꽫꽃(), this.GetSequencial());
            using (var tabela = this.GetConexao().GetDataTable(manager, false))
            {
                if (tabela.Rows.Count > 0)
                {
                    // The column must hold a byte array, decoded as UTF-8. A DBNull there makes
                    // the cast throw InvalidCastException, which is not caught here and propagates
                    // out of Carregar.
                    var conteudo = (byte[])tabela.Rows[0][a.gv.꽼꾊()];
                    this.SetXmlEnvio(System.Text.Encoding.UTF8.GetString(conteudo));
                }
            }
            return this.GetXmlEnvio() != a.gv.꽵();
        }
    }
}
