/*
 * Derives values from one bank transaction (ConteudoTransacao) using the company, configuration,
 * validator and Sybase connection passed to the five-argument 꽀, which must be called first.
 * Amounts are read from the nested event data and divided by 100. Text fields, the counterpart
 * document, direction codes, a transaction code enum and an import decision are chosen mostly by
 * comparing the upper-cased type string 꾗꽮.꾗꽣 with values from a.gv. The methods build on one
 * another: for example 꾉 uses 꾐, 꽮, 꼺 and 꽼, and 꼠 combines several checks, including database
 * lookups through ODBCManager queries. Apart from the five injected fields, the only shared state
 * is a boolean flag that callers set and read back.
 */
namespace 꼨
{
    public class 꼨꼧
    {
        /// <summary>
        /// Its 꼻() is compared with party documents to tell whether the company is on one side of
        /// the transaction, and its 꽀() supplies the company code that 꼠 passes to the database
        /// lookups.
        /// </summary>
        private 꼨꾕 _empresa;
        private ConteudoTransacao _transacao;
        /// <summary>
        /// Only 꼠 reads this: 꽇() or 꽋() is chosen by the direction from 꽆(), and 꽰() decides
        /// whether 꽄 transactions are rejected.
        /// </summary>
        private 꼨꽨 _configuracao;
        /// <summary>
        /// Only its 꽫() is read, in 꼠, where it must be true before any import can be accepted.
        /// </summary>
        private ValidadorEmpresa _parametros;
        /// <summary>
        /// Used by 꼠 and by the date and account queries; the document lookup 꽀(long, string,
        /// connection) uses its own argument instead.
        /// </summary>
        private ConexoesDBODBC.Sybase.MultiConexaoSybase _conexao;
        /// <summary>
        /// Starts false and changes only through 꽫(bool); 꽟() reads it back.
        /// </summary>
        private bool _sinalizado;

        /// <summary>
        /// Stores the collaborators that most other members dereference, so this must run before
        /// them; nothing is checked for null here.
        /// </summary>
        public void 꽀(꼨꾕 empresa, ConteudoTransacao transacao, 꼨꽨 configuracao, ValidadorEmpresa parametros, ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            _empresa = empresa;
            _transacao = transacao;
            _configuracao = configuracao;
            _parametros = parametros;
            _conexao = conexao;
        }

        /// <summary>
        /// Reads the nested total without the null checks that 꽫() makes, so the event and its
        /// detail must be present.
        /// </summary>
        public double 꽀()
        {
            return this.꽀(_transacao.꾗꽮.꾗꽎.꾗꽆);
        }

        /// <summary>
        /// Scales a raw amount down by 100, e.g. 12345 gives 123.45; the sign is kept.
        /// </summary>
        public double 꽀(double valor)
        {
            double resultado = valor / 100.0;
            return resultado;
        }

        /// <summary>
        /// Net amount: takes 꾗꼿 when it is present and non-zero; otherwise rebuilds it from the
        /// total minus the 꽇 and 꽋 fees plus 꽰. The result is scaled by 100 and never negative.
        /// </summary>
        public double 꽫()
        {
            double valor = 0.0;
            EventoTransacao dados = _transacao.꾗꽮;
            bool possuiValor;
            if (dados == null)
            {
                possuiValor = false;
            }
            else
            {
                DadosEventoTransacao detalhe = dados.꾗꽎;
                if (detalhe == null)
                {
                    possuiValor = false;
                }
                else
                {
                    ValoresTransacao valores = detalhe.꾗꽹;
                    if (valores == null)
                    {
                        possuiValor = false;
                    }
                    else
                    {
                        // The value is used only when every level of the chain exists and the
                        // nullable holds a value.
                        possuiValor = valores.꾗꼿.HasValue;
                    }
                }
            }
            if (possuiValor)
            {
                valor = System.Convert.ToDouble(_transacao.꾗꽮.꾗꽎.꾗꽹.꾗꼿);
            }
            // A stored zero falls back the same way as a missing value.
            if (valor == 0.0)
            {
                EventoTransacao dadosTotal = _transacao.꾗꽮;
                int possuiTotal;
                if (dadosTotal == null)
                {
                    possuiTotal = 0;
                }
                else
                {
                    DadosEventoTransacao detalheTotal = dadosTotal.꾗꽎;
                    if (detalheTotal == null)
                    {
                        possuiTotal = 0;
                    }
                    else
                    {
                        // The property is read but not tested, so the fallback runs whenever the
                        // detail object exists.
                        _ = detalheTotal.꾗꽆;
                        possuiTotal = 1;
                    }
                }
                if (possuiTotal != 0)
                {
                    // The fee methods return already-scaled values, so they are multiplied back by
                    // 100 before mixing with the raw total. E.g. total 10000, 꽇 1.50, 꽋 0.50, 꽰
                    // 0.20 gives 10000-150-50+20 = 9820, returned as 98.20.
                    double valorCalculado = System.Convert.ToDouble(_transacao.꾗꽮.꾗꽎.꾗꽆) - this.꽇() * 100.0 - this.꽋() * 100.0 + 꽰() * 100.0;
                    valor = valorCalculado;
                }
            }
            // Zero, negative and NaN results (a comparison with NaN is false) all return 0.
            if (!(valor > 0.0))
            {
                return 0.0;
            }
            double resultado = valor / 100.0;
            return resultado;
        }

        /// <summary>
        /// Same scaling as 꽀(double), but a missing 꾗꽾 stays null instead of becoming zero.
        /// </summary>
        public System.Nullable<double> 꼻()
        {
            System.Nullable<double> valor = _transacao.꾗꽮.꾗꽎.꾗꽾;
            if (valor.HasValue)
            {
                valor = _transacao.꾗꽮.꾗꽎.꾗꽾;
                double? resultado = this.꽀(valor.Value);
                return resultado;
            }
            valor = null;
            return valor;
        }

        /// <summary>
        /// A missing 꾗꾍 is reported as 0, so callers cannot tell it apart from a stored zero.
        /// </summary>
        public int 꼨()
        {
            if (_transacao.꾗꽮.꾗꽎.꾗꾍.HasValue)
            {
                return _transacao.꾗꽮.꾗꽎.꾗꾍.Value;
            }
            return 0;
        }

        public string 꽒()
        {
            // This and the next two accessors turn a null field into an empty string, so callers
            // never receive null.
            return _transacao.꾗꽮.꾗꽎.꾗꼹?.ToString() ?? string.Empty;
        }

        public string 꾈()
        {
            return _transacao.꾗꽮.꾗꽎.꾗꼦?.ToString() ?? string.Empty;
        }

        public string 꽷()
        {
            return _transacao.꾗꽮.꾗꽦?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Maps null, and any string of length zero, to DBNull.Value, which is ADO.NET's marker for
        /// a database null; other objects and whitespace-only strings are returned unchanged.
        /// </summary>
        public object 꽀(object valor)
        {
            if (valor == null)
            {
                return System.DBNull.Value;
            }
            string texto = valor as string;
            if (texto != null && string.IsNullOrEmpty(texto))
            {
                return System.DBNull.Value;
            }
            return valor;
        }

        /// <summary>
        /// Fee amount: prefers the 꾗꼼 tariff, falls back to the detail's 꾗꽖 when that is missing or
        /// zero, then scales by 100 and clamps non-positive results to 0.
        /// </summary>
        public double 꽇()
        {
            double valor = 0.0;
            EventoTransacao dados = _transacao.꾗꽮;
            bool possuiTarifa;
            if (dados == null)
            {
                possuiTarifa = false;
            }
            else
            {
                DadosEventoTransacao detalhe = dados.꾗꽎;
                if (detalhe == null)
                {
                    possuiTarifa = false;
                }
                else
                {
                    ValoresTransacao valores = detalhe.꾗꽹;
                    if (valores == null)
                    {
                        possuiTarifa = false;
                    }
                    else
                    {
                        TarifasTransacao tarifas = valores.꾗꽔;
                        if (tarifas == null)
                        {
                            possuiTarifa = false;
                        }
                        else
                        {
                            possuiTarifa = tarifas.꾗꼼.HasValue;
                        }
                    }
                }
            }
            if (possuiTarifa)
            {
                valor = System.Convert.ToDouble(_transacao.꾗꽮.꾗꽎.꾗꽹.꾗꽔.꾗꼼);
            }
            // As in 꽫(), the fallback runs whenever the detail exists, because 꾗꽖 is only read,
            // not tested.
            if (valor == 0.0)
            {
                EventoTransacao dadosAlternativos = _transacao.꾗꽮;
                int possuiAlternativo;
                if (dadosAlternativos == null)
                {
                    possuiAlternativo = 0;
                }
                else
                {
                    DadosEventoTransacao detalheAlternativo = dadosAlternativos.꾗꽎;
                    if (detalheAlternativo == null)
                    {
                        possuiAlternativo = 0;
                    }
                    else
                    {
                        _ = detalheAlternativo.꾗꽖;
                        possuiAlternativo = 1;
                    }
                }
                if (possuiAlternativo != 0)
                {
                    double valorAlternativo = System.Convert.ToDouble(_transacao.꾗꽮.꾗꽎.꾗꽖);
                    valor = valorAlternativo;
                }
            }
            if (!(valor > 0.0))
            {
                return 0.0;
            }
            double resultado = valor / 100.0;
            return resultado;
        }

        /// <summary>
        /// Same shape as 꽇(): tariff 꾗꼷 first, then the detail's 꾗꾔, scaled by 100 and clamped to
        /// 0.
        /// </summary>
        public double 꽋()
        {
            double valor = 0.0;
            EventoTransacao dados = _transacao.꾗꽮;
            bool possuiTarifa;
            if (dados == null)
            {
                possuiTarifa = false;
            }
            else
            {
                DadosEventoTransacao detalhe = dados.꾗꽎;
                if (detalhe == null)
                {
                    possuiTarifa = false;
                }
                else
                {
                    ValoresTransacao valores = detalhe.꾗꽹;
                    if (valores == null)
                    {
                        possuiTarifa = false;
                    }
                    else
                    {
                        TarifasTransacao tarifas = valores.꾗꽔;
                        if (tarifas == null)
                        {
                            possuiTarifa = false;
                        }
                        else
                        {
                            possuiTarifa = tarifas.꾗꼷.HasValue;
                        }
                    }
                }
            }
            if (possuiTarifa)
            {
                valor = System.Convert.ToDouble(_transacao.꾗꽮.꾗꽎.꾗꽹.꾗꽔.꾗꼷);
            }
            if (valor == 0.0)
            {
                EventoTransacao dadosAlternativos = _transacao.꾗꽮;
                int possuiAlternativo;
                if (dadosAlternativos == null)
                {
                    possuiAlternativo = 0;
                }
                else
                {
                    DadosEventoTransacao detalheAlternativo = dadosAlternativos.꾗꽎;
                    if (detalheAlternativo == null)
                    {
                        possuiAlternativo = 0;
                    }
                    else
                    {
                        _ = detalheAlternativo.꾗꾔;
                        possuiAlternativo = 1;
                    }
                }
                if (possuiAlternativo != 0)
                {
                    double valorAlternativo = System.Convert.ToDouble(_transacao.꾗꽮.꾗꽎.꾗꾔);
                    valor = valorAlternativo;
                }
            }
            if (!(valor > 0.0))
            {
                return 0.0;
            }
            double resultado = valor / 100.0;
            return resultado;
        }

        /// <summary>
        /// Same shape as 꽇() with tariff 꾗꽚 and fallback 꾗꾂, except that here the fallback also
        /// requires 꾗꾂 to have a value.
        /// </summary>
        public double 꽰()
        {
            double valor = 0.0;
            EventoTransacao dados = _transacao.꾗꽮;
            bool possuiTarifa;
            if (dados == null)
            {
                possuiTarifa = false;
            }
            else
            {
                DadosEventoTransacao detalhe = dados.꾗꽎;
                if (detalhe == null)
                {
                    possuiTarifa = false;
                }
                else
                {
                    ValoresTransacao valores = detalhe.꾗꽹;
                    if (valores == null)
                    {
                        possuiTarifa = false;
                    }
                    else
                    {
                        TarifasTransacao tarifas = valores.꾗꽔;
                        if (tarifas == null)
                        {
                            possuiTarifa = false;
                        }
                        else
                        {
                            possuiTarifa = tarifas.꾗꽚.HasValue;
                        }
                    }
                }
            }
            if (possuiTarifa)
            {
                valor = System.Convert.ToDouble(_transacao.꾗꽮.꾗꽎.꾗꽹.꾗꽔.꾗꽚);
            }
            if (valor == 0.0)
            {
                EventoTransacao dadosAlternativos = _transacao.꾗꽮;
                bool possuiAlternativo;
                if (dadosAlternativos == null)
                {
                    possuiAlternativo = false;
                }
                else
                {
                    DadosEventoTransacao detalheAlternativo = dadosAlternativos.꾗꽎;
                    if (detalheAlternativo == null)
                    {
                        possuiAlternativo = false;
                    }
                    else
                    {
                        // Only this fallback among the three fee methods checks HasValue.
                        possuiAlternativo = detalheAlternativo.꾗꾂.HasValue;
                    }
                }
                if (possuiAlternativo)
                {
                    valor = System.Convert.ToDouble(_transacao.꾗꽮.꾗꽎.꾗꾂);
                }
            }
            if (!(valor > 0.0))
            {
                return 0.0;
            }
            double resultado = valor / 100.0;
            return resultado;
        }

        /// <summary>
        /// Reports whether any of the three fees is positive. One type reads the tariff fields and
        /// the other reads the detail fallback fields; both sets are the same ones the fee methods
        /// use.
        /// </summary>
        public bool 꾅()
        {
            string tipo = _transacao.꾗꽮.꾗꽣.ToUpper();
            if (tipo == a.gv.꾑꾆())
            {
                if (_transacao.꾗꽮.꾗꽎.꾗꽹 != null)
                {
                    TarifasTransacao tarifas = _transacao.꾗꽮.꾗꽎.꾗꽹.꾗꽔;
                    // Comparisons on nullable doubles are false when the value is null, so missing
                    // tariffs count as zero.
                    return tarifas.꾗꼷 > 0.0 || tarifas.꾗꼼 > 0.0 || tarifas.꾗꽚 > 0.0;
                }
                return false;
            }
            if (tipo == a.gv.꾑꽁())
            {
                // These are the fallback fields that 꽋, 꽇 and 꽰 read.
                return _transacao.꾗꽮.꾗꽎.꾗꾔 > 0.0 || _transacao.꾗꽮.꾗꽎.꾗꽖 > 0.0 || _transacao.꾗꽮.꾗꽎.꾗꾂 > 0.0;
            }
            return false;
        }

        /// <summary>
        /// Returns the stored timestamp as is, or converts it from UTC to the machine's current
        /// local zone.
        /// </summary>
        public System.DateTime 꽀(bool manterUtc)
        {
            if (manterUtc)
            {
                return _transacao.꾗꽮.꾗꽎.꾗꼺;
            }
            // Clearing the cache makes the zone lookup reflect the operating system's current
            // settings, not values cached earlier in the process.
            System.TimeZoneInfo.ClearCachedData();
            System.TimeZoneInfo fusoLocal = System.TimeZoneInfo.FindSystemTimeZoneById(System.TimeZoneInfo.Local.Id);
            // ConvertTimeFromUtc rejects a DateTime whose Kind is Local, so the stored value must
            // be UTC or unspecified.
            System.DateTime dataLocal = System.TimeZoneInfo.ConvertTimeFromUtc(_transacao.꾗꽮.꾗꽎.꾗꼺, fusoLocal);
            return dataLocal;
        }

        /// <summary>
        /// False only for the two listed types when 꾗꼦 matches; every other case returns true.
        /// </summary>
        public bool 꼲()
        {
            if (_transacao.꾗꽮.꾗꽣.ToUpper() == a.gv.꾑꽁() || _transacao.꾗꽮.꾗꽣.ToUpper() == a.gv.꾑꽳())
            {
                if (_transacao.꾗꽮.꾗꽎.꾗꼦 == a.gv.꾑꽛())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Picks the counterpart document by type. The order matters: the specific types are
        /// checked first, then 꼺() chooses between the 꽸 and 꼚 parties.
        /// </summary>
        public string 꽿()
        {
            string tipo = _transacao.꾗꽮.꾗꽣.ToUpper();
            if (tipo == a.gv.꾑꽑())
            {
                return _transacao.꾗꽮.꾗꽎.꾗꾑;
            }
            if (tipo == a.gv.꾑꽁())
            {
                // Any missing link in the chain gives the 꽵 fallback instead of null.
                return _transacao.꾗꽮.꾗꽎.꾗꽜?.꾗꼯 ?? a.gv.꽵();
            }
            if (tipo == a.gv.꾑꽂())
            {
                // For this type 꾗꾑 is kept only when it equals the 꾑꽭 value; anything else becomes
                // the fallback. That lets 꾃() recognise the kept value.
                if (!(_transacao.꾗꽮.꾗꽎.꾗꾑 == a.gv.꾑꽭()))
                {
                    return a.gv.꽵();
                }
                return _transacao.꾗꽮.꾗꽎.꾗꾑;
            }
            if (tipo == a.gv.꾑꾄() || tipo == a.gv.꾑꼬())
            {
                return a.gv.꽵();
            }
            // Direction 1 from 꼺() reads the 꽸 party's document, and any other direction reads the
            // 꼚 party's.
            if (꼺() == 1L)
            {
                return _transacao.꾗꽮.꾗꽎.꾗꽸?.꾗꽲 ?? a.gv.꽵();
            }
            return _transacao.꾗꽮.꾗꽎.꾗꼚?.꾗꾒 ?? a.gv.꽵();
        }

        /// <summary>
        /// Builds the description text. A match on 꾗꽦 wins over every type rule, then each type
        /// picks its own source, and the last resort is the type with one substring replaced, plus
        /// a separator, plus 꾗꼘.
        /// </summary>
        public string 꾉()
        {
            if (_transacao.꾗꽮.꾗꽦 == a.gv.꽆꽰())
            {
                return _transacao.꾗꽮.꾗꽎.꾗꼘;
            }
            string tipo = _transacao.꾗꽮.꾗꽣.ToUpper();
            if (tipo == a.gv.꾑꽂() || tipo == a.gv.꾑꽑())
            {
                return _transacao.꾗꽮.꾗꽎.꾗꽯 ?? a.gv.꽵();
            }
            if (tipo == a.gv.꾑꽁())
            {
                if (_transacao.꾗꽮.꾗꽎.꾗꽜 == null)
                {
                    return a.gv.꽵();
                }
                // When the 꽜 document equals the fallback and 꾗꾊 has the 꾑꾏 prefix (the same test
                // as 꽗()), 꾗꼫 is used instead.
                if (_transacao.꾗꽮.꾗꽎.꾗꽜.꾗꼯 == a.gv.꽵() && _transacao.꾗꽮.꾗꽎.꾗꾊?.StartsWith(a.gv.꾑꾏()) == true)
                {
                    return _transacao.꾗꽮.꾗꽎.꾗꼫 ?? a.gv.꽵();
                }
                if (!string.IsNullOrEmpty(_transacao.꾗꽮.꾗꽎.꾗꽜.꾗꼡))
                {
                    return _transacao.꾗꽮.꾗꽎.꾗꽜.꾗꼡;
                }
                // Reached when 꽜 exists but its 꾗꼡 is null or empty.
                return a.gv.꾑꽈();
            }
            if (tipo == a.gv.꾑꾄())
            {
                return 꽼();
            }
            if (tipo == a.gv.꾑꼬())
            {
                return ObterCodigoPacoteServico();
            }
            // For these types the source field depends on two things: whether the company is on
            // both sides or on the counterpart side (꽮()), and on the direction from 꼺(). That
            // gives four possible fields.
            if (tipo == a.gv.꾑꽱() || tipo == a.gv.꾑꾆() || tipo == a.gv.꾑꾖() || tipo == a.gv.꾑꾎() || tipo == a.gv.꾑꽺() || tipo == a.gv.꾑꽳() || tipo == a.gv.꾑꾌() || tipo == a.gv.꾑꼤() || tipo == a.gv.꾑꽙() || tipo == a.gv.꾑꾀())
            {
                if (꽮())
                {
                    if (꼺() != 1L)
                    {
                        return _transacao.꾗꽮.꾗꽎.꾗꼚?.꾗꼧 ?? a.gv.꽵();
                    }
                    return _transacao.꾗꽮.꾗꽎.꾗꽸?.꾗꽴 ?? a.gv.꽵();
                }
                if (꼺() != 1L)
                {
                    return _transacao.꾗꽮.꾗꽎.꾗꼚?.꾗꼟 ?? a.gv.꽵();
                }
                return _transacao.꾗꽮.꾗꽎.꾗꽸?.꾗꽊 ?? a.gv.꽵();
            }
            if (tipo == a.gv.꾑꼞())
            {
                // The text is upper-cased before the pattern is removed; a null 꾗꼘 becomes empty
                // so Regex.Replace is never given null.
                string descricao = _transacao.꾗꽮.꾗꽎.꾗꼘?.ToString().ToUpper();
                if (descricao == null)
                {
                    descricao = string.Empty;
                }
                string padrao = a.gv.꾑꾓();
                System.Text.RegularExpressions.RegexOptions opcoes = System.Text.RegularExpressions.RegexOptions.IgnoreCase;
                // Every match of the pattern is removed, ignoring case, and the surrounding
                // whitespace is trimmed.
                string resultado = System.Text.RegularExpressions.Regex.Replace(descricao, padrao, string.Empty, opcoes).Trim();
                return resultado;
            }
            if (tipo == a.gv.꾑꼢())
            {
                // Only the 꼱꽀 value of 꾗꼩 gets the type prefix; other values return 꾗꼘 alone.
                if (_transacao.꾗꽮.꾗꽎.꾗꼩 == a.gv.꼱꽀())
                {
                    // In C#, concatenating a null with + gives an empty string, so a null type or
                    // 꾗꼘 still yields the separator and the remaining parts.
                    return _transacao.꾗꽮.꾗꽣?.ToString().Replace(a.gv.꽷꽷(), a.gv.꼻꾕()) + a.gv.꽫꼶() + _transacao.꾗꽮.꾗꽎.꾗꼘?.ToString();
                }
                return _transacao.꾗꽮.꾗꽎.꾗꼘?.ToString() ?? a.gv.꽵();
            }
            // Both checks require type 꾑꼞, which was already handled above.
            if (꾐() || 꽪())
            {
                return _transacao.꾗꽮.꾗꽎.꾗꼘?.ToString() ?? a.gv.꽵();
            }
            return _transacao.꾗꽮.꾗꽣?.ToString().Replace(a.gv.꽷꽷(), a.gv.꼻꾕()) + a.gv.꽫꼶() + _transacao.꾗꽮.꾗꽎.꾗꼘?.ToString();
        }

        /// <summary>
        /// Compares the type without upper-casing, unlike most methods here, and then looks for
        /// either of two prefixes on 꾗꾊.
        /// </summary>
        public bool 꽄()
        {
            if (_transacao.꾗꽮.꾗꽣 == a.gv.꾑꽁() && (_transacao.꾗꽮.꾗꽎.꾗꾊?.StartsWith(a.gv.꼱꽫()) == true || _transacao.꾗꽮.꾗꽎.꾗꾊?.StartsWith(a.gv.꼱꼻()) == true))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A case-sensitive Contains over six types; it is the same set that 꼴() tests.
        /// </summary>
        public bool 꼵()
        {
            return new System.Collections.Generic.List<string>
            {
                a.gv.꾑꾀(),
                a.gv.꾑꽱(),
                a.gv.꾑꽺(),
                a.gv.꾑꽁(),
                a.gv.꾑꾌(),
                a.gv.꾑꽳()
            }.Contains(_transacao.꾗꽮.꾗꽣);
        }

        /// <summary>
        /// Returns one party's document for the given transaction, or an empty string when the type
        /// does not match or the field is missing. Presence is tested on the stored transaction,
        /// while the value returned comes from the argument.
        /// </summary>
        public string 꽀(ConteudoTransacao transacao)
        {
            string documento = string.Empty;
            string tipo = transacao.꾗꽮.꾗꽣;
            if (tipo == a.gv.꾑꾌() || tipo == a.gv.꾑꽳() || tipo == a.gv.꾑꽱())
            {
                if (_transacao.꾗꽮.꾗꽎.꾗꼚?.꾗꾒 != null)
                {
                    documento = transacao.꾗꽮.꾗꽎.꾗꼚.꾗꾒;
                }
            }
            else if (tipo == a.gv.꾑꾎() || tipo == a.gv.꾑꽺())
            {
                if (_transacao.꾗꽮.꾗꽎.꾗꽸?.꾗꽲 != null)
                {
                    documento = transacao.꾗꽮.꾗꽎.꾗꽸.꾗꽲;
                }
            }
            else if (tipo == a.gv.꾑꾀())
            {
                // The 꼚 document is used only when it equals the company's own; otherwise the
                // method moves on to the 꽸 party.
                if (_transacao.꾗꽮.꾗꽎.꾗꼚?.꾗꾒 != null && _empresa.꼻() == _transacao.꾗꽮.꾗꽎.꾗꼚.꾗꾒)
                {
                    documento = transacao.꾗꽮.꾗꽎.꾗꼚.꾗꾒;
                }
                else if (_transacao.꾗꽮.꾗꽎.꾗꽸?.꾗꽲 != null)
                {
                    documento = transacao.꾗꽮.꾗꽎.꾗꽸.꾗꽲;
                }
            }
            else if (tipo == a.gv.꾑꼞())
            {
                // The 꼱꼨 value of 꾗꼩 selects the 꼚 party; any other value selects 꽸.
                if (_transacao.꾗꽮.꾗꽎.꾗꼩 == a.gv.꼱꼨())
                {
                    if (_transacao.꾗꽮.꾗꽎.꾗꼚?.꾗꾒 != null)
                    {
                        documento = transacao.꾗꽮.꾗꽎.꾗꼚.꾗꾒;
                    }
                }
                else if (_transacao.꾗꽮.꾗꽎.꾗꽸?.꾗꽲 != null)
                {
                    documento = transacao.꾗꽮.꾗꽎.꾗꽸.꾗꽲;
                }
            }
            return documento;
        }

        /// <summary>
        /// True only when the stored type is 꾆 or 꾎 and the new 꼨꽠 validator accepts the given
        /// arguments; the validator is not called for other types.
        /// </summary>
        public bool 꽀(long codigoEmpresa, ConteudoTransacao transacao, ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            꼨꽠 validador = new 꼨꽠();
            if (_transacao.꾗꽮.꾗꽣 == a.gv.꾑꾆() || _transacao.꾗꽮.꾗꽣 == a.gv.꾑꾎())
            {
                if (validador.꽀(codigoEmpresa, transacao, conexao))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True for type 꾑꼞 when 꽿() is not the fallback and the upper-cased description contains
        /// the 꼱꽒 value.
        /// </summary>
        public bool 꾐()
        {
            string documento = 꽿();
            string tipo = _transacao.꾗꽮.꾗꽣.ToString().ToUpper();
            string descricao = _transacao.꾗꽮.꾗꽎.꾗꼘?.ToString().ToUpper() ?? string.Empty;
            if (tipo == a.gv.꾑꼞() && documento != a.gv.꽵() && descricao.Contains(a.gv.꼱꽒()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Like 꾐() but with no document test; the description must contain both the 꼱꽒 and the 꼱꾈
        /// values.
        /// </summary>
        public bool 꽪()
        {
            꽿();
            string tipo = _transacao.꾗꽮.꾗꽣.ToString().ToUpper();
            string descricao = _transacao.꾗꽮.꾗꽎.꾗꼘?.ToString().ToUpper() ?? string.Empty;
            if (tipo == a.gv.꾑꼞() && descricao.Contains(a.gv.꼱꽒()) && descricao.Contains(a.gv.꼱꾈()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// All three comparisons are exact and case-sensitive.
        /// </summary>
        public bool 꼰()
        {
            return _transacao.꾗꽮.꾗꽦 == a.gv.꽆꽰() && _transacao.꾗꽮.꾗꽣 == a.gv.꼱꽷() && _transacao.꾗꽮.꾗꽎.꾗꼩 == a.gv.꼱꼨();
        }

        /// <summary>
        /// True only when 꽿() returns the 꾑꽭 value, which for one type is kept by the rule in 꽿.
        /// </summary>
        public bool 꾃()
        {
            if (꽿() == a.gv.꾑꽭())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the counterpart document is the company's own.
        /// </summary>
        public bool 꽩()
        {
            string documento = 꽿();
            return !string.IsNullOrEmpty(documento) && documento == _empresa.꼻();
        }

        /// <summary>
        /// Decides whether the transaction is accepted. Each rejection rule is tried in order and
        /// the first match returns false. Acceptance needs the parameter flag, the
        /// direction-specific configuration and a non-fallback document, and then 꼱() has the final
        /// say.
        /// </summary>
        public bool 꼠()
        {
            // This exclusion runs before any database access.
            if (this.꾈().Equals(a.gv.꽏꾏(), System.StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            // Both lookups run on every call that passes the first check, even when a later rule
            // rejects the transaction.
            bool recebimentoRegistrado = new 꼨꽠().꽀(_empresa.꽀(), _transacao, _conexao);
            bool transferenciaRegistrada = new 꼨꽠().꽫(_empresa.꽀(), _transacao, _conexao);
            // Direction 1 from 꽆() reads 꽇(); any other value, including 0, reads 꽋().
            bool importacaoHabilitada = this.꽆() == 1L ? _configuracao.꽇() : _configuracao.꽋();
            if (꽄() && _configuracao.꽰())
            {
                return false;
            }
            if (꽍() & recebimentoRegistrado)
            {
                return false;
            }
            if (꼴() & transferenciaRegistrada)
            {
                return false;
            }
            if (꽩())
            {
                return false;
            }
            // A row found for this company and document rejects the transaction.
            if (꽿() != null && this.꽀(_empresa.꽀(), 꽿(), _conexao))
            {
                return false;
            }
            // & binds tighter than &&, so this reads (flag & enabled) && document differs from the
            // fallback.
            if (_parametros.꽫() & importacaoHabilitada && 꽿() != a.gv.꽵())
            {
                if (꾃() || 꽪())
                {
                    return false;
                }
                if (꼱())
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// True when the query for this company code and document returns at least one row. It uses
        /// the connection argument, not the stored one.
        /// </summary>
        public bool 꽀(long codigoEmpresa, string documento, ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            ConexoesDBODBC.Util.ODBCManager consulta = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = a.gv.꼱꽇(),
                TableName = a.gv.꼱꽋()
            };
            consulta.AddArgumentsValue(a.gv.꽷(), codigoEmpresa.ToString());
            consulta.AddArgumentsValue(a.gv.꽫꾀(), documento.ToString());
            // The using block disposes the table on every path, including the early return.
            using (System.Data.DataTable tabela = conexao.GetDataTable(consulta, true))
            {
                if (tabela.Rows.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Account check: no row gives false; a 꽏꽞 value of 0 accepts any date; otherwise the date
        /// must be on or after the row's 꼱꽿 date. A null 꼱꽿 gives false.
        /// </summary>
        public bool 꽀(long codigoEmpresa, long codigoConta, System.DateTime data)
        {
            ConexoesDBODBC.Util.ODBCManager consulta = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = a.gv.꼱꽰(),
                TableName = a.gv.꼱꾅()
            };
            consulta.AddArgumentsValue(a.gv.꼱꼲(), codigoEmpresa.ToString());
            consulta.AddArgumentsValue(a.gv.꽏꽇(), codigoConta.ToString());
            using (System.Data.DataTable tabela = _conexao.GetDataTable(consulta, true))
            {
                if (tabela.Rows.Count > 0)
                {
                    // The column is parsed as text into an int, so a non-numeric value throws
                    // before the date is considered.
                    if ((long)int.Parse(tabela.Rows[0][a.gv.꽏꽞()].ToString()) == 0L)
                    {
                        return true;
                    }
                    if (tabela.Rows[0][a.gv.꼱꽿()] != System.DBNull.Value)
                    {
                        System.DateTime dataInicio = System.Convert.ToDateTime(tabela.Rows[0][a.gv.꼱꽿()]);
                        return data >= dataInicio;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when there is no row or the date is null. Otherwise the date must fall after the
        /// last day of the reference month. E.g. a reference on day 10 of a 30-day month sets the
        /// cutoff at day 30, 00:00; any time on day 30 gives false, and day 1 of the next month
        /// gives true.
        /// </summary>
        public bool 꽀(long codigoEmpresa, System.DateTime data)
        {
            ConexoesDBODBC.Util.ODBCManager consulta = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = a.gv.꼱꾉(),
                TableName = a.gv.꼱꽄()
            };
            consulta.AddArgumentsValue(a.gv.꽷(), codigoEmpresa.ToString());
            System.Data.DataTable tabela = _conexao.GetDataTable(consulta, true);
            try
            {
                if (tabela.Rows.Count > 0)
                {
                    if (tabela.Rows[0][a.gv.꼱꼵()] != System.DBNull.Value)
                    {
                        System.DateTime dataReferencia = System.Convert.ToDateTime(tabela.Rows[0][a.gv.꼱꼵()]);
                        // DaysInMonth takes care of month length and leap years.
                        System.DateTime fimDoMes = new System.DateTime(dataReferencia.Year, dataReferencia.Month, System.DateTime.DaysInMonth(dataReferencia.Year, dataReferencia.Month));
                        return data.Date > fimDoMes;
                    }
                }
            }
            finally
            {
                System.IDisposable disposable = tabela;
                disposable?.Dispose();
            }
            // Reached when there are no rows or the date column is null.
            return true;
        }

        /// <summary>
        /// True when there is no row or the date lies inside the row's range. A null start becomes
        /// MinValue and a null end becomes MaxValue, so a missing bound never excludes a date.
        /// </summary>
        public bool 꽫(long codigoEmpresa, System.DateTime data)
        {
            ConexoesDBODBC.Util.ODBCManager consulta = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = a.gv.꼱꾐(),
                TableName = a.gv.꼱꽄()
            };
            consulta.AddArgumentsValue(a.gv.꽷(), codigoEmpresa.ToString());
            using (System.Data.DataTable tabela = _conexao.GetDataTable(consulta, true))
            {
                if (tabela.Rows.Count > 0)
                {
                    System.Data.DataRow linha = tabela.Rows[0];
                    System.DateTime dataInicial;
                    // A DBNull, or any non-DateTime value, gives null through as, which selects
                    // the open bound.
                    System.Nullable<System.DateTime> valorData = linha[a.gv.꼱꽪()] as System.Nullable<System.DateTime>;
                    dataInicial = valorData.HasValue ? valorData.GetValueOrDefault() : System.DateTime.MinValue;
                    System.DateTime dataFinal;
                    valorData = linha[a.gv.꼱꼰()] as System.Nullable<System.DateTime>;
                    dataFinal = valorData.HasValue ? valorData.GetValueOrDefault() : System.DateTime.MaxValue;
                    // A non-string status falls back to the same value it is later compared with,
                    // so a missing status passes.
                    string situacao = linha[a.gv.꼱꾃()] as string ?? a.gv.꼱꽩();
                    // Outside the range the result depends only on the status; inside the range it
                    // is always true.
                    return data < dataInicial || data > dataFinal ? situacao == a.gv.꼱꽩() : true;
                }
            }
            return true;
        }

        /// <summary>
        /// Both date checks must pass; the second query runs only when the first returns true.
        /// </summary>
        public bool 꼻(long codigoEmpresa, System.DateTime data)
        {
            if (!this.꽀(codigoEmpresa, data))
            {
                return false;
            }
            if (!this.꽫(codigoEmpresa, data))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The same two-type test as 꾑() and as the guard in 꽀(long, ConteudoTransacao,
        /// connection); it is case-sensitive.
        /// </summary>
        public bool 꽍()
        {
            if (_transacao.꾗꽮.꾗꽣 == a.gv.꾑꾆() || _transacao.꾗꽮.꾗꽣 == a.gv.꾑꾎())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The same six-type set as 꼵(), written as a chain of comparisons.
        /// </summary>
        public bool 꼴()
        {
            if (_transacao.꾗꽮.꾗꽣 == a.gv.꾑꾀() || _transacao.꾗꽮.꾗꽣 == a.gv.꾑꽱() || _transacao.꾗꽮.꾗꽣 == a.gv.꾑꽺() || _transacao.꾗꽮.꾗꽣 == a.gv.꾑꽁() || _transacao.꾗꽮.꾗꽣 == a.gv.꾑꽳() || _transacao.꾗꽮.꾗꽣 == a.gv.꾑꾌())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The null-conditional makes a missing 꾗꾊 count as false.
        /// </summary>
        public bool 꽗()
        {
            if (_transacao.꾗꽮.꾗꽎.꾗꾊?.StartsWith(a.gv.꾑꾏()) == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For 꾖 and 꽳, true when both parties carry the same document; these properties are read
        /// without null checks. For the other five types, true when the counterpart document is the
        /// company's own.
        /// </summary>
        public bool 꽮()
        {
            string tipo = _transacao.꾗꽮.꾗꽣.ToUpper();
            if (tipo == a.gv.꾑꾖() || tipo == a.gv.꾑꽳())
            {
                if (_transacao.꾗꽮.꾗꽎.꾗꽸.꾗꽲 == _transacao.꾗꽮.꾗꽎.꾗꼚.꾗꾒)
                {
                    return true;
                }
                return false;
            }
            if (tipo == a.gv.꾑꾎() || tipo == a.gv.꾑꽺() || tipo == a.gv.꾑꽱() || tipo == a.gv.꾑꾌() || tipo == a.gv.꾑꾀())
            {
                return 꽿() == _empresa.꼻();
            }
            return false;
        }

        /// <summary>
        /// True when the direction from 꼺() is 2, the counterpart document is shorter than 14
        /// characters (so 꽀(string) returns 2), and it is not the company's own.
        /// </summary>
        public bool 꽣()
        {
            if (꼺() == 2L && this.꽀(꽿()) == 2L && !꽩())
            {
                return true;
            }
            return false;
        }

        public bool 꽃()
        {
            if (_transacao.꾗꽮.꾗꽣.ToUpper() == a.gv.꾑꽂())
            {
                return true;
            }
            return false;
        }

        public bool 꽦()
        {
            if (_transacao.꾗꽮.꾗꽣.ToUpper() == a.gv.꾑꾄())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Covers the types of 꽃() and 꽦() plus 꾑꼬.
        /// </summary>
        public bool 꽎()
        {
            string tipo = _transacao.꾗꽮.꾗꽣.ToUpper();
            if (tipo == a.gv.꾑꽂() || tipo == a.gv.꾑꾄() || tipo == a.gv.꾑꼬())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps 꾗꼥 to a code. There are thirteen checks, and one of them accepts two categories. 꾉
        /// and 꼦 use it for the 꾑꾄 type.
        /// </summary>
        public string 꽼()
        {
            string categoria = _transacao.꾗꽮.꾗꽎.꾗꼥;
            if (categoria == a.gv.꼱꼴())
            {
                return a.gv.꼱꽏();
            }
            if (categoria == a.gv.꼱꽗())
            {
                return a.gv.꼱꼱();
            }
            if (categoria == a.gv.꼱꽮() || categoria == a.gv.꼱꽃())
            {
                return a.gv.꼱꾑();
            }
            if (categoria == a.gv.꼱꽣())
            {
                return a.gv.꼱꾊();
            }
            if (categoria == a.gv.꼱꽦())
            {
                return a.gv.꼱꽟();
            }
            if (categoria == a.gv.꼱꽎())
            {
                return a.gv.꼱꼫();
            }
            if (categoria == a.gv.꼱꽵())
            {
                return a.gv.꼱꽤();
            }
            if (categoria == a.gv.꼱꼹())
            {
                return a.gv.꼱꾔();
            }
            if (categoria == a.gv.꼱꼠())
            {
                return a.gv.꼱꼦();
            }
            if (categoria == a.gv.꼱꽍())
            {
                return a.gv.꼱꽆();
            }
            if (categoria == a.gv.꼱꽼())
            {
                return a.gv.꼱꽌();
            }
            if (categoria == a.gv.꼱꼺())
            {
                return a.gv.꼱꾂();
            }
            if (categoria == a.gv.꼱꼥())
            {
                return a.gv.꼱꽖();
            }
            // Any unmatched category, including null, gets this default.
            return a.gv.꼱꽢();
        }

        /// <summary>
        /// The same 꾗꼣 test that 꼥() uses to choose between AssinaturaPacoteServico and
        /// RenovacaoPacoteServico.
        /// </summary>
        private string ObterCodigoPacoteServico()
        {
            if (_transacao.꾗꽮.꾗꽎.꾗꼣 == a.gv.꼱꾋())
            {
                return a.gv.꼱꽐();
            }
            return a.gv.꼱꼾();
        }

        /// <summary>
        /// Returns 2 for a non-fallback document shorter than 14 characters and 1 otherwise. E.g.
        /// an 11-character document gives 2, a 14-character one gives 1, and the fallback gives 1.
        /// </summary>
        public long 꽀(string documento)
        {
            if (documento != a.gv.꽵())
            {
                if (documento.Length < 14)
                {
                    return 2L;
                }
                return 1L;
            }
            return 1L;
        }

        /// <summary>
        /// Always returns 1 or 2, since every branch assigns one. It matches 꼺() except for 꾑꼤 and
        /// 꾑꽙, which swap groups: here 꾑꼤 gives 1 and 꾑꽙 gives 2.
        /// </summary>
        public long 꼹()
        {
            long resultado = 0L;
            string tipo = _transacao.꾗꽮.꾗꽣.ToUpper();
            if (tipo == a.gv.꾑꾖() || tipo == a.gv.꾑꾎() || tipo == a.gv.꾑꾆() || tipo == a.gv.꾑꼤() || tipo == a.gv.꾑꽺())
            {
                resultado = 1L;
            }
            else if (tipo == a.gv.꾑꼬() || tipo == a.gv.꾑꽂() || tipo == a.gv.꾑꽑() || tipo == a.gv.꾑꽁() || tipo == a.gv.꾑꽱() || tipo == a.gv.꾑꽳() || tipo == a.gv.꾑꾌() || tipo == a.gv.꾑꽙() || tipo == a.gv.꾑꾄())
            {
                resultado = 2L;
            }
            else if (tipo == a.gv.꾑꾀())
            {
                // Without a 꼚 document the transaction counts as direction 1; otherwise direction
                // 1 means the company is the 꼚 party.
                if (_transacao.꾗꽮.꾗꽎.꾗꼚?.꾗꾒 != null)
                {
                    resultado = _empresa.꼻() == _transacao.꾗꽮.꾗꽎.꾗꼚.꾗꾒 ? 1L : 2L;
                }
                else
                {
                    resultado = 1L;
                }
            }
            else if (_transacao.꾗꽮.꾗꽎.꾗꼩 == a.gv.꼱꽀())
            {
                // For types not listed, the 꼱꽀 value of 꾗꼩 means direction 1 and everything else
                // means 2.
                resultado = 1L;
            }
            else
            {
                resultado = 2L;
            }
            return resultado;
        }

        /// <summary>
        /// The same as 꼹() except that 꾑꽙 gives 1 and 꾑꼤 gives 2. 꽿, 꾉 and 꽣 use this variant.
        /// </summary>
        public long 꼺()
        {
            long resultado = 0L;
            string tipo = _transacao.꾗꽮.꾗꽣.ToUpper();
            if (tipo == a.gv.꾑꾖() || tipo == a.gv.꾑꾎() || tipo == a.gv.꾑꾆() || tipo == a.gv.꾑꽙() || tipo == a.gv.꾑꽺())
            {
                resultado = 1L;
            }
            else if (tipo == a.gv.꾑꼬() || tipo == a.gv.꾑꽂() || tipo == a.gv.꾑꽑() || tipo == a.gv.꾑꽁() || tipo == a.gv.꾑꽱() || tipo == a.gv.꾑꽳() || tipo == a.gv.꾑꾌() || tipo == a.gv.꾑꼤() || tipo == a.gv.꾑꾄())
            {
                resultado = 2L;
            }
            else if (tipo == a.gv.꾑꾀())
            {
                if (_transacao.꾗꽮.꾗꽎.꾗꼚?.꾗꾒 != null)
                {
                    resultado = _empresa.꼻() == _transacao.꾗꽮.꾗꽎.꾗꼚.꾗꾒 ? 1L : 2L;
                }
                else
                {
                    resultado = 1L;
                }
            }
            else if (_transacao.꾗꽮.꾗꽎.꾗꼩 == a.gv.꼱꽀())
            {
                resultado = 1L;
            }
            else
            {
                resultado = 2L;
            }
            return resultado;
        }

        /// <summary>
        /// Maps the transaction to the bank transaction code enum. Some types split further on 꾗꼩,
        /// 꾗꼣 or company membership, and anything unmatched becomes ParteDoHistorico.
        /// </summary>
        public ConstantesTransacaoBancaria.CodigoTransacao 꼥()
        {
            string tipo = _transacao.꾗꽮.꾗꽣.ToUpper();
            if (tipo == a.gv.꾑꽂())
            {
                return ConstantesTransacaoBancaria.CodigoTransacao.CompraRealizadaCartao;
            }
            if (tipo == a.gv.꾑꾖())
            {
                return ConstantesTransacaoBancaria.CodigoTransacao.TransferenciaBancariaRecebida;
            }
            if (tipo == a.gv.꾑꽳())
            {
                return ConstantesTransacaoBancaria.CodigoTransacao.TransferenciaBancariaRealizada;
            }
            if (tipo == a.gv.꾑꽁())
            {
                return ConstantesTransacaoBancaria.CodigoTransacao.PagamentoContas;
            }
            if (tipo == a.gv.꾑꾆())
            {
                return ConstantesTransacaoBancaria.CodigoTransacao.DepositoBoleto;
            }
            if (tipo == a.gv.꾑꾌())
            {
                return ConstantesTransacaoBancaria.CodigoTransacao.PixEnviado;
            }
            if (tipo == a.gv.꾑꾎())
            {
                return ConstantesTransacaoBancaria.CodigoTransacao.PixRecebido;
            }
            if (tipo == a.gv.꾑꼤())
            {
                return ConstantesTransacaoBancaria.CodigoTransacao.ReversaoPixEnviado;
            }
            if (tipo == a.gv.꾑꽙())
            {
                return ConstantesTransacaoBancaria.CodigoTransacao.ReversaoPixRecebido;
            }
            if (tipo == a.gv.꾑꽑())
            {
                return ConstantesTransacaoBancaria.CodigoTransacao.Saque;
            }
            if (tipo == a.gv.꾑꾄())
            {
                return ConstantesTransacaoBancaria.CodigoTransacao.CobrancaTarifa;
            }
            if (tipo == a.gv.꾑꼢())
            {
                // The same 꼱꽀 test on 꾗꼩 that 꼹 and 꾉 use to pick a side.
                if (_transacao.꾗꽮.꾗꽎.꾗꼩 == a.gv.꼱꽀())
                {
                    return ConstantesTransacaoBancaria.CodigoTransacao.ResgateAplicacaoFinanceira;
                }
                return ConstantesTransacaoBancaria.CodigoTransacao.AplicacaoFinanceira;
            }
            if (tipo == a.gv.꼱꼩())
            {
                return ConstantesTransacaoBancaria.CodigoTransacao.JurosChequeEspecial;
            }
            if (tipo == a.gv.꾑꼬())
            {
                if (_transacao.꾗꽮.꾗꽎.꾗꼣 == a.gv.꼱꾋())
                {
                    return ConstantesTransacaoBancaria.CodigoTransacao.AssinaturaPacoteServico;
                }
                return ConstantesTransacaoBancaria.CodigoTransacao.RenovacaoPacoteServico;
            }
            // Matches the direction rule in 꼹: the company as 꼚 party, or no 꼚 document, counts as
            // received.
            if (tipo == a.gv.꾑꾀())
            {
                if (_transacao.꾗꽮.꾗꽎.꾗꼚?.꾗꾒 != null)
                {
                    if (_empresa.꼻() == _transacao.꾗꽮.꾗꽎.꾗꼚.꾗꾒)
                    {
                        return ConstantesTransacaoBancaria.CodigoTransacao.TransferenciaEntreContasRecebida;
                    }
                    return ConstantesTransacaoBancaria.CodigoTransacao.TransferenciaEntreContasRealizada;
                }
                return ConstantesTransacaoBancaria.CodigoTransacao.TransferenciaEntreContasRecebida;
            }
            if (tipo == a.gv.꾑꽺())
            {
                return ConstantesTransacaoBancaria.CodigoTransacao.TransferenciaEntreContasRecebida;
            }
            if (tipo == a.gv.꾑꽱())
            {
                return ConstantesTransacaoBancaria.CodigoTransacao.TransferenciaEntreContasRealizada;
            }
            if (tipo == a.gv.꼱꼘())
            {
                if (_transacao.꾗꽮.꾗꽎.꾗꼩 == a.gv.꼱꽀())
                {
                    return ConstantesTransacaoBancaria.CodigoTransacao.RendimentoAplicacaoFinanceiraRecebida;
                }
                return ConstantesTransacaoBancaria.CodigoTransacao.RendimentoAplicacaoFinanceiraEnviada;
            }
            // This type becomes PagamentosAgrupados only when 꾐() holds; otherwise it is Outros.
            if (tipo == a.gv.꾑꼞())
            {
                if (꾐())
                {
                    return ConstantesTransacaoBancaria.CodigoTransacao.PagamentosAgrupados;
                }
                return ConstantesTransacaoBancaria.CodigoTransacao.Outros;
            }
            if (tipo == a.gv.꼱꽷())
            {
                return ConstantesTransacaoBancaria.CodigoTransacao.ParteDoHistorico;
            }
            if (꾐())
            {
                return ConstantesTransacaoBancaria.CodigoTransacao.PagamentosAgrupados;
            }
            return ConstantesTransacaoBancaria.CodigoTransacao.ParteDoHistorico;
        }

        /// <summary>
        /// A string code per type that runs parallel to 꼥(); unmatched types return the 꽵 fallback.
        /// 꾑꾄 and 꾑꼬 delegate to the same helpers that 꾉 uses.
        /// </summary>
        public string 꼦()
        {
            string tipo = _transacao.꾗꽮.꾗꽣.ToUpper();
            if (tipo == a.gv.꾑꽂())
            {
                return a.gv.꼱꼣();
            }
            if (tipo == a.gv.꾑꾖())
            {
                return a.gv.꼱꼮();
            }
            if (tipo == a.gv.꾑꽳())
            {
                return a.gv.꼱꾗();
            }
            if (tipo == a.gv.꾑꾌())
            {
                return a.gv.꼱꽯();
            }
            if (tipo == a.gv.꾑꾎())
            {
                return a.gv.꼱꽻();
            }
            if (tipo == a.gv.꾑꼤())
            {
                return a.gv.꼱꽥();
            }
            if (tipo == a.gv.꾑꽙())
            {
                return a.gv.꼱꽸();
            }
            if (tipo == a.gv.꾑꽁())
            {
                return a.gv.꾑꽈();
            }
            if (tipo == a.gv.꾑꾆())
            {
                return a.gv.꼱꼚();
            }
            if (tipo == a.gv.꾑꾄())
            {
                return 꽼();
            }
            if (tipo == a.gv.꾑꼬())
            {
                return ObterCodigoPacoteServico();
            }
            if (tipo == a.gv.꾑꽺())
            {
                return a.gv.꼱꽹();
            }
            if (tipo == a.gv.꾑꽱())
            {
                return a.gv.꼱꽜();
            }
            // The same received/sent split as in 꼥(): a company match or a missing 꼚 document
            // gives the received code.
            if (tipo == a.gv.꾑꾀())
            {
                if (_transacao.꾗꽮.꾗꽎.꾗꼚?.꾗꾒 != null)
                {
                    if (_empresa.꼻() == _transacao.꾗꽮.꾗꽎.꾗꼚.꾗꾒)
                    {
                        return a.gv.꼱꽹();
                    }
                    return a.gv.꼱꽜();
                }
                return a.gv.꼱꽹();
            }
            if (tipo == a.gv.꼱꽷())
            {
                return a.gv.꼱꽾();
            }
            return a.gv.꽵();
        }

        /// <summary>
        /// A second direction code, compared case-sensitively, where 1 and 2 are the reverse of 꼹
        /// for most types. 0 is returned when no rule matches and 꾗꼩 is null.
        /// </summary>
        public long 꽆()
        {
            long resultado = 0L;
            string tipo = _transacao.꾗꽮.꾗꽣;
            if (tipo == a.gv.꾑꽁() || tipo == a.gv.꾑꽱() || tipo == a.gv.꾑꽳() || tipo == a.gv.꾑꾌() || tipo == a.gv.꾑꼤())
            {
                resultado = 1L;
            }
            else if (tipo == a.gv.꾑꾖() || tipo == a.gv.꾑꾎() || tipo == a.gv.꾑꽙() || tipo == a.gv.꾑꾆() || tipo == a.gv.꾑꽺())
            {
                resultado = 2L;
            }
            else if (tipo == a.gv.꾑꾀())
            {
                if (_transacao.꾗꽮.꾗꽎.꾗꼚?.꾗꾒 != null)
                {
                    resultado = _empresa.꼻() == _transacao.꾗꽮.꾗꽎.꾗꼚.꾗꾒 ? 2 : 1;
                }
                else
                {
                    resultado = 2L;
                }
            }
            else if (_transacao.꾗꽮.꾗꽎?.꾗꼩 != null)
            {
                // This side reverses 꼹: 꼱꽀 gives 2 here.
                if (_transacao.꾗꽮.꾗꽎.꾗꼩 == a.gv.꼱꽀())
                {
                    resultado = 2L;
                }
                else
                {
                    resultado = 1L;
                }
            }
            return resultado;
        }

        /// <summary>
        /// Document for the export: bill payments read the 꽜 party, direction 1 from 꽆() reads 꼚,
        /// and anything else, including 0, reads 꽸. Missing values become the fallback.
        /// </summary>
        public string 꽏()
        {
            if (꼥() == ConstantesTransacaoBancaria.CodigoTransacao.PagamentoContas)
            {
                if (_transacao.꾗꽮.꾗꽎.꾗꽜.꾗꼯 == null)
                {
                    return a.gv.꽵();
                }
                return _transacao.꾗꽮.꾗꽎.꾗꽜.꾗꼯;
            }
            // Calls 꽆() instead of 꼹 or 꼺, so its direction convention applies here.
            if (꽆() == 1L)
            {
                if (_transacao.꾗꽮.꾗꽎.꾗꼚?.꾗꾒 == null)
                {
                    return a.gv.꽵();
                }
                return _transacao.꾗꽮.꾗꽎.꾗꼚.꾗꾒;
            }
            if (_transacao.꾗꽮.꾗꽎.꾗꽸?.꾗꽲 == null)
            {
                return a.gv.꽵();
            }
            return _transacao.꾗꽮.꾗꽎.꾗꽸.꾗꽲;
        }

        /// <summary>
        /// The same two-type, case-sensitive test as 꽍().
        /// </summary>
        public bool 꾑()
        {
            if (_transacao.꾗꽮.꾗꽣 == a.gv.꾑꾆() || _transacao.꾗꽮.꾗꽣 == a.gv.꾑꾎())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// False only for type 꾌 when the 꼚 document equals the 꼱꾍 value. 꼠 uses this as its final
        /// acceptance check.
        /// </summary>
        public bool 꼱()
        {
            if (_transacao.꾗꽮.꾗꽣.ToUpper() == a.gv.꾑꾌() && _transacao.꾗꽮.꾗꽎.꾗꼚.꾗꾒 == a.gv.꼱꾍())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The inverse of the 꾃() and 꽩() exclusions that 꼠 also applies.
        /// </summary>
        public bool 꾊()
        {
            if (꾃() || 꽩())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts null, empty, or exactly 11 or 14 characters; other lengths such as 12 give
        /// false. Only the length is checked.
        /// </summary>
        public bool 꽫(string documento)
        {
            if (string.IsNullOrEmpty(documento) || documento.Length == 11 || documento.Length == 14)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The only writer of the flag that 꽟() returns.
        /// </summary>
        public void 꽫(bool valor)
        {
            _sinalizado = valor;
        }

        public bool 꽟()
        {
            return _sinalizado;
        }
    }
}
