using Xunit;

namespace Infra.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Roda() => Assert.True(true);
    }
}
