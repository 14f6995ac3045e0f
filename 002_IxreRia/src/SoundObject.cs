/*
 * Plays interface sounds and background music, and looks up GameControl on the same GameObject in
 * Awake to subscribe to its events. Game-state changes start or stop the music according to
 * gc.shouldPlayBGM. Click actions swap between the main and factory tracks with short fades. Every
 * volume tween targets this component, so DOTween.Kill(this) in StopBgm cancels all running fades
 * at once.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

[RequireComponent(typeof(AudioListener))]
[RequireComponent(typeof(AudioSource))]
public class SoundObject : MonoBehaviour
{ 
    public AudioClip Tick;
    public AudioClip Winning;
    public AudioClip FactoryBGM;
    public AudioClip MainBGM;

    private AudioSource audio;
    public AudioSource bgmaudio;

    private GameControl gc;
    private bool isFactory;

    void Awake()
    {
        gc = GetComponent<GameControl>();
        gc.GameStateChangedDelgate += checkBGM;
        gc.ClickityActionDelgate += clickityDelegate;
        audio = GetComponent<AudioSource>();
        // Only buttons that exist and are active when Awake runs get the tick sound. Each lambda
        // captures its own button, so the clip plays at that button's position.
        var buttons = FindObjectsOfType(typeof(Button));

        foreach (Button button in buttons)
        {
            button.onClick.AddListener(() => {
                Play(SoundType.Tick, button.transform);
            });
        }
    }

    /// <summary>
    /// "Factory" fades the music to zero over 0.2 s, switches to FactoryBGM, and fades back to
    /// full. "closePopup" does the reverse only after a factory switch, so closing other popups
    /// leaves the track alone.
    /// </summary>
    public void clickityDelegate(string str){
        if (str == "Factory"){
            isFactory = true;
            DOTween.To(() => bgmaudio.volume, x => bgmaudio.volume = x, 0f, 0.2f).SetTarget(this).OnComplete(() => {
                bgmaudio.clip = FactoryBGM;
                bgmaudio.Play();
                DOTween.To(() => bgmaudio.volume, x => bgmaudio.volume = x, 1f, 0.2f).SetTarget(this);
            });
        }else if (str == "closePopup" && isFactory)
        {
            isFactory = false;
            DOTween.To(() => bgmaudio.volume, x => bgmaudio.volume = x, 0f, 0.2f).SetTarget(this).OnComplete(() => {
                bgmaudio.clip = MainBGM;
                bgmaudio.Play();
                DOTween.To(() => bgmaudio.volume, x => bgmaudio.volume = x, 1f, 0.2f).SetTarget(this);
            });
        }
    }

    public void checkBGM(GameStateEnum newGameState)
    {
        // Transitioning is ignored, so the music keeps its current state during a transition.
        if (newGameState == GameStateEnum.Transitioning)
        {
            return;
        }
        if (gc.shouldPlayBGM)
        {
            PlayBgm();
        }else{
            StopBgm();
        }
    }

    void Start()
    {
        var gameSoundMuted = GameModel.instance.GetToggle(Toggles.SoundToggle);
        GameModel.instance.SetSound(gameSoundMuted);
    }

    public void PlayBgm()
    {
        if (!bgmaudio.isPlaying)
        {
            bgmaudio.Play();
        }
        // Fades to full volume over one second only when the volume is below about full, for
        // example after a fade-out left it at 0.
        if (bgmaudio.volume < 0.99){
            DOTween.To(() => bgmaudio.volume, x => bgmaudio.volume = x, 1.0f, 1.0f).SetTarget(this);
        }
    }

    /// <summary>
    /// Does nothing when no music is playing. With instant, pending tweens are killed first,
    /// including a clickity fade whose completion would switch and replay a track. Volume and
    /// playback are then cut at once.
    /// </summary>
    public void StopBgm(bool instant = false)
    {
        if (!bgmaudio.isPlaying)
        {
            return;
        }
        if (instant){
            DOTween.Kill(this);
            bgmaudio.volume = 0;
            bgmaudio.Stop();

        }else{
            DOTween.To(() => bgmaudio.volume, x => bgmaudio.volume = x, 0.0f, 1.0f).SetTarget(this).OnComplete(() => {
                bgmaudio.Stop();
            });
        }
    }
    public void Play(SoundType type)
    {
        switch (type)
        {
            case SoundType.Tick:
                audio.PlayOneShot(Tick);
                break;
            case SoundType.Winning:
                audio.PlayOneShot(Winning);
                break;
        }
    }

    /// <summary>
    /// PlayClipAtPoint plays the clip at the given world position. This overload is the one the
    /// button listeners use.
    /// </summary>
    public void Play(SoundType type, Transform location)
    {
        switch (type)
        {
            case SoundType.Tick:
                AudioSource.PlayClipAtPoint(Tick, location.position);
                break;
            case SoundType.Winning:
                AudioSource.PlayClipAtPoint(Winning, location.position);
                break;
        }
    }

}
