/*
 * Drives one game round. gameStart sets the started flag, fills the block-change allowance and
 * starts block control, scoring and the floor block, and requestNextBlock places each later block
 * above the given height and moves the camera up. gameOver stops control and scoring, drops the
 * tower and shows results, and gameReset restores camera, blocks and background. GameStarted
 * guards each step, so a repeated start or end call does nothing, and gamePause stops scaled time.
 * The Remove Ads preference changes both the ads shown and how many block changes a round gets.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameManager : Singleton<GameManager>
{
    //InGame Fixed
    [SerializeField] private int maxBlockChangeCount;
    [SerializeField] private int maxBlockChangeInitCount;
    [SerializeField] private int interstitialAdAppearedCount;

    [SerializeField] private float gapBetweenBlocks;
    [SerializeField] private float cameraMoveUpAdditionalPos;
    [SerializeField] private float cameraMoveUpTime;
    [SerializeField] private float cameraZoomOutTo;
    [SerializeField] private float cameraZoomOutTime;

    [SerializeField] private Animator animatorBackgroundQuad;
    [SerializeField] private Animator animatorPressBack;

    //InGame Dynamic
    private int blockChangeCount;
    private int blockChangeInitCount;

    private int gamePlayCount;

    private bool isFirstRun;

    [SerializeField] private Vector3 initialBlockPosition = Vector3.zero;

    protected GameManager()
    {
    }

    public bool GameStarted { get; private set; }
    public bool GamePaused { get; private set; }

    public void Awake()
    {
        GameStarted = false;
        GamePaused = false;

        Singleton<GPGS>.Instance.initialize();

        animatorBackgroundQuad.Play("Background Color Change", 0, UnityEngine.Random.Range(0.0f, 1.0f));

        // A missing key defaults to 1, so a fresh install counts as a first run.
        isFirstRun = PlayerPrefs.GetInt("Is First Run", 1) == 1;
    }

    public IEnumerator Start()
    {
        Singleton<SoundManager>.Instance.play(SoundManager.Sound.BackgroundMusic);
        // A fade time of 0 sets the quiet volume at once; gameStart later raises it.
        Singleton<SoundManager>.Instance.setBackgroundSoundVolume(0.3f, 0.0f);
        Singleton<GoogleAds>.Instance.showBannerAd();

        yield return new WaitForSeconds(5.0f);

        Singleton<GPGS>.Instance.unlockAchievement(GPGSIDs.achievement_welcome);
    }

    public void Update()
    {
        // Only the Android back key is handled, and gameExit needs two presses to quit.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            gameExit();
        }
    }


    public void gameStart()
    {
        if (false == GameStarted)
        {
            // Set before createNewBlock further down, which makes no block unless the game has
            // started.
            GameStarted = true;
            gamePlayCount++;

            //First Run
            if (false != isFirstRun)
            {
                Singleton<UIManager>.Instance.showExplanationUI();
                isFirstRun = false;
                PlayerPrefs.SetInt("Is First Run", 0);
                PlayerPrefs.Save();
            }

            if (0 == PlayerPrefs.GetInt("Remove Ads", 0))
            {
                //Ad
                Singleton<GoogleAds>.Instance.hideBannerAd();

                //initialize BlockChangeCount
                blockChangeCount = maxBlockChangeCount;
                blockChangeInitCount = maxBlockChangeInitCount;
                Singleton<UIManager>.Instance.setBlockChangeCount(blockChangeCount);
            }
            else
            {
                // Grants every refill up front and leaves none: with 3 changes and 2 refills this
                // gives 3 + 3 * 2 = 9 changes.
                blockChangeCount = maxBlockChangeCount + maxBlockChangeCount * maxBlockChangeInitCount;
                blockChangeInitCount = 0;
                Singleton<UIManager>.Instance.setBlockChangeCount(blockChangeCount);
            }

            //initialize SoundVolume
            Singleton<SoundManager>.Instance.setBackgroundSoundVolume(1.0f, 1.5f);

            //Block Control Start
            Singleton<BlockController>.Instance.startBlockControl();

            //Score Calculation Start
            Singleton<ScoreManager>.Instance.startScoreCalculation();

            //Block Creator - Floor
            createNewBlock(initialBlockPosition, true);
        }
    }

    public void gameOver()
    {
        if (false != GameStarted)
        {

            // Cleared first so createNewBlock and changeBlock ignore late calls; the steps below
            // end block control before making every kept block non-kinematic so the tower
            // collapses, and read the score only after endScoreCalculation has saved any new best.
            GameStarted = false;

            //Ad
            Singleton<GoogleAds>.Instance.showBannerAd();

            //Ad
            if (0 == gamePlayCount % interstitialAdAppearedCount)
            {
                // With interstitialAdAppearedCount 3 the interstitial shows after plays 3, 6, 9
                // and so on.
                Singleton<GoogleAds>.Instance.showInterstitialAd(2.0f);
            }

            // Lowers the music back to the level Start used, over 1.5 seconds.
            Singleton<SoundManager>.Instance.setBackgroundSoundVolume(0.3f, 1.5f);

            //Block Control End
            Singleton<BlockController>.Instance.endBlockControl();

            //Block Off Kinematic
            Singleton<BlockManager>.Instance.offKinematicAll();

            //Score Calculation End, Update High Score if Required
            bool isNewRecord = Singleton<ScoreManager>.Instance.endScoreCalculation();

            //Background Particle Destroy
            Singleton<ParticleManager>.Instance.stopBackgroundParticle();

            //UI
            Singleton<UIManager>.Instance.showResultUI(Singleton<ScoreManager>.Instance.CurrentScore, isNewRecord);

            //Camera Zoom Out Effect
            Singleton<MainCamera>.Instance.zoom(cameraZoomOutTo, cameraZoomOutTime);
        }
    }

    /// <summary>
    /// Changes no game state flag; it only clears the camera, blocks and background left by the
    /// last round.
    /// </summary>
    public void gameReset()
    {
        //Camera Move and Zoom Reset
        Singleton<MainCamera>.Instance.reset();

        //Block Deactivate All
        Singleton<BlockManager>.Instance.deactivateAll();

        //Background Particle Play
        Singleton<ParticleManager>.Instance.playBackgroundParticle();

        //Background Quad Change Reset
        animatorBackgroundQuad.Play("Background Color Change", 0, UnityEngine.Random.Range(0.0f, 1.0f));
    }

    public void gamePause()
    {
        GamePaused = true;
        // A time scale of 0 makes Time.deltaTime 0, which freezes the camera and volume coroutines
        // and the score manager's combo timer.
        Time.timeScale = 0.0f;
    }

    public void gameResume()
    {
        GamePaused = false;
        Time.timeScale = 1.0f;
    }

    public void gameExit()
    {
        // The first press starts the fade prompt; a second press while that animation state is
        // still current on layer 0 quits the application.
        if (false != animatorPressBack.GetCurrentAnimatorStateInfo(0).IsName("Press Back Fade In Out"))
        {
            Application.Quit();
        }
        else
        {
            animatorPressBack.Play("Press Back Fade In Out");
        }
    }

    public void requestNextBlock(float contactPointY)
    {
        // The new block spawns on the centre axis, gapBetweenBlocks above the given contact
        // height.
        createNewBlock(new Vector3(0.0f, contactPointY + gapBetweenBlocks, 0.0f), false);
    }


    private void createNewBlock(Vector3 position, bool isFirstBlock)
    {
        //is other game over code is executed?
        if (false != GameStarted)
        {
            if (false != isFirstBlock)
            {
                Singleton<RandomBlockCreator>.Instance.setFloorBlock();
            }

            Singleton<RandomBlockCreator>.Instance.getRandomBlock(position);

            //Camera Move Up Effect
            Vector3 cameraMoveUpTo = Singleton<MainCamera>.Instance.transform.position;
            // Keeps the camera's x and z and targets cameraMoveUpAdditionalPos above the new
            // block; a new move replaces any move still running.
            cameraMoveUpTo.y = position.y + cameraMoveUpAdditionalPos;
            Singleton<MainCamera>.Instance.move(cameraMoveUpTo, cameraMoveUpTime);
        }
    }

    public void changeBlock()
    {
        if (false != GameStarted)
        {
            // Changes are refused while a block is under control and once the round has ended.
            if (false == Singleton<BlockController>.Instance.BlockIsControlling)
            {
                if (0 < blockChangeCount)
                {
                    Singleton<RandomBlockCreator>.Instance.changeBlock();
                    blockChangeCount--;
                    Singleton<UIManager>.Instance.setBlockChangeCount(blockChangeCount);

                    // The button hides only when both the current changes and the refills are used
                    // up.
                    if (blockChangeCount <= 0 && blockChangeInitCount <= 0)
                    {
                        Singleton<UIManager>.Instance.hideBlockChangeButton();
                    }
                }
                else if (0 < blockChangeInitCount)
                {
                    // Without Remove Ads a refill goes through the reset UI, and with it the
                    // refill is applied at once. gameStart sets no refills in that mode, so this
                    // branch runs only if the flag turns on mid-round.
                    if (0 == PlayerPrefs.GetInt("Remove Ads", 0))
                    {
                        Singleton<UIManager>.Instance.showBlockResetUI();
                    }
                    else
                    {
                        initBlockChangeCount();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Restores the full change count, spends one refill and updates the shown count.
    /// </summary>
    public void initBlockChangeCount()
    {
        blockChangeCount = maxBlockChangeCount;
        blockChangeInitCount--;
        Singleton<UIManager>.Instance.setBlockChangeCount(blockChangeCount);
    }
}
