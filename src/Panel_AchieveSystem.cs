/*
 * Lists the achievements each time the panel opens. Each entry in DealLevelMain.inst.achieveInfos
 * gets a list row with its name, description and coin reward. The row also gets an icon and a
 * progress text chosen by achieveTypeID from a counter stored in PlayerData user values. Rows are
 * cleared on shut, and the SDK banner is shown on display and removed on shut.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Panel_AchieveSystem : UIPanel
{
    public UIListView achieveListView;


    /// <summary>
    /// 成就状态
    /// </summary>
    private void CreatAchieveItem()
    {
        // Rows are only added here; clearing happens in OnShut.
        List<AchievementSystem> infos = DealLevelMain.inst.achieveInfos;

        Debug.Log("总成就数:" + infos.Count);
        for (int i = 0; i < infos.Count; i++)
        {
            Transform itemTrans = achieveListView.AddItem().transform;
            AchieveItem achieveItem = itemTrans.GetComponent<AchieveItem>();
            int headIndex = 0;
            achieveItem.SetAchieveNameAndDescribe(infos[i].achieveName, infos[i].achieveDescribe);
            achieveItem.SetAchieveCoinNum(infos[i].achieveCoinNum, infos[i].achieveTypeNum);
            // Any non-empty value under "WGAch_" plus the ID counts as achieved; the value itself
            // is not read.
            int hadAchieve = PlayerData.GetUserMate("WGAch_" + infos[i].ID) == string.Empty ? 0 : 1;
            string process = string.Empty;

            // Each type ID picks an icon index from 0 to 6 and a counter. An achieved entry shows
            // an empty progress string, and an unknown type ID keeps icon 0 and empty progress.
            // For example, type 1001 with "HadPassLevels" = "12" and achieveTypeNum 50 shows
            // "12/50".
            switch (infos[i].achieveTypeID)
            {
                case 1001:
                    headIndex = 0;
                    // A missing key counts as 0. A stored value that is not an integer makes
                    // int.Parse throw, and the whole list stops building.
                    int passVal = PlayerData.GetUserMate("HadPassLevels") == string.Empty ? 0 : int.Parse(PlayerData.GetUserMate("HadPassLevels"));
                    process = hadAchieve > 0 ? string.Empty : passVal + "/" + infos[i].achieveTypeNum;
                    break;

                case 1002:
                    headIndex = 1;
                    int passStar = PlayerData.GetUserMate("WGAch3Star") == string.Empty? 0 : int.Parse(PlayerData.GetUserMate("WGAch3Star"));
                    process = hadAchieve > 0 ? string.Empty : passStar + "/" + infos[i].achieveTypeNum;
                    break;

                case 2001:
                    headIndex = 2;
                    int limitCounts = PlayerData.GetUserMate("LimitTimeCounts") == string.Empty ? 0 : int.Parse(PlayerData.GetUserMate("LimitTimeCounts"));
                    process = hadAchieve > 0 ? string.Empty : limitCounts + "/" + infos[i].achieveTypeNum;

                    break;

                case 3001:
                    headIndex = 3;
                    int onlineTimeCounts = PlayerData.GetUserMate("OnlineCounts") == string.Empty ? 0 : int.Parse(PlayerData.GetUserMate("OnlineCounts"));
                    process = hadAchieve > 0 ? string.Empty : onlineTimeCounts + "/" + infos[i].achieveTypeNum;
                    break;

                case 3002:
                    headIndex = 4;
                    int finishCounts = PlayerData.GetUserMate("FinishCounts") == string.Empty ? 0 : int.Parse(PlayerData.GetUserMate("FinishCounts"));
                    process = hadAchieve > 0 ? string.Empty : finishCounts + "/" + infos[i].achieveTypeNum;
                    break;

                case 4001:
                    headIndex = 5;

                    // Types 4001 and 4002 pass their type ID and current value to Achieve4001
                    // every time the list is built, before the row is filled.
                    DealLevelMain.inst.Achieve4001(4001, PlayerData.userinfo.glod);

                    process = hadAchieve > 0 ? string.Empty : PlayerData.userinfo.glod + "/" + infos[i].achieveTypeNum;
                    break;

                case 4002:
                    headIndex = 6;
                    // "WGAchs" is read the same way as the other counters: missing means 0.
                    int myWGAchs = PlayerData.GetUserMate("WGAchs") == string.Empty ? 0 : int.Parse(PlayerData.GetUserMate("WGAchs"));

                    DealLevelMain.inst.Achieve4001(4002, myWGAchs);

                    process = hadAchieve > 0 ? string.Empty : myWGAchs + "/" + infos[i].achieveTypeNum;
                    break;

                default:
                    break;
            }
            achieveItem.SetHeadSprite(headIndex);
            achieveItem.SetItemProcess(process);
            achieveItem.SetItemBg(hadAchieve);
            achieveItem.SetOk(hadAchieve);
        }
    }

    public void CCC(GameObject obj)
    {

    }

    protected override void OnCreate()
    {
        base.OnCreate();
        // The list view is initialised once per panel, with auto-align on.
        achieveListView.Init();
        achieveListView.SetAutoAlign(true);
    }

    protected override void OnDisplay()
    {
        base.OnDisplay();
        // Rows are rebuilt on every display, so the progress reflects the values stored at that
        // moment.
        CreatAchieveItem();
        SDKManager.instance.ShowBanner();
    }
    public override void OnShut()
    {
        base.OnShut();

        // Clearing here keeps the next OnDisplay from adding a second set of rows.
        achieveListView.ClearItems();

        SDKManager.instance.RemoveBanner();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.I))
        {
            Debug.Log("点了i。。。");
            CreatAchieveItem();
        }
    }
}
