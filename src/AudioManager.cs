using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioClip BuySkin, Nope;

    AudioSource source;

    private void Awake()
    {
        Instance = this;
        source = GetComponent<AudioSource>();
    }

    /// <summary>
    /// A one shot plays over what is playing; otherwise the clip replaces it.
    /// </summary>
    public void PlaySound(AudioClip clip, bool oneShot)
    {
        if (oneShot)
        {
            source.PlayOneShot(clip);
        }
        else
        {
            source.clip = clip;
            source.Play();
        }
    }
}
