using UnityEngine;
using UnityEngine.UI;

public class UIWindowTips : MonoBehaviour {
    public static UIWindowTips Instance;
    public GameObject Image;
    void Awake() {
        Instance = this;
    }
	// Use this for initialization
	void Start () {
        // Taller-than-2:1 screens move the tip image down 260 and set its height to 531.5.
        if ((float)Screen.height / Screen.width > 2f)
        {
            Debug.Log("height:" + Screen.height + "-- width:" + Screen.width);
            Image.GetComponent<RectTransform>().anchoredPosition=new Vector2(0, -260f);
            Image.GetComponent<RectTransform>().sizeDelta =new Vector2(Image.GetComponent<RectTransform>().sizeDelta.x, 531.5f);   
        }

    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ShowTips(string msg) {
        Image.SetActive(true);
        Image.GetComponentInChildren<Text>().text = msg;
        // Hides after 5 s; a new tip stops the timer of the one before.
        StopAllCoroutines();
        StartCoroutine(HTimer.Timing(5, () => {
            Image.SetActive(false);

        }));
    }
}
