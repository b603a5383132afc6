using UnityEngine;

/// <summary>
/// 场景中所有声音的播放/暂停/销毁
/// </summary>
public class AudioManager : TSingleton<AudioManager>
{
    public void PlayAllClip()
    {
        foreach (AudioSource audio in Object.FindObjectsOfType<AudioSource>())
        {
            audio.Play();
        }
    }

    public void PauseAllClip()
    {
        foreach (AudioSource audio in Object.FindObjectsOfType<AudioSource>())
        {
            audio.Pause();
        }
    }

    public void DestroyAllClip()
    {
        foreach (AudioSource audio in Object.FindObjectsOfType<AudioSource>())
        {
            Object.Destroy(audio);
        }
    }
}
