/*
 * Connects the game's UI to its managers. Awake gives each of the nine buttons one listener that
 * first plays the ButtonClick sound and then runs its action, and most of those actions call
 * GameManager. The other public methods are called from outside to show panels, set texts and turn
 * buttons on or off. Every widget is a private serialized field, so each must be assigned before
 * Awake runs, as Scenes does here; a button left null throws when its listener is added.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Shows the game's texts, buttons and panels, and wires each button to the game. Every button
/// plays the click sound.
/// </summary>
public class UIManager : Singleton<UIManager>
{
    [SerializeField] private Button startButton;
    [SerializeField] private Button changeButton;
    [SerializeField] private Button refillButton;
    [SerializeField] private Button closeButton;
    [SerializeField] private Button pauseButton;
    [SerializeField] private Button resumeButton;
    [SerializeField] private Button retryButton;
    [SerializeField] private Button removeAdsButton;
    [SerializeField] private Button soundButton;

    [SerializeField] private GameObject explanationPanel;
    [SerializeField] private GameObject blockResetPanel;
    [SerializeField] private GameObject pausePanel;
    [SerializeField] private GameObject resultPanel;
    [SerializeField] private GameObject newRecordMark;

    [SerializeField] private Text blockChangeCountText;
    [SerializeField] private Text blockCountIncrementText;
    [SerializeField] private Text comboText;
    [SerializeField] private Text scoreText;
    [SerializeField] private Text resultScoreText;
    [SerializeField] private Text bestScoreText;

    protected UIManager()
    {
    }

    public void Awake()
    {
        addClickListener(startButton, () =>
        {
            // The start button hides itself before the game starts, and retry shows it again for
            // the next round.
            startButton.gameObject.SetActive(false);
            Singleton<GameManager>.Instance.gameStart();
        });
        addClickListener(changeButton, () => Singleton<GameManager>.Instance.changeBlock());
        addClickListener(refillButton, () =>
        {
            // Refill resets the swap count through GameManager first and only then closes the
            // out-of-swaps panel.
            Singleton<GameManager>.Instance.initBlockChangeCount();
            blockResetPanel.SetActive(false);
        });
        addClickListener(closeButton, () => explanationPanel.SetActive(false));
        addClickListener(pauseButton, () =>
        {
            // Pause stops the game before the panel appears, and resume hides the panel before the
            // game resumes.
            Singleton<GameManager>.Instance.gamePause();
            pausePanel.SetActive(true);
        });
        addClickListener(resumeButton, () =>
        {
            pausePanel.SetActive(false);
            Singleton<GameManager>.Instance.gameResume();
        });
        addClickListener(retryButton, () =>
        {
            resultPanel.SetActive(false);
            // The result panel is closed and the game reset before the start button returns, so
            // the next round begins only from a tap on start.
            Singleton<GameManager>.Instance.gameReset();
            startButton.gameObject.SetActive(true);
        });
        addClickListener(removeAdsButton, () => Singleton<Purchaser>.Instance.BuyRemoveAds());
        // Flips SoundManager's Mute; the click sound plays before the flip, so it follows the old
        // mute setting.
        addClickListener(soundButton, () => Singleton<SoundManager>.Instance.Mute = false == Singleton<SoundManager>.Instance.Mute);
    }

    private void addClickListener(Button button, UnityAction action)
    {
        button.onClick.AddListener(() =>
        {
            // The click sound always plays before the button's own action.
            Singleton<SoundManager>.Instance.play(SoundManager.Sound.ButtonClick);
            action();
        });
    }

    public void showExplanationUI()
    {
        explanationPanel.SetActive(true);
    }

    public void setBlockChangeCount(int count)
    {
        // Setting a count also shows the change button again after hideBlockChangeButton hid it.
        changeButton.gameObject.SetActive(true);
        blockChangeCountText.text = count.ToString();
    }

    public void hideBlockChangeButton()
    {
        changeButton.gameObject.SetActive(false);
    }

    public void showBlockResetUI()
    {
        blockResetPanel.SetActive(true);
    }

    public void showResultUI(int score, bool isNewRecord)
    {
        resultPanel.SetActive(true);
        resultScoreText.text = score.ToString();
        // Reads the stored "Best Score", 0 if none, so a new best appears here only if it was
        // saved before this call.
        bestScoreText.text = PlayerPrefs.GetInt("Best Score", 0).ToString();
        // The mark is set on or off every time, so a mark from an earlier round does not remain.
        newRecordMark.SetActive(isNewRecord);

        if (false != isNewRecord)
        {
            Singleton<ParticleManager>.Instance.playNewRecordParticle();
        }
    }

    public void setBlockCountIncrement(int increment)
    {
        // An increment of 3 shows as "+3".
        blockCountIncrementText.text = "+" + increment;
    }

    public void setCombo(int combo)
    {
        // A combo of 4 shows as "4 Combo".
        comboText.text = combo + " Combo";
    }

    public void setScore(int score)
    {
        scoreText.text = score.ToString();
    }

    public void hideRemoveAdsButton()
    {
        removeAdsButton.gameObject.SetActive(false);
    }

    public void showRemoveAdsButton()
    {
        removeAdsButton.gameObject.SetActive(true);
    }
}
