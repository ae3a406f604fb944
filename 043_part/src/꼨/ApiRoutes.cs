/*
 * Route template whose braces mark the clientId, billing and employees values to fill in.
 */
namespace 꼨;

public class ApiRoutes
{
    public const string LoanInformation = "api/br-iceberg-management/v1/clients/{clientId}/loanInformation?billing={billing}&employees={employees}";
}
