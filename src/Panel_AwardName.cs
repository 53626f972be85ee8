/*
 * Shows the list of titles from DealLevelMain.inst.awardNameInfos, each with its lock state and
 * progress. isH picks the layout: list-view rows when true, copies of awardPre otherwise. OnShut
 * clears whichever layout was used. infos is captured in OnCreate, so CreatItem depends on
 * OnCreate having run first.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Panel_AwardName : UIPanel
{
    public UIListView awardListView;
    public Transform transPa;
    public GameObject awardPre;
    public bool isH;
    private List<UnlockAwardName> infos;

    private void CreatItem()
    {
        Debug.Log("配置表称号数量：" + DealLevelMain.inst.awardNameInfos.Count);
        for (int i = 0; i < infos.Count; i++)
        {
            Transform itemTrans = isH ?
                awardListView.AddItem().transform : Instantiate(awardPre).transform;
            // List-view rows are also reparented under transPa, so both layouts end up under the
            // same parent.
            itemTrans.SetParent(transPa);
            itemTrans.localScale = Vector3.one;
            AwardItem awardItem = itemTrans.GetComponent<AwardItem>();
            // A missing "WG_" plus position value gives -1. The key uses the row's position, not a
            // title ID.
            int unlock = PlayerData.GetUserMate("WG_" + i) == string.Empty ? -1 : int.Parse(PlayerData.GetUserMate("WG_" + i));

            awardItem.SetHeadSprite(unlock, i + 1);
            awardItem.SetAwardName(unlock, infos[i].titleName);
            // When "CurProcessWG" is set, the same stored string is shown on every row. Otherwise
            // each row shows "0/" plus its required star count.
            string str = PlayerData.GetUserMate("CurProcessWG") == string.Empty ? "0/" + infos[i].titleNeedStarNUM : PlayerData.GetUserMate("CurProcessWG");
            awardItem.SetLockAndPercentValue(unlock, str, i);
        }
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        infos = DealLevelMain.inst.awardNameInfos;
        // Only the list-view layout needs initialising; prefab copies are placed directly.
        if (isH)
        {
            awardListView.Init();
            awardListView.SetAutoAlign(true);
        }
    }

    protected override void OnDisplay()
    {
        base.OnDisplay();
        CreatItem();
        SDKManager.instance.ShowBanner();
    }
    public override void OnShut()
    {
        base.OnShut();
        SDKManager.instance.RemoveBanner();
        if (isH)
        {
            awardListView.ClearItems();
        }
        else
        {
            ClearItems();
        }
    }

    private void ClearItems()
    {
        // n is fixed before the loop. Destroy removes objects only at the end of the frame, so
        // every GetChild(i) is still valid during the loop.
        for (int i = 0, n = transPa.childCount; i < n; i++)
        {
            Destroy(transPa.GetChild(i).gameObject);
        }
    }
    public void CCC(GameObject obj)
    {

    }

    private void Update()
    {
        // Pressing O builds the rows again without clearing the previous ones.
        if (Input.GetKeyDown(KeyCode.O))
        {
            Debug.Log("点了i。。。");
            CreatItem();
        }

    }
}
