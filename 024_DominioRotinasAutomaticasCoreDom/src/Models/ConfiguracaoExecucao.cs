/*
 * Complex type embedded in an owning entity's table that groups execution options: boolean
 * switches for company filtering, user-only execution, individualized reports, message suppression
 * and a notified flag, plus an optional report destination folder.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Models;

[ComplexType]
public class ConfiguracaoExecucao
{
    [Column("EMPRESA_FILTRAR_ATIVAS")]
    [DisplayName("Filtrar Apenas Empresas Ativas")]
    public bool FiltrarEmpresasAtivas { get; set; }

    [Column("EXECUTAR_ROTINA_SOMENTE_USU")]
    [DisplayName("Executar Rotina Somente pelo Usuário")]
    public bool ExecutarRotinaSomenteUsuario { get; set; }

    [Column("GERAR_RELATORIOS_INDIVIDUALIZ")]
    [DisplayName("Gerar Relatórios Individualizados")]
    public bool GerarRelatoriosIndividualizados { get; set; }

    [Column("INIBIR_MENSAGENS_ERROS_OU_AV")]
    [DisplayName("Inibir Mensagens de Erros ou Avisos")]
    public bool InibirMensagensErrosOuAvisos { get; set; }

    [Column("NOTIFICADO")]
    [DisplayName("Notificado")]
    public bool Notificado { get; set; }

    /// <summary>
    /// The same column name appears on Execucao, so both map to an identically named column.
    /// </summary>
    [Column("PASTA_DESTINO_SALVA_RELATORI")]
    [DisplayName("Pasta de Destino para Salvar Relatório")]
    public string? PastaDestinoSalvarRelatorio { get; set; }
}
