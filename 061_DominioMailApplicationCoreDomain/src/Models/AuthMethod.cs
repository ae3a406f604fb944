/*
 * Lists authentication mechanisms by explicit number; values 5 to 7 are skipped, so casting them
 * gives unnamed values.
 */
namespace Dominio.Mail.ApplicationCore.DomainModel.Models
{
    public enum AuthMethod
    {
        Anonymous = 0,
        Plain = 1,
        Login = 2,
        CramMd5 = 3,
        Ntlm = 4,
        DigestMd5 = 8,
        ScramSha1 = 9,
        ScramSha256 = 10,
        OAuth2 = 11,
        OAuthBearer = 12,
    }
}
