/*
 * Builds the price-table rows for one movement in a print lot and writes them to the database
 * through parameterized ODBC commands. The eight-argument 꽀 copies values from its arguments, from
 * _lma and from a new 꼨꽨 into fields. It then fills 꼴꼨 through AdicionarTabela, with two rows, or
 * up to five rows when _lma.꾅() is true, and uses many boolean checks to decide the short-path
 * flag _apenasAdicionarMovimentacao. After that it may write lot rows (AdicionarMovimentacao), may
 * validate each row against a matched subscriber (ValidarTabelas), and always ends with
 * ProcessarTabelas, which writes the launch, detail and interval rows. Several counters are read
 * from the database or start at zero, and each insert advances them, so the steps must run in the
 * order 꽀 calls them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using ConexaoDBODBC = ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC;
using MultiConexaoSybase = ConexoesDBODBC.Sybase.MultiConexaoSybase;
using ODBCManager = ConexoesDBODBC.Util.ODBCManager;

namespace 꼨
{
    public class 꼨꼪
    {
        #region Membros
        /// <summary>
        /// Read once by BuscarCodigoLoteArquivo and sent unchanged with every InserirIntervalo
        /// call.
        /// </summary>
        private long _codigoLoteArquivo;
        /// <summary>
        /// Sheet count sent with every launch, detail and interval insert. 꽀 loads it from the
        /// database unless desconsiderarImpressao is true; 꽫(long) and ReconfigurarTabela overwrite
        /// it.
        /// </summary>
        private long _quantidadeFolhasPDF;
        /// <summary>
        /// Taken from the first row matched in ValidarAssinante. ReconfigurarTabela copies it into
        /// _quantidadeFolhasPDF before the second set of detail rows is written.
        /// </summary>
        private long _quantidadeFolhasAssinante;
        /// <summary>
        /// Comes from 꼴꼻.꼻() and stays fixed after 꽀 sets it. The Obter* helpers and the row
        /// builders compare it with _codigoMenorFolha.
        /// </summary>
        private long _codigoMaiorFolha;
        /// <summary>
        /// Is 0 when no _configuraAssinante exists. ValidarAssinante can replace it with the
        /// matched subscriber's code, which changes the later 꽀 check.
        /// </summary>
        private long _codigoMenorFolha;
        /// <summary>
        /// Counter read from the database and advanced in AdicionarTabela before it is stamped on
        /// each row, so the first row gets the stored value plus one.
        /// </summary>
        private long _codigoLoteArquivoNomeado;
        /// <summary>
        /// Advanced together with _codigoLoteArquivoNomeado in AdicionarTabela, but only for some
        /// row types. The two counters therefore drift apart as rows are added.
        /// </summary>
        private long _codigoLoteMao;
        /// <summary>
        /// Key argument of nearly every query and insert here. 꽀 resolves it through the public
        /// 꽀(꼨꾕, MultiConexaoSybase) before anything else uses it.
        /// </summary>
        private long _codigoLoteImpressao;
        /// <summary>
        /// Unlike the other counters it is never read from the database. It starts at 0 on a new
        /// instance, is not reset between calls, and InserirIntervalo advances it before each
        /// insert.
        /// </summary>
        private long _codigoLoteIntervalo;
        /// <summary>
        /// Advanced before each launch insert, so the first launch written by a new instance
        /// carries 1. It is never reset.
        /// </summary>
        private long _sequencialLancamento;
        /// <summary>
        /// Advanced before each detail insert. ReconfigurarTabela sets it back to 0, so the second
        /// set of detail rows counts again from 1.
        /// </summary>
        private long _sequencialDetalhe;
        /// <summary>
        /// Holds the subscriber code from the first row ValidarAssinante found.
        /// BuscarCodigoMenorFolha and ReconfigurarTabela use it.
        /// </summary>
        private long _codigoAssinanteConfigurado;
        private long _codigoMovimentacao;
        private long _valorLoteArquivoNomeado;
        private long _numeroVolumeLoteImpressao;
        /// <summary>
        /// True when 꼴꼻.꾉() returns 2. It decides which rows get lot rows and interval rows, and
        /// the default folha codes in AdicionarTabela.
        /// </summary>
        private bool _digitalizar;
        /// <summary>
        /// Filled from _configuraAssinante only while _podeSetarQuantidadeFolhas is true. The short
        /// path is kept only when this is true.
        /// </summary>
        private bool _possuiPagina;
        /// <summary>
        /// Short-path flag. It becomes true only where 꽀 first computes it. Every later step can
        /// only clear it, and it decides whether detail and interval rows are written.
        /// </summary>
        private bool _apenasAdicionarMovimentacao;
        /// <summary>
        /// Set once AdicionarMovimentacao has finished its inserts. The public 꼻() exposes it.
        /// </summary>
        private bool _movimentacaoAdicionada;
        /// <summary>
        /// True when loteArquivo.꼨() is 1. It is passed to _lma.꽀(bool) and chooses launch type 72
        /// rather than 68 in InserirLoteArquivoNomeado.
        /// </summary>
        private bool _podeAssinar;
        /// <summary>
        /// True only when _configuraAssinante was created in 꽀. Every helper that reads
        /// _configuraAssinante checks it first, so with no subscriber setup those helpers return 0
        /// or a constant and never touch the null field.
        /// </summary>
        private bool _podeSetarQuantidadeFolhas;
        private string _docIdentificacao;
        private string _codigoAssinatura;
        /// <summary>
        /// With _lma.꾅() true it is set from _digitalizar, otherwise it is fixed. AdicionarTabela
        /// compares it with a.gv.꽍꼧() to choose how the counters advance, and AdicionarMovimentacao
        /// uses it to choose between one row and all rows.
        /// </summary>
        private string _tipoImpressao;
        private double _valorTotalizadorMoedaEstrangeira;
        private double _valorMoedaConfigurada;
        private double _valorMoedaConfiguradaCusReal;
        private double _moedaUtilizada;
        private double _valorMoedaAdicional;
        /// <summary>
        /// A value of 1 against any other value reverses which folha code and which constant string
        /// go to which row field in AdicionarTabela, ValidarAssinante, ReconfigurarTabela and
        /// ObterTipoImpressao.
        /// </summary>
        private long _tipoMoedaConfigurada;
        private double? _custoReal;
        private int _numeroQuantidadeCO;
        private DateTime _dataSistema;
        /// <summary>
        /// Never below 1 after 꽀 sets it, because non-positive input is replaced.
        /// </summary>
        private int _volumeAConfigurar;
        private string _nomeTabelaPreco;        
        

        private 꼨꾕 _loteArquivo;
        private ConteudoTransacao _servicoOrigem;
        private MultiConexaoSybase _multiConexao;
        private 꼨꽉 _configuraAssinante;

        private 꼨꼧 _lma;

        private 꼨꽔 _lmi;

        /// <summary>
        /// A new instance is made on each call to 꽀, using the current lot code, movement code and
        /// connection. Its results decide the larger folha code, _digitalizar and the short-path
        /// checks.
        /// </summary>
        public 꼨꽨 꼴꼻;


        // Lista de 꼨꽚 que serão processadas
        public List<꼨꽚> 꼴꼨 = new List<꼨꽚>();
#endregion


#region Métodos
        /// <summary>
        /// Faz as configurações pertinentes para o processamento de um movimentação, preenche a lista de tabelas que serão processadas pelo método ProcessarTabelas
        /// </summary>
        public void 꽀(꼨꾕 loteArquivo, ConteudoTransacao javaEnviaLoteArquivo, 꼨꼧 lma, 꼨꽔 lmi, MultiConexaoSybase multiConexao, bool desconsiderarImpressao, bool forcarConfiguracaoJavaProcess, int volumeAConfigurar)
        {
            // Without this Clear, rows built by an earlier call on the same instance stay in the
            // list. New rows are then appended after them and processed together.
            if (desconsiderarImpressao) 꼴꼨.Clear();
            this._loteArquivo = loteArquivo;
            this._servicoOrigem = javaEnviaLoteArquivo;
            this._lma = lma;
            this._lmi = lmi;
            this._multiConexao = multiConexao;
            // Must be set before _lma.꽀(this._podeAssinar) below, which reads it to get
            // _dataSistema.
            this._podeAssinar = loteArquivo.꼨() == 1;
            // When the lot string is shorter than 14 characters, the helper returns
            // loteArquivo.꽀(). In that case the lot code equals _codigoMovimentacao set on the
            // next line.
            this._codigoLoteImpressao = this.꽀(loteArquivo, this._multiConexao);
            this._codigoMovimentacao = loteArquivo.꽀();
            // The value is cast to int before it is stored in a long field.
            // SubstituirVariaveisEntrega uses it to pick the envelope model code and the text
            // branch.
            this._numeroVolumeLoteImpressao = (int)this._lma.꼥();
            this._codigoAssinatura = this._lma.꽿();
            this._tipoMoedaConfigurada = this._lma.꼹();
            this._valorMoedaConfigurada = this._lma.꽀();
            this._dataSistema = this._lma.꽀(this._podeAssinar);
            this._valorLoteArquivoNomeado = loteArquivo.꽫();
            this._nomeTabelaPreco = this._lma.꽷();
            this._custoReal = this._lma.꼻();
            this._numeroQuantidadeCO = this._lma.꼨();
            // Clamps the volume so that 0 or -3 become 1 while 4 stays 4. InserirLancamento binds
            // the result.
            this._volumeAConfigurar = (volumeAConfigurar > 0) ? volumeAConfigurar : 1;            
            this._docIdentificacao = this._lma.꽒();
            string codigoServico = this._lma.꾈();
            // The comparison ignores case, so the service code matches the returned string in any
            // casing.
            bool servicoDiferenciado = codigoServico.Equals(a.gv.꽏꾏(), StringComparison.OrdinalIgnoreCase);

            // If 꼴꼻.꾅() below returns false, lmi.꽫(0) also runs. For a differentiated service, 0
            // is then the last value passed to lmi.
            if (servicoDiferenciado) lmi.꽫(5);


            // Must follow the lot-code lookup because the constructor takes _codigoLoteImpressao.
            // Later calls on 꼴꼻 feed _codigoMaiorFolha, _digitalizar and the 꽀 check.
            this.꼴꼻 = new 꼨꽨(_codigoLoteImpressao, _codigoMovimentacao, multiConexao, _valorLoteArquivoNomeado);
            if (!꼴꼻.꾅())
            {
                lmi.꽫(0);
            }            

            // Used only for the tabelaPrecoConfigurada check further down.
            꼨꽠 tabelaPreco = new 꼨꽠();
            // _configuraAssinante is created only here. When either condition fails,
            // _podeSetarQuantidadeFolhas stays false, which makes ObterCodigoMenorFolha return 0
            // and keeps every Obter* helper from reading the null field.
            if (꼴꼻.꽀() && this._lma.꾊())
            {
                this._configuraAssinante = new 꼨꽉(this._lma, 꼴꼻, multiConexao);
                this._configuraAssinante.꽀(this._codigoMovimentacao, this._codigoLoteImpressao, 꼴꼻.꽫(), javaEnviaLoteArquivo, _valorLoteArquivoNomeado, lma);
                _podeSetarQuantidadeFolhas = true;
            }
            else
            {
                _podeSetarQuantidadeFolhas = false;
            }

            // The three counter seeds are read before any AdicionarTabela call, because that
            // method advances them. Each lookup reads Rows[0] without counting rows, so an empty
            // result throws there.
            this._codigoLoteArquivo = BuscarCodigoLoteArquivo();
            this._codigoLoteMao = BuscarCodigoLoteMao();
            this._codigoLoteArquivoNomeado = BuscarCodigoLoteArquivoNomeado();
            // When desconsiderarImpressao is true, the sheet count keeps its previous value: 0 on
            // a new instance, or whatever 꽫(long) set.
            if (!desconsiderarImpressao) this._quantidadeFolhasPDF = BuscarQuantidadeFolhasPDF();
            this._codigoMaiorFolha = ObterCodigoMaiorFolha();
            // Runs after _podeSetarQuantidadeFolhas is set. Without a subscriber setup it gives 0,
            // and the 꽀 check below then fails because it needs both codes above 0.
            this._codigoMenorFolha = ObterCodigoMenorFolha();
            this._digitalizar = 꼴꼻.꾉() == 2;
            // Example: a larger code of 10 and a smaller code of 4 pass the first three tests. A
            // smaller code of 0, or 10 and 10, fail, and the short path is then off from the
            // start.
            bool apenasAdicionarMovimentacao = 꽀(_codigoMaiorFolha, _codigoMenorFolha, _codigoMovimentacao, _dataSistema);
            bool apenasAdicionarMovimentacaoLMA = _lma.꽀(_codigoMovimentacao, _valorLoteArquivoNomeado, _dataSistema);
            bool migradoParaCampoINE786 = _lma.꽄();
            bool digitalizarCopiaSimples = _lma.꽀(_codigoMovimentacao, javaEnviaLoteArquivo, multiConexao);
            bool digitalizarNormal = _lma.꼵();
            bool lmiAtivo = _lma.꼠();
            bool apontadorAtivo = 꼴꼻.꽰();
            bool tabelaPrecoConfigurada = tabelaPreco.꽫(_codigoMovimentacao, javaEnviaLoteArquivo, multiConexao);
            // Applies only when 꼴꼻.꽰() is true and _lma.꼠() is false, and then also requires
            // _lma.꼰().
            bool exigeValidacaoAmbulante = apontadorAtivo && !lmiAtivo && _lma.꼰();
            bool tentativaReenvio = _lma.꽪();
            bool digitalizarCertificado = _lma.꾃();
            bool digitalizarAR = _lma.꽩();
            bool entregaDomingo = _lma.꼱();
            bool digitalizarECT = _lma.꽀(_codigoMovimentacao, _lma.꽿(), multiConexao);

            // True only when all eight blocking conditions are false. The digitalizarNormal term
            // blocks only together with an active 꼴꼻.꽰() and an inactive _lma.꼠().
            bool semRestricoes =
                !migradoParaCampoINE786 &&
                !digitalizarCopiaSimples &&
                !(digitalizarNormal && !lmiAtivo && apontadorAtivo) &&
                !tabelaPrecoConfigurada &&
                !exigeValidacaoAmbulante &&
                !tentativaReenvio &&
                !digitalizarCertificado &&
                !digitalizarAR;

            // All four leading conditions are required. When desconsiderarImpressao is true, the
            // semRestricoes, entregaDomingo and digitalizarECT tests are skipped, but a
            // differentiated service or forcarConfiguracaoJavaProcess false still blocks the short
            // path.
            _apenasAdicionarMovimentacao = !servicoDiferenciado
                && apenasAdicionarMovimentacao
                && apenasAdicionarMovimentacaoLMA
                && forcarConfiguracaoJavaProcess
                && ((semRestricoes && entregaDomingo && !(digitalizarECT && apontadorAtivo)) || desconsiderarImpressao);

            // Chooses between two row sets. The true branch builds types 1 and 2 plus types 3 to 5
            // when their amounts are above zero. The false branch builds exactly two rows, which
            // ProcessarTabelas then addresses as [0] and [1].
            if (_lma.꾅())
            {
                _valorTotalizadorMoedaEstrangeira = _lma.꽫();
                _valorMoedaConfiguradaCusReal = _lma.꽇();
                _moedaUtilizada = _lma.꽋();
                _valorMoedaAdicional = _lma.꽰();
                _tipoImpressao = _digitalizar ? a.gv.꽍꼧() : a.gv.꽟꾒();

                // The first check asks _configuraAssinante about the lot. The retry below runs
                // only when there is still no page and lmi.꼻() is above 0, and it passes lmi's
                // values.
                if (_podeSetarQuantidadeFolhas)
                {
                    _possuiPagina = _configuraAssinante.꽫(_codigoLoteImpressao);
                }

                if (_podeSetarQuantidadeFolhas && !_possuiPagina && lmi.꼻() > 0)
                {
                    _possuiPagina = _configuraAssinante.꽀(_codigoLoteImpressao, lmi.꼻(), lmi.꽫());
                }

                // Types 1 and 2 are always added first, so [0] is type 1 and [1] is type 2.
                // Optional types follow in the order 4, 3, 5.
                AdicionarTabela(_valorMoedaConfigurada, 1);
                AdicionarTabela(_valorTotalizadorMoedaEstrangeira, 2);

                // These codes are read before the optional rows are added. They are 0 when
                // _podeSetarQuantidadeFolhas is false, and that alone turns the short path off
                // below.
                long codigoTipo4 = ObterCodigoPorTipo(4);
                long codigoTipo3 = ObterCodigoPorTipo(3);
                long codigoTipo5 = ObterCodigoPorTipo(5);

                if (_valorMoedaConfiguradaCusReal > 0) AdicionarTabela(_valorMoedaConfiguradaCusReal, 4);
                if (_moedaUtilizada > 0) AdicionarTabela(_moedaUtilizada, 3);
                if (_valorMoedaAdicional > 0) AdicionarTabela(_valorMoedaAdicional, 5);

                // The short path stays on only if a page was found above.
                if (_apenasAdicionarMovimentacao) _apenasAdicionarMovimentacao = _possuiPagina;

                // Setting false when the flag is already false changes nothing, so in effect the
                // short path survives only when the type 3, 4 and 5 codes are all non-zero.
                // Example: codes 7, 0 and 9 turn it off.
                if ((_apenasAdicionarMovimentacao && codigoTipo4 == 0) || codigoTipo3 == 0 || codigoTipo5 == 0)
                {
                    _apenasAdicionarMovimentacao = false;
                }
            }
            else
            {
                // In two-row mode both rows carry the same amount, _valorMoedaConfigurada. Only
                // the type (1 or 2) differs, which changes the folha codes and the counter steps
                // in AdicionarTabela.
                _tipoImpressao = a.gv.꽍꼧();
                AdicionarTabela(_valorMoedaConfigurada, 1);
                AdicionarTabela(_valorMoedaConfigurada, 2);
            }

            // When the short path is on outside validation mode, the movement rows are written
            // before the price rows are processed. In validation mode, `ValidarTabelas` writes them.
            if (_apenasAdicionarMovimentacao && !_lma.꽩()) AdicionarMovimentacao();

            // ValidarTabelas may clear the short path before ProcessarTabelas runs last, and
            // ProcessarTabelas decides its detail and interval inserts from that flag.
            if (_lma.꽩()) ValidarTabelas();

            ProcessarTabelas(desconsiderarImpressao);
        }

        /// <summary>
        /// Builds one 꼨꽚 for row type multiplo, stamps the current counters and text on it, and
        /// appends it to 꼴꼨. Each call moves the counters, so calls must follow the order 꽀 uses.
        /// </summary>
        private void AdicionarTabela(double valorTotalizadorMoedaEstrangeiraConfigurada, long multiplo)
        {
            꼨꽚 objTabelaPreco = new 꼨꽚();

            // In the extended mode the code, value, text, layout and type string come from the
            // Obter* helpers keyed by multiplo. With no subscriber setup those helpers return 0 or
            // constants.
            if (_lma.꾅())
            {
                objTabelaPreco.꼻(this.ObterCodigoPorTipo(multiplo));
                objTabelaPreco.꾈(this.ObterValorAssinante(multiplo));
                objTabelaPreco.꽀(this.ObterTextoAssinante(multiplo));
                objTabelaPreco.꽫(this.ObterLeiaute(multiplo));
                objTabelaPreco.꼻(this.ObterTipoImpressao(multiplo));
                // Each of the two folha fields keeps its current value only when the row's 꽰()
                // equals the matching constant. Otherwise it becomes _codigoMaiorFolha when
                // _digitalizar is true, or 0.
                objTabelaPreco.꼨(objTabelaPreco.꽰() == a.gv.꽟꽞() ? objTabelaPreco.꼨() : _digitalizar ? _codigoMaiorFolha : 0);
                objTabelaPreco.꽒(objTabelaPreco.꽰() == a.gv.꽍꽪() ? objTabelaPreco.꼨() : _digitalizar ? _codigoMaiorFolha : 0);                
            }
            else
            {
                // Type 1 gets the larger folha code and every other type the smaller. The next two
                // lines order the pair by _tipoMoedaConfigurada. Example with 10 and 4: type 1
                // puts 10 in 꼨 and 4 in 꽒, and any other value reverses them.
                objTabelaPreco.꼻((multiplo == 1) ? _codigoMaiorFolha : _codigoMenorFolha);
                objTabelaPreco.꼨((_tipoMoedaConfigurada == 1) ? _codigoMaiorFolha : _codigoMenorFolha);
                objTabelaPreco.꽒((_tipoMoedaConfigurada == 1) ? _codigoMenorFolha : _codigoMaiorFolha);
                objTabelaPreco.꾈(this.ObterValorAssinante(multiplo));
                objTabelaPreco.꽀(this.ObterTextoAssinante(multiplo));
                objTabelaPreco.꽫(this.ObterLeiaute(multiplo));
                // Picks the row's type string by testing whether 꼨() holds the larger folha code,
                // and the constant chosen for each outcome is swapped by _tipoMoedaConfigurada.
                if (_tipoMoedaConfigurada == 1)
                {
                    objTabelaPreco.꼻(objTabelaPreco.꼨() == _codigoMaiorFolha ? a.gv.꽟꽞() : a.gv.꽍꽪());
                }
                else
                {
                    objTabelaPreco.꼻(objTabelaPreco.꼨() == _codigoMaiorFolha ? a.gv.꽍꽪() : a.gv.꽟꽞());
                }
            }

            // Counter steps with seeds 100 and 200. When the print type equals a.gv.꽍꼧(), rows of
            // type 1 and 2 both get 101 and 201, because type 2 does not advance. In the other
            // case they get 101/201 and 101/202, because every row advances the named counter.
            if (_tipoImpressao == a.gv.꽍꼧())
            {
                if (multiplo != 2)
                {
                    _codigoLoteMao++;
                    _codigoLoteArquivoNomeado++;
                }
            }
            else
            {
                if (multiplo == 1)
                {
                    _codigoLoteMao++;
                }
                _codigoLoteArquivoNomeado++;
            }

            // The values are stamped after the increments, so a row never reuses the seed value
            // read from the database.
            objTabelaPreco.꽀(_codigoLoteMao);
            objTabelaPreco.꽫(_codigoLoteArquivoNomeado);
            objTabelaPreco.꽷(multiplo);
            objTabelaPreco.꽀(valorTotalizadorMoedaEstrangeiraConfigurada);
            objTabelaPreco.꽰(_valorLoteArquivoNomeado);
            // The envelope text is appended first. SubstituirVariaveis then also replaces
            // placeholders that came in with the envelope template.
            this.SubstituirVariaveisEntrega(objTabelaPreco);
            this.SubstituirVariaveis(objTabelaPreco);
            꼴꼨.Add(objTabelaPreco);
        }

        /// <summary>
        /// Writes lot rows for the rows already built and marks the movement as added. It then
        /// passes all rows to 꼨꽓 when 꼴꼻.꾈() is true and 꼴꼻.꾉() is not 2.
        /// </summary>
        private void AdicionarMovimentacao()
        {
            // When not digitizing, only row 0 gets a lot row here, whichever branch follows.
            if (!_digitalizar) this.InserirLoteMao(꼴꼨[0]);
            // The single-row branch applies only to a.gv.꽍꼧() print type without digitizing. Every
            // other case walks all rows and gives each one a named-file row.
            if (_tipoImpressao == a.gv.꽍꼧() && !_digitalizar)
            {
                _lmi.꽀(꼴꼨[0]);
                this.InserirLoteArquivoNomeado(꼴꼨[0]);
            }
            else
            {
                foreach (var objTabelaPreco in 꼴꼨)
                {
                    if (_digitalizar)
                    {
                        // While digitizing, rows whose 꾅() is 1 get no lot row, no lmi call and no
                        // named-file row.
                        if (objTabelaPreco.꾅() == 1) continue;
                        this.InserirLoteMao(objTabelaPreco);
                    }
                    _lmi.꽀(objTabelaPreco);
                    this.InserirLoteArquivoNomeado(objTabelaPreco);
                }
            }
            // Set before the 꼨꽓 call, so 꼻() reports true even if that later step throws.
            _movimentacaoAdicionada = true;
            
            if (꼴꼻.꾈() && 꼴꼻.꾉() != 2)
            {
                꼨꽓 chamaFimAssinatura = new 꼨꽓(_servicoOrigem, _codigoLoteImpressao, 꼴꼻.꽫(), _multiConexao);
                chamaFimAssinatura.꽀(꼴꼨, _tipoImpressao);
            }
        }

        /// <summary>
        /// Stops at the first row that fails ValidarAssinante, and later rows are left unchecked.
        /// Because a failure also clears the short path, AdicionarMovimentacao runs here only when
        /// every row passed.
        /// </summary>
        private void ValidarTabelas()
        {
            foreach (var objTabelaPreco in 꼴꼨)
            {
                if (!this.ValidarAssinante(objTabelaPreco))
                {
                    return;
                }
            }

            if (_apenasAdicionarMovimentacao) this.AdicionarMovimentacao();
        }

        /// <summary>
        /// Looks up the configured subscriber for this row. On a match, it reloads the subscriber's
        /// smaller sheet and keeps the short path only if it still holds with that subscriber. With
        /// no match, the short path is turned off.
        /// </summary>
        private bool ValidarAssinante(꼨꽚 objTabelaPreco)
        {
            StringBuilder stmt = new StringBuilder();
            // Two-way choice by _tipoMoedaConfigurada. It is bound as an argument of the
            // subscriber query below.
            string codigoMoedaConfigurada = _tipoMoedaConfigurada == 1 ? a.gv.꽍꽪() : a.gv.꽟꽞();

            stmt.Append(a.gv.꽟꼧());
            stmt.Append(a.gv.꽟꽝());
            stmt.Append(a.gv.꽟꼜());
            stmt.Append(a.gv.꽟꽠());
            stmt.Append(a.gv.꽟꼽());
            stmt.Append(a.gv.꽟꼡());
            stmt.Append(a.gv.꽟꼯());
            stmt.Append(a.gv.꽟꼿());
            stmt.Append(a.gv.꽟꽔());
            stmt.Append(a.gv.꽟꽉());
            stmt.Append(a.gv.꽟꼷());
            stmt.Append(a.gv.꽟꼼());
            stmt.Append(a.gv.꽟꽚());
            stmt.Append(a.gv.꽟꼪());

            // All values are bound as named arguments. The date is formatted with the same format
            // string used by the launch insert.
            ODBCManager odbcObj = new ODBCManager();
            odbcObj.CommandModel = stmt.ToString();
            odbcObj.TableName = a.gv.꾑꾉();
            odbcObj.AddArgumentsValue(a.gv.꼱꾓(), _codigoLoteImpressao.ToString());
            odbcObj.AddArgumentsValue(a.gv.꽷(), _codigoMovimentacao.ToString());
            odbcObj.AddArgumentsValue(a.gv.꽟꽓(), _dataSistema.ToString(a.gv.꼻꽕()));
            odbcObj.AddArgumentsValue(a.gv.꼪(), _valorMoedaConfigurada);
            odbcObj.AddArgumentsValue(a.gv.꽼꾍(), _codigoAssinatura.ToString());
            odbcObj.AddArgumentsValue(a.gv.꽟꽨(), codigoMoedaConfigurada);
            odbcObj.AddArgumentsValue(a.gv.꽏꽇(), objTabelaPreco.꾉().ToString());

            using (DataTable dtable = _multiConexao.GetDataTable(odbcObj, true))
            {
                if (dtable.Rows.Count > 0)
                {
                    // Only the first returned row is used. Any further matches are ignored.
                    _codigoAssinanteConfigurado = Convert.ToInt64(dtable.Rows[0][a.gv.꽏꽇()]);
                    _quantidadeFolhasAssinante = Convert.ToInt64(dtable.Rows[0][a.gv.꾊꽀()]);
                    // Replaces the shared smaller folha code, so later rows and the recheck below
                    // use the subscriber's code.
                    _codigoMenorFolha = this.BuscarCodigoMenorFolha(_codigoAssinanteConfigurado);
                    objTabelaPreco.꽀(a.gv.꽟꽅());

                    // _tipoMoedaConfigurada 1 puts the subscriber's smaller code in 꽒, otherwise
                    // in 꼨. In both cases rows whose 꾅() is 1 get the larger code through 꼻.
                    if (_tipoMoedaConfigurada == 1)
                    {
                        objTabelaPreco.꼻(objTabelaPreco.꾅() == 1 ? _codigoMaiorFolha : _codigoMenorFolha);
                        objTabelaPreco.꽒(this.BuscarCodigoMenorFolha(_codigoAssinanteConfigurado));
                    }
                    else
                    {
                        objTabelaPreco.꼻(objTabelaPreco.꾅() == 1 ? _codigoMaiorFolha : _codigoMenorFolha);
                        objTabelaPreco.꼨(this.BuscarCodigoMenorFolha(_codigoAssinanteConfigurado));
                    }

                    // The first test is repeated with the new smaller code. Example: if the
                    // subscriber's code equals the larger code, or is 0, the result is false and
                    // the short path ends.
                    bool valido = this.꽀(_codigoMaiorFolha, _codigoMenorFolha, _codigoMovimentacao, _dataSistema)
                        && _lma.꽀(_codigoMovimentacao, _codigoAssinanteConfigurado, _dataSistema)
                        && _lma.꽀(_codigoMovimentacao, _valorLoteArquivoNomeado, _dataSistema);
                    _apenasAdicionarMovimentacao = _apenasAdicionarMovimentacao && valido;
                    return valido;
                }

                // With no matching subscriber the short path is cleared and ValidarTabelas stops
                // at this row.
                _apenasAdicionarMovimentacao = false;
                return false;
            }
        }

        /// <summary>
        /// Prepares a row for the second detail pass in two-row mode. It swaps which rows get the
        /// larger folha code and switches the type string. It always returns true.
        /// </summary>
        private bool ReconfigurarTabela(꼨꽚 objTabelaPreco)
        {
            // From here on, later inserts carry the subscriber's sheet count, and detail sequences
            // restart at 1.
            _quantidadeFolhasPDF = _quantidadeFolhasAssinante;
            _sequencialDetalhe = 0;

            if (_tipoMoedaConfigurada == 1)
            {
                // Here rows whose 꾅() is 2 get the larger code, which is the opposite of
                // ValidarAssinante, where 꾅() of 1 did.
                objTabelaPreco.꼻(objTabelaPreco.꾅() == 2 ? _codigoMaiorFolha : _codigoMenorFolha);
                objTabelaPreco.꽒(this.BuscarCodigoMenorFolha(_codigoAssinanteConfigurado));
                // A row with a.gv.꽟꽞() becomes a.gv.꽍꽪(), and any other value becomes a.gv.꽟꽞().
                objTabelaPreco.꼻(objTabelaPreco.꽰() == a.gv.꽟꽞() ? a.gv.꽍꽪() : a.gv.꽟꽞());
            }
            else
            {
                objTabelaPreco.꼻(objTabelaPreco.꾅() == 2 ? _codigoMaiorFolha : _codigoMenorFolha);
                objTabelaPreco.꼨(this.BuscarCodigoMenorFolha(_codigoAssinanteConfigurado));
                objTabelaPreco.꼻(objTabelaPreco.꽰() == a.gv.꽟꽞() ? a.gv.꽍꽪() : a.gv.꽟꽞());
            }

            return true;
        }

        /// <summary>
        /// Looks up the subscriber's smaller folha code for this lot and movement.
        /// </summary>
        private long BuscarCodigoMenorFolha(long codigoAssinante)
        {
            StringBuilder stmt = new StringBuilder();
            stmt.Append(a.gv.꽟꽧());
            stmt.Append(a.gv.꽟꾁());
            stmt.Append(a.gv.꽟꼭());

            ODBCManager odbcObj = new ODBCManager();
            odbcObj.CommandModel = stmt.ToString();
            odbcObj.TableName = a.gv.꼱꾅();
            odbcObj.AddArgumentsValue(a.gv.꽷(), _codigoLoteImpressao.ToString());
            odbcObj.AddArgumentsValue(a.gv.꼱꼲(), _codigoMovimentacao.ToString());
            odbcObj.AddArgumentsValue(a.gv.꽏꽇(), codigoAssinante.ToString());

            using (DataTable dtable = _multiConexao.GetDataTable(odbcObj, true))
            {
                if (dtable.Rows.Count > 0)
                {
                    return Convert.ToInt64(dtable.Rows[0][a.gv.꽏꾊()]);
                }

                // A missing row gives 0. Used as the smaller code, 0 fails the 꽀 check, which
                // needs both codes above 0.
                return 0;
            }
        }

        /// <summary>
        /// Inserts one lot row with the lot code, the row's 꽀() value and the current print type.
        /// </summary>
        private void InserirLoteMao(꼨꽚 objTabelaPreco)
        {
            string tableName = a.gv.꽟꼛();

            StringBuilder stmt = new StringBuilder();
            stmt.Append(a.gv.꽷꼘() + tableName + a.gv.꽟꼸());
            stmt.Append(a.gv.꽟꾆());

            ODBCManager odbcObj = new ODBCManager();
            odbcObj.CommandModel = stmt.ToString();
            odbcObj.TableName = tableName;

            odbcObj.AddArgumentsValue(a.gv.꽷(), _codigoLoteImpressao.ToString());
            odbcObj.AddArgumentsValue(a.gv.꽟꽁(), objTabelaPreco.꽀().ToString());
            odbcObj.AddArgumentsValue(a.gv.꾅꽊(), _tipoImpressao.ToString());

            ((ConexaoDBODBC)_multiConexao).ExecuteCommand(odbcObj, true);
        }

        /// <summary>
        /// Inserts one named-file row that carries the row's counters, codes, text and the system
        /// date.
        /// </summary>
        private void InserirLoteArquivoNomeado(꼨꽚 objTabelaPreco)
        {
            int tipoLancamento;
            string tableName = a.gv.꽟꽳();

            StringBuilder stmt = new StringBuilder();
            stmt.Append(a.gv.꽷꼘() + tableName + a.gv.꽟꽛());
            stmt.Append(a.gv.꽟꽑());

            ODBCManager odbcObj = new ODBCManager();
            odbcObj.CommandModel = stmt.ToString();
            odbcObj.TableName = tableName;

            // 72 when _podeAssinar is true, else 68.
            tipoLancamento = _podeAssinar ? 72 : 68;

            odbcObj.AddArgumentsValue(a.gv.꽷(), _codigoLoteImpressao.ToString());
            odbcObj.AddArgumentsValue(a.gv.꾊꽜(), objTabelaPreco.꽫().ToString());
            odbcObj.AddArgumentsValue(a.gv.꽟꽂(), _dataSistema.ToString(a.gv.꼻꽕()));
            odbcObj.AddArgumentsValue(a.gv.꽟꾄(), objTabelaPreco.꼻());
            odbcObj.AddArgumentsValue(a.gv.꾊꽹(), _codigoMovimentacao.ToString());
            odbcObj.AddArgumentsValue(a.gv.꽟꼬(), objTabelaPreco.꽷().ToString());
            odbcObj.AddArgumentsValue(a.gv.꽟꽭(), objTabelaPreco.꽇().ToString());
            odbcObj.AddArgumentsValue(a.gv.꽟꽁(), objTabelaPreco.꽀().ToString());
            odbcObj.AddArgumentsValue(a.gv.꽟꽱(), objTabelaPreco.꽒().ToString());
            odbcObj.AddArgumentsValue(a.gv.꽟꾖(), objTabelaPreco.꾈().ToString());
            odbcObj.AddArgumentsValue(a.gv.꽟꾎(), tipoLancamento.ToString());
            odbcObj.AddArgumentsValue(a.gv.꽟꾌(), global::꼻.꼻꼟.꽮());
                        
            ((ConexaoDBODBC)_multiConexao).ExecuteCommand(odbcObj, true);
        }

        /// <summary>
        /// Writes the launch, detail and interval rows. Nothing is written when
        /// desconsiderarImpressao is true and the short path is off.
        /// </summary>
        private void ProcessarTabelas(bool desconsiderarImpressao)
        {
            if (_lma.꾅())
            {
                // Extended mode: each row gets a launch row unless the print is being skipped.
                // With the short path on, each row also gets a detail row, and while digitizing
                // each row except 꾅() 1 also gets an interval row.
                foreach (var objTabelaPreco in 꼴꼨)
                {
                    if (!desconsiderarImpressao)
                    {
                        this.InserirLancamento(objTabelaPreco);
                    }

                    if (_apenasAdicionarMovimentacao)
                    {
                        this.InserirDetalhe(objTabelaPreco);

                        if (objTabelaPreco.꾅() != 1 && _digitalizar)
                        {
                            this.InserirIntervalo(objTabelaPreco);
                        }
                    }
                }

                // When not digitizing, only row 0 gets an interval row, written after all detail
                // rows.
                if (_apenasAdicionarMovimentacao && !_digitalizar)
                {
                    this.InserirIntervalo(꼴꼨[0]);
                }
            }
            else
            {
                // Two-row mode uses only row 0 for the launch row, and both rows for the detail
                // rows.
                if (!desconsiderarImpressao)
                {
                    this.InserirLancamento(꼴꼨[0]);
                }

                if (_apenasAdicionarMovimentacao)
                {
                    this.InserirDetalhe(꼴꼨[0]);
                    this.InserirDetalhe(꼴꼨[1]);
                    this.InserirIntervalo(꼴꼨[0]);
                }

                // Example with the short path and _lma.꽩() both true: detail sequences 1, 2, then
                // 1, 2 again after the reset, and two interval rows with consecutive interval
                // codes.
                if (_apenasAdicionarMovimentacao && _lma.꽩())
                {
                    foreach (var objTabelaPreco in 꼴꼨)
                    {
                        if (!this.ReconfigurarTabela(objTabelaPreco))
                        {
                            return;
                        }
                    }

                    this.InserirDetalhe(꼴꼨[0]);
                    this.InserirDetalhe(꼴꼨[1]);
                    this.InserirIntervalo(꼴꼨[0]);
                }
            }
        }

        /// <summary>
        /// Inserts one launch row for a 꼨꽚, combining the row's values with values kept on this
        /// instance from _lma and _lmi.
        /// </summary>
        private void InserirLancamento(꼨꽚 objTabelaPreco)
        {
            // Two-way choice by _lma.꼹(), bound with the same argument name that ValidarAssinante
            // uses.
            string codigoMoedaConfigurada = _lma.꼹() == 1 ? a.gv.꽟꽞() : a.gv.꽍꽪();
            string tableName = a.gv.꾑꾉();

            StringBuilder stmt = new StringBuilder();
            stmt.Append(a.gv.꽷꼘() + tableName + a.gv.꽟꼤());
            stmt.Append(a.gv.꽟꽙());

            ODBCManager odbcObj = new ODBCManager();
            odbcObj.CommandModel = stmt.ToString();
            odbcObj.TableName = tableName;

            _sequencialLancamento++;

            odbcObj.AddArgumentsValue(a.gv.꽷(), _codigoMovimentacao.ToString());
            odbcObj.AddArgumentsValue(a.gv.꼱꾓(), _codigoLoteImpressao.ToString());
            odbcObj.AddArgumentsValue(a.gv.꾊꽀(), _quantidadeFolhasPDF.ToString());
            odbcObj.AddArgumentsValue(a.gv.꽟꾀(), _sequencialLancamento.ToString());
            odbcObj.AddArgumentsValue(a.gv.꼦꼢(), _servicoOrigem.꾗꽍.ToString());
            odbcObj.AddArgumentsValue(a.gv.꽟꽓(), _dataSistema.ToString(a.gv.꼻꽕()));
            odbcObj.AddArgumentsValue(a.gv.꽟꽺(), _dataSistema.ToString(a.gv.꼲꼰()));
            odbcObj.AddArgumentsValue(a.gv.꾊꼞(), _numeroVolumeLoteImpressao.ToString());
            odbcObj.AddArgumentsValue(a.gv.꼪(), objTabelaPreco.꼻());
            odbcObj.AddArgumentsValue(a.gv.꽼꾍(), _codigoAssinatura.ToString());
            odbcObj.AddArgumentsValue(a.gv.꼻꽋(), objTabelaPreco.꽋().ToString());
            odbcObj.AddArgumentsValue(a.gv.꽟꼞(), objTabelaPreco.꾅().ToString());
            odbcObj.AddArgumentsValue(a.gv.꽏꽇(), objTabelaPreco.꾉().ToString());
            odbcObj.AddArgumentsValue(a.gv.꽫꽍(), _lmi.꽀().ToString());
            odbcObj.AddArgumentsValue(a.gv.꽟꽨(), codigoMoedaConfigurada);
            odbcObj.AddArgumentsValue(a.gv.꼦꽈(), _lma.꽀((object)_nomeTabelaPreco));
            // ValidarCustoReal gives null unless the table name matches, so a cost value is bound
            // only for that one table name.
            odbcObj.AddArgumentsValue(a.gv.꽟꼢(), _lma.꽀((object)this.ValidarCustoReal(_nomeTabelaPreco, _custoReal)));
            odbcObj.AddArgumentsValue(a.gv.꽟꾏(), _volumeAConfigurar);
            odbcObj.AddArgumentsValue(a.gv.꽟꽈(), _numeroQuantidadeCO.ToString());
            odbcObj.AddArgumentsValue(a.gv.꼦꾏(), _lma.꽀((object)_docIdentificacao));

            ((ConexaoDBODBC)_multiConexao).ExecuteCommand(odbcObj, true);
        }

        /// <summary>
        /// Inserts one detail row for a 꼨꽚. The sequence is advanced first, and the last argument
        /// is always 1.
        /// </summary>
        private void InserirDetalhe(꼨꽚 objTabelaPreco)
        {
            string tableName = a.gv.꽟꾓();

            StringBuilder stmt = new StringBuilder();
            stmt.Append(a.gv.꽷꼘() + tableName + a.gv.꽌꽀());
            stmt.Append(a.gv.꽌꽫());

            ODBCManager odbcObj = new ODBCManager();
            odbcObj.CommandModel = stmt.ToString();
            odbcObj.TableName = tableName;

            _sequencialDetalhe++;

            odbcObj.AddArgumentsValue(a.gv.꽷(), _codigoMovimentacao.ToString());
            odbcObj.AddArgumentsValue(a.gv.꼱꾓(), _codigoLoteImpressao.ToString());
            odbcObj.AddArgumentsValue(a.gv.꾊꽀(), _quantidadeFolhasPDF.ToString());
            odbcObj.AddArgumentsValue(a.gv.꽌꼻(), _sequencialDetalhe.ToString());
            odbcObj.AddArgumentsValue(a.gv.꾊꽜(), objTabelaPreco.꽫().ToString());
            odbcObj.AddArgumentsValue(a.gv.꽟꽁(), objTabelaPreco.꽀().ToString());
            odbcObj.AddArgumentsValue(a.gv.꼪(), objTabelaPreco.꼻());
            odbcObj.AddArgumentsValue(a.gv.꽟꽨(), objTabelaPreco.꽰().ToString());
            odbcObj.AddArgumentsValue(a.gv.꽏꾊(), objTabelaPreco.꼨().ToString());
            odbcObj.AddArgumentsValue(a.gv.꽟꼬(), objTabelaPreco.꽷().ToString());
            odbcObj.AddArgumentsValue(a.gv.꼥꾔(), objTabelaPreco.꽇().ToString());
            odbcObj.AddArgumentsValue(a.gv.꼱꾎(), 1.ToString());

            ((ConexaoDBODBC)_multiConexao).ExecuteCommand(odbcObj, true);
        }

        /// <summary>
        /// Inserts one interval row using the lot file code read at setup and an interval code that
        /// counts up from this instance's own counter.
        /// </summary>
        private void InserirIntervalo(꼨꽚 objTabelaPreco)
        {
            string tableName = a.gv.꽌꼨();
            // Each flag takes a.gv.꽓() only when the related row value is above 0 and the row's
            // type string equals the matching constant. Otherwise it takes a.gv.꼻꽽().
            string tipoMoeda = objTabelaPreco.꽒() > 0 && objTabelaPreco.꽰() == a.gv.꽟꽞() ? a.gv.꽓() : a.gv.꼻꽽();
            string codigoMoedaConfigurada = objTabelaPreco.꾈() > 0 && objTabelaPreco.꽰() == a.gv.꽍꽪() ? a.gv.꽓() : a.gv.꼻꽽();

            StringBuilder stmt = new StringBuilder();
            stmt.Append(a.gv.꽷꼘() + tableName + a.gv.꽌꽒());
            stmt.Append(a.gv.꽌꾈());

            ODBCManager odbcObj = new ODBCManager();
            odbcObj.CommandModel = stmt.ToString();
            odbcObj.TableName = tableName;

            _codigoLoteIntervalo++;

            odbcObj.AddArgumentsValue(a.gv.꽷(), _codigoLoteImpressao.ToString());
            odbcObj.AddArgumentsValue(a.gv.꽌꽷(), _codigoLoteArquivo);
            odbcObj.AddArgumentsValue(a.gv.꽌꽇(), _codigoLoteIntervalo);
            odbcObj.AddArgumentsValue(a.gv.꾊꽀(), _quantidadeFolhasPDF.ToString());
            odbcObj.AddArgumentsValue(a.gv.꾊꽜(), objTabelaPreco.꽫().ToString());
            odbcObj.AddArgumentsValue(a.gv.꽌꽋(), tipoMoeda);
            odbcObj.AddArgumentsValue(a.gv.꽌꽰(), codigoMoedaConfigurada);
            
            ((ConexaoDBODBC)_multiConexao).ExecuteCommand(odbcObj, true);
        }

        /// <summary>
        /// Overrides the sheet count. When 꽀 runs later with desconsiderarImpressao false, it
        /// overwrites this value again from the database.
        /// </summary>
        public void 꽫(long codigo)
        {
            this._quantidadeFolhasPDF = codigo;
        }


        /// <summary>
        /// Uses only its arguments, so it can run before 꽀 fills any fields. A lot string shorter
        /// than 14 characters, such as one of 13, skips the query. No row, or the short case,
        /// returns objLoteArquivo.꽀().
        /// </summary>
        public long 꽀(꼨꾕 objLoteArquivo, MultiConexaoSybase multiConexao)
        {
            if (objLoteArquivo.꼻().Length < 14) return objLoteArquivo.꽀();

            StringBuilder stmt = new StringBuilder();            

            stmt.Append(a.gv.꽌꾅());
            stmt.Append(a.gv.꽌꼲());
            stmt.Append(a.gv.꽌꽿());
            stmt.Append(a.gv.꽌꾉());
            stmt.Append(a.gv.꽌꽄());
            stmt.Append(a.gv.꽌꼵());
            stmt.Append(a.gv.꽌꾐());
            stmt.Append(a.gv.꽌꽪());
            stmt.Append(a.gv.꽌꼰());
            stmt.Append(a.gv.꽌꾃());
            stmt.Append(a.gv.꽌꽩());
            stmt.Append(a.gv.꽌꼠());
            stmt.Append(a.gv.꽌꽍());
            stmt.Append(a.gv.꽌꼴());
            stmt.Append(a.gv.꽌꽗());
            
            ODBCManager odbcObj = new ODBCManager();
            odbcObj.CommandModel = stmt.ToString();
            odbcObj.TableName = a.gv.꾈();


            odbcObj.AddArgumentsValue(a.gv.꽷(), objLoteArquivo.꽀().ToString());

            using (DataTable dtable = multiConexao.GetDataTable(odbcObj, true))
            {
                if (dtable.Rows.Count > 0)
                {
                    return Convert.ToInt64(dtable.Rows[0][a.gv.꼱꾓()]);
                }
            }

            return objLoteArquivo.꽀();
        }

        /// <summary>
        /// Replaces up to six placeholders in the row's text. Each is tested separately, so one
        /// text can hold any mix of them.
        /// </summary>
        private void SubstituirVariaveis(꼨꽚 objTabelaPreco)
        {
            string[] variaveisPadroesEnvelope = { a.gv.꽌꽮(), a.gv.꽌꽣(), a.gv.꽌꽃(), a.gv.꽌꽦(), a.gv.꽌꽎(), a.gv.꽌꽼() };

            string strEnvelope;
            string strValor = objTabelaPreco.꽇();

            // When the text equals a.gv.꽵(), it is replaced by _lma.꼦() and stored before the
            // replacements.
            if (strValor == a.gv.꽵())
            {
                strValor = _lma.꼦();

                objTabelaPreco.꽀(strValor);
            }

            if (strValor.Contains(variaveisPadroesEnvelope[0]))
            {
                strEnvelope = a.gv.꼻꾕() + _dataSistema.ToString(a.gv.꾃꽙());
                strValor = strValor.Replace(variaveisPadroesEnvelope[0], strEnvelope);
            }
            if (strValor.Contains(variaveisPadroesEnvelope[1]))
            {
                strEnvelope = a.gv.꼻꾕() + _dataSistema.ToString(a.gv.꾈꽽());
                strValor = strValor.Replace(variaveisPadroesEnvelope[1], strEnvelope);
            }
            if (strValor.Contains(variaveisPadroesEnvelope[2]))
            {
                // Each of these two placeholders costs a domain lookup per row, using 꽒() or 꾈()
                // as the domain code.
                strEnvelope = a.gv.꼻꾕() + this.BuscarDescricaoDominio(objTabelaPreco.꽒());
                strValor = strValor.Replace(variaveisPadroesEnvelope[2], strEnvelope);
            }
            if (strValor.Contains(variaveisPadroesEnvelope[3]))
            {
                strEnvelope = a.gv.꼻꾕() + this.BuscarDescricaoDominio(objTabelaPreco.꾈());
                strValor = strValor.Replace(variaveisPadroesEnvelope[3], strEnvelope);
            }
            if (strValor.Contains(variaveisPadroesEnvelope[4]))
            {
                strEnvelope = a.gv.꼻꾕() + objTabelaPreco.꼻().ToString(a.gv.꽌꽵());
                strValor = strValor.Replace(variaveisPadroesEnvelope[4], strEnvelope);
            }
            if (strValor.Contains(variaveisPadroesEnvelope[5]))
            {
                // This placeholder gets no separator prefix. AddMonths(-1) keeps the day number
                // where it can and otherwise clamps it, so day 31 becomes the last day of the
                // previous month.
                strEnvelope = _dataSistema.AddMonths(-1).ToString(a.gv.꾃꽙());
                strValor = strValor.Replace(variaveisPadroesEnvelope[5], strEnvelope);
            }

            objTabelaPreco.꽀(strValor);
        }

        /// <summary>
        /// Fetches an envelope template, fills its eight placeholders and appends the result to the
        /// row's text.
        /// </summary>
        private void SubstituirVariaveisEntrega(꼨꽚 objTabelaPreco)
        {
            long codigoDominio;
            long classificacaoLocalEntrega;
            long codigoEntregador;
            long codigoModelo;

            string[] variaveisPadroesEnvelope = { a.gv.꽌꼹(), a.gv.꽌꼺(), a.gv.꽌꼥(), a.gv.꽌꼦(), a.gv.꽌꽆(), a.gv.꽌꽏(), a.gv.꽌꾑(), a.gv.꽌꼱() };
            string tempVariavel;
            string tempValor = a.gv.꽵();
            long origemEntrega = objTabelaPreco.꾅();

            // Example: 꾅() of 4 with volume 6 gives model 106, and any other volume gives 107. A
            // 꾅() outside 3 to 5 uses the volume number itself as the model code.
            switch (origemEntrega)
            {
                case 3:
                    codigoModelo = _numeroVolumeLoteImpressao == 6 ? 116 : 117;
                    break;
                case 4:
                    codigoModelo = _numeroVolumeLoteImpressao == 6 ? 106 : 107;
                    break;
                case 5:
                    codigoModelo = _numeroVolumeLoteImpressao == 6 ? 126 : 127;
                    break;
                default:
                    codigoModelo = _numeroVolumeLoteImpressao;
                    break;
            }

            tempVariavel = this.BuscarModeloEnvelope(codigoModelo);

            if (tempVariavel.Contains(variaveisPadroesEnvelope[0]))
            {
                string textoServico = _servicoOrigem.꾗꽮.꾗꽣.ToString();
                // Nested values may be null. The null-conditional chain turns a null value into an
                // empty string, so Concatenar skips it as blank.
                string valorPrincipal = _servicoOrigem.꾗꽮.꾗꽎.꾗꽯?.ToString() ?? string.Empty;
                string valorEndereco01 = _servicoOrigem.꾗꽮.꾗꽎.꾗꼚?.꾗꼟?.ToString() ?? string.Empty;
                string valorEndereco02 = _servicoOrigem.꾗꽮.꾗꽎.꾗꼚?.꾗꾒?.ToString() ?? string.Empty;
                string valorAlternativo01 = _servicoOrigem.꾗꽮.꾗꽎.꾗꽜?.꾗꼡?.ToString() ?? string.Empty;
                string valorAlternativo02 = _servicoOrigem.꾗꽮.꾗꽎.꾗꽜?.꾗꼯?.ToString() ?? string.Empty;
                string valorContato01 = _servicoOrigem.꾗꽮.꾗꽎.꾗꽸?.꾗꽊?.ToString() ?? string.Empty;
                string valorContato02 = _servicoOrigem.꾗꽮.꾗꽎.꾗꽸?.꾗꽲?.ToString() ?? string.Empty;
                string valorAdicional = _servicoOrigem.꾗꽮.꾗꽎.꾗꼣?.ToString() ?? string.Empty;
                string valorInformado = _servicoOrigem.꾗꽮.꾗꽎.꾗꼘?.ToString() ?? string.Empty;

                // For most volumes a non-blank valorInformado wins. Otherwise a label is followed
                // by the non-blank fallbacks. Volumes 12, 13 and anything above 23 fall to
                // default.
                switch (_numeroVolumeLoteImpressao)
                {
                    case 1:
                        tempValor = this.ValorOuFallback(valorInformado, a.gv.꽌꾊(), valorPrincipal);
                        break;
                    case 2:
                        tempValor = this.ValorOuFallback(valorInformado, a.gv.꽌꾔(), valorContato01, valorContato02);
                        break;
                    case 3:
                        tempValor = this.ValorOuFallback(valorInformado, a.gv.꽌꽟(), valorEndereco01, valorEndereco02);
                        break;
                    case 4:
                        tempValor = this.ValorOuFallback(valorInformado, a.gv.꽌꽢(), valorContato01, valorContato02);
                        break;
                    case 5:
                        tempValor = this.ValorOuFallback(valorInformado, a.gv.꽌꽌(), valorEndereco01, valorEndereco02);
                        break;
                    case 6:
                        tempValor = this.MontarValorAlternativoPorTipoDocumento(objTabelaPreco.꾅(), valorInformado, valorAlternativo01, valorAlternativo02);
                        break;
                    case 7:
                        tempValor = this.MontarValorPorTipoDocumento(objTabelaPreco.꾅(), valorInformado, valorContato01, valorContato02);
                        break;
                    case 8:
                        tempValor = this.ValorOuFallback(valorInformado, a.gv.꽌꼫(), valorEndereco01, valorEndereco02);
                        break;
                    case 9:
                        tempValor = this.ValorOuFallback(valorInformado, a.gv.꽌꾂(), valorContato01, valorContato02);
                        break;
                    case 10:
                        tempValor = this.ValorOuFallback(valorInformado, a.gv.꽌꽤(), valorEndereco01, valorEndereco02);
                        break;
                    case 11:
                        tempValor = this.ValorOuFallback(valorInformado, a.gv.꽌꽖(), valorContato01, valorContato02);
                        break;
                    case 14:
                        tempValor = this.ValorOuFallback(valorInformado, a.gv.꼱꽐(), valorAdicional);
                        break;
                    case 15:
                        tempValor = this.ValorOuFallback(valorInformado, a.gv.꼱꼾(), valorAdicional);
                        break;
                    case 16:
                        tempValor = this.ValorOuFallback(valorInformado, a.gv.꽌꾋());
                        break;
                    case 17:
                        tempValor = this.ValorOuFallback(valorInformado, a.gv.꽌꽐());
                        break;
                    case 18:
                        tempValor = this.ValorOuFallback(valorInformado, a.gv.꽌꼾());
                        break;
                    case 19:
                        tempValor = this.ValorOuFallback(valorInformado, a.gv.꽌꼩());
                        break;
                    case 20:
                        tempValor = this.ValorOuFallback(valorInformado, a.gv.꽌꼘());
                        break;
                    case 21:
                        tempValor = this.ValorOuFallback(valorInformado, a.gv.꽌꼣(), valorEndereco02);
                        break;
                    case 22:
                        tempValor = this.ValorOuFallback(valorInformado, this.TraduzirNome(textoServico));
                        break;
                    case 23:
                        tempValor = this.ValorOuFallback(valorInformado, textoServico);
                        break;
                    default:
                        tempValor = a.gv.꽵();
                        break;
                }

                tempVariavel = tempVariavel.Replace(variaveisPadroesEnvelope[0], tempValor);
            }

            if (tempVariavel.Contains(variaveisPadroesEnvelope[1]))
            {
                DateTime tempoEntrega = _lmi.꼨();

                // DateTime.MinValue gives a.gv.꽵(). Any other value is formatted with the current
                // culture's short date pattern.
                if (tempoEntrega == DateTime.MinValue)
                {
                    tempValor = a.gv.꽵();
                }
                else
                {
                    tempValor = tempoEntrega.ToShortDateString();
                }
                tempVariavel = tempVariavel.Replace(variaveisPadroesEnvelope[1], tempValor);
            }

            if (tempVariavel.Contains(variaveisPadroesEnvelope[2]))
            {
                // Example: domain 12 with classification 3 gives "12", the separator and "3".
                // Classification 0 gives "12". A domain of 0 or less gives a.gv.꽵().
                codigoDominio = _lmi.꾈();
                if (codigoDominio > 0)
                {
                    tempValor = codigoDominio.ToString();
                    classificacaoLocalEntrega = _lmi.꽷();
                    if (classificacaoLocalEntrega > 0)
                    {
                        tempValor = codigoDominio.ToString() + a.gv.꼻꽲() + classificacaoLocalEntrega.ToString();
                    }
                }
                else
                {
                    tempValor = a.gv.꽵();
                }
                tempVariavel = tempVariavel.Replace(variaveisPadroesEnvelope[2], tempValor);
            }

            if (tempVariavel.Contains(variaveisPadroesEnvelope[3]))
            {
                codigoEntregador = _lmi.꽒();
                if (codigoEntregador > 0)
                {
                    tempValor = codigoEntregador.ToString();
                }
                else
                {
                    tempValor = a.gv.꽵();
                }
                tempVariavel = tempVariavel.Replace(variaveisPadroesEnvelope[3], tempValor);
            }

            // Placeholders five to eight are always replaced with a.gv.꽵().
            if (tempVariavel.Contains(variaveisPadroesEnvelope[4]))
            {
                tempValor = a.gv.꽵();
                tempVariavel = tempVariavel.Replace(variaveisPadroesEnvelope[4], tempValor);
            }

            if (tempVariavel.Contains(variaveisPadroesEnvelope[5]))
            {
                tempValor = a.gv.꽵();
                tempVariavel = tempVariavel.Replace(variaveisPadroesEnvelope[5], tempValor);
            }

            if (tempVariavel.Contains(variaveisPadroesEnvelope[6]))
            {
                tempValor = a.gv.꽵();
                tempVariavel = tempVariavel.Replace(variaveisPadroesEnvelope[6], tempValor);
            }

            if (tempVariavel.Contains(variaveisPadroesEnvelope[7]))
            {
                tempValor = a.gv.꽵();
                tempVariavel = tempVariavel.Replace(variaveisPadroesEnvelope[7], tempValor);
            }

            // The filled template is appended to the row's current text after the separator, and
            // whitespace is trimmed from both ends of the result.
            objTabelaPreco.꽀((objTabelaPreco.꽇() + a.gv.꼻꾕() + tempVariavel).Trim());
        }


        /// <summary>
        /// Matches after upper-casing with the invariant culture, so casing does not matter. A name
        /// with no match comes back unchanged, in its original case, and null gives a.gv.꽵().
        /// </summary>
        private string TraduzirNome(string nome)
        {
            string nomeMaiusculo = nome?.ToUpperInvariant();

            if (nomeMaiusculo != null)
            {
                if (nomeMaiusculo == a.gv.꾑꼞()) return a.gv.꽌꼘();
                if (nomeMaiusculo == a.gv.꽌꼮()) return a.gv.꽌꼚();
                if (nomeMaiusculo == a.gv.꽌꽯()) return a.gv.꽌꽹();
                if (nomeMaiusculo == a.gv.꽌꽻()) return a.gv.꽌꽜();
                if (nomeMaiusculo == a.gv.꽌꽥()) return a.gv.꽌꽾();
                if (nomeMaiusculo == a.gv.꽌꽸()) return a.gv.꽌꾍();
                if (nomeMaiusculo == a.gv.꽌꾗()) return a.gv.꽌꼳();
                if (nomeMaiusculo == a.gv.꼱꽷()) return a.gv.꽌꼙();
            }

            return nome ?? a.gv.꽵();
        }

        /// <summary>
        /// Appends each non-blank field after the separator, and nulls and whitespace-only fields
        /// are skipped. Example: a prefix with "A", " " and "B" gives the prefix, separator, "A",
        /// separator, "B". valorPrincipal itself is not checked.
        /// </summary>
        private string Concatenar(string valorPrincipal, params string[] campos)
        {
            string resultado = valorPrincipal;

            foreach (var item in campos)
            {
                if (!string.IsNullOrWhiteSpace(item))
                {
                    resultado += a.gv.꼻꾕() + item;
                }
            }

            return resultado;
        }

        /// <summary>
        /// A non-blank valorCampo is returned as is. Otherwise the fallback label is joined with
        /// the non-blank fallback fields.
        /// </summary>
        private string ValorOuFallback(string valorCampo, string valorSeVazio, params string[] camposFallback)
        {
            if (!string.IsNullOrWhiteSpace(valorCampo))
                return valorCampo;

            return Concatenar(valorSeVazio, camposFallback);
        }

        /// <summary>
        /// Like ValorOuFallback, but the label depends on tipoDocumento. Values 3, 4 and 5 each
        /// have their own label, and anything else gets the default.
        /// </summary>
        private string MontarValorPorTipoDocumento(long tipoDocumento, string valorCampo, string valor02, string valor03)
        {
            if (!string.IsNullOrWhiteSpace(valorCampo))
                return valorCampo;

            switch (tipoDocumento)
            {
                case 3:
                    return Concatenar(a.gv.꽌꽽(), valor02, valor03);
                case 4:
                    return Concatenar(a.gv.꽌꽡(), valor02, valor03);
                case 5:
                    return Concatenar(a.gv.꽌꽘(), valor02, valor03);
                default:
                    return Concatenar(a.gv.꽌꼝(), valor02, valor03);
            }
        }

        /// <summary>
        /// Same shape as MontarValorPorTipoDocumento but with a second set of labels. It is used
        /// for volume 6.
        /// </summary>
        private string MontarValorAlternativoPorTipoDocumento(long tipoDocumento, string valorCampo, string valor02, string valor03)
        {
            if (!string.IsNullOrWhiteSpace(valorCampo))
                return valorCampo;

            switch (tipoDocumento)
            {
                case 3:
                    return Concatenar(a.gv.꽌꽊(), valor02, valor03);
                case 4:
                    return Concatenar(a.gv.꽌꽶(), valor02, valor03);
                case 5:
                    return Concatenar(a.gv.꽌꽲(), valor02, valor03);
                default:
                    return Concatenar(a.gv.꽌꾇(), valor02, valor03);
            }
        }

        public bool 꼻()
        {
            return this._movimentacaoAdicionada;
        }

        /// <summary>
        /// Returns the named-file counter after all rows were added, which is the last code stamped
        /// on a row.
        /// </summary>
        public long 꼨()
        {
            return this._codigoLoteArquivoNomeado;
        }

        private long ObterCodigoMaiorFolha()
        {
            return this.꼴꼻.꼻();
        }

        private long ObterCodigoMenorFolha()
        {
            if (this._podeSetarQuantidadeFolhas)
                return this._configuraAssinante.꽀();
            else
                return 0;
        }

        /// <summary>
        /// Types 1 and 2 return the folha fields as they stand when called. 꽀 sets those fields
        /// before AdicionarTabela runs. Unknown types, or no subscriber setup, give 0.
        /// </summary>
        private long ObterCodigoPorTipo(long campostemp)
        {
            if (this._podeSetarQuantidadeFolhas)
            {
                switch (campostemp)
                {
                    case 1:
                        return this._codigoMaiorFolha;
                    case 2:
                        return this._codigoMenorFolha;
                    case 3:
                        return this._configuraAssinante.꼻();
                    case 4:
                        return this._configuraAssinante.꽫();
                    case 5:
                        return this._configuraAssinante.꼨();
                }
            }

            return 0;
        }

        /// <summary>
        /// Types 1, 2 and any other value not in 3 to 5 share _configuraAssinante.꽒(). Without a
        /// subscriber setup the result is 0.
        /// </summary>
        private long ObterValorAssinante(long campostemp)
        {
            if (this._podeSetarQuantidadeFolhas)
            {
                switch (campostemp)
                {
                    case 3:
                        return this._configuraAssinante.꽷();
                    case 4:
                        return this._configuraAssinante.꾈();
                    case 5:
                        return this._configuraAssinante.꽇();
                }

                return this._configuraAssinante.꽒();
            }

            return 0;
        }

        private string ObterTextoAssinante(long campostemp)
        {
            if (this._podeSetarQuantidadeFolhas)
            {
                switch (campostemp)
                {
                    case 3:
                        return this._configuraAssinante.꾅();
                    case 4:
                        return this._configuraAssinante.꽰();
                    case 5:
                        return this._configuraAssinante.꼲();
                }
                return this._configuraAssinante.꽋();
            }
            else
            {
                return a.gv.꽵();
            }
        }

        /// <summary>
        /// Types 3, 4 and 5 have fixed layouts. Every other type uses _lma.꾉().
        /// </summary>
        private string ObterLeiaute(long campostemp)
        {
            switch (campostemp)
            {
                case 3:
                    return a.gv.꽌꾕();
                case 4:
                    return a.gv.꽌꽴();
                case 5:
                    return a.gv.꽌꽬();
            }

            return this._lma.꾉();
        }

        /// <summary>
        /// Types 2 to 4 and all other types get opposite constants, and _tipoMoedaConfigurada swaps
        /// them. Example with setting 1: type 3 gives a.gv.꽍꽪(), type 1 gives a.gv.꽟꽞().
        /// </summary>
        private string ObterTipoImpressao(long campostemp)
        {
            switch (campostemp)
            {
                case 2:
                case 3:
                case 4:
                    {
                        if (this._tipoMoedaConfigurada != 1)
                        {
                            return a.gv.꽟꽞();
                        }

                        return a.gv.꽍꽪();
                    }
                default:
                    {
                        if (this._tipoMoedaConfigurada != 1)
                        {
                            return a.gv.꽍꽪();
                        }

                        return a.gv.꽟꽞();
                    }
            }
        }

        public double 꽷()
        {
            return this._valorMoedaConfigurada;
        }

        /// <summary>
        /// Reads Rows[0] with no row check, so an empty result throws instead of giving 0.
        /// </summary>
        private long BuscarQuantidadeFolhasPDF()
        {
            string tableName = a.gv.꾑꾉();

            ODBCManager odbcObj = new ODBCManager();
            odbcObj.CommandModel = a.gv.꽌꽕() + tableName + a.gv.꽌꼶();
            odbcObj.TableName = tableName;
            odbcObj.AddArgumentsValue(a.gv.꼱꾓(), _codigoLoteImpressao.ToString());

            using (DataTable dtable = _multiConexao.GetDataTable(odbcObj, true))
            {
                return Convert.ToInt64(dtable.Rows[0][a.gv.꽌꼟()]);
            }
        }

        /// <summary>
        /// Seeds _codigoLoteMao for this lot, and like the other seeds it needs at least one
        /// returned row.
        /// </summary>
        private long BuscarCodigoLoteMao()
        {
            string tableName = a.gv.꽟꼛();

            ODBCManager odbcObj = new ODBCManager();
            odbcObj.CommandModel = a.gv.꽌꾒() + tableName + a.gv.꽋꼭();
            odbcObj.TableName = tableName;
            odbcObj.AddArgumentsValue(a.gv.꽷(), _codigoLoteImpressao.ToString());

            using (DataTable dtable = _multiConexao.GetDataTable(odbcObj, true))
            {
                return Convert.ToInt64(dtable.Rows[0][a.gv.꽌꽞()]);
            }
        }

        private long BuscarCodigoLoteArquivoNomeado()
        {
            string tableName = a.gv.꽟꽳();

            ODBCManager odbcObj = new ODBCManager();
            odbcObj.CommandModel = a.gv.꽌꼧() + tableName + a.gv.꽋꼭();
            odbcObj.TableName = tableName;
            odbcObj.AddArgumentsValue(a.gv.꽷(), _codigoLoteImpressao.ToString());

            using (DataTable dtable = _multiConexao.GetDataTable(odbcObj, true))
            {
                return Convert.ToInt64(dtable.Rows[0][a.gv.꽌꽝()]);
            }
        }

        private long BuscarCodigoLoteArquivo()
        {
            string tableName = a.gv.꽌꼨();

            ODBCManager odbcObj = new ODBCManager();
            odbcObj.CommandModel = a.gv.꽌꼜() + tableName + a.gv.꽋꼭();
            odbcObj.TableName = tableName;
            odbcObj.AddArgumentsValue(a.gv.꽷(), _codigoLoteImpressao.ToString());

            using (DataTable dtable = _multiConexao.GetDataTable(odbcObj, true))
            {
                return Convert.ToInt64(dtable.Rows[0][a.gv.꽌꽠()]);
            }
        }

        public bool 꼲()
        {
            return this.꼴꼻.꽰();
        }

        public double 꽿()
        {
            return this._valorTotalizadorMoedaEstrangeira;
        }

        public long 꾉()
        {
            return this._quantidadeFolhasPDF;
        }

        /// <summary>
        /// All six must hold. Example: (10, 4, …) passes the first three tests, while (10, 10, …)
        /// or (0, 4, …) fail before 꼴꼻 or _lma are asked.
        /// </summary>
        public bool 꽀(long campostemp1, long campostemp2, long campostemp3, DateTime campostemp4)
        {
            return
            (
                campostemp1 > 0 &&
                campostemp2 > 0 &&
                campostemp1 != campostemp2 &&
                this.꼴꼻.꽒() &&
                this.꼴꼻.꾅() &&
                this._lma.꼻(campostemp3, campostemp4)
            );
        }

        /// <summary>
        /// Valida se o valor passado é válido como retorno desse campo
        /// </summary>
        private double? ValidarCustoReal(string campo, double? valorRetorno)
        {
            // Gives a value only for a non-empty table name that matches a.gv.꽆꽰() ignoring case,
            // and only when a value is present. Otherwise it gives null.
            if (!String.IsNullOrEmpty(campo) && campo.Equals(a.gv.꽆꽰(), StringComparison.OrdinalIgnoreCase) && valorRetorno != null)
            {
                return Convert.ToDouble(valorRetorno.Value);
            }

            return null;
        }

        /// <summary>
        /// Queries by lot and domain code and gives a.gv.꽵() when no row exists, so a missing
        /// domain does not throw.
        /// </summary>
        private string BuscarDescricaoDominio(long cod_dominio)
        {
            string tableName = a.gv.꼱꼪();

            ODBCManager odbcObj = new ODBCManager();
            odbcObj.CommandModel = a.gv.꽌꼽() + tableName + a.gv.꽌꼡();
            odbcObj.TableName = tableName;
            odbcObj.AddArgumentsValue(a.gv.꽷(), _codigoLoteImpressao.ToString());
            odbcObj.AddArgumentsValue(a.gv.꽏꾊(), cod_dominio);

            using (DataTable dtable = _multiConexao.GetDataTable(odbcObj, true))
            {
                if (dtable.Rows.Count > 0)
                {
                    return dtable.Rows[0][a.gv.꽌꼯()].ToString();
                }

                return a.gv.꽵();
            }
        }

        /// <summary>
        /// Looks up the envelope template for the lot and model code. With no row the template is
        /// a.gv.꽵(), and the placeholder steps in SubstituirVariaveisEntrega then replace nothing.
        /// </summary>
        private string BuscarModeloEnvelope(long rubrica)
        {
            string tableName = a.gv.꽌꼿();

            ODBCManager odbcObj = new ODBCManager();
            odbcObj.CommandModel = a.gv.꽌꽔() + tableName + a.gv.꽌꽉();
            odbcObj.TableName = tableName;
            odbcObj.AddArgumentsValue(a.gv.꽷(), _codigoLoteImpressao.ToString());
            odbcObj.AddArgumentsValue(a.gv.꾊꼞(), rubrica);

            using (DataTable dtable = _multiConexao.GetDataTable(odbcObj, true))
            {
                if (dtable.Rows.Count > 0)
                {
                    return dtable.Rows[0][a.gv.꽌꼷()].ToString();
                }

                return a.gv.꽵();
            }
        }
#endregion
    }
}
