/*
 * Plays the AudioSource on its GameObject each time the component is enabled, after a delay, and
 * holds it paused or lets it run according to the global music or game-sound switch in
 * GameCenter.Audio. AudioScript wraps its AudioSource in an AudioStuff struct on the first enable
 * and fills in a clip if the source has none. It then schedules StartAudio with Invoke. AudioStuff
 * keeps the source and its category, and each PlayAudio call starts the source and then pauses or
 * resumes it from the current switch.
 */
using UnityEngine;

public class AudioScript : MonoBehaviour
{
    private AudioStuff audioControl;
    public audioTy audioType = audioTy.GameSound;
    public bool dontDestroy;
    public AudioClip audioClip;
    public float startTimer;

    void Start()
    {
        if (dontDestroy)
            DontDestroyOnLoad(gameObject);
    }

    void OnEnable()
    {
        PlaySetupAudio();
    }

    public void PlaySetupAudio()
    {
        // audioControl is a struct field, so aSource is null until the first setup and this branch
        // runs only once; later enables reuse the same source.
        if (audioControl.aSource == null)
        {
            audioControl = new AudioStuff();
            audioControl.SetupAudio(null, GetComponent<AudioSource>(), GetComponent<AudioSource>().loop, GetComponent<AudioSource>().volume, audioType);
        }
        if(audioControl.aSource.clip == null)
        {
            audioControl.aSource.clip = audioClip;
        }
        // Invoke finds StartAudio by its name, so renaming that method stops playback; startTimer
        // is the delay in seconds.
        Invoke("StartAudio", startTimer);
    }

    void StartAudio()
    {
        if (audioType == audioTy.GameSound)
        {
            // Game sounds play at pitch 1 scaled by Time.timeScale, so at timeScale 0.5 the pitch
            // is 0.5.
            audioControl.PlayAudio(1);
            // Setting the volume here replaces the volume that was copied from the AudioSource at
            // setup.
            audioControl.aSource.volume = .65f;
        }
        else
        {
            audioControl.PlayAudio();
        }
    }

}

public struct AudioStuff
{
    public bool setupIsDone;
    public AudioSource aSource;
    private bool pauseAudio;
    private audioTy audioType;

    public void SetupAudio(AudioClip clip, AudioSource source, bool aLoop, float extraVolume, audioTy audioT)
    {
        audioType = audioT;

        aSource = source;
        aSource.clip = clip;
        aSource.loop = aLoop;
        SetupVolume();
        aSource.volume = extraVolume;
        setupIsDone = true;
    }

    private void SetupVolume()
    {
        if (audioType == audioTy.Music)
        {
            if (GameCenter.Audio.musicAudio)
            {
                aSource.UnPause();
            }
            else
            {
                aSource.Pause();
            }
            pauseAudio = !GameCenter.Audio.musicAudio;
        }
        else if (audioType == audioTy.GameSound)
        {
            if (GameCenter.Audio.gameAudio)
            {
                aSource.UnPause();
            }
            else
            {
                aSource.Pause();
            }
            pauseAudio = !GameCenter.Audio.gameAudio;
        }
    }

    public void ChangeAudioClip(AudioClip clip)
    {
        // While the category switch was off at the last setup or play, clip changes are dropped
        // rather than queued.
        if (!pauseAudio)
        {
            aSource.clip = clip;
        }
    }

    public void PlayAudio()
    {
        if (!aSource.gameObject.activeSelf) return;
        // Play comes before SetupVolume, so with the switch off the source is started and then
        // paused at once, and an UnPause can resume it.
        aSource.Play();
        SetupVolume();
    }

    public void PlayAudio(float aPitch)
    {
        if (!aSource.gameObject.activeSelf) return;
        aSource.pitch = aPitch * Time.timeScale;
        aSource.Play();
        SetupVolume();
    }
}
