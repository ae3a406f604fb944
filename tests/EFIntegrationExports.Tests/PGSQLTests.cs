extern alias EFIntegration;
using System;
using Xunit;
using PGSQL = EFIntegration::EFIntegration.PGSQL.PGSQL;
using SystemDbContextEnum = EFIntegration::EFIntegration.PGSQL.SystemDbContextEnum;

// 031's instance PGSQL (the DW connection of 029 and 047). Each case runs in its own AppDomain: Entity Framework takes
// one DbConfiguration per domain, and 046's Context in the tests beside it sets its own.
public class PGSQLTests
{
    [Fact]
    public void ConexaoRecusadaDeixaOErro()
    {
        AppDomain domain = AppDomain.CreateDomain("EFIntegration", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            domain.DoCallBack(() =>
            {
                var pgsql = new PGSQL();
                // nothing listens on port 1
                AppDomain.CurrentDomain.SetData("conectou", pgsql.ConnectDatabase("chatbotdw", "127.0.0.1", 1, "dba", "sql", SystemDbContextEnum.CHATBOT));
                AppDomain.CurrentDomain.SetData("erro", pgsql.Error);
            });
            Assert.False((bool)domain.GetData("conectou"));
            Assert.False(string.IsNullOrEmpty((string)domain.GetData("erro")));
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }
}
