/*
 * Restore settings: the bucket, a region that defaults to us-east-1, an optional KMS URL and the
 * S3 server name.
 */
namespace Dominio.RotinasAutomaticas.Client.PbInterop;

public class PbInteropOptions
{
    public string Bucket { get; set; } = string.Empty;

    public string Region { get; set; } = "us-east-1";

    public string? KmsServiceUrl { get; set; }

    public string? S3ServerName { get; set; }
}
