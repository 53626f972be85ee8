using System;
using UnityEngine;

/// <summary>
/// HTTP helper of a scene: runs BerryNet's WWW coroutines on this object, so replies arrive
/// asynchronously, on a later frame.
/// </summary>
public class BerryNetObj : MonoBehaviour
{
    public static BerryNetObj Instance;

    private BerryNet berryNet = new BerryNet();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// POSTs the body that getParams returns: a MessageData as is, an int or a string as a
    /// MessageData holding only that value. onResponse gets the reply bytes.
    /// </summary>
    public void HttpPostBytes(string url, Action<byte[]> onResponse, Action<string> onError, Func<object> getParams)
    {
        StartCoroutine(berryNet.OnPostBytes(url, (WWW www) => onResponse(www.bytes), onError, () => GetBody(getParams)));
    }

    public void HttpGetBytes(string url, Action<byte[]> onResponse, Action<string> onError)
    {
        StartCoroutine(berryNet.OnGetBytes(url, (WWW www) => onResponse(www.bytes), onError));
    }

    public void HttpGet(string url, Action<string> onResponse, Action<string> onError)
    {
        StartCoroutine(berryNet.OnGet(url, onResponse, onError));
    }

    private static byte[] GetBody(Func<object> getParams)
    {
        object param = getParams();
        MessageData message = param as MessageData;
        if (message == null)
        {
            message = new MessageData();
            if (param is int)
            {
                message.AddInt((int)param);
            }
            else if (param is string)
            {
                message.AddString((string)param);
            }
            else if (param != null)
            {
                throw new ArgumentException("HttpPostBytes: the body must be a MessageData, an int or a string, not " + param.GetType() + ".");
            }
        }
        return message.ToDataBytes();
    }
}
