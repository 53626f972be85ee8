/*
 * Fills rows of rank and number text from a server reply each time its UIPanel displays. Awake
 * registers this component as the panel's listener, and OnPanelDisplay posts to the "verRank" URL
 * with the user's uid, then decodes the reply into a list.
 */
using Berry.Net;
using Berry.Net.Message;
using System.Collections.Generic;
using UnityEngine;

public class UIPanelRankReward : MonoBehaviour, IUIPanelListener
{
    public GameObject[] items;

    public void OnPanelDisplay()
    {
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("verRank"), (data) => {
    
            List<VerRank> list = new List<VerRank>();
            MessageData msg = MessageData.CreateMessage(data);
            msg.Pakcet2Object(list);
            // Entry x goes into items[x], so the reply must hold no more entries than items has. A
            // rank of 0 shows two ChartManager texts instead of the numbers.
            for (int x = 0; x < list.Count; x++) {
                if (list[x].rank != 0) {
                    items[x].transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = list[x].rank + "";
                    items[x].transform.Find("Text (1)").GetComponent<UnityEngine.UI.Text>().text = list[x].num + "";
                }
                else {
                    items[x].transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = ChartManager.Instance.GetTextByID("10073");
                    items[x].transform.Find("Text (1)").GetComponent<UnityEngine.UI.Text>().text = ChartManager.Instance.GetTextByID("10074");
                }
            }

        }, (err) => {
            // A failed request shows a warning and leaves the rows as they were.
            UIDialog.Instance.TipsWarning();
        }, () => PlayerData.GetUserInfo().uid);
    }

    public void OnPanelDisplay(object data)
    {
      
    }

    public void OnPanelRefersh()
    {

    }

    public void OnPanelShut()
    {

    }

    void Awake() {
        GetComponent<UIPanel>().SetPanelListener(this);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

}
