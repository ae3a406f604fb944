namespace Modelos
{
    /// <summary>The gateway's answer that ApiClient.GetGatewayData reads. Written from its caller.</summary>
    public class ApiResponse
    {
        public bool Success { get; set; }

        public string Message { get; set; }
    }
}
