/*
 * Shows the feedback board. On display it removes the SDK banner, posts the user id to
 * "commentpage", appends each returned UserComment2 as a row, and then appends a fixed system
 * notice. Submitting checks the length and GameUtils.StrCheck, adds the comment locally with the
 * current time, then sends the uid and text to "commenting" and clears the input once the server
 * replies. AddComment builds one row and, a frame later, realigns the list and scrolls to the top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelFeedBack : UIPanel
{
    public RectTransform top;
    public RectTransform center;
    public UIListView listview;

    public Button submit;
    public InputField input;

    protected override void OnCreate()
    {
        base.OnCreate();

        // Screens taller than twice their width, such as 2340x1080 (ratio about 2.17), get a moved
        // and taller header; the float cast keeps the division from truncating to an integer.
        if ((float)Screen.height / Screen.width > 2)
        {
            top.anchoredPosition = new Vector2(0, -250);
            top.sizeDelta = new Vector2(top.sizeDelta.x, 281);
            center.anchoredPosition = new Vector2(0, -1600);
        }

        listview.Init();
        listview.SetAutoAlign(false);

        submit.onClick.AddListener(() =>
        {
            // Allowed lengths are 3 to 450 characters inclusive; 2 or 451 characters show a dialog
            // and nothing is sent.
            if (input.text.Length < 3 || input.text.Length > 450)
            {
                UIDialog.Instance.ShowDialog("内容长度必须为3~450个字符");
                return;
            }
            if (!GameUtils.StrCheck(input.text))
            {
                UIDialog.Instance.ShowDialog("内容不合法！");
                return;
            }
            // The row is added before the request, so it appears even if sending fails.
            AddComment(PlayerData.userinfo.nikename, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), input.text);
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("commenting"), (b) =>
            {
                // Input is cleared only on success, so after a failure the text stays in the
                // field.
                input.text = string.Empty;
            }, (e) =>
            {

            }, () =>
            {
                MessageData msg = new MessageData();
                msg.AddInt(PlayerData.GetUserInfo().uid);
                msg.AddString(input.text);
                return msg;
            });
        });
    }

    protected override void OnDisplay()
    {
        base.OnDisplay();
        listview.ClearItems();
        SDKManager.instance.RemoveBanner();
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("commentpage"), (b) =>
        {
            List<UserComment2> userComments = new List<UserComment2>();
            MessageData.CreateMessage(b).Pakcet2Object(userComments);
            for (int i = 0; i < userComments.Count; i++)
            {
                AddComment(userComments[i].name, userComments[i].time, userComments[i].commentext);
            }
            AddComment("系统提示", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "(本条消息为系统自动提示)\n数独大作战官方qq群：100000000\n数独的规则是数字“1~9”在各行、各列之间不能有重复。");

        }, (e) =>
        {

        }, () =>
        {
            // Here the body builder returns the uid itself rather than a MessageData.
            return PlayerData.GetUserInfo().uid;
        });
    }

    public void AddComment(string name,string date,string content)
    {
        // The second argument false is passed through to UIListView.AddItem unchanged.
        GameObject feedbackitem = listview.AddItem(-1, false);
        feedbackitem.transform.Find("Text_username").GetComponent<Text>().text = name;
        feedbackitem.transform.Find("Text_date").GetComponent<Text>().text = date;
        feedbackitem.transform.Find("Text_Content").GetComponent<Text>().text = content;

        // HTimer.FrameNext defers the alignment to the next frame, which then reads the row's
        // height as it stands at that point.
        StartCoroutine(HTimer.FrameNext(() =>
        {
            listview.AlignVertical(feedbackitem.GetComponent<RectTransform>().sizeDelta.y);
            listview.scrollRect.velocity = Vector2.zero;
            listview.MoveTop();
            // Unity clamps an out-of-range sibling index to the last position, so this moves the
            // row to the end of its parent.
            feedbackitem.transform.SetSiblingIndex(10000);
        }));

    }

    public override void OnShut()
    {
        base.OnShut();
        windowParent.Shut();
    }
}
