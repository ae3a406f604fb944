/*
 * Named HTTP status codes with their standard numbers, so an int response status casts straight
 * across; an unlisted code such as 405 casts to an unnamed value.
 */
namespace atendimento.Transmissao.DeRE
{
    public enum DeREHttpStatusCode
    {
        OK = 200,
        Created = 201,
        Accepted = 202,
        BadRequest = 400,
        Unauthorized = 401,
        Forbidden = 403,
        NotFound = 404,
        PayloadTooLarge = 413,
        UnsupportedMediaType = 415,
        UnprocessableEntity = 422,
        TooManyRequests = 429,
        InternalServerError = 500,
        BadGateway = 502,
        ServiceUnavailable = 503,
        GatewayTimeout = 504,
    }
}
