/*
 * Fills a two-player match result screen from values the caller passes in. Each of Win1 to Win4
 * first calls Display, shuts the window registered as "Canvas_Main_Game", then sets the flag
 * sprite, the decoration objects, both players' names, counts and time, the tip, the score line
 * and both avatars. Win1 and Win4 share one layout (spriteArr[1], ribbon shown, grey object
 * hidden, img_self2 shown), and Win2 and Win3 share the other (spriteArr[0], grey object shown,
 * img_outher2 shown). The local player's name and avatar come from PlayerData.userinfo; the
 * opponent's come from the arguments.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelDuizhanFinish : UIPanel
{
    public Image img_self1;
    public Image img_outher1;
    public Image img_self2;
    public Image img_outher2;
    public Image imgSelfAvatar;
    public Image imgOtherAvatar;
    public Image imgWinLogo;

    public Text text_self1;
    public Text text_self2;
    public Text text_self3;

    public Text text_outher1;
    public Text text_outher2;
    public Text text_outher3;

    public Text text_tips1;
    public Text text_tips2;
    public Text text_score;

    public Button btn_goon;
    public Button btn_share;

    public Color colorOrange;
    public Color colorPink;

    public Image img_ResultFlag;
    public Image img_CaiDai;

    public GameObject img_HuiObj;

    /// <summary>
    /// Flag sprites are read only at indexes 0 and 1, so the array needs at least two entries or
    /// every Win method throws IndexOutOfRangeException.
    /// </summary>
    public Sprite[] spriteArr;

    protected override void OnCreate()
    {
        base.OnCreate();
    }

    private void Update()
    {
    }

    public override void Escape()
    {
    }

    /// <summary>
    /// Uses layout index 1 with tip text 15032, puts the finish time on the opponent's row and
    /// prefixes the score with "+", so a score of 30 shows "+30".
    /// </summary>
    public void Win1(int finishCount, string finishtimer, string outherName, int outherCount, int score, string avatar)
    {
        Display();
            Debug.Log(">>>>>>>>>>>>>>>>>Win1 自己胜利啦");

        img_CaiDai.gameObject.SetActive(true);
        img_HuiObj.SetActive(false);
        
        // Exactly one of img_self2 and img_outher2 stays visible after each Win call, chosen
        // together with this flag sprite.
        img_ResultFlag.sprite = spriteArr[1];

        img_outher2.gameObject.SetActive(false);
        img_self2.gameObject.SetActive(true);

        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Shut();

        text_self1.text = PlayerData.userinfo.nikename;
        // Text 10136 is passed to StrReplace with the count; finishCount + string.Empty turns the
        // int into its decimal string, so 12 becomes "12".
        text_self2.text = GameUtils.StrReplace(GameUtils.TransText("10136"), finishCount + string.Empty);
        // The local time field is cleared because this layout shows the time on the opponent's
        // row.
        text_self3.text = string.Empty;

        text_outher1.text = outherName;
        text_outher2.text = GameUtils.StrReplace(GameUtils.TransText("10136"), outherCount + string.Empty);
        // finishtimer is appended as given after text 10096; no formatting is applied here.
        text_outher3.text = GameUtils.TransText("10096") + finishtimer;

        imgWinLogo.gameObject.SetActive(true);
        
        text_tips1.text =GameUtils.TransText("15032");
        text_tips2.text = string.Empty;

        text_score.text = "+" + score;

        // Resources.Load returns null when no sprite exists at Texture/Avatar/<name>, which leaves
        // the Image without a sprite.
        imgSelfAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + PlayerData.userinfo.avatar);
        imgOtherAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + avatar);
        DataPoint();
    }

    /// <summary>
    /// Same steps as Win1, but with layout index 0, tip text 15033 and a "-" prefix, so a score of
    /// 30 shows "-30".
    /// </summary>
    public void Win2(int finishCount, string finishtimer,string outherName,int outherCount,int score , string avatar)
    {

        Display();
        Debug.Log(">>>>>>>>>>>>>>>>>Win2 自己失败啦");

        img_HuiObj.SetActive(true);
        img_CaiDai.gameObject.SetActive(false);
        img_ResultFlag.sprite = spriteArr[0];
        img_outher2.gameObject.SetActive(true);
        img_self2.gameObject.SetActive(false);

        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Shut();
		
		text_self1.text = PlayerData.userinfo.nikename;
		text_self2.text = GameUtils.StrReplace(GameUtils.TransText("10136"), finishCount + string.Empty);
        text_self3.text = string.Empty;

        text_outher1.text = outherName;
        text_outher2.text = GameUtils.StrReplace(GameUtils.TransText("10136"), outherCount + string.Empty);
        text_outher3.text = GameUtils.TransText("10096") + finishtimer;

        imgWinLogo.gameObject.SetActive(true);

        text_tips1.text = GameUtils.TransText("15033");
        text_tips2.text =string.Empty;

        text_score.text = "-" + score;

        imgSelfAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + PlayerData.userinfo.avatar);
        imgOtherAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + avatar);
        DataPoint();
    }

    /// <summary>
    /// Matches Win2 step for step, except that the opponent avatar name arrives as joinInfo and
    /// text_tips2 is not touched.
    /// </summary>
    public void Win3(int finishCount,string finishtimer,string outherName, int outherCount,int score,string joinInfo)
    {
        Display();
        Debug.Log(">>>>>>>>>>>>>>>>>Win3 不清楚是怎么失败啦");

        img_HuiObj.SetActive(true);
        img_CaiDai.gameObject.SetActive(false);
        img_ResultFlag.sprite = spriteArr[0];
        img_outher2.gameObject.SetActive(true);
        img_self2.gameObject.SetActive(false);
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Shut();
		
		text_self1.text = PlayerData.userinfo.nikename;
		text_self2.text = GameUtils.StrReplace(GameUtils.TransText("10136"), finishCount + string.Empty);
        text_self3.text = string.Empty;

        text_outher1.text = outherName;
        text_outher2.text = GameUtils.StrReplace(GameUtils.TransText("10136"), outherCount + string.Empty);
        text_outher3.text = GameUtils.TransText("10096") + finishtimer;

        text_tips1.text = GameUtils.TransText("15033");

        imgWinLogo.gameObject.SetActive(true);
        text_score.text = "-" + score;

        imgSelfAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + PlayerData.userinfo.avatar);
        imgOtherAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + joinInfo);
        DataPoint();
    }

    /// <summary>
    /// Same layout as Win1, but the finish time goes on the local row and the opponent's time field
    /// is cleared.
    /// </summary>
    public void Win4(int finishCount,string finishtimer, string outherName,int outherCount,int score,string avatar)
    {
        Display();
        Debug.Log(">>>>>>>>>>>>>>>>>Win4 第四种win4，不知道什么时候自己胜利啦");

        img_HuiObj.SetActive(false);
        img_CaiDai.gameObject.SetActive(true);

        img_ResultFlag.sprite = spriteArr[1];

        img_outher2.gameObject.SetActive(false);
        img_self2.gameObject.SetActive(true);

        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Shut();

        text_self1.text = PlayerData.userinfo.nikename;
        text_self2.text = GameUtils.StrReplace(GameUtils.TransText("10136"), finishCount + string.Empty);
        text_self3.text = GameUtils.TransText("10096") + finishtimer;

        text_outher1.text = outherName;
        text_outher2.text = GameUtils.StrReplace(GameUtils.TransText("10136"), outherCount + string.Empty);
        text_outher3.text = string.Empty;

        imgWinLogo.gameObject.SetActive(true);

        text_tips1.text = GameUtils.TransText("15032");
        text_tips2.text = string.Empty;

        // The prefix depends on the sign: 25 gives "+25" and 0 gives "+0", while -25 gives "-25"
        // because the int keeps its own minus sign.
        text_score.text = score >= 0 ? "+" + score : string.Empty + score;

        imgSelfAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + PlayerData.userinfo.avatar);
        imgOtherAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + avatar);
        DataPoint();

    }

    void DataPoint()
    {
    }
	
}
