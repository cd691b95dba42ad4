using UnityEngine;
using Xunit;

public class ShellTests
{
    [Fact]
    public void StartShowsTheLinkMessageAndQuitsWhenItIsAnswered()
    {
        Game.Start();
        Assert.Equal(Localization.GetString("nolink_message"), Game.Find("message_dialog/m_text").GetComponent<TextMesh>().text);
        Assert.NotEqual("nolink_message", Localization.GetString("nolink_message"));

        Game.Do("click message_dialog/m_btnOk");

        Assert.True(Host.quitRequested);
        Host.quitRequested = false;
    }
}
