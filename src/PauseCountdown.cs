/*
 * Counts down 3, 2, 1, GO! with iTween tweens that ignore the time scale, so the count runs while
 * the game is paused. A main tween drives the number, and each change of number restarts a named
 * tween that fades the text alpha from 1 to 0. When the count finishes, it clears the text and
 * restores the alpha. It may also end the tutorial and then raises PauseCountdownFinished, which
 * HUD subscribes to.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseCountdown : MonoBehaviour
{
    public delegate void PauseCountdownFinishedHandler();

    private static readonly int CountTime = 3;
    private static readonly string iTweenAlpha = "iTweenAlpha";

    private Text text;
    private int count;

    private bool _isInitCountDown;

    public bool IsInCountdown { get; private set; }

    void Start()
    {
        text = GetComponent<Text>();
        text.text = "";
        IsInCountdown = false;
    }

    public void StartCountdown(bool isInit = false)
    {
        _isInitCountDown = isInit;
        IsInCountdown = true;
        count = 0;
        text.text = CountTime.ToString();
        // Tweens from 3.99 to 0 over 3 seconds, so each whole number, after truncation, lasts
        // about 0.75 seconds, and the last band, from 0.99 down to 0, shows GO!.
        iTween.ValueTo(gameObject, iTween.Hash("time", CountTime, "from", (CountTime + 0.99f), "to", 0, "onupdate", "UpdateCountdown"
        , "oncomplete", "OnCountedCompleted", "ignoretimescale", true));
    }

    private void UpdateCountdown(float c)
    {
        // Truncates toward zero; count is reset to 0 in StartCountdown, so the first value of 3
        // counts as a change and starts the fade.
        int intC = (int)c;
        if (intC != count)
        {
            if (intC == 0)
            {
                text.text = "GO!";
            }
            else
            {
                text.text = "" + intC;
            }

            count = intC;
            text.material.color = new Color(text.material.color.r, text.material.color.g, text.material.color.b, 1.0f);

            // Stops the previous digit's fade before starting a new one, so two tweens never drive
            // the alpha at once.
            iTween.StopByName(gameObject, iTweenAlpha);
            iTween.ValueTo(gameObject, iTween.Hash("name", iTweenAlpha, "from", 1, "to", 0, "onupdate", "OnUpdateAlpha", "ignoretimescale", true));
        }
    }

    private void OnUpdateAlpha(float a)
    {
        text.material.color = new Color(text.material.color.r, text.material.color.g, text.material.color.b, a);
    }

    private void OnCountedCompleted()
    {
        IsInCountdown = false;
        text.text = "";
        iTween.StopByName(gameObject, iTweenAlpha);
        text.material.color = new Color(text.material.color.r, text.material.color.g, text.material.color.b, 1.0f);

        // Only a countdown started with isInit ends the tutorial, and only when the tutorial pref
        // is 0; a missing pref reads as 1.
        if (_isInitCountDown && PlayerPrefs.GetInt("tutorial", 1) == 0)
        {
            TutorialManager.Instance.EndTutorial();
        }

        // Raised last, after the state and text have been reset, and skipped when there are no
        // subscribers.
        if (PauseCountdownFinished != null) PauseCountdownFinished();
    }

    public event PauseCountdownFinishedHandler PauseCountdownFinished;
}
