/*
 * Shows the player's rank screen. On each display it fills the coin and award texts, resets the
 * Button_Match child, stops the effect animators, and posts the user id to the "fixRank" URL. The
 * reply is unpacked into a Versus2 whose rank and score fill the bottom texts, and the score is
 * also copied into TheNewNetService.score. A failed request shows a dialog whose callback shuts
 * the parent window. RunEffect and StopEffect switch every animator in iamges together and show or
 * hide the first one's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelDuizhanRank : UIPanel
{
    public UIListView listview;

    public GameObject uiLevelDetail;

    public RectTransform top;
    public RectTransform bottom;

    public Text text_refreshTips;
    public Text text_lastUpdateTime;
    public Text text_tips;

    public Button btn_bottom_mineRank;
    public Button btn_bottom_setNickName;
    public Text text_bottom_rank;
    public Text text_bottom_name;
    public Text text_bottom_totalScore;
    public Text text_bottom_progress;
    public Image imgAvatar;

    public GameObject panel_ChangeName;
    public Button btn_changeName_cancle;
    public Button btn_changeName_submit;
    public InputField input_changeName_name;

    /// <summary>
    /// All animators are disabled in OnCreate and then switched as a group; RunEffect and
    /// StopEffect index element 0, so the array must not be empty.
    /// </summary>
    public Animator[] iamges;

    private float topDefault;
    private float defaultContentY;

    private int page = 1;

    private bool isMine = false;
    

    public Text text_Coins;
    public Text text_AwardName;

    protected override void OnCreate()
    {
        base.OnCreate();

        for (int i = 0; i < iamges.Length; i++)
        {
            iamges[i].enabled = false;
        }

    }

    public void RunEffect()
    {
        iamges[0].gameObject.SetActive(true);
        for (int i = 0; i < iamges.Length; i++)
        {
            iamges[i].enabled = true;
        }
    }

    public void StopEffect()
    {
        iamges[0].gameObject.SetActive(false);
        for (int i = 0; i < iamges.Length; i++)
        {
            iamges[i].enabled = false;
        }
    }

    protected override void OnDisplay()
    {
        base.OnDisplay();
        // Every display runs a full refresh, including a new network request.
        OnRefersh();
    }

    public override void OnRefersh()
    {
        base.OnRefersh();

        text_Coins.text = PlayerData.userinfo.glod + string.Empty;
        text_AwardName.text = DealLevelMain.inst.GetAwardName();

        isMine = false;
        

        text_tips.text = string.Empty;
        // Button_Match is looked up by name on each refresh; if Find returns null, the
        // GetComponent call throws.
        transform.Find("Button_Match").GetComponent<Button>().interactable = true;
        transform.Find("Button_Match").GetComponentInChildren<Text>().text = GameUtils.TransText("10076");

        StopEffect();

        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("fixRank"), (b) =>
        {
            Versus2 rank = new Versus2();
            MessageData.CreateMessage(b).Pakcet2Object(rank);
            // The rank number fills text 10058 through StrReplace; the score is appended after
            // text 15005 and a space.
            text_bottom_rank.text = GameUtils.StrReplace(GameUtils.TransText("10058"), string.Empty + rank.rankNum);
            text_bottom_totalScore.text = GameUtils.TransText("15005") + " " + rank.score;
            TheNewNetService.score = rank.score;
            
        } , (e) =>
        {
            TipsWarning();
        } , () =>
        {
            // The request body holds a single int, the user id.
            MessageData msg = new MessageData();
            msg.AddInt(PlayerData.GetUserInfo().uid);
            return msg;
        });
    }
    
    void TipsWarning()
    {
        // The dialog says that the feature needs a network connection. Confirming it closes the
        // parent window, so the rank screen does not stay open without data.
        UIDialog.Instance.ShowDialog("提示", "本功能需要在联网时进行，请保证当前网络环境正常", () =>
        {
            windowParent.Shut();
        });
    }
    
    public override void OnShut()
    {
        base.OnShut();
        // Shutting this panel also shuts its parent window.
        windowParent.Shut();
    }

}
