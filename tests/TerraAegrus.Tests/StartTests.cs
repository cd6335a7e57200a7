/*
 * Checks what the shared game fixture recorded over its loading frames: the state moves from
 * loading to the start sequence, the tile texture gets an id, and the title window holds five
 * buttons, read from a non-public field.
 */
using System.Collections.Generic;
using System.Reflection;
using Xunit;

[Collection("Game")]
public class StartTests
{
    [Fact]
    public void TheLoadingFramesLoadTheTexturesAndEndOnTheTitleScreen()
    {
        Assert.Equal(TerraAegrus.STATE.LOADING, GameFixture.StateBeforeFrames);
        Assert.Equal(TerraAegrus.STATE.START_SEQUENCE, GameFixture.StateAfterFrames);
        Assert.NotEqual(0u, MyTexture.ALL_TEXTURES_HASH["Tiles"].m_TextureId);
        Assert.Equal("TitleScreen", GameFixture.WindowAfterFrames.Name);
        FieldInfo buttons = typeof(GenericWindow).GetField("Buttons", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.Equal(5, ((List<GenericButton>)buttons.GetValue(GameFixture.WindowAfterFrames)).Count);
    }
}
