/*
 * Holds monthly gross-revenue inputs for comércio, indústria and serviços, and derives
 * twelve-month, accumulated, previous-year and single-month totals from them. The inputs come as a
 * combined series, an internal (Interno) series and an external (Externo) series, each for the
 * current and the previous year. Calcular works on net figures, where each activity's revenue
 * minus its devoluções is clamped at zero. Calcular_Valores_Informados works on raw informed
 * figures and scales the twelve-month sum to a full year using the private flags set through the
 * set* methods. Both fill the same nine 12-slot output arrays, so whichever ran last decides what
 * the getters and ToJson return. setReceitaBruta12MemoriaCalculo writes a month-by-month breakdown
 * of the twelve-month total into a CalculoSimplesNacional.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;

namespace Renrator.Escrita.Tax.Planning
{
    /// <summary>
    /// AutoDual generates a COM class interface from the public members in declaration order, so
    /// adding, removing or reordering public members changes the layout that early-bound COM
    /// clients compiled against.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class ReceitasBrutaTotais
    {
        #region "Propriedades"
        /// <summary>
        /// Output: twelve-month revenue for each month index 0–11, taken from the combined series.
        /// It is overwritten by Calcular or Calcular_Valores_Informados and read by the
        /// string-keyed GetReceitaBruta12.
        /// </summary>
        public decimal[] ReceitaBruta12Meses { get; set; }

        public decimal[] ReceitaBruta12MesesInterno { get; set; }

        public decimal[] ReceitaBruta12MesesExterno { get; set; }

        /// <summary>
        /// Output: internal revenue summed from January through each month index, inclusive of that
        /// month.
        /// </summary>
        public decimal[] ReceitaBrutaAcumuladaInterno { get; set; }

        public decimal[] ReceitaBrutaAcumuladaExterno { get; set; }

        public decimal[] ReceitaBrutaAcumulada { get; set; }

        /// <summary>
        /// Output: revenue of each month on its own, taken from the combined series.
        /// </summary>
        public decimal[] ReceitaBrutaPeriodo { get; set; }

        /// <summary>
        /// Output: previous-year internal revenue summed from January through the same month index,
        /// inclusive.
        /// </summary>
        public decimal[] ReceitaBrutaAnteriorInterno { get; set; }

        public decimal[] ReceitaBrutaAnteriorExterno { get; set; }

        /// <summary>
        /// Input: current-year combined commerce revenue, read through Valores at indexes 0–11. The
        /// combined inputs feed the combined twelve-month and period totals, while the
        /// Interno/Externo inputs feed the split totals. Nothing here checks that internal plus
        /// external equals combined.
        /// </summary>
        public ReceitasAno ReceitaBrutaComercio { get; set; }

        public ReceitasAno ReceitaBrutaIndustria { get; set; }

        public ReceitasAno ReceitaBrutaServicos { get; set; }

        /// <summary>
        /// Devoluções are subtracted from the matching revenue series in Calcular and in the
        /// memória. There is no devolução series for serviços, so service revenue is always taken
        /// gross.
        /// </summary>
        public ReceitasAno DevolucoesComercio { get; set; }

        public ReceitasAno DevolucoesIndustria { get; set; }

        /// <summary>
        /// Previous-year series. In the twelve-month window they supply the months from the current
        /// index onward.
        /// </summary>
        public ReceitasAno ReceitaBrutaComercioAnoAnterior { get; set; }

        public ReceitasAno ReceitaBrutaIndustriaAnoAnterior { get; set; }

        public ReceitasAno ReceitaBrutaServicosAnoAnterior { get; set; }

        public ReceitasAno DevolucoesComercioAnoAnterior { get; set; }

        public ReceitasAno DevolucoesIndustriaAnoAnterior { get; set; }

        public ReceitasAno ReceitaBrutaComercioInterno { get; set; }

        public ReceitasAno ReceitaBrutaIndustriaInterno { get; set; }

        public ReceitasAno ReceitaBrutaServicosInterno { get; set; }

        public ReceitasAno DevolucoesComercioInterno { get; set; }

        public ReceitasAno DevolucoesIndustriaInterno { get; set; }

        public ReceitasAno ReceitaBrutaComercioInternoAnoAnterior { get; set; }

        public ReceitasAno ReceitaBrutaIndustriaInternoAnoAnterior { get; set; }

        public ReceitasAno ReceitaBrutaServicosInternoAnoAnterior { get; set; }

        public ReceitasAno DevolucoesComercioInternoAnoAnterior { get; set; }

        public ReceitasAno DevolucoesIndustriaInternoAnoAnterior { get; set; }

        public ReceitasAno ReceitaBrutaComercioExterno { get; set; }

        public ReceitasAno ReceitaBrutaIndustriaExterno { get; set; }

        public ReceitasAno ReceitaBrutaServicosExterno { get; set; }

        public ReceitasAno DevolucoesComercioExterno { get; set; }

        public ReceitasAno DevolucoesIndustriaExterno { get; set; }

        public ReceitasAno ReceitaBrutaComercioExternoAnoAnterior { get; set; }

        public ReceitasAno ReceitaBrutaIndustriaExternoAnoAnterior { get; set; }

        public ReceitasAno ReceitaBrutaServicosExternoAnoAnterior { get; set; }

        public ReceitasAno DevolucoesComercioExternoAnoAnterior { get; set; }

        public ReceitasAno DevolucoesIndustriaExternoAnoAnterior { get; set; }

        /// <summary>
        /// Informed previous-year totals, already summed across activities.
        /// Calcular_Valores_Informados uses them instead of the per-activity previous-year series,
        /// and the memória adds them on top of those series.
        /// </summary>
        public ReceitasAno ReceitaBrutaInformadaAnoAnterior { get; set; }

        public ReceitasAno ReceitaBrutaInformadaInternoAnoAnterior { get; set; }

        public ReceitasAno ReceitaBrutaInformadaExternoAnoAnterior { get; set; }

        // Indica se o cálculo deve ser proporcional no caso da inclusão tardia da empresa no simples
        private bool UsarCalculoProporcional { get; set; }

        // Indica se a sub-guia Últimos 12 meses está desabilitada
        private bool SubGuiaUltimos12MesesDesabilitada { get; set; }

        /// <summary>
        /// Zero-based month index from which informed previous-year months count in
        /// Calcular_Valores_Informados. Months before it contribute 0 and are left out of the
        /// period count. It defaults to 0, so every month counts until setPrimeiroMesHabilitado is
        /// called.
        /// </summary>
        private long PrimeiroMesHabilitado { get; set; }

        //Ano de apuração
        private long Ano { get; set; }

        /// <summary>
        /// Every output array is created with 12 slots and every ReceitasAno input starts as a
        /// fresh instance. The calculations can therefore index months 0–11 without null checks,
        /// unless a caller replaces a property with null or a shorter array through the public
        /// setters.
        /// </summary>
        public ReceitasBrutaTotais()
        {
            ReceitaBruta12Meses = new decimal[12];
            ReceitaBruta12MesesInterno = new decimal[12];
            ReceitaBruta12MesesExterno = new decimal[12];
            ReceitaBrutaAcumuladaInterno = new decimal[12];
            ReceitaBrutaAcumuladaExterno = new decimal[12];
            ReceitaBrutaAcumulada = new decimal[12];
            ReceitaBrutaPeriodo = new decimal[12];
            ReceitaBrutaAnteriorInterno = new decimal[12];
            ReceitaBrutaAnteriorExterno = new decimal[12];

            ReceitaBrutaComercio = new ReceitasAno();
            ReceitaBrutaIndustria = new ReceitasAno();
            ReceitaBrutaServicos = new ReceitasAno();
            DevolucoesComercio = new ReceitasAno();
            DevolucoesIndustria = new ReceitasAno();

            ReceitaBrutaComercioAnoAnterior = new ReceitasAno();
            ReceitaBrutaIndustriaAnoAnterior = new ReceitasAno();
            ReceitaBrutaServicosAnoAnterior = new ReceitasAno();
            DevolucoesComercioAnoAnterior = new ReceitasAno();
            DevolucoesIndustriaAnoAnterior = new ReceitasAno();

            ReceitaBrutaComercioInterno = new ReceitasAno();
            ReceitaBrutaIndustriaInterno = new ReceitasAno();
            ReceitaBrutaServicosInterno = new ReceitasAno();
            DevolucoesComercioInterno = new ReceitasAno();
            DevolucoesIndustriaInterno = new ReceitasAno();

            ReceitaBrutaComercioExterno = new ReceitasAno();
            ReceitaBrutaIndustriaExterno = new ReceitasAno();
            ReceitaBrutaServicosExterno = new ReceitasAno();
            DevolucoesComercioExterno = new ReceitasAno();
            DevolucoesIndustriaExterno = new ReceitasAno();

            ReceitaBrutaInformadaAnoAnterior = new ReceitasAno();
            ReceitaBrutaInformadaInternoAnoAnterior = new ReceitasAno();
            ReceitaBrutaInformadaExternoAnoAnterior = new ReceitasAno();

            ReceitaBrutaComercioInternoAnoAnterior = new ReceitasAno();
            DevolucoesComercioInternoAnoAnterior = new ReceitasAno();
            ReceitaBrutaIndustriaInternoAnoAnterior = new ReceitasAno();
            DevolucoesIndustriaInternoAnoAnterior = new ReceitasAno();
            ReceitaBrutaServicosInternoAnoAnterior = new ReceitasAno();
            ReceitaBrutaComercioExternoAnoAnterior = new ReceitasAno();
            DevolucoesComercioExternoAnoAnterior = new ReceitasAno();
            ReceitaBrutaIndustriaExternoAnoAnterior = new ReceitasAno();
            DevolucoesIndustriaExternoAnoAnterior = new ReceitasAno();
            ReceitaBrutaServicosExternoAnoAnterior = new ReceitasAno();
        }
        #endregion

        #region "Cálculos"
        /// <summary>
        /// Zero-based month indexes: January is 0 and December is 11. Every loop and array access
        /// in the class uses this numbering.
        /// </summary>
        const int ARRAY_MES_JANEIRO = 0;
        const int ARRAY_MES_DEZEMBRO = 11;

        /// <summary>
        /// Recomputes all nine output arrays for every month from the current inputs. Outputs are
        /// not updated when inputs change later, so this must run again after any input is edited.
        /// </summary>
        public void Calcular()
        {
            for (int i = ARRAY_MES_JANEIRO; i <= ARRAY_MES_DEZEMBRO; i++)
            {
                // For month i the window takes indexes before i from the current year and indexes
                // i onward from the previous year.
                ReceitaBruta12Meses[i] = GetReceitaBruta12(i);
                ReceitaBruta12MesesInterno[i] = GetReceitaBruta12Interno(i);
                ReceitaBruta12MesesExterno[i] = GetReceitaBruta12Externo(i);
                ReceitaBrutaAcumuladaInterno[i] = GetReceitaAcumuladaInterno(i);
                ReceitaBrutaAcumuladaExterno[i] = GetReceitaAcumuladaExterno(i);
                ReceitaBrutaAnteriorInterno[i] = GetReceitaAnteriorInterno(i);
                ReceitaBrutaAnteriorExterno[i] = GetReceitaAnteriorExterno(i);
                // Must come after the two accumulated arrays for index i are filled in the same
                // iteration, because it adds them. It is not summed from the combined series.
                ReceitaBrutaAcumulada[i] = ReceitaBrutaAcumuladaInterno[i] + ReceitaBrutaAcumuladaExterno[i];
                ReceitaBrutaPeriodo[i] = GetReceitaPeriodo(i);
            }
        }
        /// <summary>
        /// Lookup by series: "I" gives internal, "E" gives external, and any other string,
        /// including null, gives combined. mes must be 0–11 or the array access throws
        /// IndexOutOfRangeException. The values are only meaningful after one of the Calcular
        /// methods has run.
        /// </summary>
        public decimal GetReceitaBruta12(string tipo, long mes)
        {
            switch (tipo)
            {
                case @"I":
                    return ReceitaBruta12MesesInterno[mes];
                case @"E":
                    return ReceitaBruta12MesesExterno[mes];
                default:
                    return ReceitaBruta12Meses[mes];
            }

        }
        // Calcula os valores dos últimos 12 meses
        private decimal GetReceitaBruta12(long mesCorrente)
        {
            // Example: mesCorrente=3 takes indexes 0–2 from the current year and 3–11 from the
            // previous year. That makes twelve months ending just before the month being computed.
            // mesCorrente=0 uses the whole previous year.
            decimal total = 0;
            for (int i = ARRAY_MES_JANEIRO; i <= ARRAY_MES_DEZEMBRO; i++)
            {
                decimal vComercio, vIndustria, vServicos;
                if (i < mesCorrente) // Considera o ano corrente
                {
                    vComercio = ReceitaBrutaComercio.Valores[i] - DevolucoesComercio.Valores[i];
                    vIndustria = ReceitaBrutaIndustria.Valores[i] - DevolucoesIndustria.Valores[i];
                    vServicos = ReceitaBrutaServicos.Valores[i];
                }
                else // Considera o ano anterior
                {
                    vComercio = ReceitaBrutaComercioAnoAnterior.Valores[i] - DevolucoesComercioAnoAnterior.Valores[i];
                    vIndustria = ReceitaBrutaIndustriaAnoAnterior.Valores[i] - DevolucoesIndustriaAnoAnterior.Valores[i];
                    vServicos = ReceitaBrutaServicosAnoAnterior.Valores[i];
                }

                // Clamping each activity separately means devoluções larger than one activity's
                // revenue in a month never reduce other activities or other months.
                if (vComercio < 0) vComercio = 0;
                if (vIndustria < 0) vIndustria = 0;
                if (vServicos < 0) vServicos = 0;

                total += vComercio + vIndustria + vServicos;
            }
            return total;
        }


        /// <summary>
        /// Builds a month-by-month breakdown of the twelve-month window for mesCorrente using the
        /// Interno/Externo series. Each month is appended as a "rbt12" entry on
        /// calculoSimplesNacional, followed by one "rbt12_total" entry holding the sums. It reads
        /// calculoSimplesNacional.Ano but does not use the Ano set through setAno. Calling it twice
        /// for the same month appends the entries twice unless the target object handles that
        /// itself.
        /// </summary>
        public void setReceitaBruta12MemoriaCalculo(int mesCorrente, CalculoSimplesNacional calculoSimplesNacional)
        {
            decimal totalMemoriaInterna = 0;
            decimal totalMemoriaExterna = 0;
            for (int i = ARRAY_MES_JANEIRO; i <= ARRAY_MES_DEZEMBRO; i++)
            {
                decimal vComercio = 0, vIndustria = 0, vServicos = 0, vComercioMemoriaInterno = 0, vIndustriaMemoriaInterno = 0, vServicosMemoriaInterno = 0, vInformadaMemoriaInterno = 0, vInformadaMemoriaExterno = 0;
                decimal vComercioMemoriaExterno = 0, vIndustriaMemoriaExterno = 0, vServicosMemoriaExterno = 0;
                long anoApurar = 0;
                // Same window rule as GetReceitaBruta12: indexes before mesCorrente belong to the
                // current year.
                if (i < mesCorrente) // Considera o ano corrente
                {
                    vComercio = ReceitaBrutaComercioInterno.Valores[i] - DevolucoesComercioInterno.Valores[i];
                    vIndustria = ReceitaBrutaIndustriaInterno.Valores[i] - DevolucoesIndustriaInterno.Valores[i];
                    vServicos = ReceitaBrutaServicosInterno.Valores[i];

                    vComercioMemoriaExterno = ReceitaBrutaComercioExterno.Valores[i] - DevolucoesComercioExterno.Valores[i];
                    vIndustriaMemoriaExterno = ReceitaBrutaIndustriaExterno.Valores[i] - DevolucoesIndustriaExterno.Valores[i];
                    vServicosMemoriaExterno = ReceitaBrutaServicosExterno.Valores[i];

                    vInformadaMemoriaInterno = 0;
                    vInformadaMemoriaExterno = 0;

                    // Current-year months carry calculoSimplesNacional.Ano as their year, and the
                    // informed previous-year values do not apply to them.
                    anoApurar = calculoSimplesNacional.Ano;
                }
                else // Considera o ano anterior
                {
                    vComercio = ReceitaBrutaComercioInternoAnoAnterior.Valores[i] - DevolucoesComercioInternoAnoAnterior.Valores[i];
                    vIndustria = ReceitaBrutaIndustriaInternoAnoAnterior.Valores[i] - DevolucoesIndustriaInternoAnoAnterior.Valores[i];
                    vServicos = ReceitaBrutaServicosInternoAnoAnterior.Valores[i];

                    vComercioMemoriaExterno = ReceitaBrutaComercioExternoAnoAnterior.Valores[i] - DevolucoesComercioExternoAnoAnterior.Valores[i];
                    vIndustriaMemoriaExterno = ReceitaBrutaIndustriaExternoAnoAnterior.Valores[i] - DevolucoesIndustriaExternoAnoAnterior.Valores[i];
                    vServicosMemoriaExterno = ReceitaBrutaServicosExternoAnoAnterior.Valores[i];

                    vInformadaMemoriaInterno = ReceitaBrutaInformadaInternoAnoAnterior.Valores[i];
                    vInformadaMemoriaExterno = ReceitaBrutaInformadaExternoAnoAnterior.Valores[i];

                    // Example: with Ano = Y and mesCorrente=3, indexes 0–2 are dated in year Y and
                    // indexes 3–11 in year Y−1, so each entry is dated at the first day of its own
                    // month.
                    anoApurar = calculoSimplesNacional.Ano - 1;
                }

                if (vComercio < 0) vComercio = 0;
                if (vIndustria < 0) vIndustria = 0;
                if (vServicos < 0) vServicos = 0;

                if (vComercioMemoriaExterno < 0) vComercioMemoriaExterno = 0;
                if (vIndustriaMemoriaExterno < 0) vIndustriaMemoriaExterno = 0;
                if (vServicosMemoriaExterno < 0) vServicosMemoriaExterno = 0;

                if (vInformadaMemoriaInterno < 0) vInformadaMemoriaInterno = 0;
                if (vInformadaMemoriaExterno < 0) vInformadaMemoriaExterno = 0;

                // Despite its name, vComercioMemoriaInterno ends up holding the whole internal
                // month total: net commerce, industry, services and the informed value. The next
                // line reuses vComercioMemoriaExterno the same way for the external side.
                vComercioMemoriaInterno = vComercio + vIndustria + vServicos + vInformadaMemoriaInterno;
                vComercioMemoriaExterno = vComercioMemoriaExterno + vIndustriaMemoriaExterno + vServicosMemoriaExterno + vInformadaMemoriaExterno;

                totalMemoriaInterna += vComercioMemoriaInterno;
                totalMemoriaExterna += vComercioMemoriaExterno;


                // One entry per month index, 12 in all, each keyed by mesCorrente and tagged "S"
                // and "rbt12". The third amount is internal plus external, so the entry total
                // matches its two parts. The period date is built from year and month text, so
                // anoApurar must be a valid year for the parse to succeed.
                calculoSimplesNacional.adicionarMemoriaCalculoSimplesNacionalComPeriodo(mesCorrente, vComercioMemoriaInterno, vComercioMemoriaExterno, vComercioMemoriaInterno + vComercioMemoriaExterno, "S", "rbt12", DateTime.Parse($"{anoApurar}-{i + 1}-01"));

            }
            // The totals are sums of the twelve per-month entries above, so the summary always
            // agrees with the detail rows written in this call.
            calculoSimplesNacional.adicionarMemoriaCalculoSimplesNacional(mesCorrente, totalMemoriaInterna, totalMemoriaExterna, totalMemoriaInterna + totalMemoriaExterna, "S", "rbt12_total");
        }

        /// <summary>
        /// Same window and clamping as the combined twelve-month total, but over the internal
        /// series. Nothing in the calculation here forces the internal and external results to add
        /// up to ReceitaBruta12Meses.
        /// </summary>
        private decimal GetReceitaBruta12Interno(long mesCorrente)
        {
            decimal total = 0;
            for (int i = ARRAY_MES_JANEIRO; i <= ARRAY_MES_DEZEMBRO; i++)
            {
                decimal vComercio, vIndustria, vServicos;
                if (i < mesCorrente) // Considera o ano corrente
                {
                    vComercio = ReceitaBrutaComercioInterno.Valores[i] - DevolucoesComercioInterno.Valores[i];
                    vIndustria = ReceitaBrutaIndustriaInterno.Valores[i] - DevolucoesIndustriaInterno.Valores[i];
                    vServicos = ReceitaBrutaServicosInterno.Valores[i];
                }
                else // Considera o ano anterior
                {
                    vComercio = ReceitaBrutaComercioInternoAnoAnterior.Valores[i] - DevolucoesComercioInternoAnoAnterior.Valores[i];
                    vIndustria = ReceitaBrutaIndustriaInternoAnoAnterior.Valores[i] - DevolucoesIndustriaInternoAnoAnterior.Valores[i];
                    vServicos = ReceitaBrutaServicosInternoAnoAnterior.Valores[i];
                }

                if (vComercio < 0) vComercio = 0;
                if (vIndustria < 0) vIndustria = 0;
                if (vServicos < 0) vServicos = 0;

                total += vComercio + vIndustria + vServicos;
            }
            return total;
        }
        /// <summary>
        /// External counterpart of GetReceitaBruta12Interno, with the same window: indexes before
        /// mesCorrente come from the current year and the rest from the previous year.
        /// </summary>
        private decimal GetReceitaBruta12Externo(long mesCorrente)
        {
            decimal total = 0;
            for (int i = ARRAY_MES_JANEIRO; i <= ARRAY_MES_DEZEMBRO; i++)
            {
                decimal vComercio, vIndustria, vServicos;
                if (i < mesCorrente) // Considera o ano corrente
                {
                    vComercio = ReceitaBrutaComercioExterno.Valores[i] - DevolucoesComercioExterno.Valores[i];
                    vIndustria = ReceitaBrutaIndustriaExterno.Valores[i] - DevolucoesIndustriaExterno.Valores[i];
                    vServicos = ReceitaBrutaServicosExterno.Valores[i];
                }
                else // Considera o ano anterior
                {
                    vComercio = ReceitaBrutaComercioExternoAnoAnterior.Valores[i] - DevolucoesComercioExternoAnoAnterior.Valores[i];
                    vIndustria = ReceitaBrutaIndustriaExternoAnoAnterior.Valores[i] - DevolucoesIndustriaExternoAnoAnterior.Valores[i];
                    vServicos = ReceitaBrutaServicosExternoAnoAnterior.Valores[i];
                }

                if (vComercio < 0) vComercio = 0;
                if (vIndustria < 0) vIndustria = 0;
                if (vServicos < 0) vServicos = 0;

                total += vComercio + vIndustria + vServicos;
            }
            return total;
        }

        // Calcula os valores acumulados até o mês de apuração
        private decimal GetReceitaAcumuladaInterno(long mesCorrente)
        {
            // The loop includes mesCorrente, unlike the twelve-month window. For example,
            // mesCorrente=2 sums indexes 0, 1 and 2. Each activity is clamped at zero before being
            // added.
            decimal total = 0;
            for (int i = ARRAY_MES_JANEIRO; i <= mesCorrente; i++)
            {
                decimal vComercio = ReceitaBrutaComercioInterno.Valores[i] - DevolucoesComercioInterno.Valores[i];
                decimal vIndustria = ReceitaBrutaIndustriaInterno.Valores[i] - DevolucoesIndustriaInterno.Valores[i];
                decimal vServicos = ReceitaBrutaServicosInterno.Valores[i];

                if (vComercio < 0) vComercio = 0;
                if (vIndustria < 0) vIndustria = 0;
                if (vServicos < 0) vServicos = 0;

                total = total + vComercio + vIndustria + vServicos;
            }
            return total;
        }

        /// <summary>
        /// External counterpart of the internal accumulated total, also inclusive of mesCorrente.
        /// </summary>
        private decimal GetReceitaAcumuladaExterno(long mesCorrente)
        {
            decimal total = 0;
            for (int i = ARRAY_MES_JANEIRO; i <= mesCorrente; i++)
            {
                decimal vComercio = ReceitaBrutaComercioExterno.Valores[i] - DevolucoesComercioExterno.Valores[i];
                decimal vIndustria = ReceitaBrutaIndustriaExterno.Valores[i] - DevolucoesIndustriaExterno.Valores[i];
                decimal vServicos = ReceitaBrutaServicosExterno.Valores[i];

                if (vComercio < 0) vComercio = 0;
                if (vIndustria < 0) vIndustria = 0;
                if (vServicos < 0) vServicos = 0;
                total = total + vComercio + vIndustria + vServicos;
            }
            return total;
        }

        // Calcula os valores informados no ano anterior até o mês de apuração
        private decimal GetReceitaAnteriorInterno(long mesCorrente)
        {
            // Uses only previous-year series, summed from index 0 through mesCorrente inclusive.
            // It gives the year-to-date figure for the same months one year earlier.
            decimal total = 0;
            for (int i = ARRAY_MES_JANEIRO; i <= mesCorrente; i++)
            {
                decimal vComercio = ReceitaBrutaComercioInternoAnoAnterior.Valores[i] - DevolucoesComercioInternoAnoAnterior.Valores[i];
                decimal vIndustria = ReceitaBrutaIndustriaInternoAnoAnterior.Valores[i] - DevolucoesIndustriaInternoAnoAnterior.Valores[i];
                decimal vServicos = ReceitaBrutaServicosInternoAnoAnterior.Valores[i];

                if (vComercio < 0) vComercio = 0;
                if (vIndustria < 0) vIndustria = 0;
                if (vServicos < 0) vServicos = 0;

                total = total + vComercio + vIndustria + vServicos;
            }
            return total;
        }
        /// <summary>
        /// External counterpart of the previous-year accumulated total, with the same inclusive
        /// bound.
        /// </summary>
        private decimal GetReceitaAnteriorExterno(long mesCorrente)
        {
            decimal total = 0;
            for (int i = ARRAY_MES_JANEIRO; i <= mesCorrente; i++)
            {
                decimal vComercio = ReceitaBrutaComercioExternoAnoAnterior.Valores[i] - DevolucoesComercioExternoAnoAnterior.Valores[i];
                decimal vIndustria = ReceitaBrutaIndustriaExternoAnoAnterior.Valores[i] - DevolucoesIndustriaExternoAnoAnterior.Valores[i];
                decimal vServicos = ReceitaBrutaServicosExternoAnoAnterior.Valores[i];

                if (vComercio < 0) vComercio = 0;
                if (vIndustria < 0) vIndustria = 0;
                if (vServicos < 0) vServicos = 0;

                total = total + vComercio + vIndustria + vServicos;
            }
            return total;
        }
        // Receita do período
        private decimal GetReceitaPeriodo(long mesCorrente)
        {
            // Net revenue of the single month mesCorrente from the combined current-year series.
            // Each activity is clamped at zero separately.
            decimal vComercio = ReceitaBrutaComercio.Valores[mesCorrente] - DevolucoesComercio.Valores[mesCorrente];
            decimal vIndustria = ReceitaBrutaIndustria.Valores[mesCorrente] - DevolucoesIndustria.Valores[mesCorrente];
            decimal vServicos = ReceitaBrutaServicos.Valores[mesCorrente];

            if (vComercio < 0) vComercio = 0;
            if (vIndustria < 0) vIndustria = 0;
            if (vServicos < 0) vServicos = 0;

            return vComercio + vIndustria + vServicos;
        }
        #endregion

        /// <summary>
        /// Variant of Calcular that fills the same nine arrays from informed figures: devoluções
        /// are ignored and previous-year months come from the ReceitaBrutaInformada* series.
        /// setPrimeiroMesHabilitado and setSubGuiaUltimos12MesesDesabilitada must be called before
        /// it, because both the twelve-month sums and the period count depend on them.
        /// </summary>
        public void Calcular_Valores_Informados()
        {
            for (int i = ARRAY_MES_JANEIRO; i <= ARRAY_MES_DEZEMBRO; i++)
            {
                ReceitaBruta12Meses[i] = GetReceitaBruta12Informado(i);
                ReceitaBruta12MesesInterno[i] = GetReceitaBruta12InternoInformado(i);
                ReceitaBruta12MesesExterno[i] = GetReceitaBruta12ExternoInformado(i);
                ReceitaBrutaAcumuladaInterno[i] = GetReceitaAcumuladaInternoInformado(i);
                ReceitaBrutaAcumuladaExterno[i] = GetReceitaAcumuladaExternoInformado(i);
                ReceitaBrutaAnteriorInterno[i] = GetReceitaAnteriorInternoInformado(i);
                ReceitaBrutaAnteriorExterno[i] = GetReceitaAnteriorExternoInformado(i);
                ReceitaBrutaAcumulada[i] = ReceitaBrutaAcumuladaInterno[i] + ReceitaBrutaAcumuladaExterno[i];
                ReceitaBrutaPeriodo[i] = GetReceitaPeriodoInformado(i);
            }
        }

        // Calcula os valores dos últimos 12 meses
        private decimal GetReceitaBruta12Informado(long mesCorrente)
        {
            decimal total = 0;
            decimal vInformado = 0;
            // The divisor counts exactly the months the loop below adds, so the result is an
            // average per included month scaled to twelve.
            long qtde_periodos = CalcularQuantidadePeriodos(mesCorrente);

            // January with the previous-year tab disabled has no earlier month to average. The
            // year is then projected from January's own informed revenue alone.
            if (mesCorrente == 0 && SubGuiaUltimos12MesesDesabilitada)
            {
                vInformado = ReceitaBrutaComercio.Valores[mesCorrente] + ReceitaBrutaIndustria.Valores[mesCorrente] + ReceitaBrutaServicos.Valores[mesCorrente];
                return CalcularRBT12ProporcionalPrimeiroPeriodo(mesCorrente, vInformado);
            }
            else
            {
                for (int i = ARRAY_MES_JANEIRO; i <= ARRAY_MES_DEZEMBRO; i++)
                {
                    if (i < mesCorrente) // Considera o ano corrente
                    {
                        // The three activities are summed before the zero clamp, so a negative
                        // entry in one activity offsets the others in the same month.
                        vInformado = ReceitaBrutaComercio.Valores[i] + ReceitaBrutaIndustria.Valores[i] + ReceitaBrutaServicos.Valores[i];
                    }
                    else // Considera o ano anterior
                    {
                        // When the tab is disabled, later months are skipped entirely rather than
                        // added as zero. The period count excludes them too, so only the months
                        // elapsed in the current year are averaged.
                        if (!SubGuiaUltimos12MesesDesabilitada)
                        {
                            if (i >= PrimeiroMesHabilitado)
                            {
                                vInformado = ReceitaBrutaInformadaAnoAnterior.Valores[i];
                            }
                            else
                            {
                                // Months before PrimeiroMesHabilitado add nothing, and
                                // CalcularQuantidadePeriodos does not count them either, so they
                                // do not dilute the average.
                                vInformado = 0;
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }

                    if (vInformado < 0) vInformado = 0;

                    total += vInformado;
                }
            }

            // Example: mesCorrente=3, tab enabled, PrimeiroMesHabilitado=5. Indexes 0–2 and 5–11
            // are included, giving 10 periods. A total of 100000 becomes 100000 / 10 × 12 =
            // 120000.
            return (total / (decimal)qtde_periodos) * 12;
        }

        /// <summary>
        /// Scales one month's revenue to a year: 10000 becomes 120000.
        /// </summary>
        private decimal CalcularRBT12ProporcionalPrimeiroPeriodo(long mes, decimal receitaInformada)
        {

            return receitaInformada * 12;
        }

        /// <summary>
        /// Internal counterpart of GetReceitaBruta12Informado, using the same window,
        /// PrimeiroMesHabilitado cut-off and annualization, with the internal informed
        /// previous-year series.
        /// </summary>
        private decimal GetReceitaBruta12InternoInformado(long mesCorrente)
        {
            decimal total = 0;
            decimal vInformado = 0;
            long qtde_periodos = CalcularQuantidadePeriodos(mesCorrente);

            if (mesCorrente == 0 && SubGuiaUltimos12MesesDesabilitada)
            {
                vInformado = ReceitaBrutaComercioInterno.Valores[mesCorrente] + ReceitaBrutaIndustriaInterno.Valores[mesCorrente] + ReceitaBrutaServicosInterno.Valores[mesCorrente];

                return CalcularRBT12ProporcionalPrimeiroPeriodo(mesCorrente, vInformado);
            }
            else
            {
                for (int i = ARRAY_MES_JANEIRO; i <= ARRAY_MES_DEZEMBRO; i++)
                {
                    if (i < mesCorrente) // Considera o ano corrente
                    {
                        vInformado = ReceitaBrutaComercioInterno.Valores[i] + ReceitaBrutaIndustriaInterno.Valores[i] + ReceitaBrutaServicosInterno.Valores[i];
                    }
                    else // Considera o ano anterior
                    {
                        if (!SubGuiaUltimos12MesesDesabilitada)
                        {
                            if (i >= PrimeiroMesHabilitado)
                            {
                                vInformado = ReceitaBrutaInformadaInternoAnoAnterior.Valores[i];
                            }
                            else
                            {
                                vInformado = 0;
                            }
                        }
                        else
                        {
                            continue;
                        }

                    }

                    if (vInformado < 0) vInformado = 0;

                    total += vInformado;
                }
            }

            return (total / (decimal)qtde_periodos) * 12;
        }

        /// <summary>
        /// External counterpart of GetReceitaBruta12Informado, with identical window, cut-off and
        /// divisor rules over the external series.
        /// </summary>
        private decimal GetReceitaBruta12ExternoInformado(long mesCorrente)
        {
            decimal total = 0;
            decimal vInformado = 0;
            long qtde_periodos = CalcularQuantidadePeriodos(mesCorrente);

            if (mesCorrente == 0 && SubGuiaUltimos12MesesDesabilitada)
            {
                vInformado = ReceitaBrutaComercioExterno.Valores[mesCorrente] + ReceitaBrutaIndustriaExterno.Valores[mesCorrente] + ReceitaBrutaServicosExterno.Valores[mesCorrente];

                return CalcularRBT12ProporcionalPrimeiroPeriodo(mesCorrente, vInformado);
            }
            else
            {
                for (int i = ARRAY_MES_JANEIRO; i <= ARRAY_MES_DEZEMBRO; i++)
                {
                    if (i < mesCorrente) // Considera o ano corrente
                    {
                        vInformado = ReceitaBrutaComercioExterno.Valores[i] + ReceitaBrutaIndustriaExterno.Valores[i] + ReceitaBrutaServicosExterno.Valores[i];
                    }
                    else // Considera o ano anterior
                    {
                        if (!SubGuiaUltimos12MesesDesabilitada)
                        {
                            if (i >= PrimeiroMesHabilitado)
                            {
                                vInformado = ReceitaBrutaInformadaExternoAnoAnterior.Valores[i];
                            }
                            else
                            {
                                vInformado = 0;
                            }
                        }
                        else
                        {
                            continue;
                        }


                    }

                    if (vInformado < 0) vInformado = 0;

                    total += vInformado;
                }
            }

            return (total / (decimal)qtde_periodos) * 12;
        }

        // Calcula os valores acumulados até o mês de apuração
        private decimal GetReceitaAcumuladaInternoInformado(long mesCorrente)
        {
            decimal total = 0;
            for (int i = ARRAY_MES_JANEIRO; i <= mesCorrente; i++)
            {
                // Raw informed revenue with no devolução subtraction. The activities are summed
                // first and the month total is clamped at zero, inclusive of mesCorrente.
                decimal vInformado = ReceitaBrutaComercioInterno.Valores[i] + ReceitaBrutaIndustriaInterno.Valores[i] + ReceitaBrutaServicosInterno.Valores[i];

                if (vInformado < 0) vInformado = 0;

                total = total + vInformado;
            }
            return total;
        }

        private decimal GetReceitaAcumuladaExternoInformado(long mesCorrente)
        {
            decimal total = 0;
            for (int i = ARRAY_MES_JANEIRO; i <= mesCorrente; i++)
            {
                // External counterpart of the line above: summed across activities, then clamped
                // at zero, with no devoluções applied.
                decimal vInformado = ReceitaBrutaComercioExterno.Valores[i] + ReceitaBrutaIndustriaExterno.Valores[i] + ReceitaBrutaServicosExterno.Valores[i];

                if (vInformado < 0) vInformado = 0;

                total = total + vInformado;
            }
            return total;
        }

        // Calcula os valores informados no ano anterior até o mês de apuração
        private decimal GetReceitaAnteriorInternoInformado(long mesCorrente)
        {
            decimal total = 0;
            for (int i = ARRAY_MES_JANEIRO; i <= mesCorrente; i++)
            {
                // Reads the already-summed informed previous-year value for each index 0 through
                // mesCorrente. Unlike the twelve-month total, it ignores PrimeiroMesHabilitado and
                // the tab flag.
                decimal vInformado = ReceitaBrutaInformadaInternoAnoAnterior.Valores[i];
                if (vInformado < 0) vInformado = 0;

                total = total + vInformado;
            }
            return total;
        }
        private decimal GetReceitaAnteriorExternoInformado(long mesCorrente)
        {
            decimal total = 0;
            for (int i = ARRAY_MES_JANEIRO; i <= mesCorrente; i++)
            {
                // Same as the internal case: the informed previous-year external value, clamped at
                // zero, summed with no PrimeiroMesHabilitado cut-off.
                decimal vInformado = ReceitaBrutaInformadaExternoAnoAnterior.Valores[i];
                if (vInformado < 0) vInformado = 0;

                total = total + vInformado;
            }
            return total;
        }
        // Receita do período
        private decimal GetReceitaPeriodoInformado(long mesCorrente)
        {
            // Unlike the other informed sums, each activity is clamped on its own here. A negative
            // entry therefore does not offset the other activities of the month.
            decimal vComercio = ReceitaBrutaComercio.Valores[mesCorrente];
            decimal vIndustria = ReceitaBrutaIndustria.Valores[mesCorrente];
            decimal vServicos = ReceitaBrutaServicos.Valores[mesCorrente];

            if (vComercio < 0) vComercio = 0;
            if (vIndustria < 0) vIndustria = 0;
            if (vServicos < 0) vServicos = 0;

            return vComercio + vIndustria + vServicos;
        }

        // Calcula a quantidade de períodos
        private long CalcularQuantidadePeriodos(long mesCorrente)
        {
            // Counts the months the informed twelve-month sums include. Every index before
            // mesCorrente counts, and later indexes count only when the tab is enabled and the
            // index is at least PrimeiroMesHabilitado. Example: mesCorrente=3,
            // PrimeiroMesHabilitado=5 gives 3 + 7 = 10. With the tab disabled and mesCorrente=4 it
            // gives 4.
            int qtde_periodos = 0;
            for (int i = ARRAY_MES_JANEIRO; i <= ARRAY_MES_DEZEMBRO; i++)
            {
                if (i < mesCorrente)
                {
                    qtde_periodos++;
                }
                else
                {
                    if (!SubGuiaUltimos12MesesDesabilitada && i >= PrimeiroMesHabilitado)
                    {
                        qtde_periodos++;
                    }
                }
            }
            return qtde_periodos;
        }

        /// <summary>
        /// Expects a zero-based month index 0–11, matching the loop counters it is compared with.
        /// Values at or above 12 exclude every previous-year month.
        /// </summary>
        public void setPrimeiroMesHabilitado(long primeiroMesHabilitado)
        {
            PrimeiroMesHabilitado = primeiroMesHabilitado;
        }

        /// <summary>
        /// Stored but not read by any calculation in this class.
        /// </summary>
        public void setUsarCalculoProporcional(bool usarCalculoProporcional)
        {
            this.UsarCalculoProporcional = usarCalculoProporcional;
        }

        public void setAno(long ano)
        {
            this.Ano = ano;
        }

        /// <summary>
        /// Changes the window rule in all three informed twelve-month sums and in the period count.
        /// Set it before calling Calcular_Valores_Informados.
        /// </summary>
        public void setSubGuiaUltimos12MesesDesabilitada(bool subGuiaUltimos12MesesDesabilitada)
        {
            SubGuiaUltimos12MesesDesabilitada = subGuiaUltimos12MesesDesabilitada;
        }


        /// <summary>
        /// Newtonsoft.Json's default settings serialize only the public properties: the output
        /// arrays and every ReceitasAno input. The private flags, PrimeiroMesHabilitado and Ano are
        /// left out, so they cannot be restored from this JSON.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
