using System.Net;
using Newtonsoft.Json;
using OnvioMessengerCommons.Models;
using Xunit;

public class OnvioMessengerConfigurationTests
{
    [Fact]
    public void SegredosDoJsonViramSecureStringSomenteLeituraEVoltamAoJson()
    {
        var config = JsonConvert.DeserializeObject<OnvioMessengerConfiguration>(
            "{\"companyId\":\"6f1c2d3e-0000-4000-8000-000000000001\",\"hostSocket\":\"127.0.0.1:9001/ws\",\"token\":\"tk-1\",\"dbPass\":null,\"dbPassDW\":\"pw\",\"dbPortDW\":5432}");

        Assert.Equal("wss://127.0.0.1:9001/ws", config.UrlWebSocket);
        Assert.Equal("tk-1", new NetworkCredential("", config.Token).Password);
        Assert.True(config.Token.IsReadOnly());
        Assert.Equal(0, config.DBPass.Length);
        Assert.Null(config.PasswordProxy);
        string json = JsonConvert.SerializeObject(config);
        Assert.Contains("\"token\":\"tk-1\"", json);
        Assert.Contains("\"dbPassDW\":\"pw\"", json);
        Assert.DoesNotContain("UrlWebSocket", json);
    }
}
