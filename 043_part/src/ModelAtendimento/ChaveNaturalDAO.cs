/*
 * Reads and writes per-company natural keys and their masked series through a Sybase ODBC
 * connection that the caller supplies. ObterProximaChave reads the key and series and derives a
 * prefix, and ConsultarProximaChave only peeks at the key. AtualizarProximaChave writes a key and
 * series, falling back to ObterChaveLimite when no key is given and optionally rebuilding the
 * series with MontarSerie. MontarSerie and RemoverMascara both read the mask from the AvisoDAO
 * given to the constructor. Each query builds a fresh ODBCManager with CommandModel, TableName and
 * named arguments before it runs.
 */
using System;
using System.Data;
using System.Text;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace ModelAtendimento
{
    public class ChaveNaturalDAO
    {
        /// <summary>
        /// Mask source; ObterMascara is called anew on every MontarSerie and RemoverMascara call,
        /// so a changed mask applies from the next call.
        /// </summary>
        private AvisoDAO mascaraCampo;
        
        public ChaveNaturalDAO(AvisoDAO mascaraCampo)
        {
            this.mascaraCampo = mascaraCampo;
        }

        /// <summary>
        /// Obtém o próximo numero de série com incremento da chave de acordo com o mascara do campo
        /// </summary>
        public bool ObterProximaChave(long codigoEmpresa, string campo, ref long chave, ref string serie, ref string prefixo,
                MultiConexaoSybase conexao)
        {
            // Outputs are reset so a missing row yields 0 and an empty series; prefixo is not
            // reset and keeps the caller's value in that case.
            chave = 0;
            serie = String.Empty;
            StringBuilder comando = new StringBuilder();
            // The SQL is the three constant pieces concatenated in this order.
            comando.Append(Constante.DaoChaveNatural.COMMAND_MODEL_1);
            comando.Append(Constante.DaoChaveNatural.COMMAND_MODEL_2);
            comando.Append(Constante.DaoChaveNatural.COMMAND_MODEL_3);
            ODBCManager manager = new ODBCManager();
            manager.CommandModel = comando.ToString();
            manager.TableName = Constante.DaoChaveNatural.TABLE_NAME_CHAVE_NATURAL;
            manager.AddArgumentsValue(Constante.DaoChaveNatural.CODIGO_EMPRESA, codigoEmpresa.ToString());
            // The field argument is always upper-cased before binding.
            manager.AddArgumentsValue(Constante.DaoChaveNatural.CAMPO, campo.ToString().ToUpper());
            using (DataTable dt = conexao.GetDataTable(manager, true))
            {
                // When several rows match, only the first is used.
                if (dt.Rows.Count > 0)
                {
                    chave = Convert.ToInt64(dt.Rows[0][Constante.DaoChaveNatural.CHAVE_NATURAL]);
                    serie = Convert.ToString(dt.Rows[0][Constante.DaoChaveNatural.SERIE]);
                    // Prefix is the unmasked series cut before its last Constant8, with the
                    // remaining Constant8 removed; for P1 s P2 s 0001 (s being Constant8) this
                    // gives P1P2.
                    prefixo = RemoverMascara(serie);
                    prefixo = prefixo.Substring(0, prefixo.LastIndexOf(Constante.DaoChaveNatural.Constant8));
                    prefixo = prefixo.Replace(Constante.DaoChaveNatural.Constant8, String.Empty);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Pegar o próximo numero da série sem incrementar para conferência até se encontrar a chave disponível
        /// </summary>
        public bool ConsultarProximaChave(long codigoEmpresa, string campo, out long chave,
                MultiConexaoSybase conexao)
        {
            StringBuilder comando = new StringBuilder();
            comando.Append(Constante.DaoChaveNatural.COMMAND_MODEL_4);
            comando.Append(Constante.DaoChaveNatural.COMMAND_MODEL_5);
            comando.Append(Constante.DaoChaveNatural.COMMAND_MODEL_6);
            comando.Append(Constante.DaoChaveNatural.COMMAND_MODEL_7);
            comando.Append(Constante.DaoChaveNatural.COMMAND_MODEL_8);
            comando.Append(Constante.DaoChaveNatural.COMMAND_MODEL_9);
            // An out parameter must be assigned on every path, so it starts at 0 for the false
            // returns.
            chave = 0;
            ODBCManager manager = new ODBCManager();
            manager.CommandModel = comando.ToString();
            manager.TableName = Constante.DaoChaveNatural.TABLE_NAME_CHAVE_NATURAL;
            manager.AddArgumentsValue(Constante.DaoChaveNatural.CODIGO_EMPRESA, codigoEmpresa.ToString());
            manager.AddArgumentsValue(Constante.DaoChaveNatural.CAMPO, campo.ToString().ToUpper());
            using (DataTable dt = conexao.GetDataTable(manager, true))
            {
                // Exactly one row is required; zero or several rows return false with chave 0.
                if (dt.Rows.Count == 1)
                {
                    chave = Convert.ToInt64(dt.Rows[0][Constante.DaoChaveNatural.CHAVE_NATURAL]);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Atualiza o próximo numero da série na tabela
        /// </summary>
        public long AtualizarProximaChave(long codigoEmpresa, long chaveInformada, string campo, string serie, bool montarSerie,
                MultiConexaoSybase conexao)
        {
            long chave = 0;
            StringBuilder comando = new StringBuilder();
            comando.Append(Constante.DaoChaveNatural.COMMAND_MODEL_10);
            comando.Append(Constante.DaoChaveNatural.COMMAND_MODEL_11);
            ODBCManager manager = new ODBCManager();
            manager.CommandModel = comando.ToString();
            manager.TableName = Constante.DaoChaveNatural.TABLE_NAME_CHAVE_NATURAL;

            // A positive key is used as given; zero or negative takes the value from
            // ObterChaveLimite, which is 0 when that query returns no row.
            if (chaveInformada > 0)
                chave = chaveInformada;
            else
                chave = ObterChaveLimite(codigoEmpresa, conexao);

            // With montarSerie true the series is replaced by MontarSerie's result, which runs its
            // own queries before this write.
            serie = montarSerie == true ? MontarSerie(codigoEmpresa, serie, conexao) : serie;
            manager.AddArgumentsValue(Constante.DaoChaveNatural.CODIGO_EMPRESA, codigoEmpresa.ToString());
            manager.AddArgumentsValue(Constante.DaoChaveNatural.CHAVE_NATURAL, chave.ToString());
            manager.AddArgumentsValue(Constante.DaoChaveNatural.CAMPO, campo.ToString());
            // serie must not be null, since ToString is called on it; surrounding spaces are
            // trimmed before binding.
            manager.AddArgumentsValue(Constante.DaoChaveNatural.SERIE, serie.ToString().Trim());
            manager.AddArgumentsValue(Constante.DaoChaveNatural.TIPO, Constante.DaoChaveNatural.TIPO_PADRAO);
            manager.AddArgumentsValue(Constante.DaoChaveNatural.STATUS, 4);
            ((ConexaoDBODBC)conexao).ExecuteCommand(manager, true);
            // Returns the key actually bound to the write, whether supplied or looked up.
            return chave;
        }

        /// <summary>
        /// Obtém o próximo numero da série na base
        /// </summary>
        public long ObterChaveLimite(long codigoEmpresa, MultiConexaoSybase conexao)
        {
            long chave = 0;
            ODBCManager manager = new ODBCManager();
            manager.CommandModel = Constante.DaoChaveNatural.COMMAND_MODEL_15;
            manager.TableName = Constante.DaoChaveNatural.TABLE_NAME_CHAVE_NATURAL;
            manager.AddArgumentsValue(Constante.DaoChaveNatural.CODIGO_EMPRESA, codigoEmpresa.ToString());
            using (DataTable dt = conexao.GetDataTable(manager, true))
            {
                if (dt.Rows.Count > 0)
                {
                    // Takes CHAVE_NATURAL_LIM from the first row; with no rows the method returns
                    // 0.
                    chave = Convert.ToInt64(dt.Rows[0][Constante.DaoChaveNatural.CHAVE_NATURAL_LIM]);
                }
            }
            return chave;
        }

        /// <summary>
        /// Verifica se já existe na base a chave gerada defaut
        /// </summary>
        public bool ExisteChave(long codigoEmpresa, long chave, MultiConexaoSybase conexao)
        {
            ODBCManager manager = new ODBCManager();
            manager.CommandModel = Constante.DaoChaveNatural.COMMAND_MODEL_13;
            manager.TableName = Constante.DaoChaveNatural.TABLE_NAME_CHAVE_NATURAL;
            manager.AddArgumentsValue(Constante.DaoChaveNatural.CODIGO_EMPRESA, codigoEmpresa.ToString());
            manager.AddArgumentsValue(Constante.DaoChaveNatural.CHAVE_NATURAL, chave.ToString());
            using (DataTable dt = conexao.GetDataTable(manager, true))
            {
                // Any matching row counts as the key already existing.
                if (dt.Rows.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Motagem da chave de acordo com a mascara passada
        /// </summary>
        private string MontarSerie(long codigoEmpresa, string serie, MultiConexaoSybase conexao)
        {
            int tamanhoPrefixo, tamanhoSequencia, ultimaPosicao;
            bool buscarSequencia = false;
            tamanhoSequencia = 0;
            string tipo, prefixo, sequencia;
            // The mask is needed only by the Constant4 branch, to measure the sequence width after
            // the series.
            string mascara = mascaraCampo.ObterMascara();
            prefixo = String.Empty;
            ODBCManager manager = new ODBCManager();
            manager.CommandModel = Constante.DaoChaveNatural.COMMAND_MODEL_12;
            manager.TableName = Constante.DaoChaveNatural.TABLE_NAME_CHAVE_NATURAL;
            manager.AddArgumentsValue(Constante.DaoChaveNatural.CODIGO_EMPRESA, codigoEmpresa.ToString());
            manager.AddArgumentsValue(Constante.DaoChaveNatural.SERIE, serie.ToString());
            using (DataTable dt = conexao.GetDataTable(manager, true))
            {
                // With no row for this series, the input is returned unchanged: not unmasked and
                // not trimmed.
                if (dt.Rows.Count > 0)
                {
                    serie = RemoverMascara(serie);
                    ultimaPosicao = serie.Length - 1;
                    tipo = Convert.ToString(dt.Rows[0][Constante.DaoChaveNatural.TIPO]);
                    if (tipo == Constante.DaoChaveNatural.Constant4)
                    {
                        // Counts mask positions starting one past the series end, up to the next
                        // Constant8 or the mask's end; for a 3-character stripped series the scan
                        // starts at mask index 4, and four non-separator positions there give
                        // width 4.
                        for (int i = ultimaPosicao + 2; i < mascara.Length; i++)
                        {
                            if (mascara.Substring(i, 1) == Constante.DaoChaveNatural.Constant8)
                                break;
                            tamanhoSequencia++;
                        }
                        prefixo = serie;
                        // Width 0 leaves the series as the bare prefix and skips the sequence
                        // lookup; otherwise VALOR_INICIAL padded with zeros to the width is
                        // appended after a Constant8.
                        if (tamanhoSequencia > 0)
                        {
                            serie = serie + Constante.DaoChaveNatural.Constant8 + Constante.DaoChaveNatural.VALOR_INICIAL.PadLeft(tamanhoSequencia, '0');
                            buscarSequencia = true;
                        }
                    }
                    else if (tipo == Constante.DaoChaveNatural.TIPO_PADRAO)
                    {
                        // Counts characters back from the end up to the last Constant8 to get the
                        // trailing sequence width; index 0 and 1 are never examined.
                        for (int i = ultimaPosicao; i > 1; i--)
                        {
                            if (serie.Substring(i, 1) == Constante.DaoChaveNatural.Constant8)
                                break;
                            tamanhoSequencia++;
                        }
                        prefixo = serie.Substring(0, serie.LastIndexOf(Constante.DaoChaveNatural.Constant8));
                        buscarSequencia = true;
                    }
                    // Separators are removed from both strings so prefix length lines up with how
                    // the stored series is sliced below.
                    serie = serie.Replace(Constante.DaoChaveNatural.Constant8, String.Empty);
                    prefixo = prefixo.Replace(Constante.DaoChaveNatural.Constant8, String.Empty);
                    if (buscarSequencia)
                    {
                        tamanhoPrefixo = prefixo.Length;
                        ODBCManager managerSerie = new ODBCManager();
                        managerSerie.CommandModel = Constante.DaoChaveNatural.COMMAND_MODEL_14;
                        managerSerie.TableName = Constante.DaoChaveNatural.TABLE_NAME_CHAVE_NATURAL;
                        managerSerie.AddArgumentsValue(Constante.DaoChaveNatural.CODIGO_EMPRESA, codigoEmpresa.ToString());
                        // Looks up the stored series matching the prefix followed by CURINGA.
                        managerSerie.AddArgumentsValue(Constante.DaoChaveNatural.SERIE, prefixo.ToString() + Constante.DaoChaveNatural.CURINGA);
                        using (DataTable dtSerie = conexao.GetDataTable(managerSerie, true))
                        {
                            if (dtSerie.Rows.Count > 0)
                            {
                                // The first row returned is the base: the text after the prefix is
                                // parsed as Int32, incremented and zero-padded; prefix AB, width 4
                                // and stored AB0041 give AB0042. PadLeft never truncates, so 9999
                                // becomes 10000, and non-numeric text makes Convert.ToInt32 throw.
                                serie = Convert.ToString(dtSerie.Rows[0][Constante.DaoChaveNatural.SERIE]);
                                sequencia = serie.Substring(tamanhoPrefixo);
                                sequencia = Convert.ToString(Convert.ToInt32(sequencia) + 1).PadLeft(tamanhoSequencia, '0');
                                serie = prefixo + sequencia;
                            }
                            else
                            {
                                // No stored series with this prefix, so the sequence starts at
                                // VALOR_INICIAL padded to the width.
                                serie = prefixo + Constante.DaoChaveNatural.VALOR_INICIAL.PadLeft(tamanhoSequencia, '0');
                            }
                        }
                    }
                }
            }
            return serie;
        }

        /// <summary>
        /// Remove as mascaras
        /// </summary>
        private string RemoverMascara(string valor)
        {
            long tamanhoMascara, tamanhoValor;
            int posicao;
            string mascara = mascaraCampo.ObterMascara();
            tamanhoMascara = mascara.Length;
            tamanhoValor = valor.Length;
            string resultado = String.Empty;
            string separador = String.Empty;
            string caractere = String.Empty;
            posicao = 0;
            // Walks the mask: a Constant8 position consumes no input but queues a separator, and
            // any other position copies the next character of valor with the queued separator
            // before it. valor is thus read as if it held no separators. Consecutive Constant8
            // positions emit one separator, and a trailing one is dropped; mask X s X X with valor
            // 123 gives 1s23.
            for (int i = 0; i < tamanhoMascara; i++)
            {
                if (mascara.Substring(i, 1) == Constante.DaoChaveNatural.Constant8)
                {
                    separador = Constante.DaoChaveNatural.Constant8;
                }
                else
                {
                    // Stops early once valor runs out, so a value shorter than the mask yields a
                    // shorter result.
                    if (posicao >= tamanhoValor)
                    {
                        return resultado;
                    }
                    caractere = valor.Substring(posicao, 1);
                    // A Constant9 character ends the result there, without copying it or anything
                    // after it.
                    if (caractere == Constante.DaoChaveNatural.Constant9)
                    {
                        return resultado;
                    }
                    resultado = resultado + separador + caractere;
                    separador = String.Empty;
                    posicao++;
                }
            }
            return resultado;
        }
    }
}
