/*
 * Drives one word card on a circular word board. The card slides its word outward to a fixed
 * radius after it is enabled. It plays select, unselect and leave animations with sounds through
 * GameManager._interface. The select and unselect calls share one static pitch, so each selection
 * raises the pitch of the next click sound and each unselect lowers it. RefreshButton replays the
 * slide-out, and LeaveButton hides the word after a short random delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class CircleWordScript : MonoBehaviour
{
    public int wordRadios = 100;
    public AudioSource audioFx;
    public Animator selectButton;
    public LockTransform mainWord;
    public Text mainText;
    public GameObject lightRoot;
    public GameObject mainLightScale;
    public ParticleSystem wordEffect;
    public float cardRotate;

    private RectTransform wordRect;
    /// <summary>
    /// pitchAudio is static and is taken only once, from the first card to start, because 0 marks
    /// it as not yet set.
    /// </summary>
    private static float pitchAudio = 0;
    /// <summary>
    /// pitchEffect is static and is shared by every card, and each card's Start resets it to that
    /// card's current audio pitch.
    /// </summary>
    private static float pitchEffect;
    private bool settled;
    private float wLerp;
    public bool selectWord;

    public AudioClip startupAudio;
    public AudioClip selectAudio;
    public AudioClip unSelectAudio;

    void Start()
    {
        GameManager._interface.PlaySounds(audioFx, startupAudio);
        if (pitchAudio == 0)
            pitchAudio = audioFx.pitch;
        pitchEffect = audioFx.pitch;
    }

    void OnEnable()
    {
        // The z target is picked in the range -15 to 15 each time the card is enabled or
        // refreshed.
        mainWord.vecTarget.z = Random.Range(-15f, 15f);
        wordRect = mainWord.gameObject.GetComponent<RectTransform>();
        wordRect.anchoredPosition = new Vector2(0, 0);
        transform.eulerAngles = new Vector3(0 , 0 , cardRotate);
    }

    void Update()
    {
        // Once the word reaches the radius, the card skips all work until RefreshButton clears
        // settled.
        if (settled) return;
        // The word moves outward at 450 units per second; with wordRadios at 100 it settles after
        // about 0.22 seconds.
        wLerp += 450 * Time.smoothDeltaTime;
        if (wLerp >= wordRadios)
        {
            settled = true;
            // On arrival the word snaps to the exact radius, so it never overshoots, and the light
            // moves there too.
            wordRect.anchoredPosition = new Vector2(0, wordRadios);
            lightRoot.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, wordRadios);
        }
        else
        {
            wordRect.anchoredPosition = new Vector2(0, wLerp);
        }

    }

    public void SetWord(string wordStr)
    {
        mainText.text = wordStr;
    }

    public string GetWord()
    {
        return mainText.text;
    }

    public void SelectButtonAnimation()
    {
        // Turning the Animator off and on before Play lets the state restart at normalized time 0
        // on layer 0 even when it is already playing.
        selectButton.enabled = false;
        selectButton.enabled = true;
        selectButton.Play("ButtonCircle", 0, 0);
        GameManager._interface.PlaySounds(audioFx, selectAudio);
        // Each selection adds 0.125 to the shared pitch, so three selections from a pitch of 1
        // give 1.375.
        pitchEffect += .125f;
        GameManager._interface.AudioPitch(audioFx, pitchEffect);
    }

    public void UnselectButton(bool bySound = false)
    {
        selectWord = false;
        lightRoot.SetActive(false);
        selectButton.enabled = false;
        selectButton.enabled = true;
        selectButton.Play("FailedClick", 0, 0);
        if(bySound)
            GameManager._interface.PlaySounds(audioFx, selectAudio);
        // Unselecting takes 0.125 back off the pitch, whether or not the sound plays.
        pitchEffect -= .125f;
        GameManager._interface.AudioPitch(audioFx, pitchEffect);
    }

    public void LeaveButton()
    {
        // The random delay of 0.81 to 1.25 seconds, with the method invoked by name, keeps several
        // cards from all leaving at once.
        Invoke("LeaveButtonLerp", Random.Range(.81f, 1.25f));
    }

    void LeaveButtonLerp()
    {
        // Turning the effect's GameObject off and on, then calling Play(true), restarts the
        // particles on the effect and its children from the beginning.
        wordEffect.gameObject.SetActive(false);
        wordEffect.gameObject.SetActive(true);
        wordEffect.Play(true);
        selectButton.Play("HideWord", 0, 0);
        GameManager._interface.PlaySounds(audioFx, GameManager._interface.closeButtonSelectAudio);
        audioFx.volume = .5f;
        // The leave sound resets the volume to 0.5 and the pitch to 1 on this card's source.
        audioFx.pitch = 1f;
    }

    public void RefreshButton()
    {
        RefreshButtonLerp();
    }

    void RefreshButtonLerp()
    {
        wordEffect.gameObject.SetActive(false);
        wordEffect.gameObject.SetActive(true);
        wordEffect.Play(true);
        selectButton.enabled = false;
        selectButton.enabled = true;
        selectButton.Play("ButtonCircle", 0, 0);
        // Clearing settled and wLerp makes Update replay the slide from the center, and OnEnable
        // picks a new random tilt and resets the position.
        settled = false;
        wLerp = 0;
        OnEnable();
    }
}
