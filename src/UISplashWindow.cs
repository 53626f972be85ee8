/*
 * Decides at startup whether to log in before loading the "main" scene. With a stored user whose
 * uid is not 0, it waits 3 s and loads. Otherwise it posts a login with the device identifier and
 * stores the returned user info. It then requests level data by that uid, saves the data if
 * present, and only after that waits 3 s and loads. A request error, or a login reply of 4 bytes
 * or fewer, shows a dialog whose confirm quits the app.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TencentARVR.GarbageManage;
using Berry.Net.Message;
using Berry.Net;
using Berry;

public class UISplashWindow : MonoBehaviour
{

    public HWindowBase splashWindow;
    public Image imgSplash;
    AsyncOperation  asy;

    public Color color2;
    public Color color;

    public GameObject center;
    // Use this for initialization
    void Start()
    {
        // Points PlayerData's actChectUData callback at InitCompareUdata, whose body is empty.
        PlayerData.actChectUData = InitCompareUdata;

        Login();
    }
    IEnumerator AsyncLoad()
    {
        asy = null;
        asy = SceneManager.LoadSceneAsync("main");
         // Yielding the AsyncOperation suspends the coroutine until the scene has loaded.
         yield return asy;
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetKeyDown(KeyCode.A))
        {
        }
    }
    public static void InitCompareUdata()
    {
    }
    void Login()
    {
        // GetUserInfo is checked for null before uid is read; a uid of 0 counts as no stored user.
        if (PlayerData.GetUserInfo()!=null && PlayerData.GetUserInfo().uid!=0) {
            Debug.Log("本地有数据！");
            StartCoroutine(HTimer.Timing(3f, () => {
                StartCoroutine(AsyncLoad());
            }));
        }
        else
        {

            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("login"), (data) => {
                if (data.Length<=4) {
                    UIDialog.Instance.ShowDialog(GameUtils.TransText("10094"), GameUtils.TransText("10139"), () => {
                        Application.Quit();
                    }, null);
                    return;
                }
                MessageData msg = MessageData.CreateMessage(data);
                // Decodes into the existing PlayerData.userinfo object, then hands it to
                // SetUserInfo to store.
                msg.Pakcet2Object(PlayerData.userinfo);
           
                PlayerData.SetUserInfo(PlayerData.userinfo);
                Debug.Log(PlayerData.userinfo.nikename + " " + PlayerData.userinfo.phoneip + " " + PlayerData.userinfo.uid + " " + PlayerData.userinfo.avatar);
                BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("regainLevelInfo"), (data2) => {
                    Debug.Log("长度：" + data2.Length);
                    // A 2-byte reply is treated as no level data, and gameConfig is left as it
                    // was.
                    if (data2.Length==2)
                    {
                        Debug.Log("校长也没有data文件..");
                    }
                    else {
                        Debug.Log("从校长哪里获取data文件");
                        MessageData msg2 = new MessageData();
                        MessageData.CreateMessage(data2).Pakcet2Object(PlayerData.gameConfig);
                        PlayerData.SaveGameConfig();
                    }
                
                    // The scene load begins only after level data is handled; a level-data
                    // error is told like a login error.
                    StartCoroutine(HTimer.Timing(3f, () => {
                        StartCoroutine(AsyncLoad());
                    }));
                }, (err2) => {
                    UIDialog.Instance.ShowDialog(GameUtils.TransText("10094"), GameUtils.TransText("10140"), () => {
                        Application.Quit();
                    }, null);
                }, () => {
                    Debug.Log("给校长我的id:" + PlayerData.GetUserInfo().uid);
                    // The uid sent here is the one just decoded from the login reply.
                    return PlayerData.userinfo.uid; });
            }, (err) => {
                UIDialog.Instance.ShowDialog(GameUtils.TransText("10094"), GameUtils.TransText("10140"), () => {
                    Application.Quit();
                }, null);
            },() => {
                Debug.Log("发送书记");
                // The login request carries the device's unique identifier.
                return SystemInfo.deviceUniqueIdentifier; }
            ) ;
        }
       
    }
}
