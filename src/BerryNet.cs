/*
 * Runs HTTP requests as Unity coroutines with the WWW class: each method builds a request, yields
 * until it finishes, then hands the outcome to one of two callbacks. The string variants call the
 * success callback whenever the body text is non-empty and otherwise pass the error text. The byte
 * variants test the error string instead and hand over the whole WWW object. Nothing is sent until
 * the caller runs the returned enumerator, for example with StartCoroutine.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BerryNet
{
    public IEnumerator OnPost(string url, Action<string> OnResponse, Action<string> OnErrorResponse, Func<Dictionary<string, string>> GetParams)
    {
        WWWForm form = new WWWForm();
        // GetParams runs only when the coroutine first advances, so the form holds the values
        // current at that moment, not at the call to OnPost.
        Dictionary<string, string> maps = GetParams();
        foreach (var key in maps.Keys)
        {
            form.AddField(key, maps[key]);
        }
        WWW www = new WWW(url, form);

        yield return www;

        if (www.isDone)
        {
            // Success is judged by a non-empty body rather than by the error field, so a response
            // that fails but still carries text goes to OnResponse.
            if (www.text != string.Empty)
            {
                OnResponse(www.text);
            }
            else
            {
                OnErrorResponse(www.error);
            }
        }
    }

    public IEnumerator OnPostBytes(string url, Action<WWW> OnResponse, Action<string> OnErrorResponse, Func<byte[]> GetParams)
    {
        Byte[] bytes = GetParams();
        WWW www = new WWW(url, bytes);
        yield return www;

        //服务端有数据返回时
        if (www.isDone)
        {

            //没有收到错误信息时
            if (String.IsNullOrEmpty(www.error))
            {
                // Reached only when error is null or empty; the caller gets the WWW object itself
                // and can read bytes, text or headers from it.
                Debug.Log("接受数据包大小：" + www.bytes.Length);
                OnResponse(www);

            }
            else
            {
                OnErrorResponse("request error！\n" + www.error);
                Debug.Log(www.error + ""+url);
            }
        }
    }

    public IEnumerator OnGet(string url, Action<string> OnResponse, Action<string> OnErrorResponse)
    {
        WWW www = new WWW(url);

        yield return www;

        if (www.isDone)
        {
            if (www.text != string.Empty)
            {

                OnResponse(www.text);
            }
            else
            {
                OnErrorResponse(www.error);
            }
        }
    }

    public IEnumerator OnGetBytes(string url, Action<WWW> OnResponse, Action<string> OnErrorResponse)
    {
        WWW www = new WWW(url);
        yield return www;

        //服务端有数据返回时
        if (www.isDone)
        {

            //没有收到错误信息时
            if (String.IsNullOrEmpty(www.error))
            {
                Debug.Log("接受数据包大小：" + www.bytes.Length);
                OnResponse(www);

            }
            else
            {
                OnErrorResponse("request error！\n" + www.error);
                Debug.Log(www.error);
            }
        }
    }



}
