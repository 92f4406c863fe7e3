/*
 * Runs a timed level. Each frame it counts down from the level duration, refreshes the potion
 * counter, clock and fill radial, and plays a tick over the last ten seconds. A single player can
 * also swap between two characters. The static Instance gives other scripts the running controller
 * and its public counters. When time runs out it freezes time, fades the music and loads the menu
 * after one real second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TorvaLix;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    public static GameController Instance;

    [System.NonSerialized]
    public int SelectedPlayer = 0;
    [System.NonSerialized]
    public Player[] players = new Player[2];
    [SerializeField]
    Text _potionCounter;
    [SerializeField]
    Image _timeRadial;
    [System.NonSerialized]
    public int PotionCount = 0;
    [SerializeField]
    Text _timerText;
    [SerializeField]
    Text _clockText;
    [SerializeField]
    float _levelDuration = 60;

    float _endTime;
    float _prevSecondsLeft = -1;

    protected virtual void Awake()
    {
        Instance = this;
        PotionCount = 0;
    }

    protected virtual void Start()
    {
        // A previous round's end sequence leaves timeScale at 0, which would stop Time.time from
        // advancing.
        Time.timeScale = 1;
        _endTime = Time.time + _levelDuration;
        _timerText.enabled = false;

        AudioManager.PlayMusic("Music/levelmusic_a", true);
    }

    public float SecondsLeft() {
        return _endTime - Time.time;
    }

    public string TimeLeftString() {
        // Rounds up, so 59.2 seconds left shows 1:00 and 0.4 shows 0:01.
        int wholeSecondsLeft = Mathf.CeilToInt(SecondsLeft());
        int minutes = wholeSecondsLeft / 60;
        int seconds = wholeSecondsLeft % 60;

        return $"{minutes}:{seconds.ToString("00")}";
    }

    protected virtual void Update()
    {
        // Starts at -1, so no tick is compared on the first frame.
        if (_prevSecondsLeft > 0) {
            // One tick for each whole second from 10 to 1 crossed since last frame; 3.02 then 2.98
            // crosses 3.
            for (int i = 1; i < 11; i++) {
                if (_prevSecondsLeft > i && SecondsLeft() <= i) {
                    AudioManager.PlaySound("Sfx/timer", 1);
                }
            }
        }

        // Goes from 0 at level start to 1 at the end.
        float timeRadial = 1 - (SecondsLeft() / _levelDuration);
        _timeRadial.fillAmount = timeRadial;
        _potionCounter.text = PotionCount.ToString();
        _clockText.text = TimeLeftString();

        if (SecondsLeft() <= 10 && SecondsLeft() > 0) {
            _timerText.enabled = true;
            _timerText.text = Mathf.CeilToInt(SecondsLeft()).ToString();

            // The cubed fraction of the current second makes each number fade out fast; 0.5 left
            // gives alpha 0.125.
            float fadeAmt = (SecondsLeft() % 1f);
            fadeAmt = fadeAmt * fadeAmt * fadeAmt;
            _timerText.color = new Color(1f, 1f, 1f, fadeAmt);
        }
        if (SecondsLeft() <= 0) {
            _timerText.enabled = false;
            _clockText.text = "0:00";
            EndGame();
            // Disabling stops Update, so EndGame starts only once.
            enabled = false;
            return;
        }
        else if (Input.GetButtonDown("switch") && !Settings.CoopEnabled) {
            Switch();
        }

        _prevSecondsLeft = SecondsLeft();
    }

    void Switch()
    {
        // No switching while time is frozen.
        if (Time.timeScale == 0)
            return;

        SelectedPlayer = 1 - SelectedPlayer;
        AudioManager.PlaySound("Sfx/switch", 1.0f);

        var fx = Utils.InstantiatePrefab("Effects/Switch");
        // The effect starts above the character just left and glides to the new one in 0.2 s.
        fx.transform.position = players[1 - SelectedPlayer].transform.position + new Vector3(0, 30, 0);
        LeanTween.move(fx, players[SelectedPlayer].transform.position + new Vector3(0, 30, 0), 0.2f)
            .setEaseInOutQuad();
    }

    void EndGame() {
        StartCoroutine(DoEndGame());
    }

    IEnumerator DoEndGame() {
        Time.timeScale = 0;
        AudioManager.FadeMusic(1);
        // Realtime wait, because scaled time is stopped.
        yield return new WaitForSecondsRealtime(1);
        SceneTransitioner.Transition("MenuScene", 1, true);
    }
}
