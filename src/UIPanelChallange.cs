/*
 * Challenge menu panel that shows the player's name, gold, score, avatar and a progress counter
 * for each mode. Each display first draws progress from local data. It then posts the uid to the
 * server, applies the two returned ints as the yin and guo caps, and redraws. UnlockLevel asks for
 * confirmation, then posts the uid and type. On success it stores the returned gold, raises the
 * matching cap and redraws.
 */
using System;
using BerryServer;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelChallange : UIPanel
{
    public RectTransform top;
    public RectTransform center;

    public Text[] texts;
    public Image imgAvatar;
    public Text textName, textGlod, textScore;
    protected override void OnCreate()
    {
        base.OnCreate();
        // Tall-screen layout, using the same float aspect test as the other windows.
        if ((float)Screen.height / Screen.width > 2)
        {
            top.anchoredPosition = new Vector2(0, -260);
            top.sizeDelta = new Vector2(top.sizeDelta.x, 531.5f);
            center.sizeDelta = new Vector2(1080, -616);
            center.anchoredPosition = new Vector2(0, -182);
        }       
    }

    protected override void OnDisplay()
    {
        base.OnDisplay();
        UpDateProgress();
        // UpDateProgress runs once before this request and again in its reply. On error the
        // delegate is empty, so the local values stay on screen.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL(HttpUrls.getopenLevelios), delegate (byte[] bytes) {
            MessageData md = MessageData.CreateMessage(bytes);
            PlayerData.UnlockYin(md.GetInt());
            PlayerData.UnlockGuo(md.GetInt());
            UpDateProgress();
        }, delegate (string error) {

        }, delegate {
            // This third delegate supplies the request body, which here is the user's uid.
            return PlayerData.GetUserInfo().uid;
        });
        SDKManager.instance.ShowBanner();
    }

    public override void OnRefersh()
    {
        base.OnRefersh();
        Debug.Log("执行刷新");
        UpDateProgress();
    }

    public void UpDateProgress() {
        textName.text = PlayerData.userinfo.nikename;
        textGlod.text = PlayerData.userinfo.glod + string.Empty;
        textScore.text = PlayerData.Scoreguoguan + string.Empty;
        // A null avatar loads Avatar/6 instead.
        imgAvatar.sprite = Resources.Load<Sprite>(Constant.texture_path_root + "Avatar/" + (PlayerData.userinfo.avatar ==null ? "6" : PlayerData.userinfo.avatar));
        // An empty stored value shows 0, and a stored "4" shows 5, one more than stored. int.Parse
        // throws on any other non-numeric value.
        string v4_1 = PlayerData.GetUserMate("4_1") == string.Empty ? "0" : int.Parse( PlayerData.GetUserMate("4_1"))+1 + string.Empty ;
        string v6_1 = PlayerData.GetUserMate("6_1") == string.Empty ? "0" : int.Parse(PlayerData.GetUserMate("6_1"))+1 + string.Empty;
        string v9_1 = PlayerData.GetUserMate("9_1") == string.Empty ? "0" : int.Parse(PlayerData.GetUserMate("9_1"))+1 + string.Empty;
        string v9_2 = PlayerData.GetUserMate("9_2") == string.Empty ? "0" : int.Parse(PlayerData.GetUserMate("9_2"))+1 + string.Empty;
        string v9_3 = PlayerData.GetUserMate("9_3") == string.Empty ? "0" : int.Parse(PlayerData.GetUserMate("9_3"))+1 + string.Empty;
        string v9_4 = PlayerData.GetUserMate("9_4") == string.Empty ? "0" : int.Parse(PlayerData.GetUserMate("9_4"))+1 + string.Empty;
        string v9_5 = PlayerData.GetUserMate("9_5") == string.Empty ? "0" : int.Parse(PlayerData.GetUserMate("9_5"))+1 + string.Empty;
        string v9_6 = PlayerData.GetUserMate("9_6") == string.Empty ? "0" : int.Parse(PlayerData.GetUserMate("9_6"))+1 + string.Empty;
        // Each count is clamped to its list's size. A stored "11" on a 10-level list becomes 12,
        // is clamped to 10 and shows "10/10".
        texts[0].text = Mathf.Clamp(int.Parse(v4_1) , 0, GameMain.Instance.level4.Count) + "/" + GameMain.Instance.level4.Count;
        texts[1].text = Mathf.Clamp(int.Parse(v6_1), 0, GameMain.Instance.level6.Count) + "/" + GameMain.Instance.level6.Count;
        texts[2].text = Mathf.Clamp(int.Parse(v9_1), 0, GameMain.Instance.level9_1.Count) + "/" + GameMain.Instance.level9_1.Count;
        texts[3].text = Mathf.Clamp(int.Parse(v9_2), 0, GameMain.Instance.level9_2.Count) + "/" + GameMain.Instance.level9_2.Count;
        texts[4].text = Mathf.Clamp(int.Parse(v9_3), 0, GameMain.Instance.level9_3.Count) + "/" + GameMain.Instance.level9_3.Count;
        texts[5].text = Mathf.Clamp(int.Parse(v9_4), 0, GameMain.Instance.level9_4.Count) + "/" + GameMain.Instance.level9_4.Count;
        // The last two modes are bounded by the unlockable caps from GetYinMax and GetGuoMax
        // rather than by list counts.
        texts[6].text = Mathf.Clamp(int.Parse(v9_5), 0, PlayerData.GetYinMax()) + "/" + PlayerData.GetYinMax();
        texts[7].text = Mathf.Clamp(int.Parse(v9_6), 0, PlayerData.GetGuoMax()) + "/" + PlayerData.GetGuoMax();
    }

    public void UnlockLevel(string type) {
        // The cost rises by 50 for every 5 levels above a base. A yin cap of 60 gives 100 +
        // 10/5*50 = 200, and a guo cap of 40 gives 600 + 10/5*50 = 700. Integer division
        // truncates, so a cap of 63 costs the same as 60.
        int cost = 100 + (PlayerData.GetYinMax() - 50) / 5 * 50;
        // Any type other than "guo" is priced and cap-checked as yin. The dialog's +5 preview,
        // however, uses the yin cap only when the type is exactly "yin".
        if (type == "guo")
        {
            cost = 600 + (PlayerData.GetGuoMax() - 30) / 5 * 50;
            // At a cap of 100 the unlock stops here with a notice dialog, before any cost is shown
            // or any request is sent.
            if(PlayerData.GetGuoMax() >= 100)
            {
                UIDialog.Instance.ShowDialog("提示", "当前上限为100关，后续关卡敬请期待！", delegate { }, null);
                return;
            }
        }
        else
        {
            if (PlayerData.GetYinMax() >= 100)
            {
                UIDialog.Instance.ShowDialog("提示", "当前上限为100关，后续关卡敬请期待！", delegate { }, null);
                return;
            }
        }
        
        UIDialog.Instance.ShowDialog("提示", "花费" + cost  + "金币解锁关卡上限至" + (type == "yin" ? PlayerData.GetYinMax()+5 : PlayerData.GetGuoMax()+ 5) + "?", delegate {
            UIDialog.Instance.ShowLoadingTips("loading...", true);
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL(HttpUrls.openNextLevelios), delegate (byte[] bytes) {
                UIDialog.Instance.ShowLoadingTips("loading...", false);
                // The reply is the new gold balance, or -1, which shows the not-enough-gold dialog
                // and changes nothing locally.
                int gold = MessageData.CreateMessage(bytes).GetInt();
                if(gold == -1)
                {
                    UIDialog.Instance.ShowDialog("金币不足！");
                }
                else
                {
                    UIDialog.Instance.ShowDialog("解锁成功！");
                    PlayerData.GetUserInfo().glod = gold;
                    if (type == "yin")
                    {
                        // A paid unlock passes -1 here, while OnDisplay passes the values the
                        // server returns.
                        PlayerData.UnlockYin(-1);
                    }
                    else
                    {
                        PlayerData.UnlockGuo(-1);
                    }
                    UpDateProgress();
                }
            }, delegate (string error) {
                UIDialog.Instance.ShowDialog("网络异常");
            }, delegate
            {
                // Request body: the uid as an int, then the type string.
                MessageData msg = new MessageData();
                msg.AddInt(PlayerData.GetUserInfo().uid);
                msg.AddString(type);
                return msg;
            });
        }, delegate {
            
        });
    }
}
