using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void GarageOpens()
    {
        OpenGarage();
        Assert.Equal("6000", Text("m_PlayModeCashLabel"));
        StartRace();
    }
}
