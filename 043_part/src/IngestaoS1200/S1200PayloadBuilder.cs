/*
 * Turns S1200Evento objects into the Adesao/Evento object graph and its compact JSON text, for one
 * event or for a batch. MontarEvento fills the fields common to every event type and then branches
 * on the type text. Exclusions stop there, while the other types also get a Cabecalho and an
 * EventoAtivado from MontarCabecalho and MontarAtivacao. Optional text passes through Limpar and
 * optional dates through FormatarData or FormatarDataHora, so blank or missing input is sent as
 * null rather than as empty text.
 */
namespace IngestaoS1200
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Atendimento;

    internal static class S1200PayloadBuilder
    {
        private const string FormatoData = "yyyy-MM-dd";
        private const string FormatoDataHora = "yyyy-MM-ddTHH:mm:ss'Z'";
        private const string tipoCPF = "CPF";

        /// <summary>
        /// S1200PipelineIngestao calls this once per send; unlike the batch form, the event keeps
        /// its own Grupo_Funcionario_TSVE block.
        /// </summary>
        public static string SerializarEvento(S1200Evento evento)
        {
            return JsonConvert.SerializeObject(MontarEvento(evento), Formatting.None);
        }

        public static string SerializarLote(IList<S1200Evento> eventos)
        {
            return JsonConvert.SerializeObject(MontarLote(eventos), Formatting.None);
        }

        /// <summary>
        /// In a batch, the identifier block is taken once from the first event and put on Cliente,
        /// and each item's own copy is cleared. With three events, Cliente comes from eventos[0]
        /// and all three items carry a null Grupo_Funcionario_TSVE, whatever their own CPF or CNPJ
        /// was. A null or empty list still yields an Adesao with an empty, non-null Eventos list
        /// and no Cliente.
        /// </summary>
        public static Adesao MontarLote(IList<S1200Evento> eventos)
        {
            var adesao = new Adesao { Eventos = new List<Evento>() };
            if (eventos == null || eventos.Count == 0) {
                return adesao;
            }

            adesao.Cliente = MontarIdentificadorTsve(eventos[0]);
            foreach (S1200Evento evento in eventos) {
                Evento item = MontarEvento(evento);
                item.Grupo_Funcionario_TSVE = null;
                adesao.Eventos.Add(item);
            }

            return adesao;
        }

        private static Evento MontarEvento(S1200Evento evento)
        {
            // Data_Envio is the current UTC time at build time, so two serializations of the same
            // event differ in this field. Mensagem.texto carries the system version, or null when
            // no positive version is configured.
            var item = new Evento {
                Numero_Ordem = evento.NumeroOrdem(), TipoEvento = evento.TipoEvento(), Data_Envio = FormatarDataHora(DateTime.UtcNow),
                Mensagem = new Mensagem { codigo = evento.CodigoEmpresa().ToString(), texto = ObterVersaoSistema() },
                Grupo_Funcionario_TSVE = MontarIdentificadorTsve(evento), Trabalhador = MontarTrabalhador(evento)
            };

            // Only exclusions return here. Any other type continues; for types that are neither
            // inclusion nor alteration, the header gets only the remuneration code and the
            // activation is null.
            if (EhExclusao(evento.TipoEvento())) {
                return item;
            }

            item.Cabecalho = MontarCabecalho(evento);
            item.EventoAtivado = MontarAtivacao(evento);
            return item;
        }

        private static Identificador_TSVE MontarIdentificadorTsve(S1200Evento evento)
        {
            // Returns null only when CPF, CNPJ and origin employee code are all blank. If any one
            // is present, the others are still emitted, as null when blank. For example, CPF "
            // 0001 " with a blank CNPJ and code gives CPF "0001", CNPJ null and
            // Codigo_EmpregadoOrigem null.
            if (string.IsNullOrWhiteSpace(evento.CpfTsve()) && string.IsNullOrWhiteSpace(evento.CnpjTsve()) && string.IsNullOrWhiteSpace(evento.CodigoEmpregadoOrigem())) {
                return null;
            }

            return new Identificador_TSVE {
                Codigo_EmpregadoOrigem = Limpar(evento.CodigoEmpregadoOrigem()), CPF = Limpar(evento.CpfTsve()),
                CNPJ = Limpar(evento.CnpjTsve())
            };
        }

        private static Trabalhador MontarTrabalhador(S1200Evento evento)
        {
            int? codigo = evento.CodigoEmpregado();
            // A worker block needs a CPF, a name or an employee code; a Matricula on its own is
            // not enough and yields null.
            if (string.IsNullOrWhiteSpace(evento.Cpf()) && string.IsNullOrWhiteSpace(evento.Nome()) && !codigo.HasValue) {
                return null;
            }

            var trabalhador = new Trabalhador();
            trabalhador.Codigo = codigo.HasValue ? codigo.Value.ToString() : null;
            // TipoDocumento is only set alongside a non-blank CPF, so the two fields are null
            // together.
            trabalhador.TipoDocumento = string.IsNullOrWhiteSpace(evento.Cpf()) ? null : Recursos.Textos.TipoDocumentoCpf();
            trabalhador.Documento = Limpar(evento.Cpf());
            trabalhador.Nome = Limpar(evento.Nome());
            trabalhador.Matricula = Limpar(evento.Matricula());
            return trabalhador;
        }

        private static Cabecalho MontarCabecalho(S1200Evento evento)
        {
            var cabecalho = new Cabecalho { Remun_Trab_Estrang_Cod = Limpar(evento.CodigoRemuneracao()) };
            DateTime? data;
            // Inclusions take the obligation start date and fall back to DataReferencia when it is
            // missing; alterations do the same with the analysis start date. If both the specific
            // date and DataReferencia are null, the field is null.
            if (EhInclusao(evento.TipoEvento())) {
                data = evento.InicioObrigatoriedade();
                cabecalho.ChkInicioObrig = FormatarData(data.HasValue ? data : evento.DataReferencia());
                cabecalho.ChkFimObrig = evento.FimObrigatoriedade();
            } else if (EhAlteracao(evento.TipoEvento())) {
                data = evento.InicioAnalise();
                cabecalho.ChkInicioEmAnalise = FormatarData(data.HasValue ? data : evento.DataReferencia());
                cabecalho.ChkFimAnalise = Limpar(evento.FimAnalise());
                cabecalho.ChkInicioEfd = Limpar(evento.InicioEfd());
                cabecalho.ChkTermino = FormatarData(evento.DataTermino());
                // This field uses the date-and-time mask, while the other dates in the header use
                // the date-only mask.
                cabecalho.ChkLeituraObrig = FormatarDataHora(evento.DataLeitura());
            }

            return cabecalho;
        }

        private static EventoAtivado MontarAtivacao(S1200Evento evento)
        {
            // There are three cases. Inclusions always get the default activation values.
            // Alterations use their own NTool fields when at least one is present; otherwise the
            // factory builds the activation from a date and InicioEfd. Every other type gets no
            // activation.
            if (EhInclusao(evento.TipoEvento())) {
                return S1200AtivacaoFactory.Criar(Recursos.Textos.ValorAtivacaoPadrao(), Recursos.Textos.ValorAtivacaoPadrao(), Recursos.Textos.ValorIndicadorAtivo());
            }

            if (!EhAlteracao(evento.TipoEvento())) {
                return null;
            }

            // A single non-blank NTool field is enough to take this branch; the remaining ones are
            // sent as null and are not filled by the factory.
            if (!string.IsNullOrWhiteSpace(evento.NToolCid()) || !string.IsNullOrWhiteSpace(evento.NToolVer()) || !string.IsNullOrWhiteSpace(evento.NToolIp())) {
                return new EventoAtivado { NToolCid = Limpar(evento.NToolCid()), NToolVer = Limpar(evento.NToolVer()), NToolIp = Limpar(evento.NToolIp()) };
            }

            DateTime? data = evento.InicioAnalise();
            return S1200AtivacaoFactory.Criar(data.HasValue ? data : evento.DataReferencia(), evento.InicioEfd());
        }

        /// <summary>
        /// The type checks compare the raw text ordinally and case-sensitively, with no trimming,
        /// so a padded or differently cased type code matches none of the three.
        /// </summary>
        private static bool EhInclusao(string tipo)
        {
            return tipo == Recursos.Textos.TipoEventoInclusao();
        }

        private static bool EhAlteracao(string tipo)
        {
            return tipo == Recursos.Textos.TipoEventoAlteracao();
        }

        private static bool EhExclusao(string tipo)
        {
            return tipo == Recursos.Textos.TipoEventoExclusao();
        }

        private static string ObterVersaoSistema()
        {
            int versao = Configuracao.VersaoSistema;
            // Zero or a negative value is treated as not configured. For example, 12 becomes "12"
            // and 0 becomes null.
            if (versao <= 0) {
                return null;
            }

            return versao.ToString();
        }

        private static string Limpar(string valor)
        {
            // Normalises optional text: "  abc " becomes "abc", while null, empty or
            // whitespace-only input all become null.
            if (string.IsNullOrWhiteSpace(valor)) {
                return null;
            }

            return valor.Trim();
        }

        private static string FormatarData(DateTime? valor)
        {
            if (!valor.HasValue) {
                return null;
            }

            return valor.Value.ToString(Recursos.Textos.MascaraData());
        }

        private static string FormatarDataHora(DateTime? valor)
        {
            if (!valor.HasValue) {
                return null;
            }

            // The invariant culture keeps the separators in the date-time text independent of the
            // machine's regional settings.
            return valor.Value.ToString(Recursos.Textos.MascaraDataHora(), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
