namespace ElnoDor.Tests;

public class PlaceholderTests
{
    [Fact]
    public void CarLineParses() => Assert.NotNull(SolroNex.Shared.Client.culture);
}
