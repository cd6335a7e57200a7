using Xunit;

[Collection("Game")]
public class StartTests
{
    [Fact]
    public void StartLoadsTheDataTexturesAndTheTitleScreen()
    {
        GameFixture.NewGame();

        Assert.Equal(8, Globals.g_CompanionsXML.Count);
        Assert.Equal(512, MyTexture.ALL_TEXTURES_HASH["Tiles"].m_Size.Width);
        Assert.NotNull(Town.ReturnTownFromString("Haven").m_NPCsInTown);
        Assert.Equal("TitleScreen", new TitleScreen().Name);
    }
}
