using UnityEngine;

/// <summary>
/// Singleton for sound playback. The first instance to wake keeps the static slot; later copies do
/// not replace it.
/// </summary>
public class AudioContrroller : MonoBehaviour
{
    public static AudioContrroller instance;

    public AudioSource BackGroundAudioSource;
    public AudioSource GameplayAudioSource;
    /// <summary>
    /// Callers use index 0 for game over, 1 for a slice and 2 for button clicks, so this needs at
    /// least three clips.
    /// </summary>
    public AudioClip[] audioClip = new AudioClip[3];

    private void Awake() {
        if (instance == null) {
            instance = this;
        }    
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlayAudioClip(AudioClip clip) {
        Debug.Log("here");
        // _isSoundOn true means muted here, so clips play only while it is false.
        if (!UIController.instance._isSoundOn) {
            Debug.Log("Audioplay");    
            // PlayOneShot lets several clips overlap on one source at 0.7 volume.
            GameplayAudioSource.PlayOneShot(clip, 0.7f);
        }
    }
}
