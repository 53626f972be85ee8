/*
 * Main menu panel that fills the name, gold and title labels and asks the server for mail count,
 * gold and scores on display and on refresh. It also rebinds the continue button to resume a saved
 * level. Renaming validates the input, posts the name with the current avatar, and updates local
 * data only when the server accepts. Rewarded ads first ask the server whether the limit allows
 * another, then play the video, then request the coin reward.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelMainUI : UIPanel
{
    public RectTransform Top;
    public RectTransform Center;

    public Button btnContinue;
    public Button btnContinue2;

    public GameObject title;

    public GameObject changeNamePanel;
    public Text textUsername;
    public Text textGoldCount;
    public Text text_AwardName;
    public Image imgUserAvatar;
    public InputField inputChangeName;
    public Button btnChangeNameSubmit;
    public GameObject mailFlag;
    public GameObject[] logos;

    public RectTransform topRect;
    protected override void OnCreate()
    {
        base.OnCreate();
        // Tall screens, with height over twice the width, move the top area down to y = -270.
        if (Screen.height * 1.0f / Screen.width > 2f)
        {
            topRect.anchoredPosition = new Vector2(0, -270);
        }
        btnChangeNameSubmit.onClick.AddListener(() =>
        {
            Debug.Log("改变名字。。。");
            // Names must be 2 to 12 characters and pass GameUtils.StrCheck; either failure shows a
            // dialog and sends nothing.
            if (inputChangeName.text.Length < 2 || inputChangeName.text.Length > 12)
            {
                UIDialog.Instance.ShowDialog(GameUtils.TransText("10131"));
                return;
            }
            if (!GameUtils.StrCheck(inputChangeName.text))
            {
                UIDialog.Instance.ShowDialog(GameUtils.TransText("10127"));
                return;
            }

            BerryNetObj.Instance.HttpPostBytes(
                HttpUrls.GetURL("changePicAndname"),
                (byte[] b) =>
                {
                    int n = MessageData.CreateMessage(b).GetInt();

                    // -1 means the server rejected the change, and the name and avatar shown stay
                    // as they were.
                    if (n == -1)
                    {
                        UIDialog.Instance.ShowDialog(GameUtils.TransText("10079"));
                        return;
                    }

                    UIDialog.Instance.ShowDialog(ChartManager.Instance.GetTextByID("10081"));
                    // The avatar sent is the user's avatar, which a pick on the change-avatar panel
                    // sets, so it is saved and shown together with the name.
                    (windowParent.GetChildPanel("Panel_Main") as UIPanelMainUI).imgUserAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + PlayerData.GetUserInfo().avatar);
                    // The local name and label change only here, after a successful reply.
                    PlayerData.GetUserInfo().nikename = inputChangeName.text;
                    textUsername.text = inputChangeName.text;


                },
                (string e) =>
                {
                    UIDialog.Instance.TipsWarning();
                },
                () =>
                {
                    MessageData message = new MessageData();
                    message.AddInt(PlayerData.GetUserInfo().uid);
                    message.AddString(inputChangeName.text);
                    message.AddString("" + PlayerData.GetUserInfo().avatar);
                    Debug.Log("to xiaozhang :*****" + PlayerData.GetUserInfo().avatar);
                    return message;
                }
            );
        });

        imgUserAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + PlayerData.GetUserInfo().avatar);

        InitAD();
    }

    private void InitAD()
    {
    }

    public void ShowAD()
    {
        // Each of the three video callbacks closes the loading tip opened here.
        UIDialog.Instance.ShowLoadingTips("");

        BerryNetObj.Instance.HttpPostBytes(  //广告次数限制
            HttpUrls.GetURL("lookAdNum"),
            (byte[] b) =>
            {
                MessageData message = MessageData.CreateMessage(b);
                int num = message.GetInt();
                // -1 means no more ads are allowed. Otherwise the video plays, and only its reward
                // callback asks the server for coins.
                if (num == -1)
                {
                    UIDialog.Instance.ShowDialog(ChartManager.Instance.GetTextByID("15001"));
                }
                else
                {
                    SDKManager.instance.ShowVideo((string sucess, string e) =>
                    {
                        UIDialog.Instance.Shut();
                    }, (string error, string e, string f) =>
                    {
                        UIDialog.Instance.Shut();
                    }, (string reward, string ee) =>
                    {
                        UIDialog.Instance.Shut();
                        GetAdReward();
                    });
                }
            },
            (string e) => { UIDialog.Instance.ShowDialog(e); },
            () => { return PlayerData.GetUserInfo().uid; }
         );
    }

    public void GetAdReward()
    {
        BerryNetObj.Instance.HttpPostBytes(  //玩AD，给金币
            HttpUrls.GetURL("adManager"),
            (byte[] b) =>
            {
                MessageData message = MessageData.CreateMessage(b);
                int num = message.GetInt();

                if (num != -1)   //能拿到奖励
                {
                    string text = ChartManager.Instance.GetTextByID("10075");
                    GameUtils.StrReplace(ref text, num + "");
                    UIWindowTips.Instance.ShowTips(text);
                    // Adds the reward to the number currently shown, so the label must hold a
                    // plain integer, as OnDisplay and updateinfo write it.
                    textGoldCount.text = (int.Parse(textGoldCount.text) + num) + "";
                }
            },
            (string e) => { UIDialog.Instance.TipsWarning(); },
            () =>
            {
                MessageData message = new MessageData();
                message.AddInt(PlayerData.userinfo.uid);
                message.AddString(SystemInfo.deviceUniqueIdentifier);
                return message;
            }
        );
    }

    public void ShowYOMOB()
    {
    }

    public void ShowYZAD()
    {
    }

    /// <summary>
    /// Sends the same request as GetAdReward, but a -1 reply shows the limit dialog 15001 instead
    /// of doing nothing.
    /// </summary>
    public void ADreward()
    {
        BerryNetObj.Instance.HttpPostBytes(  //玩AD，给金币
            HttpUrls.GetURL("adManager"),
            (byte[] b) =>
            {
                MessageData message = MessageData.CreateMessage(b);
                int num = message.GetInt();

                if (num != -1)   //能拿到奖励
                {
                    string text = ChartManager.Instance.GetTextByID("10075");
                    GameUtils.StrReplace(ref text, num + "");
                    UIWindowTips.Instance.ShowTips(text);
                    textGoldCount.text = (int.Parse(textGoldCount.text) + num) + "";
                }
                else
                {
                    UIDialog.Instance.ShowDialog(ChartManager.Instance.GetTextByID("15001"));
                }
            },
            (string e) => { UIDialog.Instance.TipsWarning(); },
            () =>
            {
                // Same body as GetAdReward: the uid and the device id.
                MessageData message = new MessageData();
                message.AddInt(PlayerData.userinfo.uid);
                message.AddString(SystemInfo.deviceUniqueIdentifier);
                return message;
            }
        );
    }

    public void ShowChangeNamePanel()
    {
    }


    public void UpdateLogo()
    {
    }

    protected override void OnDisplay()
    {

        base.OnDisplay();

        textUsername.text = PlayerData.userinfo.nikename;
        textGoldCount.text = "" + PlayerData.userinfo.glod;
        text_AwardName.text = DealLevelMain.inst.GetAwardName();

        UpdateLogo();
        SDKManager.instance.RemoveBanner();

        // The request sets the gold label again when it replies, replacing the value taken from
        // PlayerData above.
        updateinfo();
    }

    public override void OnShut()
    {
        base.OnShut();

    }

    /// <summary>
    /// Back on the main menu asks for confirmation and quits the application only on accept.
    /// </summary>
    public override void Escape()
    {
        UIDialog.Instance.ShowDialog(GameUtils.TransText("10094"), GameUtils.TransText("10128"), () =>
        {
            Application.Quit();
        }, () =>
        {
        });
    }

    public override void OnRefersh()
    {
        base.OnRefersh();
        Debug.Log("处理刷新");
        updateinfo();
    }

    void updateinfo()
    {

        // The reply is four ints in order: mail count, gold, and the two scores stored in
        // PlayerData; failures are ignored.
        BerryNetObj.Instance.HttpPostBytes(//邮箱查询
            HttpUrls.GetURL("mailsGlodNotice"),
            (byte[] b) =>
            {
                MessageData message = MessageData.CreateMessage(b);
                int maildCont = message.GetInt();
                int glods = message.GetInt();
                int scoresguoguan = message.GetInt();
                int scoreszhengdian = message.GetInt();

                PlayerData.userinfo.glod = glods;
                PlayerData.Scoreguoguan = scoresguoguan;
                PlayerData.ScoreZhengdian = scoreszhengdian;
                Debug.Log("b-》》》" + glods);
                textGoldCount.text = glods + "";
            },
            (string e) => { },
            () => { return PlayerData.userinfo.uid; }
        );


        // isContinue is stored as a bool string. lastLevel holds fields split on '~', the first
        // naming the mode and the second the level index.
        bool isLast = PlayerData.GetUserMate("isContinue") == string.Empty ? false : bool.Parse(PlayerData.GetUserMate("isContinue"));

        if (isLast)
        {
            string lastInfo = PlayerData.GetUserMate("lastLevel");
            if (lastInfo != string.Empty)
            {
                Debug.LogError(lastInfo);
                string[] lastLevelinfo = lastInfo.Split('~');
                // Listeners are cleared first so repeated refreshes do not stack handlers on the
                // button.
                btnContinue.onClick.RemoveAllListeners();
                btnContinue.onClick.AddListener(() =>
                {
                    windowParent.StartUpWindow("Canvas_Main_Game");
                    GameMain.Instance.SetGameMode(lastLevelinfo[0], -1);
                    int levelIndex = int.Parse(lastLevelinfo[1]);
                    // A mode field longer than one character starts the level without a map. A
                    // one-character field is parsed as a number and builds a random map, so "3~12"
                    // calls CreateRandomMap(12, 3).
                    if (lastLevelinfo[0].Length > 1)
                    {
                        GameMain.Instance.StartGame(0, false, string.Empty, levelIndex);
                    }
                    else
                    {
                        string map = GameCore.Instance.CreateRandomMap(levelIndex, int.Parse(lastLevelinfo[0]));
                        GameMain.Instance.StartGame(0, false, map, levelIndex);
                    }
                });
              
            }
        }
    }
}
