/*
 * HTTP status numbers, including 495 and 496 for certificate errors, so an int status casts
 * directly to a named member.
 */
namespace atendimento.Transmissao.Reinf
{
    public enum ReinfHttpStatusCode
    {
        OK = 200,
        Created = 201,
        NotFound = 404,
        MethodNotAllowed = 405,
        PayloadTooLarge = 413,
        UnsupportedMediaType = 415,
        UnprocessableEntity = 422,
        TooManyRequests = 429,
        SSLCertificateError = 495,
        SSLCertificateRequired = 496,
        InternalServerError = 500,
        ServiceUnavailable = 503
    }
}
