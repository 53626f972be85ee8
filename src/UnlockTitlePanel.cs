/*
 * Popup announcing an unlocked title. Callers set its text and sprite. OnEnter scales it in from
 * zero and starts spinning lightTrans. OnExit stops the spin, blocks input and scales it down,
 * clearing alpha once the shrink completes. The CanvasGroup is fetched lazily in both calls, so
 * they also work before Start has run.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UnlockTitlePanel : BasePanel
{
     private CanvasGroup can;
    public Transform lightTrans;
    public Text text_lockedTitle;
    public Sprite[] titleSprites;
    public Image myTitleImg;

    public float needTime = 0.5f;
    public float endScal = 1;
    public float oriScal;
    public float speed = 45;
    private bool isR;
    #region 对外接口
    // Use this for initialization
    void Start()
    {
        InitMethod();
    }

    private void InitMethod()
    {
        can = GetComponent<CanvasGroup>();
        can.alpha = 0;
        can.blocksRaycasts = false;
    }

    public override void OnEnter()
    {
        // If OnEnter runs before Start has set can, the CanvasGroup is fetched here.
        if(can==null)
        {
            can = GetComponent<CanvasGroup>();
        }
        // An exit still shrinking is dropped, so its OnComplete does not hide the reopened panel.
        transform.DOKill();
        can.alpha = 1;
        can.blocksRaycasts = true;
        transform.localScale = Vector3.zero;
        transform.DOScale(endScal, needTime);
        // isR drives the light rotation in Update.
        isR = true;
    }
    public override void OnExit()
    {
        if (can == null)
        {
            can = GetComponent<CanvasGroup>();
        }
        can.blocksRaycasts = false;
        // Alpha drops to 0 only after the shrink completes.
        transform.DOScale(oriScal, needTime).OnComplete(() =>
        {
            can.alpha = 0;
        });
        // The rotation stops at once, while the shrink is still playing.
        isR = false;
    }

    public void SetLockedTitle(string title = "")
    {
        text_lockedTitle.text = title;
    }

    public void SetTitleSprite(int index = 0)
    {
        // index selects from titleSprites and must be within its length.
        myTitleImg.sprite = titleSprites[index];
    }

    // Update is called once per frame
    void Update()
    {
        // Pressing O opens the panel again.
        if (Input.GetKeyDown(KeyCode.O))
        {
            Debug.Log("enter。。。。");
            OnEnter();
        }
        if (isR)
        {
            // speed is degrees per second around Z, because it is scaled by Time.deltaTime: 45
            // turns the light a quarter turn in two seconds.
            lightTrans.Rotate(Vector3.forward, speed * Time.deltaTime);
        }
    }
    #endregion
}
