/*
 * Shows the user's mail list. Each display clears the list, shows the empty placeholder, and posts
 * the user id with page 1 to "pageMail"; a non-empty reply is unpacked into MailMsg entries, each
 * added as a UIEmailItem that calls OnEmailClick when clicked. Opening a mail stores it in
 * currentEmailItem and shows its title and text, with a receive button if it carries gold, or back
 * and delete buttons otherwise. Opening, receiving and deleting all post to "receiveGlod" with the
 * mail id followed by 0, 1 or 2 respectively.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelEmail : UIPanel
{
    public UIListView uilistEmial;
    public GameObject emailContent;
    public GameObject rewardContent;
    public Button buttonDeleteEmail;
    public Button buttonBack;
    public Button buttonReceive;
    public GameObject dontMail;

    /// <summary>
    /// Holds the mail that is open; OnEmailClick sets it and a successful receive clears it.
    /// OnReceiveClick and OnDeleteClick return at once while it is null.
    /// </summary>
    private UIEmailItem currentEmailItem;

    protected override void OnCreate()
    {
        base.OnCreate();
        uilistEmial.Init();
        buttonBack.onClick.AddListener(OnBackClick);
        buttonDeleteEmail.onClick.AddListener(OnDeleteClick);
        buttonReceive.onClick.AddListener(OnReceiveClick);
    }

    protected override void OnDisplay()
    {
        base.OnDisplay();
        uilistEmial.ClearItems();

        // The placeholder stays visible when the reply is empty or the request fails; only a
        // non-empty reply hides it.
        dontMail.SetActive(true);

        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("pageMail"), (b) =>
        {
            if (b.Length <= 0)
            {
                return;
            }
            dontMail.SetActive(false);
            System.Collections.Generic.List<MailMsg> mailMsgs = new System.Collections.Generic.List<MailMsg>();
            MessageData.CreateMessage(b).Pakcet2Object(mailMsgs);
            for (int i = 0; i < mailMsgs.Count; i++)
            {
                UIEmailItem item = uilistEmial.AddItem(-1).GetComponent<UIEmailItem>();
                item.SetMailInfo(mailMsgs[i]);
                item.SetAction(OnEmailClick);
            }

        }, (e) =>
        {

        } , () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(PlayerData.userinfo.uid);
            msg.AddInt(1);
            return msg;
        });

    }

    public void OnEmailClick(UIEmailItem item)
    {
        emailContent.SetActive(true);
        currentEmailItem = item;

        // Opening posts the mail id with 0, and both callbacks ignore the result, so the view
        // opens whatever the reply.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("receiveGlod"), (b) =>
        {}, (e) =>
        {}, () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(item.mailInfo.id);
            msg.AddInt(0);
            return msg;
        });


        // isIncludeGlod is shown as an amount: 50 displays "+50" and only the receive button,
        // while 0 or less hides the reward and shows back and delete.
        if (item.mailInfo.isIncludeGlod > 0)
        {
            rewardContent.SetActive(true);
            buttonReceive.gameObject.SetActive(true);
            buttonBack.gameObject.SetActive(false);
            buttonDeleteEmail.gameObject.SetActive(false);
            rewardContent.transform.Find("RewardItem").Find("Text_count").GetComponent<Text>().text = "+" + item.mailInfo.isIncludeGlod;
        }
        else
        {
            rewardContent.SetActive(false);
            buttonReceive.gameObject.SetActive(false);
            buttonBack.gameObject.SetActive(true);
            buttonDeleteEmail.gameObject.SetActive(true);
        }
        emailContent.transform.Find("Text_MailContent").GetComponent<Text>().text = item.mailInfo.mailText;
        emailContent.transform.Find("Text_Title").GetComponent<Text>().text = item.mailInfo.mailHead;
    }

    private void OnReceiveClick()
    {
        if (currentEmailItem == null)
        {
            return;
        }
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("receiveGlod"), (b) =>
        {
            if (b.Length > 0)
            {
                emailContent.SetActive(false);
                uilistEmial.RemoveItem(currentEmailItem.gameObject);
                // The tip reads the amount from the stored mail, so currentEmailItem is cleared
                // only after this line.
                UIWindowTips.Instance.ShowTips(GameUtils.TransText("10135") + currentEmailItem.mailInfo.isIncludeGlod);
                currentEmailItem = null;
            }
        }, (e) =>
        {}, () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(currentEmailItem.mailInfo.id);
            msg.AddInt(1);
            return msg;
        });

        
    }

    private void OnBackClick()
    {
        emailContent.SetActive(false);
    }

    private void OnDeleteClick()
    {
        if (currentEmailItem == null)
        {
            return;
        }
        // Unlike receive, the delete reply is not checked for length; any success callback closes
        // the view and removes the item from the list.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("receiveGlod"), (b) =>
        {
            emailContent.SetActive(false);
            uilistEmial.RemoveItem(currentEmailItem.gameObject);
        }, (e) =>
        {}, () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(currentEmailItem.mailInfo.id);
            msg.AddInt(2);
            return msg;
        });

    }

    public override void OnShut()
    {
        base.OnShut();
    }
}
