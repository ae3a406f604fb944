using System;
using Dominio.Observability.ApplicationCore.DomainModel.Extensions;
using Xunit;

namespace Dominio.Observability.ApplicationCore.DomainModel.Tests
{
    public class TraceParentExtensionsTests
    {
        [Fact]
        public void ToTraceParentInfo_SplitsTheFourFieldsAndKeepsTheirCase()
        {
            var info = "00-0AF7651916CD43DD8448EB211C80319C-b7ad6b7169203331-01".ToTraceParentInfo();

            Assert.Equal("00", info.Version);
            Assert.Equal("0AF7651916CD43DD8448EB211C80319C", info.TraceId);
            Assert.Equal("b7ad6b7169203331", info.SpanId);
            Assert.True(info.IsSampled);
            Assert.Equal("00-0AF7651916CD43DD8448EB211C80319C-b7ad6b7169203331-01", info.ToString());
        }

        [Theory]
        [InlineData(null, typeof(ArgumentNullException))]
        [InlineData("", typeof(ArgumentNullException))]
        [InlineData("00-0af7651916cd43dd8448eb211c80319c-b7ad6b7169203331-01 ", typeof(ArgumentException))]
        [InlineData("00-0af7651916cd43dd8448eb211c80319-b7ad6b7169203331-01", typeof(ArgumentException))]
        [InlineData("00-0af7651916cd43dd8448eb211c80319g-b7ad6b7169203331-01", typeof(ArgumentException))]
        public void ToTraceParentInfo_RejectsWhatIsNotATraceparent(string traceparent, Type exception)
        {
            Assert.Throws(exception, () => traceparent.ToTraceParentInfo());
        }
    }
}
