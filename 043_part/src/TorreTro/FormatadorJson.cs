namespace TorreTro
{
    using System.Collections.Generic;
    using atendimento;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Text;
    using atendimento.Enums;
    using System;
    using ConexoesDBODBC.Util;
    using System.Globalization;
    using ColunaJson = TransbordoUniversal.ColunaValor;

    /// <summary>
    /// Processo and Formulario must be assigned before use: errors are logged through Processo, and
    /// column types are looked up in Formulario.
    /// </summary>
    class FormatadorJson
    {
        /// <summary>
        /// Objeto com informações do processo atual
        /// </summary>
        public 꽀.LogGrupo Processo;

        /// <summary>
        /// Classe prototipação no formulario
        /// </summary>
        public 꽀.DadosTabelaServico Formulario;

        /// <summary>
        /// Monta a condição a partir das colunas e valores do json
        /// </summary>
        /// <param name="json">string em json com as colunas e os valores</param>
        /// <param name="condicao">condição montada</param>
        /// <returns>retorno de erro/sucesso</returns>
        public GeneralReturns MontarCondicao(string json, out string condicao)
        {
            // A null or malformed json, or any failure in the loop, lands in the catch. Condicao
            // then still carries the text built up to that column, so callers must check the
            // returned value.
            StringBuilder lei = new StringBuilder();
            // Starts at 1 so the separator goes before every column except the first: three
            // columns get two separators.
            var contador = 1L;
            GeneralReturns retorno = GeneralReturns.None;

            try
            {
                bool tipoArray;
                RegistroJson fraseJson = JsonConvert.DeserializeObject<RegistroJson>(json);

                foreach (var column in fraseJson.Colunas)
                {
                    tipoArray = false;
                    if (contador > 1)
                    {
                        lei.Append(a.gv.꾈꼟());
                    }

                    // alguns valores são passados como array na string json apenas um valor do array deve ser usado
                    // pois apenas seria passado um dos valores que seriam usados, então verifica e pega somente
                    // o primeiro valor do array
                    if (column.Valor.GetType().FullName.ToLower().Contains(a.gv.꾈꾒()))
                    {
                        // A null Valor has already thrown at the type check above. A
                        // single-element array is unwrapped, but an empty array reaches the [0]
                        // indexer and throws, so the call returns Error.
                        if ((column.Valor as JContainer).Count > 1)
                        {
                            tipoArray = true;
                        }
                        else
                        {
                            column.Valor = (column.Valor as JContainer)[0];
                        }
                    }

                    // A column missing from Formulario is kept as-is, with no date formatting.
                    꽀.DadosColunaServico campo = this.Formulario.ColunaPorNome(column.Coluna);
                    // Formata campo data se existir
                    if (campo != null)
                    {
                        if (campo.TipoColuna() == 1)
                        {
                            // Date values must match the exact input format or ParseExact throws.
                            // A date column sent as a multi-value array fails here too, since the
                            // array text is what gets parsed.
                            column.Valor = a.gv.꼨꽻() + DateTime.ParseExact(column.Valor.ToString(), a.gv.꾈꽽(), System.Globalization.CultureInfo.InvariantCulture).ToString(a.gv.꼻꽕(), CultureInfo.InvariantCulture) + a.gv.꼨꽻();
                        }
                    }

                    // Se for uma coluna com conteúdo de informações em array
                    if (tipoArray)
                    {
                        // The three replacements run in this order on the array text, which is
                        // then wrapped between two fixed fragments.
                        lei.Append(column.Coluna + a.gv.꾈꽞() + column.Valor.ToString().Replace(a.gv.꾈꼧(), a.gv.꽵()).Replace(a.gv.꾈꽝(), a.gv.꽵()).Replace(a.gv.꽒꽟(), a.gv.꽵()) + a.gv.꾈꼜());
                    }
                    else
                    {
                        lei.Append(column.Coluna + a.gv.꾈꽠() + column.Valor?.ToString());
                    }

                    contador++;
                }

                retorno = GeneralReturns.Success;
            }
            catch (Exception da)
            {
                Processo.GravarLog(a.gv.꾈꼽() + da.Message, 1L, 0L, SolutionCodes.None);
                retorno = GeneralReturns.Error;
            }

            condicao = lei.ToString();

            return retorno;
        }

        /// <summary>
        /// Monta a lista de valores das colunas do json para serem usados como parâmetros
        /// </summary>
        /// <param name="json">string em json com as colunas e os valores</param>
        /// <param name="condicao">sempre vazia</param>
        /// <param name="valores">List com os valores</param>
        /// <returns>retorno de erro</returns>
        public GeneralReturns MontarCondicao(string json, out string condicao, out List<PredicateValue> valores)
        {

            // On success the result stays None; only a failure sets Error, so test for Error
            // rather than Success.
            GeneralReturns retorno = GeneralReturns.None;
            var contador = 1L;

            // Created outside the try, so after a failure valores still holds the columns added
            // before it.
            List<PredicateValue> valoresColunas = new List<PredicateValue>();

            try
            {
                // The cast requires Colunas to be a List<ColunaJson> at runtime; any other
                // collection type throws and the call returns Error.
                StringBuilder lei = new StringBuilder();
                ((List<ColunaJson>)JsonConvert.DeserializeObject<RegistroJson>(json).Colunas).ForEach(delegate (ColunaJson column)
                {
                    var tipoArray = false;
                    if (contador > 1)
                    {
                        lei.Append(a.gv.꽪꼬());
                    }

                    // alguns valores são passados como array na string json apenas um valor do array deve ser usado
                    // pois apenas seria passado um dos valores que seriam usados, então verifica e pega somente
                    // o primeiro valor do array
                    if (column.Valor.GetType().FullName.ToLower().Contains(a.gv.꾈꾒()))
                    {
                        if ((column.Valor as JContainer).Count > 1)
                        {
                            tipoArray = true;
                        }
                        else
                        {
                            column.Valor = (column.Valor as JContainer)[0];
                        }
                    }

                    // Se for uma coluna com conteúdo de informações em array
                    if (tipoArray)
                    {
                        lei.Append(column.Coluna + a.gv.꼚꼛());
                    }
                    else
                    {
                        lei.Append(column.Coluna + a.gv.꾐꽖());
                    }
                    // The value goes in raw: an unwrapped single element, or the whole array when
                    // it has more than one entry.
                    valoresColunas.Add(new PredicateValue(column.Coluna, column.Valor));

                    contador++;
                });

            }
            catch (Exception da)
            {
                Processo.GravarLog(a.gv.꾈꼽() + da.Message, 1L, 0L, SolutionCodes.None);
                retorno = GeneralReturns.Error;
            }

            condicao = string.Empty;

            valores = valoresColunas;

            return retorno;
        }

        /// <summary>
        /// Valida se o json é válido
        /// </summary>
        /// <param name="json">json com as colunas e os valores</param>
        /// <param name="condicao">atribuições montadas com os campos encontrados</param>
        /// <returns>
        ///     <c>true</c> se o json foi processado; caso contrário, <c>false</c>.
        /// </returns>
        public bool ValidarJson(string json, out string condicao)
        {
            StringBuilder lei = new StringBuilder();
            string comando = a.gv.꽵();
            var contador = 1L;
            bool isValid = false;

            try
            {

                RegistroJson fraseJson = JsonConvert.DeserializeObject<RegistroJson>(json);

                foreach (var column in fraseJson.Colunas)
                {
                    if (contador > 1)
                    {
                        lei.Append(a.gv.꼻꾕());
                    }

                    // alguns valores são passados como array na string json apenas um valor do array deve ser usado
                    // pois apenas seria passado um dos valores que seriam usados, então verifica e pega somente
                    // o primeiro valor do array
                    if (column.Valor.GetType().FullName.ToLower().Contains(a.gv.꾈꾒()) && (column.Valor as JContainer).Count > 0)
                    {
                        // Unlike MontarCondicao, an empty array is left as-is and a multi-value
                        // array is cut to its first element.
                        column.Valor = (column.Valor as JContainer)[0];
                    }

                    // The column must exist in Formulario, or this throws and the method returns
                    // false. The name written is NomeColuna() from the metadata, not the json key.
                    comando = this.Formulario.ColunaPorNome(column.Coluna).NomeColuna();
                    // Formata campo data se existir
                    if (this.Formulario.ColunaPorNome(column.Coluna).TipoColuna() == 1)
                    {
                        // Convert.ToDateTime reads a string value with the current culture; the
                        // output uses the invariant culture.
                        column.Valor = Convert.ToDateTime(column.Valor).ToString(a.gv.꾈꼡(), CultureInfo.InvariantCulture);
                    }

                    lei.Append(comando + a.gv.꾈꼯() + column.Valor?.ToString() + a.gv.꾈꼳());
                    contador++;
                }

                // True only when every column was processed; on false, condicao keeps the partial
                // text.
                isValid = true;
            }
            catch (Exception da)
            {
                Processo.GravarLog(a.gv.꾈꼿() + da.Message, 1L, 0L, SolutionCodes.None);
            }

            condicao = lei.ToString();

            return isValid;
        }



        /// <summary>
        /// Faz a validação do json para criar somente uma única chave com um array de todas as chaves para serem inseridas na tabela
        /// </summary>
        /// <param name="json">json com as colunas e os valores</param>
        /// <param name="chave">json com todas as chaves</param>
        /// <returns>retorno de erro/sucesso</returns>
        public GeneralReturns MontarChaveUnica(string json, out string chave)
        {
            // There is no try here, so json errors reach the caller. Every value becomes a JSON
            // string: column "a" with value 5 gives property "a" with string value "5". A repeated
            // column name makes JObject.Add throw, and a json with no columns returns Error.
            GeneralReturns retorno = GeneralReturns.Error;

            RegistroJson fraseJson = JsonConvert.DeserializeObject<RegistroJson>(json);
            JObject lei = new JObject();

            foreach (var column in fraseJson.Colunas)
            {
                lei.Add(column.Coluna, new JValue(column.Valor.ToString()));
                retorno = GeneralReturns.Success;
            }

            if (retorno == GeneralReturns.Success)
            {
                chave = lei.ToString();
            }
            else
            {
                chave = a.gv.꽵();
            }

            return retorno;
        }
    }
}
