/*
 * Shows the result of a finished level and records what it means for the player. On display in
 * TIAOZHAN mode it spawns the earned stars and grants achievements. It also updates the per-level
 * record, the first-pass star total and the title progress bar in PlayerData user meta, then
 * reports the pass to the server and refreshes gold with a second request. In ZHENGDIAN mode it
 * counts the run toward achievement 2001 and shows the game time. isZd, set during display,
 * decides where SetBack sends the player, and OnShut destroys the spawned stars.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelLevelFinish : UIPanel
{
    public Text text_progerss;
    public Text text_time;
    public Button btn_next;
    public Button btn_share;
    public Image img_ZD;
    public Text text_Time;
    public Image backImage;
    public Image headImage;
    public GameObject GlodParent;

    public Sprite[] starSprites;
    public Sprite[] headSprites;

    public Transform starPaTrans;   //星星父物体

    /// <summary>
    /// Delay step between star entrances: star i starts after interTime * i seconds, so with 0.1
    /// the third star starts at 0.2 s.
    /// </summary>
    public float interTime = 0.1f;

    /// <summary>
    /// Set by OnDisplay, true in ZHENGDIAN mode and false in TIAOZHAN mode; SetBack reads it to
    /// pick the panel to return to.
    /// </summary>
    public bool isZd = true;

    public void SetBack()
    {
        // In ZHENGDIAN mode the Panel_zhngdianlist panel on Canvas_Main is restored; otherwise
        // Panel_PassLevel on Canvas_Main_New is displayed.
        if (isZd)
        {
            UIPanelZhengDian zhengDian = HWindowManager.Instance.GetWindow("Canvas_Main").GetChildPanel("Panel_zhngdianlist") as UIPanelZhengDian;
            zhengDian.SetInFormer();
        }
        else
        {
            HWindowManager.Instance.GetWindow("Canvas_Main_New").GetChildPanel("Panel_PassLevel").Display();
        }
    }

    /// <summary>
    /// 设置星星个数
    /// </summary>
    /// <param name="count"></param>
    public void SetRightStarNum(int count = 0)
    {
        Debug.Log("设置星星个数成功，红星个数：" + count);
        // Uses one prefab per star from starPreArr, so count must not exceed its length; each
        // instance goes under starAniPa_E and enters after a staggered delay.
        for (int i = 0; i < count; i++)
        {
            if (i < count)
            {
                GameObject red = Instantiate(starPreArr[i]);
                red.transform.SetParent(starAniPa_E);

                red.GetComponent<WinStarPanel>().DelayEnter(interTime * i);
            }
            
        }
    }

    public Transform starAniPa_E;   //星星父物体,预制体用
    public GameObject[] starPreArr;   //预制体

    public void ClearStars()
    {
        Debug.Log("清除星星,,,");
        // Unity defers Destroy to the end of the frame, so childCount stays fixed during the loop
        // and every child is removed.
        for (int i = 0; i < starAniPa_E.childCount; i++)
        {
            Destroy(starAniPa_E.GetChild(i).gameObject);
        }
    }

    public Text text_levelNum;
    public void SetLevelText(int level = 1)
    {
        Debug.Log("设置关成功，：" + level);
        text_levelNum.text = "第" + level + "关";
    }

    public Text text_curTotalCoins;
    public void SetCurAwardName(string name)
    {
        Debug.Log("设置当前称号：" + name);
        text_curAwardName.text = name;
    }
    public Text text_curAwardName;
    public void SetCurTotalCoins(int num)
    {
        text_curTotalCoins.text = num + "";
    }

    public Text text_FirstPassCoins;
    public Text uiText_FirstPass; //通关，首次通关

    public void SetFirstPassCoins(int num)  //设置首次通关奖励金币数
    {
        Debug.Log("设置首次通关奖励：" + num);
        text_FirstPassCoins.text = num + "";
    }

    

    public Text text_percentValue;
    public Image img_GreenBar;
    public float percentValue = 0;
    public Image imgAward_L;
    public Image imgAward_R;

    public Text text_L;
    public Text text_R;

    /// <summary>
    /// Cumulative star count from first passes, loaded from and saved back to the firstAddUpNum
    /// user meta key in OnDisplay.
    /// </summary>
    private int firstAddUpNum = 0;
    public void SetPercentValue(int curFirstStarNum, int needTitleStar, int indexMax)
    {
        Debug.Log("设置称号奖励进度chenggong.....");
        List<UnlockAwardName> uList = DealLevelMain.inst.awardNameInfos;

        // Example: 12 first-pass stars toward a title needing 30 shows "12/30" and fills the bar
        // to 0.4; the text and the fraction are both saved to user meta.
        text_percentValue.text = curFirstStarNum + "/" + needTitleStar;
        PlayerData.PutUserMate("CurProcessWG", text_percentValue.text);
        percentValue = curFirstStarNum * 1.0f / needTitleStar;
        img_GreenBar.fillAmount = percentValue;
        PlayerData.PutUserMate("CurPercentValueWG", percentValue + "");
        Debug.Log("设置称号奖励进度成功，：" + percentValue);
        Debug.Log("首次奖励进度：" + percentValue);
        // Above zero, the left slot shows the title before indexMax and the right slot the title
        // at indexMax, so headSprites and awardNameInfos need indexMax + 1 entries; at zero the
        // left slot takes the last sprite with no name and the right slot shows the first title.
        if (indexMax > 0)
        {
            imgAward_L.sprite = headSprites[indexMax - 1];
            imgAward_R.sprite = headSprites[indexMax];
            text_L.text = uList[indexMax -1].titleName;
            text_R.text = uList[indexMax].titleName;
        }
        else
        {
            imgAward_L.sprite = headSprites[headSprites.Length - 1];
            imgAward_R.sprite = headSprites[0];
            text_L.text = string.Empty;
            text_R.text = uList[0].titleName;
        }

        imgAward_L.SetNativeSize();
        imgAward_R.SetNativeSize();
    }

    //达成成就1001
    public void Achieve1001(int curLevelNum,int achieveTypeID)
    {
        // Grants each achievement of this type whose threshold the level number reaches, once
        // only, because its WGAch_ID key marks it. Example: level 10 with thresholds 5, 10 and 20
        // grants the first two if they are unmarked.
        List<AchievementSystem> firstPassList = DealLevelMain.inst.GetNeedAchieveList(achieveTypeID);
        for (int i = 0; i < firstPassList.Count; i++)
        {
            if (curLevelNum >= firstPassList[i].achieveTypeNum && PlayerData.GetUserMate("WGAch_" + firstPassList[i].ID) == string.Empty)
            {
                PlayerData.PutUserMate("WGAch_" + firstPassList[i].ID, "1");
                DealLevelMain.inst.AddAchieveCoins(firstPassList[i].ID);
                DealLevelMain.inst.SaveAchsCounts();
            }
        }
    }


    //达成成就1002
    public void Achieve1002(int starNum, int achieveTypeID)
    {
        List<AchievementSystem> firstPassList = DealLevelMain.inst.GetNeedAchieveList(achieveTypeID);

        int temp = 0;
        // Only a three-star result counts: the WGAch3Star counter is incremented, then checked
        // against each threshold with the same once-only WGAch_ID marking as Achieve1001.
        if (starNum == 3)
        {
            temp = PlayerData.GetUserMate("WGAch3Star") == string.Empty ? 0 : int.Parse(PlayerData.GetUserMate("WGAch3Star"));
            temp++;
            PlayerData.PutUserMate("WGAch3Star", temp + "");

            for (int i = 0; i < firstPassList.Count; i++)
            {
                if (temp >= firstPassList[i].achieveTypeNum && PlayerData.GetUserMate("WGAch_" + firstPassList[i].ID) == string.Empty)
                {
                    PlayerData.PutUserMate("WGAch_" + firstPassList[i].ID, "1");
                    DealLevelMain.inst.AddAchieveCoins(firstPassList[i].ID);
                    DealLevelMain.inst.SaveAchsCounts();
                }
            }
        }
    }

    public void Achieve2001(int achieveTypeID)
    {
        // Every call adds one to LimitTimeCounts before the thresholds are checked, so the count
        // includes the run being shown.
        int curNum = PlayerData.GetUserMate("LimitTimeCounts") == string.Empty ? 0 : int.Parse(PlayerData.GetUserMate("LimitTimeCounts"));
        curNum += 1;
        PlayerData.PutUserMate("LimitTimeCounts", curNum + "");
        List<AchievementSystem> limitTime = DealLevelMain.inst.GetNeedAchieveList(achieveTypeID);  //2001
        for (int i = 0; i < limitTime.Count; i++)
        {
            if (curNum >= limitTime[i].achieveTypeNum && PlayerData.GetUserMate("WGAch_" + limitTime[i].ID) == string.Empty)
            {
                PlayerData.PutUserMate("WGAch_" + limitTime[i].ID, "1");
                DealLevelMain.inst.AddAchieveCoins(limitTime[i].ID);
                DealLevelMain.inst.SaveAchsCounts();
            }
        }
    }
    public override void Start()
    {
        base.Start();
        // Screens taller than twice their width move the top area down to y = -270; 1080 by 2340
        // gives 2.17, for example.
        if (Screen.height * 1.0f / Screen.width > 2f)
        {
            topRect.anchoredPosition = new Vector2(0, -270);
        }
    }

    public RectTransform topRect;
    protected override void OnDisplay()
    {

        GameController.Instance.Clear();
        base.OnDisplay();
        if (GameMain.Instance.gameMode == GameMode.TIAOZHAN)
        {
            img_ZD.gameObject.SetActive(false);
            isZd = false;
            GlodParent.SetActive(true);

            int curStarNum = PlayerData.GetUserMate("curStarNum") == string.Empty ? 0 : int.Parse(PlayerData.GetUserMate("curStarNum"));
            int curSelectLevelNum = DealLevelMain.inst.playingLevelNum;

            int needAddPlate = 0; //需要填充的平台
            SetRightStarNum(curStarNum);
            AudioManager.Instance.PlayAudioClip("win");
            SetLevelText(curSelectLevelNum);
            Achieve1001(curSelectLevelNum,1001);
            // The IsPlayed-N record holds "level-plate-stars" and is written near the end of this
            // branch; its presence marks a replay and is sent to the server as 1.
            int isPlayNum = PlayerData.GetUserMate("IsPlayed-" + curSelectLevelNum) == string.Empty ? 0 : 1;  //本地保存
            // Plate from this run: 0 or 1 star gives 0, 2 stars give 1, 3 stars give 2.
            needAddPlate = curStarNum == 0 ? curStarNum : curStarNum - 1;
            List<UnlockAwardName> uList = DealLevelMain.inst.awardNameInfos;

            if (isPlayNum == 1)  //本地保存
            {
                uiText_FirstPass.text = "通关";
                int localIndex = int.Parse(PlayerData.GetUserMate("IsPlayed-" + curSelectLevelNum).Split('-')[1]);  //得到填充的平台
                // On a replay, a stored plate below 2 wins if it is larger, 2 is then lowered to
                // 1, and the higher of the stored and current star counts is kept. Example: record
                // "5-1-2" and a 3-star run give plate 2, which stays 2 after the max and drops to
                // 1, with 3 stars, so "5-1-3" is saved.
                if (localIndex < 2)
                {
                    needAddPlate = localIndex > needAddPlate ? localIndex : needAddPlate;  //比较，哪个大侧刷那个
                }
                if (needAddPlate == 2) needAddPlate = 1;  //绿侧刷新

                int localStarNum = int.Parse(PlayerData.GetUserMate("IsPlayed-" + curSelectLevelNum).Split('-')[2]);  //得到星星数量
                curStarNum = localStarNum > curStarNum ? localStarNum : curStarNum;

                Debug.Log("plateColorIndex玩过本馆了：" + needAddPlate);
            }
            else
            {
                uiText_FirstPass.text = "首次通关";
                // A first pass never stores plate 0. Only first passes add their stars to
                // firstAddUpNum and count toward achievement 1002.
                if (needAddPlate == 0) needAddPlate = 1;
                Achieve1002(curStarNum, 1002);
                //称号奖励增加
                firstAddUpNum =  PlayerData.GetUserMate("firstAddUpNum") == string.Empty ? 0 : int.Parse(PlayerData.GetUserMate("firstAddUpNum"));
                firstAddUpNum += curStarNum;
                PlayerData.PutUserMate("firstAddUpNum", firstAddUpNum + "");
                // Each title whose required total is reached and whose WG_i key is unset gets
                // unlocked: the unlock panel opens, the key is marked and firstAddIndex becomes i
                // + 1, so a pass crossing two thresholds unlocks both.
                for (int i = 0; i < uList.Count; i++)
                {
                    if (firstAddUpNum >= uList[i].titleNeedStarNUM && PlayerData.GetUserMate("WG_" + i) == string.Empty)
                    {
                        DealLevelMain.inst.unlockPanel.GetComponent<BasePanel>().OnEnter();
                        DealLevelMain.inst.unlockPanel.GetComponent<UnlockTitlePanel>().SetLockedTitle(uList[i].titleName);
                        PlayerData.PutUserMate("WG_" + i, "1");
                        PlayerData.PutUserMate("firstAddIndex", (i + 1) + "");
                        int titleIndex = PlayerData.GetUserMate("firstAddIndex") == string.Empty ? 0 : int.Parse(PlayerData.GetUserMate("firstAddIndex"));
                        if (titleIndex >= uList.Count)
                        {
                            titleIndex = uList.Count - 1;
                        }
                        Debug.Log("升级称号index：" + titleIndex);

                        DealLevelMain.inst.unlockPanel.GetComponent<UnlockTitlePanel>().SetTitleSprite(i);
                    }
                }
                
                Debug.Log("首次通关星星个数：" + curStarNum);
            }

            // Progress is measured against the next title to unlock, clamped to the last title
            // once all are unlocked. Example: titles needing 10, 30 and 60 with a total of 12 give
            // index 1 and show 12/30.
            int curProcessIndex = PlayerData.GetUserMate("firstAddUpNum") == string.Empty ? 0 : int.Parse(PlayerData.GetUserMate("firstAddUpNum"));
            int firstAddIndex = PlayerData.GetUserMate("firstAddIndex") == string.Empty ? 0 : int.Parse(PlayerData.GetUserMate("firstAddIndex"));
            if (firstAddIndex >= uList.Count)
            {
                firstAddIndex = uList.Count - 1;
            }

            SetPercentValue(curProcessIndex, uList[firstAddIndex].titleNeedStarNUM, firstAddIndex);
            SetCurAwardName(DealLevelMain.inst.GetAwardName());
            SetCurTotalCoins(PlayerData.userinfo.glod);

            PlayerData.PutUserMate("IsPlayed-" + curSelectLevelNum,
                curSelectLevelNum + "-" + needAddPlate + "-" + curStarNum);
            Debug.Log("通关成功，本地储存当前平台颜色星星数量：" + PlayerData.GetUserMate("IsPlayed-" + curSelectLevelNum));

            // HadPassLevels only grows, keeping the highest level number passed.
            int maxNum = PlayerData.GetUserMate("HadPassLevels") == string.Empty ? 0 : int.Parse(PlayerData.GetUserMate("HadPassLevels"));
            if (curSelectLevelNum > maxNum)
            {
                PlayerData.PutUserMate("HadPassLevels", curSelectLevelNum + "");
            }

            Debug.Log("结束，当前储存关：" + PlayerData.GetUserMate("HadPassLevels"));
            // Reports the pass with uid, level, replay flag and stars; the first int of the reply
            // is the first-pass coin award shown on the panel.
            BerryNetObj.Instance.HttpPostBytes(
                HttpUrls.GetURL("passLevelz"),
                (byte[] b) =>
                {
                    // Started before the reply is parsed. Its reply carries four ints in order
                    // (mail count, gold and two scores) that overwrite PlayerData and the gold
                    // label.
                    BerryNetObj.Instance.HttpPostBytes(
                        HttpUrls.GetURL("mailsGlodNotice"),
                        (byte[] b2) =>
                        {
                            MessageData m = MessageData.CreateMessage(b2);
                            int e1 = m.GetInt();//邮件数量
                            int e2 = m.GetInt();//金币数量
                            int e3 = m.GetInt();//果冻得分
                            int e4 = m.GetInt();//正点列表得分

                            PlayerData.userinfo.glod = e2;
                            PlayerData.Scoreguoguan = e3;
                            PlayerData.ScoreZhengdian = e4;
                            SetCurTotalCoins(PlayerData.userinfo.glod);
                            Debug.Log("b-2222》》》" + e2);
                        },
                        (string e) => { }, () => PlayerData.GetUserInfo().uid);

                    MessageData message = MessageData.CreateMessage(b);
                    int num = message.GetInt();

                    Debug.Log("校长返回的金币数：" + num);
                    SetFirstPassCoins(num);
                },
                (string e) =>
                {
                    // Gold and scores are still refreshed when the pass report fails.
                    BerryNetObj.Instance.HttpPostBytes(
                        HttpUrls.GetURL("mailsGlodNotice"),
                        (byte[] b3) =>
                        {
                            MessageData m = MessageData.CreateMessage(b3);
                            int e1 = m.GetInt();//邮件数量
                            int e2 = m.GetInt();//金币数量
                            int e3 = m.GetInt();//果冻得分
                            int e4 = m.GetInt();//正点列表
                            PlayerData.userinfo.glod = e2;
                            PlayerData.Scoreguoguan = e3;
                            PlayerData.ScoreZhengdian = e4;
                            SetCurTotalCoins(PlayerData.userinfo.glod);
                            Debug.Log("b-2222》》》" + e2);
                        },
                        (string e3) => { }, () => PlayerData.GetUserInfo().uid);
                },
                () =>
                {
                    Debug.Log("passLevelz传给校长当前选择关卡：" + curSelectLevelNum);
                    MessageData message = new MessageData();
                    message.AddInt(PlayerData.GetUserInfo().uid);
                    message.AddInt(curSelectLevelNum);
                    message.AddInt(isPlayNum);
                    message.AddInt(curStarNum);
                    return message;
                }
                );
        }
        // Reset for every mode; the ZHENGDIAN branch turns the image back on and fills in the
        // time.
        img_ZD.gameObject.SetActive(false);
        text_Time.text = "";
        if (GameMain.Instance.gameMode == GameMode.ZHENGDIAN)
        {
            GlodParent.SetActive(false);
            isZd = true;

            Achieve2001(2001);   //挑战正点列表成功关卡

            img_ZD.gameObject.SetActive(true);
            text_Time.text = GameUtils.IntToTiemrStr( GameMain.Instance.gameTime);
            SetCurAwardName(DealLevelMain.inst.GetAwardName());
            SetCurTotalCoins(PlayerData.userinfo.glod);
        }
        GameController.Instance.Clear();
        SDKManager.instance.ShowBanner();
    }

    public override void OnShut()
    {
        base.OnShut();
        // Removing the spawned stars keeps the next display from adding to them.
        ClearStars();
        
        SDKManager.instance.RemoveBanner();
    }

    private void Update()
    {

    }

    public override void Escape()
    {
        windowParent.Shut();
    }


    public void SetProgress(string progress)
    {
        text_progerss.text = progress;
    }

    public void SetTime(string time)
    {
        text_time.text = time;
    }

    public void NextLevel()
    {
        // TIAOZHAN closes this panel and starts the next level, ZHENGDIAN closes the parent
        // window, and any other mode does nothing.
        if (GameMain.Instance.gameMode == GameMode.TIAOZHAN)
        {
            Shut();
            GameMain.Instance.NextLevel();
        }
        if (GameMain.Instance.gameMode == GameMode.ZHENGDIAN)
        {
            windowParent.Shut();
        }

    }
}
