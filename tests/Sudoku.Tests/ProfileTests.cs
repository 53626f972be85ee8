/*
 * Drives the game in a Player against a TestServer and checks the profile features end to end:
 * renaming and the avatar, mail rewards and deletion, feedback posts, rewarded videos, WeChat
 * binding and sync, screenshot sharing and the sound setting. Each test starts its own server, so
 * user ids count from 10001 again. Rename and Bind end in Dialog, which reads the dialog's message
 * and presses OK. Until polls a path in half-second waits and returns the waits' output, so native
 * calls printed late can still be checked.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Name and avatar, mail, feedback, rewarded videos, WeChat, sharing and settings, played in the Player.
/// </summary>
public class ProfileTests
{
    /// <summary>
    /// Row alone is the first mail row and Row[1] the second, as the order of titles in the mail
    /// test shows.
    /// </summary>
    const string Menu = "Canvas_Main_New/Panel_Main", Name = Menu + "/textUsername", Gold = Menu + "/textGoldCount";
    const string Avatars = "Canvas_Main_New/UIPanel_ChangeAvatar/toggleRoot";
    const string Mail = "Canvas_Main_New/Panel_Email", Row = Mail + "/uilistEmial/scrollRect/Content/MailRow(Clone)";
    const string Opened = Mail + "/emailContent/";
    const string Feed = "Canvas_Main/Panel_feedback";
    const string Settings = "Canvas_Main_New/Panel_MainSeting";
    const string Msg = "UIDialog/dialog/text_message";

    // The message of the dialog, which is then closed.
    static string Dialog(Player p)
    {
        // Dialog does not wait, so callers first make sure the dialog is up: Rename uses WaitFor,
        // Bind uses Until.
        string text = p.Text(Msg);
        p.Do("click UIDialog/dialog/btn_ok");
        return text;
    }

    static string Rename(Player p, string name)
    {
        // The typing and the submit go in one Do call; the server's verdict comes back as a
        // dialog.
        p.Do($"type {Menu}/inputChangeName {name}", $"click {Menu}/btnChangeNameSubmit");
        p.WaitFor(Msg, "UIDialog");
        return Dialog(p);
    }

    // Lets time pass until the path shows the text; returns what the waits printed (native calls).
    static string Until(Player p, string text, string path)
    {
        string log = "";
        // There are at most 60 waits, so about 30 seconds. The check runs before each wait, so
        // text that is already shown costs no wait and returns an empty log; text that never shows
        // fails the Assert.Contains.
        for (int i = 0; i < 60 && !p.Show(path).Contains(text); i++) log += p.Do("wait 0.5");
        Assert.Contains(text, p.Show(path));
        return log;
    }

    // One field of each row of a list, in order.
    static string[] Rows(Player p, string list, string field) =>
        Regex.Matches(p.Show(list), field + ": \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();

    static void OpenSettings(Player p)
    {
        p.Do("send Canvas_Main_New OpenChildPanel Panel_MainSeting");
        Until(p, "button_wechat [button]", Settings);
    }

    // Taps the settings' WeChat button; returns what the dialog then says.
    static string Bind(Player p)
    {
        // The click's output and the consent step's output are joined, so the native WeChat login
        // call is found whichever of them printed it.
        string log = p.Do($"click {Settings}/button_wechat") + p.Consent();
        Until(p, "提示", "UIDialog");
        Assert.Contains("native: loginToWeiXin", log);
        return Dialog(p);
    }

    [Fact]
    public void RenameChecksTheNameAndStoresItWithThePickedAvatar()
    {
        using var server = new TestServer();
        using (var p = new Player(server.Address, "phone").Start())
        {
            // Picks toggle 3 and closes the panel with Escape; the pick is only checked after the
            // rename, as image 3 on the menu.
            p.Do("send Canvas_Main_New OpenChildPanel UIPanel_ChangeAvatar", $"click {Avatars}/3", "key Escape");
            // A one-letter name breaks the 2 to 12 length rule and a banned word is refused, so
            // only the third name is stored.
            Assert.Equal("昵称长度须为2~12个字符", Rename(p, "A"));
            Assert.Equal("昵称含有不合适的字词", Rename(p, "笨蛋王"));
            Assert.Equal("修改成功", Rename(p, "数独王"));
            Assert.Equal("数独王", p.Text(Name));
            Assert.Contains("imgUserAvatar [image 3]", p.Show(Menu));
        }
        // The same phone after a reinstall gets both from the server.
        using var again = new Player(server.Address, "phone").Start();
        Assert.Equal("数独王", again.Text(Name));
        // A rename without a pick keeps the avatar.
        Assert.Equal("修改成功", Rename(again, "数独大王"));
        Assert.Contains("imgUserAvatar [image 3]", again.Show(Menu));
        again.Do("send Canvas_Main_New OpenChildPanel UIPanel_ChangeAvatar");
        Assert.Contains(Avatars + "/3 [toggle on]", again.Show(Avatars));
    }

    [Fact]
    public void ANameThatAnotherUserHasIsRefusedAndTheOldOneStays()
    {
        using var server = new TestServer();
        // Another device logs in first and takes user 10001 with its default name. This player
        // becomes 10002, so renaming it to 玩家10001 clashes.
        server.Post("login", "other-phone");
        using var p = new Player(server.Address).Start();
        Assert.Equal("修改失败，请稍后再试", Rename(p, "玩家10001"));
        Assert.Equal("玩家10002", p.Text(Name));
    }

    [Fact]
    public void MailGivesTheWelcomeGoldAndDeletesANotice()
    {
        using var server = new TestServer();
        using var p = new Player(server.Address).Start();
        // The mail goes to user 10001, this player. Once it arrives it is listed above the welcome
        // mail.
        server.Server.SendMail(10001, "停服公告", "今晚维护", 0);
        p.Do("send Canvas_Main_New OpenChildPanel Panel_Email");
        Until(p, "停服公告", Mail);
        Assert.Equal(new[] { "停服公告", "欢迎来到数独大作战" }, Rows(p, Mail, "textEmailTitle"));

        // Row[1] is the welcome mail with a reward of 50 gold; receiving the reward removes the
        // mail from the list.
        p.Do($"click {Row}[1]");
        Assert.Equal("+50", p.Text(Opened + "rewardContent/RewardItem/Text_count"));
        p.Do($"click {Opened}buttonReceive");
        Until(p, "领取成功，金币+50", "UIWindowTips");
        Assert.Equal(new[] { "停服公告" }, Rows(p, Mail, "textEmailTitle"));

        p.Do($"click {Row}");
        Assert.Equal("今晚维护", p.Text(Opened + "Text_MailContent"));
        // After the delete a new mail is sent and the panel is reopened. Only the new mail is
        // listed, so the deletion held on the server.
        p.Do($"click {Opened}buttonDeleteEmail", "wait 1");
        server.Server.SendMail(10001, "活动预告", "周末双倍金币", 0);
        p.Do("send Canvas_Main_New OpenChildPanel Panel_Email");
        Until(p, "活动预告", Mail);
        Assert.Equal(new[] { "活动预告" }, Rows(p, Mail, "textEmailTitle"));

        p.Do("send Canvas_Main_New OpenChildPanel Panel_Main");
        // The start's 100 gold plus the welcome mail's 50 gives 150.
        Until(p, "\"150\"", Gold);
    }

    [Fact]
    public void FeedbackRefusesShortOrBannedPostsAndListsAStoredOne()
    {
        using var server = new TestServer();
        using var p = new Player(server.Address).Start();
        p.Do("send UIController DisplayFeedBack");
        p.Consent();
        Until(p, "系统提示", Feed);
        p.Do($"type {Feed}/input ab", $"click {Feed}/submit");
        Assert.Equal("内容长度必须为3~450个字符", Dialog(p));
        p.Do($"type {Feed}/input 你是笨蛋吗", $"click {Feed}/submit");
        Assert.Equal("内容不合法！", Dialog(p));
        p.Do($"type {Feed}/input 好游戏", $"click {Feed}/submit");
        Until(p, "input \"\"", Feed + "/input");

        // Shown again, the board lists what the server stored.
        p.Do("key Escape", "send UIController DisplayFeedBack");
        Until(p, "好游戏", Feed);
        Assert.Equal(new[] { "玩家10001", "系统提示" }, Rows(p, Feed, "Text_username"));
    }

    [Fact]
    public void RewardedVideosPayCoinsUpToTheDailyLimit()
    {
        using var server = new TestServer();
        using var p = new Player(server.Address).Start();
        // Three videos at 20 gold each take the 100 gold to 120, then 140, then 160.
        for (int gold = 120; gold <= 160; gold += 20)
        {
            string log = p.Do($"send {Menu} ShowAD") + Until(p, $"\"{gold}\"", Gold);
            Assert.Contains("native: playVideoAd", log);
        }
        Assert.Equal("恭喜获得20金币", p.Text("UIWindowTips/Image/Text"));
        // A fourth video is refused with the daily-limit message, whether it comes through ShowAD
        // or through ADreward directly, and it pays nothing.
        p.Do($"send {Menu} ShowAD");
        Until(p, "今天的视频次数已用完", Msg);
        Dialog(p);
        p.Do($"send {Menu} ADreward");
        Until(p, "今天的视频次数已用完", Msg);
        Dialog(p);
        // The menu shown again reads the gold from the server.
        p.Do("send Canvas_Main_New OpenChildPanel Panel_Main");
        Until(p, "\"160\"", Gold);
    }

    [Fact]
    public void WeChatBindsTheDeviceOnce()
    {
        using var server = new TestServer();
        using var p = new Player(server.Address).Start();
        OpenSettings(p);
        Assert.Equal("绑定成功！", Bind(p));
        p.Do($"click {Settings}/button_wechat");
        // A second click shows the already-bound dialog straight away, with no consent step and no
        // login.
        Assert.Equal("微信已绑定", Dialog(p));
    }

    [Fact]
    public void WeChatBoundToAnotherAccountSyncsThatAccountsLevels()
    {
        using var server = new TestServer();
        using (var a = new Player(server.Address, "phone-a", weChat: "wx-ming").Start())
        {
            // Phone a's account, user 10001, is named 小明 and bound to WeChat id wx-ming.
            Rename(a, "小明");
            OpenSettings(a);
            Assert.Equal("绑定成功！", Bind(a));
        }
        server.Post("passLevelz", 10001, 1, 0, 1); // phone A passes map level 1: the first 4x4 level
        using var b = new Player(server.Address, "phone-b", weChat: "wx-ming").Start();
        OpenSettings(b);
        // Phone b with the same WeChat id gets the sync dialog, then shows a's name and a's level
        // progress.
        Assert.Equal("数据同步成功！", Bind(b));
        b.Do("send Canvas_Main_New OpenChildPanel Panel_Main");
        Assert.Equal("小明", b.Text(Name));
        // The 4x4 levels go on from the second.
        b.Do("send UIController StartGame 4_1");
        Assert.Equal(Levels.Get("4_1_2").exam, b.Board("ch4x4"));
    }

    [Fact]
    public void ShareSavesTheScreenshotAndHandsItToWeChatChatOrMoments()
    {
        using var server = new TestServer();
        using var p = new Player(server.Address).Start();
        // The 0.1-second wait gives the screenshot time to be written before its bytes are read.
        p.Do("send UIController StartGame 4_1", "key Escape", "send Canvas_Main_Game ShareWithNative", "wait 0.1");
        string file = p.DataFolder + "/Shot4Share.png";
        // The first four bytes are the PNG signature.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(file).Take(4));
        // The chat button passes True after the file path, and the Moments button passes False.
        Assert.Contains($"native: shareWXBitmap {file} True", p.Do("click Canvas_Share/btnShareWechat"));
        Assert.Contains($"native: shareWXBitmap {file} False", p.Do("click Canvas_Share/btnShareWechatMomments"));
    }

    [Fact]
    public void SettingsKeepSoundOffAfterARestartAndShowWeChatOnlyWhenTheServerSaysSo()
    {
        using var server = new TestServer();
        // Both runs share this data folder, so the second run is a restart that keeps the saved
        // settings.
        string data = Player.NewFolder();
        using (var p = new Player(server.Address, "phone", data).Start())
        {
            p.Do("send UIController StartGame 4_1", "key Escape");
            // The first level is solved while sound is on, so the first run's log holds the win
            // sound; sound is turned off only afterwards.
            p.Solve("ch4x4", "4_1_1");
            p.Do("key Escape");
            OpenSettings(p);
            string shown = p.Show(Settings);
            Assert.Contains("button_lang/Text: \"中文\"", shown);
            Assert.Contains("toggle_sound [toggle on]", shown);
            p.Do($"click {Settings}/toggle_sound");
            Assert.Contains("AudioManager play: win", p.QuitAndLog());
        }
        // With IosCheck set to "0", the second run's settings hide the WeChat button.
        server.Server.IosCheck = "0";
        using var again = new Player(server.Address, "phone", data).Start();
        // The saved setting holds from the start, before the settings are shown.
        again.Do("send UIController StartGame 4_1");
        again.Solve("ch4x4", "4_1_2");
        again.Do("key Escape", "send Canvas_Main_New OpenChildPanel Panel_MainSeting", "wait 2");
        Assert.Contains("toggle_sound [toggle off]", again.Show(Settings));
        Assert.StartsWith("not active", again.Show(Settings + "/button_wechat"));
        Assert.DoesNotContain("AudioManager play: win", again.QuitAndLog());
    }
}
