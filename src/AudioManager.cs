using UnityEngine;

/// <summary>
/// One in each scene. Plays the effects under Resources/Audio through its AudioSource.
/// </summary>
public class AudioManager : StartScene.Singleton<AudioManager>
{
    public void PlayAudioEffect(string name, float volume)
    {
        if (GameDataManager.instance.getGameSound())
        {
            GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Audio/" + name), volume);
        }
    }
}
