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

    // The saved setting ("True"/"False", unset means on) holds from the start.
    private bool audioOn = PlayerData.GetUserMate("audio") == string.Empty || bool.Parse(PlayerData.GetUserMate("audio"));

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
