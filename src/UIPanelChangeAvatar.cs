/*
 * Avatar picker panel. Toggle indexes start at 0 and avatar ids at 1, so a selection writes index
 * + 1 into the user's avatar. On display it selects the toggle matching the stored avatar.
 * SendChangeAvatarRequest posts the uid and the chosen id. On success it stores the id and updates
 * the avatar image on the main panel.
 */
using BerryServer;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelChangeAvatar : UIPanel
{
    public UIToggleRoot toggleRoot;
    public Image avatarPreview;
    public Button btnChange;
    public int currentSelectIndex = 1;

    protected override void  OnDisplay()
    {
        base.OnDisplay();

        // A stored avatar of "3" selects toggle 2. int.Parse throws if the avatar is null or not a
        // number.
        toggleRoot.SelectToggle(int.Parse(PlayerData.userinfo.avatar)-1);
    }
    void Awake()
    {
        toggleRoot.SetToggleSelect(OnToggleSelect);
        

    }
    
    protected override void OnCreate()
    {
        base.OnCreate();
    }

    void OnToggleSelect(int index)
    {
        currentSelectIndex = index+1;

        // The local avatar changes as soon as a toggle is chosen, without waiting for any server
        // reply.
        PlayerData.GetUserInfo().avatar = currentSelectIndex+string.Empty;

        Debug.Log("school:::>>>" + (index+1));
    }
    public void ChangePic()
    {
       
    }
    void SendChangeAvatarRequest()
    {
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL(HttpUrls.changePic), delegate (byte[] bytes) {
            int result = MessageData.CreateMessage(bytes).GetInt();
            // A reply of -1 shows failure text 10079. Any other value counts as success.
            if (result == -1)
            {
                UIDialog.Instance.ShowDialog(ChartManager.Instance.GetTextByID("10079"));
            }
            else
            {
                UIDialog.Instance.ShowDialog(ChartManager.Instance.GetTextByID("10081"));
                PlayerData.GetUserInfo().avatar = string.Empty + currentSelectIndex;
                (windowParent.GetChildPanel(UIPanelName.Panel_Main) as UIPanelMainUI).imgUserAvatar.sprite = Resources.Load<Sprite>(Constant.texture_path_root + "Avatar/" + currentSelectIndex);
            }

        }, delegate(string error) {
            UIDialog.Instance.TipsWarning();
        }, delegate {
            // Request body: the uid, then the selected id as a string.
            MessageData msg = new MessageData();
            msg.AddInt(PlayerData.GetUserInfo().uid);
            msg.AddString(string.Empty + currentSelectIndex);
            return msg;
        });
    }


}
