/*
 * Settings read through IOptions: whether encryption is on, and the KMS master key alias and
 * region.
 */
namespace Dominio.RotinasAutomaticas.Client.Common.Crypto;

public class KmsOptions
{
    public bool Enabled { get; set; } = true;

    public string MasterKeyAlias { get; set; } = "alias/rotinas-automaticas-master";

    public string Region { get; set; } = "us-east-1";
}
