using UnityEngine;

/// <summary>
/// Sound switch. There is no audio output; a played clip is only logged while sound is on.
/// </summary>
public class AudioManager
{
    private static AudioManager instance;

    public static AudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AudioManager();
            }
            return instance;
        }
    }

    private bool audioOn = true;

    public void SetAudioStatus(bool on)
    {
        audioOn = on;
    }

    public void PlayAudioClip(string clipName)
    {
        if (!audioOn)
        {
            return;
        }
        Debug.Log("AudioManager play: " + clipName);
    }
}
