/*
 * Top bar for a two-player match. InitStatus shows only the countdown object and hides both
 * sliders and the time text, and PlayStatus switches those same four objects the other way.
 * Nothing in this class writes to the name, score or progress texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelDuiZhanTop : MonoBehaviour
{
    public GameObject slider_self;

    public GameObject slider_outher;

    public GameObject back_timer;


    public Text text_gameStart;

    public Image image_self;
    public Image image_outher;

    public Text text_selfName;
    public Text text_outherName;

    public Text text_selfScore;
    public Text text_outherScore;

    public Text text_selfprogress;
    public Text text_outherProgress;

    public Text text_time;
    
    public void InitStatus()
    {
        slider_self.SetActive(false);
        slider_outher.SetActive(false);
        text_time.gameObject.SetActive(false);
        back_timer.SetActive(true);
    }

    public void PlayStatus()
    {
        slider_self.SetActive(true);
        slider_outher.SetActive(true);
        text_time.gameObject.SetActive(true);
        back_timer.SetActive(false);
    }

	void Start () {
		
	}
	
	void Update () {
		
	}
    
    

    
}
