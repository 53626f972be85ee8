using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SplashScene;

/// <summary>
/// Builds scene "main" (there is no scene file): the managers, the windows with their panels named
/// as the code looks them up, the prefab templates and the fields that link them. Engine-typed
/// fields left null get blank placeholders from the engine; only what the code finds by name,
/// indexes, instantiates or shares is made here. Templates sit active under the inactive "Prefabs",
/// so they never wake while their clones do.
/// </summary>
public static class MainScene
{
    // One per row of the title table (UnlockAwardName).
    private const int Titles = 6;

    private static Transform prefabs;

    private static UIPanelZ hourlyHub;

    private static UIController uiController;

    public static void Build()
    {
        prefabs = Make("Prefabs", null, false).transform;
        Root("BerryNetObj").AddComponent<BerryNetObj>();
        Dialog();
        UIWindowTips tips = Root("UIWindowTips").AddComponent<UIWindowTips>();
        tips.Image.AddComponent<Image>();
        Add<Text>("Text", tips.Image.transform);
        tips.Image.SetActive(false);
        Root("SDKManager").AddComponent<SDKManager>();
        DealLevelMain levels = Root("DealLevelMain").AddComponent<DealLevelMain>();
        levels.unlockPanel.AddComponent<CanvasGroup>();
        levels.unlockPanel.AddComponent<UnlockTitlePanel>().titleSprites = Sprites("title", Titles);
        GameController controller = Root("GameController").AddComponent<GameController>();
        GameMain gm = Root("GameMain").AddComponent<GameMain>();
        controller.gm = gm;
        uiController = Root("UIController").AddComponent<UIController>();
        uiController.nightMask.SetActive(false);
        TheNewNetService net = Root("TheNewNetService").AddComponent<TheNewNetService>();
        Root("ShowFPS").AddComponent<ShowFPS>();

        BuildMainNew(gm);
        BuildMain();
        BuildGame(gm);
        BuildOnline(net);
        UIPanelGuide guide = Window<UIPanelGuide>("Canvas_GUIDE", true);
        guide.viewPager = Add<UIViewPager>("viewPager", guide.transform);
        for (int i = 0; i < 3; i++)
        {
            Add<Image>("Page" + i, guide.viewPager.transform, i == 0);
        }
        Window<UIWindowShare>("Canvas_Share", false);
        Wake();
    }

    /// <summary>
    /// The main menu window and its panels.
    /// </summary>
    private static void BuildMainNew(GameMain gm)
    {
        UIMainWindow window = Window<UIMainWindow>("Canvas_Main_New", true);
        Panel<UIPanelMainUI>("Panel_Main", window, true);

        // Level map: plates, and the mode popup inside the panel (it stays active, hidden by alpha).
        Panel_PassLevel pass = Panel<Panel_PassLevel>("Panel_PassLevel", window);
        pass.levelListView = ListView(pass.transform, "levelListView", "Plate");
        pass.platePre = Swap(pass.platePre, pass.levelListView.itemPrefab);
        LevelPlateItem plate = pass.platePre.AddComponent<LevelPlateItem>();
        ButtonImage(plate.clickPlateBtn);
        plate.plateSprites = Sprites("plate", 3);
        plate.starSprites = Sprites("star", 2);
        Stars(plate.starPaTrans);
        pass.selectModePanel.AddComponent<CanvasGroup>();
        SelectModePanel select = pass.selectModePanel.AddComponent<SelectModePanel>();
        select.selectSprites = Sprites("mode", 2);
        select.listViewMode = ListView(select.transform, "listViewMode", "ModeRow");
        select.listViewMode.itemPrefab.AddComponent<Image>();
        Stars(select.listViewMode.itemPrefab.AddComponent<ModeItem>().starPaTrans);
        select.checkMarkTrans.gameObject.AddComponent<Image>().sprite = Resources.Load<Sprite>("Texture/checkmark");

        UIPanelChangeAvatar avatar = Panel<UIPanelChangeAvatar>("UIPanel_ChangeAvatar", window);
        string[] avatars = new string[20];
        for (int i = 0; i < avatars.Length; i++)
        {
            avatars[i] = (i + 1) + string.Empty;
        }
        avatar.toggleRoot = Toggles(avatar.transform, "toggleRoot", avatars);
        Panel<UIPanelPrivacyPolicy>("UIPanel_PrivacyPolicy", window);

        UIPanelRankZhengdian rank = Panel<UIPanelRankZhengdian>("Panel_Zhengdian_Rank", window);
        rank.listview = RankList(rank.transform);
        rank.toggleRoot = Toggles(rank.transform, "toggleRoot");
        rank.toggleRootRank = Toggles(rank.transform, "toggleRootRank", "Toggle_Level", "Toggle_Hourly", "Toggle_Versus");
        hourlyHub = Panel<UIPanelZ>("Panel_UI_Zd", window);
        UIPanelSearch search = Panel<UIPanelSearch>("Panel_seach", window);
        search.tr_mode = Toggles(search.transform, "tr_mode", "Toggle_Local", "Toggle_Online");
        search.tr_level = Toggles(search.transform, "tr_level", gm.modeInfo);

        Help(window);

        // Mail: the opened mail's texts and buttons live in emailContent, shown while a mail is open.
        UIPanelEmail mail = Panel<UIPanelEmail>("Panel_Email", window);
        mail.uilistEmial = ListView(mail.transform, "uilistEmial", "MailRow");
        mail.uilistEmial.itemPrefab.AddComponent<UIEmailItem>().sprites = Sprites("mail", 2);
        Transform opened = mail.emailContent.transform;
        foreach (Component c in new Component[] { mail.rewardContent.transform, mail.buttonReceive, mail.buttonBack, mail.buttonDeleteEmail })
        {
            c.transform.SetParent(opened, false);
        }
        Add<Text>("Text_Title", opened);
        Add<Text>("Text_MailContent", opened);
        Add<Text>("Text_count", Make("RewardItem", mail.rewardContent.transform).transform);
        mail.emailContent.SetActive(false);

        Panel_AchieveSystem achieve = Panel<Panel_AchieveSystem>("Panel_AchieveSystem", window);
        achieve.achieveListView = ListView(achieve.transform, "achieveListView", "AchieveRow");
        AchieveItem achieveRow = achieve.achieveListView.itemPrefab.AddComponent<AchieveItem>();
        achieveRow.headSprites = Sprites("achieve", 7);
        achieveRow.bgSprites = Sprites("achieveBg", 2);

        Panel_AwardName award = Panel<Panel_AwardName>("Panel_AwardName", window);
        award.isH = true;
        award.awardListView = ListView(award.transform, "awardListView", "AwardRow");
        award.awardPre = Swap(award.awardPre, award.awardListView.itemPrefab);
        award.transPa = Swap(award.transPa, award.awardListView.contentRect);
        AwardItem awardRow = award.awardPre.AddComponent<AwardItem>();
        awardRow.headSprites = Sprites("title", Titles);
        awardRow.obj_lock.AddComponent<Image>().sprite = Resources.Load<Sprite>("Texture/lock");

        // The mode buttons are scene-wired to UIController.StartGame; texts[i] is mode modeInfo[i].
        UIPanelChallange challenge = Panel<UIPanelChallange>("Panel_Challange", window);
        challenge.texts = new Text[gm.modeInfo.Length];
        for (int i = 0; i < challenge.texts.Length; i++)
        {
            challenge.texts[i] = Add<Text>("Text_" + gm.modeInfo[i], challenge.transform);
        }

        UIPanelwwcdyx unfinished = Panel<UIPanelwwcdyx>("Panel_wwcdyx", window);
        unfinished.listView = ListView(unfinished.transform, "listView", "UnfinishedRow");
        unfinished.listView.itemPrefab.AddComponent<UIDontListItem>();

        UIPanel_MainSeting settings = Panel<UIPanel_MainSeting>("Panel_MainSeting", window);
        settings.toggle_sound = Add<HUIToggle>("toggle_sound", settings.transform);
        // The language button's label names the current language.
        Add<Text>("Text", settings.button_lang.transform);
        // The WeChat button binds the account.
        settings.button_wechat.AddComponent<Button>().onClick.AddListener(uiController.DisplayWeiXinLogin);
    }

    /// <summary>
    /// The feedback board and the hourly challenge list.
    /// </summary>
    private static void BuildMain()
    {
        UIMainWindow window = Window<UIMainWindow>("Canvas_Main", false);
        Help(window);
        UIPanelFeedBack feedback = Panel<UIPanelFeedBack>("Panel_feedback", window);
        feedback.listview = ListView(feedback.transform, "listview", "FeedbackRow");
        foreach (string text in new string[] { "Text_username", "Text_date", "Text_Content" })
        {
            Add<Text>(text, feedback.listview.itemPrefab.transform);
        }

        UIPanelZhengDian hourly = Panel<UIPanelZhengDian>("Panel_zhngdianlist", window);
        hourly.listview = ListView(hourly.transform, "listview", "ChallengeRow");
        UIZhengdianItem row = hourly.listview.itemPrefab.AddComponent<UIZhengdianItem>();
        row.myColorArr = new Color[] { Color.white, new Color(1f, 0.9f, 0.5f) };
        Make("Image (2)", row.bgTrans);
        Make("Image (3)", row.bgTrans);
        // Slots 0-2: the top three, 3: the player's own place, 4: one more that is only shown.
        row.ranks = new List<GameObject>();
        for (int i = 0; i < 5; i++)
        {
            Transform slot = Make("Rank" + i, row.transform).transform;
            Add<Image>("Img_Bg", slot);
            Add<Image>("Image_Avatar", slot);
            Add<Text>("Text_Name", slot);
            Add<Text>("Text_Time", slot);
            row.ranks.Add(slot.gameObject);
        }
        // The hub's buttons, one per hourly type, open this list for their type.
        for (int i = 0; i < 5; i++)
        {
            int type = i;
            Button button = Add<Button>("btn_type" + i, hourlyHub.transform);
            button.onClick.AddListener(delegate
            {
                hourly.SetLevelCode(type);
                hourly.SetInFormer();
            });
        }
    }

    /// <summary>
    /// The game window: boards, keyboard, versus bars, result and pause panels.
    /// </summary>
    private static void BuildGame(GameMain gm)
    {
        UIMainGameWindow window = Window<UIMainGameWindow>("Canvas_Main_Game", false);
        ChessBoard4x4[] boards = new ChessBoard4x4[3];
        string[] names = { "ch4x4", "ch6x6", "ch9x9" };
        for (int i = 0; i < boards.Length; i++)
        {
            boards[i] = Add<ChessBoard4x4>(names[i], window.transform);
            boards[i].gameObject.AddComponent<GridLayoutGroup>();
            GameObject cell = Prefab(boards[i].itemPrefab, "Cell");
            cell.AddComponent<Image>();
            cell.AddComponent<UISelectItem>();
        }
        gm.ch4x4 = boards[0];
        gm.ch6x6 = boards[1];
        gm.ch9x9 = boards[2];

        // Active but never displayed: its Start creates it and the back key passes it by.
        UIKeyBoard keyboard = Add<UIKeyBoard>("UIKeyBoard", window.transform);
        keyboard.keyRootContent = Swap(keyboard.keyRootContent, keyboard.gridlayout.transform);
        Key(Prefab(keyboard.keyPrefab, "Key"));
        Key(Prefab(keyboard.tipsKeyPrefab, "TipKey"));
        keyboard.keySprites = Sprites("key", 9);
        keyboard.tipsSprite = Resources.Load<Sprite>("Texture/key_tips");
        keyboard.tipsColor = new Color[] { new Color(1f, 0.9f, 0.5f), Color.black, Color.gray };
        keyboard.keyFlagColor_dark = Color.gray;
        keyboard.keyFlagColor_light = Color.red;
        ButtonImage(keyboard.btn_flag);
        gm.uikeyboard = keyboard;

        // The top bar is hidden in versus, where the versus bar, holding both progress sliders, shows.
        foreach (Component c in new Component[] { window.btn_menu, window.btn_pause, window.btn_front, window.btn_next, window.text_progress, window.text_time })
        {
            c.transform.SetParent(window.top.transform, false);
        }
        UIPanelDuiZhanTop versus = Add<UIPanelDuiZhanTop>("slider_net", window.transform);
        window.slider_net = versus;
        versus.slider_self = Swap(versus.slider_self, window.slider_self.gameObject);
        versus.slider_outher = Swap(versus.slider_outher, window.slider_ouhter.gameObject);
        foreach (Slider slider in new Slider[] { window.slider_self, window.slider_ouhter })
        {
            slider.transform.SetParent(versus.transform, false);
            Add<Image>("Image_Head", slider.transform);
        }
        Add<Text>("Text", versus.back_timer.transform);

        UIPanelLevelFinish finish = Panel<UIPanelLevelFinish>("Panel_Accounts", window);
        finish.starSprites = Sprites("star", 3);
        finish.headSprites = Sprites("title", Titles);
        finish.starPreArr = new GameObject[3];
        for (int i = 0; i < finish.starPreArr.Length; i++)
        {
            finish.starPreArr[i] = Make("Star" + i, prefabs);
            finish.starPreArr[i].AddComponent<Image>().sprite = Resources.Load<Sprite>("Texture/star1");
            finish.starPreArr[i].AddComponent<WinStarPanel>();
        }
        Panel<UIPanelGamePause>("Panel_Pause", window);
    }

    /// <summary>
    /// The versus window: lobby with the match button, players, result and rewards.
    /// </summary>
    private static void BuildOnline(TheNewNetService net)
    {
        UIOnlineServiceWindow window = Window<UIOnlineServiceWindow>("Canvas_Online", false);
        window.newNetService = net;
        Help(window);
        UIPanelDuizhanRank lobby = Panel<UIPanelDuizhanRank>("Panel_RankPass", window, true);
        // The window's search button is the lobby's "Button_Match"; both set its label.
        window.btnSearchPlayer.name = "Button_Match";
        window.btnSearchPlayer.transform.SetParent(lobby.transform, false);
        Add<Text>("Text", window.btnSearchPlayer.transform);
        lobby.iamges = new Animator[] { Add<Animator>("Effect", lobby.transform, false) };
        lobby.listview = RankList(lobby.transform);

        UIPanel players = Panel<UIPanel>("Players", window);
        foreach (string side in new string[] { "Image_left", "Image_right" })
        {
            Transform t = Make(side, players.transform).transform;
            Add<Image>("Image_Avatar", t);
            Add<Text>("Text_name", t);
            Add<Text>("Text_score", t);
        }
        window.panel_finish = Panel<UIPanelDuizhanFinish>("Panel_finish", window);
        window.panel_finish.spriteArr = Sprites("result", 2);

        UIPanelRankReward reward = Panel<UIPanel>("Panel_RankReward", window).gameObject.AddComponent<UIPanelRankReward>();
        reward.items = new GameObject[3];
        for (int i = 0; i < reward.items.Length; i++)
        {
            reward.items[i] = Make("Item" + i, reward.transform);
            Add<Text>("Text", reward.items[i].transform);
            Add<Text>("Text (1)", reward.items[i].transform);
        }
    }

    /// <summary>
    /// A window (a Canvas); only the ones active at load are displayed by the scene.
    /// </summary>
    private static T Window<T>(string name, bool active) where T : HWindowBase
    {
        GameObject go = active ? Root(name) : Make(name, null, false);
        go.AddComponent<Canvas>();
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The help page of a window that offers help (UIController's Shudu* pages take the window's name).
    /// </summary>
    private static void Help(HWindowBase window)
    {
        UIPanelHelp help = Panel<UIPanelHelp>("Panel_Help", window);
        help.content = Swap(help.content, Content(help.sr));
        Prefab(help.TextObj, "HelpText").AddComponent<Text>();
    }

    /// <summary>
    /// A panel is shown only through Display, so it starts inactive unless its window shows it.
    /// </summary>
    private static T Panel<T>(string name, HWindowBase window, bool defaultDisplay = false) where T : UIPanel
    {
        T panel = Add<T>(name, window.transform, defaultDisplay);
        if (defaultDisplay)
        {
            panel.displayType = PanelDisplayType.DefaultDisplay;
        }
        return panel;
    }

    /// <summary>
    /// The placeholder of a prefab field becomes the template, moved under "Prefabs".
    /// </summary>
    private static GameObject Prefab(GameObject placeholder, string name)
    {
        placeholder.name = name;
        placeholder.transform.SetParent(prefabs, false);
        return placeholder;
    }

    /// <summary>
    /// A list view whose content is its ScrollRect's and whose item template is "itemName".
    /// </summary>
    private static UIListView ListView(Transform parent, string name, string itemName)
    {
        UIListView list = Add<UIListView>(name, parent);
        list.contentRect = Swap(list.contentRect, Content(list.scrollRect));
        list.contentRect.gameObject.AddComponent<VerticalLayoutGroup>();
        Prefab(list.itemPrefab, itemName);
        return list;
    }

    /// <summary>
    /// The scroll view's "Content", the rect it scrolls.
    /// </summary>
    private static RectTransform Content(ScrollRect scroll)
    {
        scroll.content = Add<RectTransform>("Content", scroll.transform);
        return scroll.content;
    }

    /// <summary>
    /// A button drawn by an Image on its own object, its targetGraphic.
    /// </summary>
    private static void ButtonImage(Button button)
    {
        button.targetGraphic = button.gameObject.AddComponent<Image>();
    }

    private static UIListView RankList(Transform panel)
    {
        UIListView list = ListView(panel, "listview", "RankRow");
        list.itemPrefab.AddComponent<Image>();
        list.itemPrefab.AddComponent<Button>();
        UIRankPassItem row = list.itemPrefab.AddComponent<UIRankPassItem>();
        row.spriteHeadBG = Sprites("rankBg", 4);
        // Row backgrounds: the player's own row is drawn with the second.
        Sprite[] rowSprites = Sprites("rankRow", 2);
        row.spriteDefault = rowSprites[0];
        row.spriteSelect = rowSprites[1];
        return list;
    }

    /// <summary>
    /// A radio group with one Toggle per name.
    /// </summary>
    private static UIToggleRoot Toggles(Transform parent, string name, params string[] toggles)
    {
        UIToggleRoot root = Add<UIToggleRoot>(name, parent);
        foreach (string toggle in toggles)
        {
            Add<Toggle>(toggle, root.transform);
        }
        return root;
    }

    /// <summary>
    /// A keyboard key: its Image is the background, its Button runs the click handlers.
    /// </summary>
    private static void Key(GameObject key)
    {
        Image image = key.AddComponent<Image>();
        key.AddComponent<Button>().targetGraphic = image;
        key.AddComponent<UIKey>();
    }

    private static void Stars(Transform parent)
    {
        for (int i = 0; i < 3; i++)
        {
            Add<Image>("Star" + i, parent);
        }
    }
}
