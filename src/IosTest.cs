/*
 * Start assigns the share success and cancel callbacks on the GJCNativeShare singleton to this
 * component's two handlers. The remaining public methods are parameterless entry points that
 * return nothing and change no state.
 */
using UnityEngine;
using UnityEngine.UI;

public class IosTest : MonoBehaviour
{
    public Texture2D textureQrCode;
    // Use this for initialization
    void Start()
    {
        GJCNativeShare.Instance.onShareSuccess = OnShareSuccess;
        GJCNativeShare.Instance.onShareCancel = OnShareCancel;
    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnShareSuccess(string platform)
    {

    }

    void OnShareCancel(string platform)
    {

    }
    public void InitCocoSdk()
    {
        
    }
    public void ShowYomobAD()
    {
      
    }
    public void XiaomiLogin()
    {
    }
    public void ShowVideoAD()
    {
    }
    public void ShowBannerAD()
    {
    }

    public void CloseBannerAD()
    {
    }
    public void CocoOneEvent()
    {

    }

    public void CocoOnEventBegin()
    {
    }

    public void CocoOnEventEnd()
    {
    }

    public void CocoOnEventDuration()
    {

    }
}
