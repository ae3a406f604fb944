/*
 * Error statuses named after HTTP codes, each holding that code's number.
 */
namespace SyleTor.Enums
{
    public enum StatusCodeDranenexResponse
    {
        BadRequest = 400,
        NotFound = 404,
        PreconditionFailed = 412,
        FailedDependency = 424
    }
}
