/*
 * Builds and restyles an on-screen number pad. InitKeyBorad sets the grid for a 4, 6 or 9 key
 * board, and GanerateKey instantiates keys labelled 1 to n, plus a "tip" key on the 9-key board.
 * Each digit click goes to GameController.Instance.OnKeyBoardInput and to OnKeyClick. Keys switch
 * between a normal look (keySprites[i], white), a highlighted look (tipsSprite, tipsColor[0] and
 * [1]) and a flag-mode look (tipsSprite, tipsColor[2]). These looks are driven by isflag, each
 * UIKey's isFlag, GameController's selected item and GameMain.Instance.gameMode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class UIKeyBoard : UIPanel
{
    public GameObject keyPrefab;
    public GameObject tipsKeyPrefab;
    public Transform keyRootContent;
    public GridLayoutGroup gridlayout;
    public Button btn_flag;
    public GameObject itemRoot;
    public UIKey btn_item1;
    public UIKey btn_item2;
    /// <summary>
    /// Digit keys in creation order. keys[i] is labelled i+1 and is paired with keySprites[i] and,
    /// in InitFlagInfo, with flaginfo[i].
    /// </summary>
    public List<GameObject> keys = new List<GameObject>();
    public Color[] keyColors;
    public Sprite[] keySprites;
    public Color keyFlagColor_dark;
    public Color keyFlagColor_light;
    public bool isflag=false;
    public Action<UIKey> onTipKeyEvent;
    public Sprite tipsSprite;
    /// <summary>
    /// Index 0 is the highlighted background, 1 the highlighted text colour and 2 the flag-mode
    /// background, so at least three entries are needed.
    /// </summary>
    public Color[] tipsColor;
    /// <summary>
    /// Set only when a 9-key board is built. ClearKeys destroys it without clearing the field; once
    /// it is destroyed, Unity's overloaded null check makes the TipsKey != null tests treat it as
    /// absent.
    /// </summary>
    UIKey TipsKey;
    /// <summary>
    /// Receives tip-key clicks in Net mode and is set by SetUIkeyNetEvent.
    /// </summary>
    IUIKeyBoardEventListner eventListener;
    protected override void OnCreate()
    {
        base.OnCreate();
        btn_flag.onClick.AddListener(OnFlagClick);

    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void InitKeyBorad(int num) {
        // Flag mode is cancelled for any num. Only 4, 6 and 9 rebuild the keys, so other values
        // leave the previous keys and layout in place.
        CancleFlag();

        if (num==4)
        {
            gridlayout.cellSize = new Vector2(200f, 200f);
            gridlayout.spacing = new Vector2(48.21f, 10f);
            gridlayout.padding = new RectOffset(0,0,0,186);
            GanerateKey(num);
        }
        else if(num==6)
        {
            gridlayout.cellSize = new Vector2(150f, 150f);
            gridlayout.spacing = new Vector2(20, 10);
            gridlayout.padding = new RectOffset(0, 0, 0, 150);
            GanerateKey(num);
        }
        else if (num == 9)
        {
            gridlayout.cellSize = new Vector2(170f, 170f);
            gridlayout.spacing = new Vector2(24, 2);
            gridlayout.padding = new RectOffset(0, 0, 0, 271);
            GanerateKey(num);
        }
      
    }
    //生成按钮
    public void GanerateKey(int count) {
        ClearKeys();
        for (var i = 0;i<count; i++) {
            var key=GameObject.Instantiate(keyPrefab);
            key.transform.SetParent(keyRootContent);
            key.transform.localScale=Vector3.one;
            key.transform.localPosition = new Vector3(key.transform.localPosition.x, key.transform.localPosition.y,0);
            key.GetComponent<UIKey>().SetOnClickEvent(GameController.Instance.OnKeyBoardInput);
            key.GetComponent<UIKey>().SetOnClickEvent(OnKeyClick);
            key.GetComponent<UIKey>().SetTextValue((i+1)+string.Empty);
            // keySprites needs at least count entries, or this index throws.
            key.GetComponent<UIKey>().SetSprite(keySprites[i]);
            key.GetComponent<UIKey>().SetColor(Color.white);
            keys.Add(key);
        }
        // The tip key is wired only to OnKeyClick, not to the game input handler. OnKeyClick
        // treats a key whose key field is "tip" as this button.
        if (count==9)
        {
            var key = GameObject.Instantiate(tipsKeyPrefab);
            key.transform.SetParent(keyRootContent);
            key.transform.localScale = new Vector3(1f,1f,1f);
            key.transform.localPosition = new Vector3(key.transform.localPosition.x, key.transform.localPosition.y, 0);
            key.GetComponent<UIKey>().SetOnClickEvent(OnKeyClick);
            key.GetComponent<UIKey>().SetValue("tip");
            TipsKey = key.GetComponent<UIKey>();
        }
    }
    /// <summary>
    /// 刷新提示数字
    /// </summary>
    public void UpdateTipsKey() {
        // In Free mode InitKeyDefaultColor returns at once, so only the repaint below can run. In
        // every other mode the keys are reset to defaults and the method stops at the mode check.
        // The repaint runs only while the tip toggle is on.
        InitKeyDefaultColor();
        if (TipsKey!=null)
        {
            if (GameMain.Instance.gameMode != GameMode.Free)
            {
                return;
            }
            var gameController = GameController.Instance;
            if (gameController != null)
            {
                var selectItems = gameController.GetDontInputValue();
                if (TipsKey.isFlag)
                {
                    for (var i = 0; i < keys.Count; i++)
                    {
                        keys[i].GetComponent<UIKey>().SetSprite(keySprites[i]);
                        keys[i].GetComponent<UIKey>().SetColor(Color.white);
                        keys[i].GetComponent<UIKey>().SetTextColor(Color.white);
                        // A digit is highlighted when its key equals the text of any item from
                        // GetDontInputValue. The if relies on the item converting to bool, which
                        // is true when Find returned an item.
                        if (selectItems.Find(v1 => v1.text_value.text == keys[i].GetComponent<UIKey>().key))
                        {
                            keys[i].GetComponent<UIKey>().SetSprite(tipsSprite);
                            keys[i].GetComponent<UIKey>().SetColor(tipsColor[0]);
                            keys[i].GetComponent<UIKey>().SetTextColor(tipsColor[1]);
                        }   
                    }
                }
            }
        }
    }
    void HandleNetModeKeyClick(UIKey key)
    {
        TiggerParentClickEvent(key);
    }
    public void OnKeyClick(UIKey key) {
       
        if (key.key=="tip")
        {
            // In Net mode the tip click goes only to the listener, and no local highlighting
            // happens.
            if (GameMain.Instance.gameMode == GameMode.Net)
            {
                HandleNetModeKeyClick(key);
                return;
            }
            var gameController = GameController.Instance;
            if (gameController != null)
            {
                // Tips need a selected item that is not Static; otherwise the click does nothing.
                // In TIAOZHAN mode the click is handed to onTipKeyEvent if one is set.
                if (gameController.currentSelectItem != null && gameController.currentSelectItem.selectType != SelectType.Static)
                {
                    if (GameMain.Instance.gameMode == GameMode.TIAOZHAN)
                    {
                        if (onTipKeyEvent != null)
                        {
                            onTipKeyEvent(key);
                        }
                    } else {
                        var list = gameController.GetDontInputValue();
                        // Turning the toggle on swaps the button to "light_2", resizes it to that
                        // sprite with SetNativeSize, and highlights each digit whose value appears
                        // in the list. Turning it off restores "light" and every digit's normal
                        // look.
                        if (key.isFlag == false)
                        {
                            key.isFlag = !key.isFlag;
                            key.SetSprite(AssetManager.Instance.LoadSprite("light_2"));
                            key.GetComponent<Image>().SetNativeSize();
                            for (var i = 0; i < keys.Count; i++)
                            {
                                if (list.Find(v1 => v1.text_value.text == keys[i].GetComponent<UIKey>().key))
                                {
                                    keys[i].GetComponent<UIKey>().SetSprite(tipsSprite);
                                    keys[i].GetComponent<UIKey>().SetColor(tipsColor[0]);
                                    keys[i].GetComponent<UIKey>().SetTextColor(tipsColor[1]);
                                }
                                else
                                {
                                    keys[i].GetComponent<UIKey>().SetSprite(keySprites[i]);
                                    keys[i].GetComponent<UIKey>().SetColor(Color.white);
                                    keys[i].GetComponent<UIKey>().SetTextColor(Color.white);
                                }
                            }
                        }
                        else {
                            key.isFlag = !key.isFlag;
                            key.SetSprite(AssetManager.Instance.LoadSprite("light"));
                            key.GetComponent<Image>().SetNativeSize();
                            for (var i = 0; i < keys.Count; i++)
                            {
                                keys[i].GetComponent<UIKey>().SetSprite(keySprites[i]);
                                keys[i].GetComponent<UIKey>().SetColor(Color.white);
                                keys[i].GetComponent<UIKey>().SetTextColor(Color.white);
                            }
                        }
                    }
                        
                }
            }
            
        }
        else {
            var gameController = GameController.Instance;
            if (gameController != null)
            {
                if (gameController.currentSelectItem != null && gameController.currentSelectItem.selectType != SelectType.Static)
                {
                    if (isflag == false)
                    {

                    }
                    else
                    {
                        // Only in flag mode does a digit click toggle that key's mark, lighting it
                        // when set and darkening it when cleared.
                        if (key.isFlag == false)
                        {
                            key.isFlag = !key.isFlag;
                            key.SetFlag(keyFlagColor_light);
                        }
                        else
                        {
                            key.isFlag = !key.isFlag;
                            key.SetFlag(keyFlagColor_dark);
                        }
                    }
                }
            }
            
        }
    }
    /// <summary>
    /// 对错提醒
    /// </summary>
    public void TipResult(string result="")
    {
        // Every digit is painted in the highlighted look, then only the key equal to number gets
        // its normal look back, so that digit stands out. With result "5", only key 5 stays
        // normal. An empty result takes the value from GameController.GetCorrectValue.
        string number=string.Empty;
        if (result!=string.Empty)
        {
            number = result;
        }
        else {
            number = GameController.Instance.GetCorrectValue();
        }
        for (var i = 0; i < keys.Count; i++)
        {
            keys[i].GetComponent<UIKey>().SetSprite(tipsSprite);
            keys[i].GetComponent<UIKey>().SetColor(tipsColor[0]);
            keys[i].GetComponent<UIKey>().SetTextColor(tipsColor[1]);
            if (keys[i].GetComponent<UIKey>().key == number)
            {
                keys[i].GetComponent<UIKey>().SetSprite(keySprites[i]);
                keys[i].GetComponent<UIKey>().SetColor(Color.white);
                keys[i].GetComponent<UIKey>().SetTextColor(Color.white);
            }
        }
       
    }

    //清除数字
    public void ClearKeys() {
        if (TipsKey!=null) {
            // Destroy takes effect at the end of the frame, while keys.Clear drops the references
            // at once.
            Destroy(TipsKey.gameObject);
        }
        for (var i = 0;i< keys.Count; i++)
        {
            Destroy(keys[i]);
        }
        keys.Clear();
    }
    //开启标记
    public void OnFlagClick()
    {
        isflag = !isflag;
        if (isflag)
        {
            // This reddish tint (red 1, green and blue 88/255) on the flag button marks flag mode
            // as on; InitFlagInfo uses the same colour.
            btn_flag.targetGraphic.color = new Color(1f,88f/255f,88f/255f);
            foreach (var key in keys)
            {
                key.GetComponent<UIKey>().SetFlag(keyFlagColor_dark);
                key.GetComponent<UIKey>().SetSprite(tipsSprite);
                key.GetComponent<UIKey>().SetColor(tipsColor[2]);
                key.GetComponent<UIKey>().SetTextColor(Color.white);
            }
            var gameController = GameController.Instance;
            if (gameController!=null && gameController.currentSelectItem!=null) {
                // Loads the selected item's stored flags so its marks appear at once.
                InitFlagInfo(gameController.currentSelectItem.GetFlagValue());
            }
            
        }
        else
        {
            btn_flag.targetGraphic.color = Color.white;
            // foreach gives no index, so i is counted by hand to pair each key with keySprites[i].
            int i = 0;
            foreach (var key in keys)
            {
                key.GetComponent<UIKey>().HideFlag();
                key.GetComponent<UIKey>().SetSprite(keySprites[i]);
                key.GetComponent<UIKey>().SetColor(Color.white);
                key.GetComponent<UIKey>().SetTextColor(Color.white);
                i++;
            }
        }
    }
    //取消标记状态
    public void CancleFlag()
    {
        // Clears flag state and hides the marks, but leaves key sprites and colours as they are.
        isflag = false;
        btn_flag.targetGraphic.color = Color.white;
        foreach (var key in keys)
        {
            key.GetComponent<UIKey>().isFlag = false;
            key.GetComponent<UIKey>().HideFlag();
        }
    }
    //重置标记
    public void ResetFlag()
    {
        // Outside flag mode there are no marks to reset.
        if (!isflag)
        {
            return;
        }
        foreach (var key in keys)
        {
            key.GetComponent<UIKey>().isFlag = false;
            key.GetComponent<UIKey>().SetFlag(keyFlagColor_dark);
        }
    }
    //初始化标记信息
    public void InitFlagInfo(string[] flaginfo)
    {
        ResetFlag();
        foreach (var key in keys)
        {
            key.GetComponent<UIKey>().SetFlag(keyFlagColor_dark);
            key.GetComponent<UIKey>().SetSprite(tipsSprite);
            key.GetComponent<UIKey>().SetColor(tipsColor[2]);
            key.GetComponent<UIKey>().SetTextColor(Color.white);
        }
        // Flag mode is switched on only when some entry is non-empty. Otherwise the keys keep the
        // flag-mode look with dark marks and isflag is left unchanged. flaginfo must not be longer
        // than keys, or keys[i] throws.
        if (GameUtils.StringArrayHasValue(flaginfo)) {
            isflag = true;
            btn_flag.targetGraphic.color = new Color(1f,88f/255f,88f/255f);
        }else {
            return;
        }
        for (var i = 0;i<flaginfo.Length;i++) {
            if (flaginfo[i]!=string.Empty)
            {
                // A non-empty flaginfo[i] lights the mark on the key labelled i+1.
                keys[i].GetComponent<UIKey>().SetFlag(keyFlagColor_light);
                keys[i].GetComponent<UIKey>().isFlag=true;
            }
            else
            {
                keys[i].GetComponent<UIKey>().SetFlag(keyFlagColor_dark);
                keys[i].GetComponent<UIKey>().isFlag = false;
            }
        }
    }
    //联机模式键盘事件
    public void SetUIkeyNetEvent(IUIKeyBoardEventListner listener)
    {
        // Holds a single listener, and each call replaces the previous one.
        eventListener = listener;
    }
    void TiggerParentClickEvent(UIKey key)
    {
        if (eventListener != null)
        {
            print("Trigger");
            eventListener.OnItemParentClick(key);
        }
    }


    public override void OnShut()
    {
        base.OnShut();
        InitKeyDefaultColor();
    }

    void InitKeyDefaultColor() {
        // Does nothing in Free mode. Otherwise it resets each digit's sprite and background but
        // not its text colour, and turns the tip toggle off. Outside Net mode it also restores the
        // "light" sprite. With no tip key, as on 4- and 6-key boards, itemRoot is hidden.
        if (GameMain.Instance.gameMode == GameMode.Free)
        {
            return;
        }
        for (var i = 0;i<keys.Count;i++)
        {
            keys[i].GetComponent<UIKey>().SetSprite(keySprites[i]);
            keys[i].GetComponent<UIKey>().SetColor(Color.white);
        }
        if (TipsKey != null)
        {
            TipsKey.isFlag = false;
            if (GameMain.Instance.gameMode != GameMode.Net)
            {
                TipsKey.SetSprite(AssetManager.Instance.LoadSprite("light"));
                TipsKey.GetComponent<Image>().SetNativeSize();
            }
                
        }else {
            itemRoot.SetActive(false);
        }
    }

    public override void Escape()
    {
        //Do nothing.
    }
}
