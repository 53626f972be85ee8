/*
 * Shows the privacy policy: confirming stores "policy" as "1", runs the optional callback and
 * closes, while cancelling only closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelPrivacyPolicy : UIPanel
{
    public System.Action action;

    protected override void OnCreate()
    {
        base.OnCreate();   
    }

    protected override void OnDisplay()
    {
        base.OnDisplay();
    }

    public void ConfirmPolicy()
    {
        PlayerData.PutUserMate("policy", "1");
        if(action!=null)
        {
            action();
        }
        Shut();
    }

    public void CanclePolicy()
    {
        Shut();
    }
}
