/*
 * Complex type embedded in an owning entity's table that holds the success and error email flags
 * and the recipient and CC addresses, each mapped to its own column.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Models;

/// <summary>
/// Both address fields are nullable, so either may be left unset even when a sending flag is true.
/// </summary>
[ComplexType]
public class ConfiguracaoEmail
{
    [Column("EMAIL_SUCESSO")]
    [DisplayName("Enviar Mensagem de Sucesso")]
    public bool EnviarMensagemSucesso { get; set; }

    [Column("EMAIL_ERRO")]
    [DisplayName("Enviar Mensagem de Erro")]
    public bool EnviarMensagemErro { get; set; }

    [Column("EMAIL_END_PARA")]
    [DisplayName("Endereço Para")]
    public string? EnderecoPara { get; set; }

    [Column("EMAIL_END_CC")]
    [DisplayName("Endereço Cópia (CC)")]
    public string? EnderecoCc { get; set; }
}
