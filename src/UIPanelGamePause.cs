/*
 * Pause panel that shows the default content, or the network content in GameMode.Net. Both objects
 * are reset on every display, so an earlier visit's choice does not carry over.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelGamePause : UIPanel {

    public GameObject defaultContent;
    public GameObject netContent;
    protected override void  OnDisplay() {
        base.OnDisplay();
        defaultContent.SetActive(true);
        netContent.SetActive(false);
        if (GameMain.Instance.gameMode==GameMode.Net) {
            defaultContent.SetActive(false);
            netContent.SetActive(true);
        }
    }



    
    public override void OnShut()
    {
        base.OnShut();
       
    }

    /// <summary>
    /// Empty override: while this panel is the one UIController.Update peeks, the Escape or B key
    /// does nothing.
    /// </summary>
    public override void Escape()
    {
      
    }
}
