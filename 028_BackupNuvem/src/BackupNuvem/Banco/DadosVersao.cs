/*
 * Holds a version record of table GEBACKUP_NUVEM_VERSAO: the current application and service
 * versions, the wanted version and two integer status fields. The record is read from and written
 * to a DataRow through the static Mapeamento list. The parameterless constructor sets codigo to
 * CodigoVersaoFixo (1), and isSQL builds and caches the SELECT text for the table.
 */
using System.Collections.Generic;
using System.Data;
using BackupNuvem.BancoBase;
using Newtonsoft.Json;
using Textos;

namespace BackupNuvem.Banco
{
    public class DadosVersao : DadosRequisicao
    {
        public const int CodigoVersaoFixo = 1;
        public const string nomeTabela = "GEBACKUP_NUVEM_VERSAO";

        /// <summary>
        /// Shared by isSQL, the DataRow constructor and montaDataRow, so a pair added here is
        /// selected, read and written everywhere.
        /// </summary>
        public static List<ParColunaPropriedade> Mapeamento = new List<ParColunaPropriedade>() {
            new ParColunaPropriedade(Texto.codigoColuna(), Texto.codigoPropriedade()),
            new ParColunaPropriedade(Texto.versaoAtualAplicacaoColuna(),Texto.versaoAtualAplicacaoPropriedade()),
            new ParColunaPropriedade(Texto.versaoAtualServicoColuna(),Texto.versaoAtualServicoPropriedade()),
            new ParColunaPropriedade(Texto.versaoDesejadaColuna(),Texto.versaoDesejadaPropriedade()),
            new ParColunaPropriedade(Texto.novaVersaoBaixadaColuna(),Texto.novaVersaoBaixadaPropriedade()),
            new ParColunaPropriedade(Texto.executandoAtualizacaoColuna(),Texto.executandoAtualizacaoPropriedade()),
        };

        private int _codigo;
        private string _versaoAtualAplicacao;
        private string _versaoAtualServico;
        private string _versaoDesejada;
        private int _novaVersaoBaixada;
        private int _executandoAtualizacao;
        private static string _SQL;
        /// <summary>
        /// Type code 1 reported for this record, where the schedule record reports 3.
        /// </summary>
        public override int TIPO_DADO_ENVIO => 1;

        public static string isSQL
        {
            get
            {
                // Built on the first access while the cache is null or empty, then reused by every
                // instance.
                if (string.IsNullOrEmpty(_SQL))
                {
                    _SQL = BancoBase.Dados.montaSQLSelect(nomeTabela, Mapeamento);
                }
                return _SQL;
            }
        }

        /// <summary>
        /// Left out when Newtonsoft serializes the object, because of JsonIgnore.
        /// </summary>
        [JsonIgnore]
        public int codigo { get => _codigo; set => _codigo = value; }

        public string versaoAtualAplicacao { get => _versaoAtualAplicacao; set => _versaoAtualAplicacao = value; }
        public string versaoAtualServico { get => _versaoAtualServico; set => _versaoAtualServico = value; }
        public string versaoDesejada { get => _versaoDesejada; set => _versaoDesejada = value; }
        public int novaVersaoBaixada { get => _novaVersaoBaixada; set => _novaVersaoBaixada = value; }
        public int executandoAtualizacao { get => _executandoAtualizacao; set => _executandoAtualizacao = value; }

        public DadosVersao()
        {
            this.codigo = CodigoVersaoFixo;
        }

        public DadosVersao(DataRow w) : base(w, Mapeamento)
        {
        }

        public override void alteraDataRow(DataRow w)
        {
            montaDataRow(this, Mapeamento, w);
        }

        /// <summary>
        /// Fills the new row through alteraDataRow before adding it, so creating and updating share
        /// the same Mapeamento path.
        /// </summary>
        public override void criaDataRow(DataTable w)
        {
            DataRow newRow = w.NewRow();
            alteraDataRow(newRow);
            w.Rows.Add(newRow);
        }
    }
}
