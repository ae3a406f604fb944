/*
 * Turns time-sheet records into compact JSON with Newtonsoft.Json, either one event per record or
 * a batch of events. Each EventoDto carries origin, employer and worker blocks. Data and situation
 * blocks are added for every type except exclusion. The batch form lifts the first record's
 * employer to batch level and clears it on every event, so all events are presented under that
 * single employer. DataEnvio is read from UtcNow each time an event is built, so events in one
 * batch can carry different send times.
 */
using Agente_comunicacao.Comum;
using Agente_comunicacao.Recursos;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Agente_comunicacao.Comunicacao.Auditoria.Envio.FolhaPonto
{
    internal static class SerializadorAuditoriaFolhaPonto
    {
        private const string FormatoDataPadrao = "yyyy-MM-dd";
        private const string FormatoDataHoraUtc = "yyyy-MM-ddTHH:mm:ss'Z'";
        private const string TipoDocumentoCpf = "CPF";

        public static string Serializar(RegistroFolhaPonto registro)
        {
            EventoDto evento = Montar(registro);
            return JsonConvert.SerializeObject(evento, Formatting.None);
        }

        public static string Serializar(IList<RegistroFolhaPonto> registros)
        {
            LoteEventosDto lote = Montar(registros);
            return JsonConvert.SerializeObject(lote, Formatting.None);
        }

        public static LoteEventosDto Montar(IList<RegistroFolhaPonto> registros)
        {
            LoteEventosDto lote = new LoteEventosDto()
            {
                Eventos = new List<EventoDto>()
            };
            // A null or empty list still returns a batch with a non-null, empty Eventos list and
            // no employer.
            if (registros == null || registros.Count == 0)
            {
                return lote;
            }

            lote.Empregador = MontarEmpregador(registros[0]);
            foreach (RegistroFolhaPonto registro in registros)
            {
                EventoDto evento = Montar(registro);
                evento.Empregador = null;
                lote.Eventos.Add(evento);
            }
            return lote;
        }

        /// <summary>
        /// Exclusion events return after the identity blocks, leaving Dados and Situacao unset.
        /// Every other type gets Dados, while Situacao may still be null.
        /// </summary>
        private static EventoDto Montar(RegistroFolhaPonto registro)
        {
            EventoDto evento = new EventoDto()
            {
                Id = registro.Id(),
                Tipo = registro.Tipo(),
                DataEnvio = FormatarDataHora(DateTime.UtcNow),
                Origem = new OrigemDto()
                {
                    CodigoEmpresa = registro.CodigoEmpresa().ToString(),
                    CodigoInstalacao = ObterCodigoInstalacao()
                },
                Empregador = MontarEmpregador(registro),
                Trabalhador = MontarTrabalhador(registro)
            };
            if (EhTipoExclusao(registro.Tipo()))
            {
                return evento;
            }

            evento.Dados = MontarDados(registro);
            evento.Situacao = MontarSituacao(registro);
            return evento;
        }

        private static EmpregadorDto MontarEmpregador(RegistroFolhaPonto registro)
        {
            // Returns null only when name, registration type and registration number are all
            // blank. Otherwise each blank field becomes null through Normalizar.
            if (string.IsNullOrWhiteSpace(registro.NomeEmpregador()) && string.IsNullOrWhiteSpace(registro.TipoInscricaoEmpregador()) && string.IsNullOrWhiteSpace(registro.InscricaoEmpregador()))
            {
                return null;
            }

            return new EmpregadorDto()
            {
                Inscricao = Normalizar(registro.InscricaoEmpregador()),
                Nome = Normalizar(registro.NomeEmpregador()),
                TipoInscricao = Normalizar(registro.TipoInscricaoEmpregador())
            };
        }

        private static TrabalhadorDto MontarTrabalhador(RegistroFolhaPonto registro)
        {
            // Returns null only when document and name are blank and the employee code is absent.
            // TipoDocumento is filled from Textos.TipoDocumentoCpf only when a document is
            // present.
            if (string.IsNullOrWhiteSpace(registro.Documento()) && string.IsNullOrWhiteSpace(registro.NomeEmpregado()) && !registro.CodigoEmpregado().HasValue)
            {
                return null;
            }

            TrabalhadorDto trabalhador = new TrabalhadorDto()
            {
                Codigo = registro.CodigoEmpregado()?.ToString(),
                TipoDocumento = string.IsNullOrWhiteSpace(registro.Documento()) ? null : Textos.TipoDocumentoCpf(),
                Documento = Normalizar(registro.Documento()),
                Nome = Normalizar(registro.NomeEmpregado()),
                Matricula = Normalizar(registro.Matricula())
            };
            return trabalhador;
        }

        private static DadosEventoDto MontarDados(RegistroFolhaPonto registro)
        {
            DadosEventoDto dados = new DadosEventoDto()
            {
                Observacao = Normalizar(registro.Observacao())
            };
            // Only admission and termination add type-specific fields; any other type gets just
            // Observacao. The admission date and the termination date fall back to DataEvento when
            // their own value is null.
            if (EhTipoAdmissao(registro.Tipo()))
            {
                dados.DataAdmissao = FormatarData(registro.DataAdmissao() ?? registro.DataEvento());
                dados.TipoAdmissao = registro.TipoAdmissao();
            }
            else if (EhTipoDesligamento(registro.Tipo()))
            {
                dados.DataDesligamento = FormatarData(registro.DataDesligamento() ?? registro.DataEvento());
                dados.MotivoDesligamento = Normalizar(registro.MotivoDesligamento());
                dados.TipoAviso = Normalizar(registro.TipoAviso());
                // The notice end date and the registration timestamp have no fallback and
                // serialize as null when absent.
                dados.DataFimAviso = FormatarData(registro.DataFimAviso());
                dados.DataHoraRegistro = FormatarDataHora(registro.DataHoraRegistro());
            }
            return dados;
        }

        /// <summary>
        /// Admission always gets a fixed active, in-exercise situation. Termination uses the
        /// record's own Vinculo, Situacao and Atividade when any of them is filled; otherwise it
        /// computes one from the termination date (or DataEvento) and TipoAviso. Other types get
        /// null.
        /// </summary>
        private static SituacaoDto MontarSituacao(RegistroFolhaPonto registro)
        {
            if (EhTipoAdmissao(registro.Tipo()))
            {
                return SituacaoFolhaPonto.Criar(Textos.SituacaoAtiva(), Textos.SituacaoAtiva(), Textos.AtividadeEmExercicio());
            }
            if (!EhTipoDesligamento(registro.Tipo()))
            {
                return null;
            }

            if (!string.IsNullOrWhiteSpace(registro.Vinculo()) || !string.IsNullOrWhiteSpace(registro.Situacao()) || !string.IsNullOrWhiteSpace(registro.Atividade()))
            {
                return new SituacaoDto()
                {
                    Vinculo = Normalizar(registro.Vinculo()),
                    Situacao = Normalizar(registro.Situacao()),
                    Atividade = Normalizar(registro.Atividade())
                };
            }
            return SituacaoFolhaPonto.Calcular(registro.DataDesligamento() ?? registro.DataEvento(), registro.TipoAviso());
        }

        private static bool EhTipoAdmissao(string tipo)
        {
            return tipo == Textos.TipoEventoAdmissao();
        }

        private static bool EhTipoDesligamento(string tipo)
        {
            return tipo == Textos.TipoEventoDesligamento();
        }

        private static bool EhTipoExclusao(string tipo)
        {
            return tipo == Textos.TipoEventoExclusao();
        }

        private static string ObterCodigoInstalacao()
        {
            int codigo = ConfiguracaoAgente.CodigoInstalacao;
            // An installation code of 0 or below is sent as null instead of a number.
            return codigo > 0 ? codigo.ToString() : null;
        }

        /// <summary>
        /// Blank or whitespace input becomes null; anything else is trimmed, e.g. "  abc " gives
        /// "abc".
        /// </summary>
        private static string Normalizar(string s)
            => string.IsNullOrWhiteSpace(s) ? null : s.Trim();

        private static string FormatarData(DateTime? data)
        {
            // Unlike FormatarDataHora, passes no culture, so the current culture applies to the
            // Textos.FormatoData pattern.
            return !data.HasValue ? null : data.Value.ToString(Textos.FormatoData());
        }

        private static string FormatarDataHora(DateTime? data)
        {
            return !data.HasValue ? null : data.Value.ToString(Textos.FormatoDataHora(), CultureInfo.InvariantCulture);
        }
    }
}
