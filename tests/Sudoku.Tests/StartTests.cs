/*
 * Starts the game in a Player, either against a TestServer or against an address with no server,
 * and checks the splash scene. The tests cover a new user's login, a save file that skips the
 * login, and the dialog shown when the server is missing or stops.
 */
using Xunit;

/// <summary>
/// The start, from the splash scene to the main menu, as a user runs the game.
/// </summary>
public class StartTests
{
    [Fact]
    public void TheSplashLogsInANewUserAndOpensTheMainMenu()
    {
        using var server = new TestServer();
        using var player = new Player(server.Address).Start();
        // The first user of a fresh server is 10001 and starts with 100 gold.
        Assert.Equal("玩家10001", player.Text("Canvas_Main_New/Panel_Main/textUsername"));
        Assert.Equal("100", player.Text("Canvas_Main_New/Panel_Main/textGoldCount"));
    }

    [Fact]
    public void ASecondStartSkipsTheLoginThroughTheSaveFile()
    {
        string data = Player.NewFolder();
        using (var server = new TestServer())
        using (var first = new Player(server.Address, "dev-a", data).Start())
        {
            first.Do("quit");
        }
        // The next test shows that this address gives the cannot-connect dialog, so the name here
        // can only come from the save file in the shared folder.
        using var again = new Player("127.0.0.1:1:1", "dev-a", data).Start();
        Assert.Equal("玩家10001", again.Text("Canvas_Main_New/Panel_Main/textUsername"));
        Assert.DoesNotContain("UIDialog/dialog", again.Show("UIDialog"));
    }

    [Fact]
    public void WithoutTheServerTheSplashSaysSoAndOkQuits()
    {
        using var player = new Player("127.0.0.1:1:1");
        string shown = player.WaitFor("UIDialog/dialog/text_message");
        Assert.Contains("\"" + "提示" + "\"", shown);
        Assert.Contains("无法连接服务器", shown);
        // The output of the OK click holds "quit", and the process has exited afterwards.
        Assert.Contains("quit", player.Do("click UIDialog/dialog/btn_ok"));
        Assert.True(player.HasExited);
    }

    [Fact]
    public void WhenTheServerGoesAfterTheLoginTheSplashSaysSo()
    {
        using var server = new TestServer();
        using var player = new Player(server.Address);
        // The login was sent in the first frame; the level-data request follows its reply.
        server.Server.Stop();
        Assert.Contains("无法连接服务器", player.WaitFor("UIDialog/dialog/text_message"));
    }
}
