/*
 * Runs one level of a pyramid-style card game in Unity and keeps the player's progress between
 * scenes in PlayerPrefs. Awake starts a chain of PlayFab calls: an Android device-id login, then
 * account info for the name labels, then a leaderboard entry for the rank label. Start reads the
 * stored level, sets that level's timings and point values, deals 28 table cards plus an active
 * and a bonus card from a shuffled Deck, and starts a once-per-second timer that Update shows on a
 * slider. Clicks on table cards whose value is one step from the active or bonus card score combo,
 * suit and tower bonuses. A win makes Update tally the leftover deck cards and seconds into the
 * score. Running out of time or deck cards loses the level, and either way SaveData stores the
 * next level before the score panel appears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// All game state for one level scene lives in this component. Most fields are declared after the
/// methods, and several are public so they can be set from outside the class.
/// </summary>
public class GameManagerScript : MonoBehaviour
{
    public Text levelsText, scoreText, highscoreText, lblCardsLeft, lblCombos;
    public Slider slider;
    /// <summary>
    /// Score panel labels, filled by ShowScores. pnlRankText is written only by the leaderboard
    /// callback.
    /// </summary>
    public Text pnlRoundText, pnlScoreText, pnlHighscoreText, pnlRankText;
    public Text pnlPlayerName;
    public Text playerName;
    /// <summary>
    /// Set from the PlayFab account's title display name once account info arrives.
    /// </summary>
    private string displayname;

    /// <summary>
    /// Passed unchanged as InfoRequestParameters in the device login request.
    /// </summary>
    public GetPlayerCombinedInfoRequestParams InfoRequestParams;

    private void Awake()
    {
        // The PlayFab calls answer through callbacks, so the name and rank labels fill in some
        // time after Start has already dealt the cards.
        SilentlyAuthenticate();
       
    }

    /// <summary>
    /// Reads Android's Settings.Secure "android_id" through JNI, using the UnityPlayer current
    /// activity's content resolver. It then logs in with that id and device model, and
    /// CreateAccount = true makes a new PlayFab account the first time an id is seen. The
    /// AndroidJavaClass calls need an Android player to run.
    /// </summary>
    void SilentlyAuthenticate(Action<LoginResult> callback = null)
    {
        AndroidJavaClass up = new
       AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass secure = new
       AndroidJavaClass("android.provider.Settings$Secure");
        string deviceId = secure.CallStatic<string>("getString", contentResolver, "android_id");


        var requestLoginDevice = new LoginWithAndroidDeviceIDRequest
        {
            TitleId = PlayFabSettings.TitleId,
            AndroidDevice = SystemInfo.deviceModel, 
            OS = SystemInfo.operatingSystem,
            AndroidDeviceId = deviceId,
            CreateAccount = true, 
            InfoRequestParameters = InfoRequestParams
        };
        // A successful login starts GetAccountInformation. Every failure in the chain goes to
        // OnPlayFabError.
        PlayFabClientAPI.LoginWithAndroidDeviceID(requestLoginDevice, OnLoginSuccess, OnPlayFabError);
    }
    /// <summary>
    /// Shared failure handler for the login, account info and leaderboard requests. It only logs,
    /// so a failure ends the chain and the labels further along keep their earlier text.
    /// </summary>
    private void OnPlayFabError(PlayFabError obj)
    {
        Debug.Log("Erro with login");
    }

    /// <summary>
    /// The login result is not read. Its only job is to start the next request, giving the order
    /// login, then account info, then leaderboard.
    /// </summary>
    private void OnLoginSuccess(LoginResult obj)
    {
        GetAccountInformation();
    }

    void GetAccountInformation()
    {
        var requestInfo = new GetAccountInfoRequest
        {

        };

        PlayFabClientAPI.GetAccountInfo(requestInfo, OnAccountInfo, OnPlayFabError);
    }

    private void OnAccountInfo(GetAccountInfoResult obj)
    {
        // Only null is replaced by the "Player" fallback below. Any other name, including an empty
        // one, is copied into both labels as it is.
        displayname = obj.AccountInfo.TitleInfo.DisplayName;

        if (displayname != null) 
        {
            playerName.text = displayname;
            pnlPlayerName.text = displayname;
        }
        else
        {
            playerName.text = "Player";
            pnlPlayerName.text = "Player";
        }

        // The leaderboard is requested only after account info succeeds, so a failed account
        // lookup also leaves the rank label unchanged.
        GetLeaderBoard();
    }

    void GetLeaderBoard()
    {
        // Asks the "Points" statistic for a single entry at StartPosition 9, not for the current
        // player's own entry.
        var leaderboardRequest = new GetLeaderboardRequest
        {
            StartPosition = 9,
            MaxResultsCount = 1,
            StatisticName = "Points"
        };

        PlayFabClientAPI.GetLeaderboard(leaderboardRequest, OnGetLeaderBoardSucces, OnPlayFabError);
    }

    private void OnGetLeaderBoardSucces(GetLeaderboardResult obj)
    {
        // MaxResultsCount is 1, so at most one entry comes back, and the rank label shows that
        // entry's StatValue. An empty list leaves the label as it was.
        foreach (var item in obj.Leaderboard)
        {
            pnlRankText.text = item.StatValue.ToString();
        }
    }

    /// <summary>
    /// Only shows the menu and pauses the music. Update sees the active menu and sets
    /// Time.timeScale to 0, and nothing in this class sets it back.
    /// </summary>
    public void PauseGame()
    {
        pauseMenu.SetActive(true);
        FindObjectOfType<AudioManager>().Pause("BG_Sound");
    }

    /// <summary>
    /// The order matters. LoadLevels sets levels, which LoadData's switch reads. LoadData sets
    /// roundSeconds and deckCardCount, which InitializeGame and NewGame then use. The card images
    /// must be found before DealsCards and NewGame touch them.
    /// </summary>
    private void Start()
    {
        // The interstitial is requested here so ShowScores can show it when the level ends.
        ads.RequestInterstitial();
        delayIsRunning = false;
        sliderIsActive = true;
        LoadLevels();
        // Every tag must exist in the scene. A missing tag makes FindGameObjectWithTag return
        // null, and the GetComponent call then throws, which stops Start before the game is dealt.
        deckCard1 = GameObject.FindGameObjectWithTag("deckCard1").GetComponent<Image>();
        activeCard = GameObject.FindGameObjectWithTag("activeCard").GetComponent<Image>();
        bonusCard = GameObject.FindGameObjectWithTag("bonusCard").GetComponent<Image>();
        b26 = GameObject.FindGameObjectWithTag("b26").GetComponent<Image>();
        b27 = GameObject.FindGameObjectWithTag("b27").GetComponent<Image>();
        b28 = GameObject.FindGameObjectWithTag("b28").GetComponent<Image>();

        // Tag "cardN" goes with field cardN. NewGame, FlipCards and card_Click count on that
        // match, so that index N-1 in playerCards and playCards is the card tagged cardN.
        card1 = GameObject.FindGameObjectWithTag("card1").GetComponent<Image>();
        card2 = GameObject.FindGameObjectWithTag("card2").GetComponent<Image>();
        card3 = GameObject.FindGameObjectWithTag("card3").GetComponent<Image>();
        card4 = GameObject.FindGameObjectWithTag("card4").GetComponent<Image>();
        card5 = GameObject.FindGameObjectWithTag("card5").GetComponent<Image>();
        card6 = GameObject.FindGameObjectWithTag("card6").GetComponent<Image>();
        card7 = GameObject.FindGameObjectWithTag("card7").GetComponent<Image>();
        card8 = GameObject.FindGameObjectWithTag("card8").GetComponent<Image>();
        card9 = GameObject.FindGameObjectWithTag("card9").GetComponent<Image>();
        card10 = GameObject.FindGameObjectWithTag("card10").GetComponent<Image>();
        card11 = GameObject.FindGameObjectWithTag("card11").GetComponent<Image>();
        card12 = GameObject.FindGameObjectWithTag("card12").GetComponent<Image>();
        card13 = GameObject.FindGameObjectWithTag("card13").GetComponent<Image>();
        card14 = GameObject.FindGameObjectWithTag("card14").GetComponent<Image>();
        card15 = GameObject.FindGameObjectWithTag("card15").GetComponent<Image>();
        card16 = GameObject.FindGameObjectWithTag("card16").GetComponent<Image>();
        card17 = GameObject.FindGameObjectWithTag("card17").GetComponent<Image>();
        card18 = GameObject.FindGameObjectWithTag("card18").GetComponent<Image>();
        card19 = GameObject.FindGameObjectWithTag("card19").GetComponent<Image>();
        card20 = GameObject.FindGameObjectWithTag("card20").GetComponent<Image>();
        card21 = GameObject.FindGameObjectWithTag("card21").GetComponent<Image>();
        card22 = GameObject.FindGameObjectWithTag("card22").GetComponent<Image>();
        card23 = GameObject.FindGameObjectWithTag("card23").GetComponent<Image>();
        card24 = GameObject.FindGameObjectWithTag("card24").GetComponent<Image>();
        card25 = GameObject.FindGameObjectWithTag("card25").GetComponent<Image>();
        card26 = GameObject.FindGameObjectWithTag("card26").GetComponent<Image>();
        card27 = GameObject.FindGameObjectWithTag("card27").GetComponent<Image>();
        card28 = GameObject.FindGameObjectWithTag("card28").GetComponent<Image>();

        // Dealing here only starts the deal animations and sound. The card values are assigned
        // later in NewGame.
        DealsCards();
        LoadData();
        InitializeGame();
        NewGame();
        FindObjectOfType<AudioManager>().Play("BG_Sound");
    }

    /// <summary>
    /// Gets each table card's Animator and sets the bool parameter "dealC1" to "dealC28" on card 1
    /// to card 28 in turn. Each card's controller therefore needs its own numbered parameter for
    /// the deal animation to play.
    /// </summary>
    private void DealsCards()
    {
        anim1 = card1.GetComponent<Animator>();
        anim2 = card2.GetComponent<Animator>();
        anim3 = card3.GetComponent<Animator>();
        anim4 = card4.GetComponent<Animator>();
        anim5 = card5.GetComponent<Animator>();
        anim6 = card6.GetComponent<Animator>();
        anim7 = card7.GetComponent<Animator>();
        anim8 = card8.GetComponent<Animator>();
        anim9 = card9.GetComponent<Animator>();
        anim10 = card10.GetComponent<Animator>();
        anim11 = card11.GetComponent<Animator>();
        anim12 = card12.GetComponent<Animator>();
        anim13 = card13.GetComponent<Animator>();
        anim14 = card14.GetComponent<Animator>();
        anim15 = card15.GetComponent<Animator>();
        anim16 = card16.GetComponent<Animator>();
        anim17 = card17.GetComponent<Animator>();
        anim18 = card18.GetComponent<Animator>();
        anim19 = card19.GetComponent<Animator>();
        anim20 = card20.GetComponent<Animator>();
        anim21 = card21.GetComponent<Animator>();
        anim22 = card22.GetComponent<Animator>();
        anim23 = card23.GetComponent<Animator>();
        anim24 = card24.GetComponent<Animator>();
        anim25 = card25.GetComponent<Animator>();
        anim26 = card26.GetComponent<Animator>();
        anim27 = card27.GetComponent<Animator>();
        anim28 = card28.GetComponent<Animator>();

        anim1.SetBool("dealC1", true);
        anim2.SetBool("dealC2", true);
        anim3.SetBool("dealC3", true);
        anim4.SetBool("dealC4", true);
        anim5.SetBool("dealC5", true);
        anim6.SetBool("dealC6", true);
        anim7.SetBool("dealC7", true);
        anim8.SetBool("dealC8", true);
        anim9.SetBool("dealC9", true);
        anim10.SetBool("dealC10", true);
        anim11.SetBool("dealC11", true);
        anim12.SetBool("dealC12", true);
        anim13.SetBool("dealC13", true);
        anim14.SetBool("dealC14", true);
        anim15.SetBool("dealC15", true);
        anim16.SetBool("dealC16", true);
        anim17.SetBool("dealC17", true);
        anim18.SetBool("dealC18", true);
        anim19.SetBool("dealC19", true);
        anim20.SetBool("dealC20", true);
        anim21.SetBool("dealC21", true);
        anim22.SetBool("dealC22", true);
        anim23.SetBool("dealC23", true);
        anim24.SetBool("dealC24", true);
        anim25.SetBool("dealC25", true);
        anim26.SetBool("dealC26", true);
        anim27.SetBool("dealC27", true);
        anim28.SetBool("dealC28", true);
        FindObjectOfType<AudioManager>().Play("Shuffle_Sound");
    }

    private void InitializeGame()
    {
        // A run starts at level 1, so the carried-over score from a previous run, stored and
        // already loaded by LoadData, is cleared here.
        if (levels == 1)
        {
            PlayerPrefs.SetInt("score", 0);
            score = 0;
        }

        // The slider counts elapsed seconds up to roundSeconds, the round length for this level.
        slider.maxValue = roundSeconds;
        // The combo count and the four suit-streak counters start each level at zero.
        // deckCard_Click clears them again on every deck draw.
        combos = 0;
        sp = 0;
        he = 0;
        cl = 0;
        di = 0;

        // The bonus pile and the three tower badges stay hidden until earned. bonusCard.enabled is
        // also the flag card_Click checks before it lets a card be played onto the bonus pile.
        bonusCard.enabled = false;
        b26.enabled = false;
        b27.enabled = false;
        b28.enabled = false;
        // The pause menu and score panel start hidden. Update reads pauseMenu every frame to
        // decide whether to freeze time.
        pauseMenu.SetActive(false);
        scorePanel.SetActive(false);

    }

    private void LoadLevels()
    {
        //playerPrefs/get levels
        levels = PlayerPrefs.GetInt("levels", 1);
    }

    /// <summary>
    /// Builds a fresh Deck, shuffles it twice and deals the table in tag order: card1 to card10
    /// face up, card11 to card28 face down. It then burns deckCardCount cards and deals the active
    /// card and the bonus card. playCards ends with 30 entries: indices 0 to 27 for the table, 28
    /// for the first active card and 29 for the first bonus card.
    /// </summary>
    void NewGame()
    {
        playerCards = null;

        aCard = null;
        bCard = null;

        // Clearing first keeps playCards[c] matched to tag "card" + (c + 1). card_Click relies on
        // that when it turns a card's name into an index.
        playCards.Clear();

        playDeck = new Deck();
        playerCards = new[] { card1, card2, card3, card4, card5, card6, card7, card8, card9, card10, card11, card12, card13, card14, card15, card16, card17, card18, card19, card20, card21, card22, card23, card24, card25, card26, card27, card28 };

        playDeck.Shuffle();
        playDeck.Shuffle();

        LoadCardSkinImages();

        // c runs over the 28 table slots. For c above 9 (card11 and later) the card starts face
        // down, and only FlipCards turns it up later.
        for (int c = 0; c < playerCards.Length; c++)
        {
            Card aC = playDeck.Draw();

            if (c > 9)
            {
                aC.IsCardUp = false;
            }

            playCards.Add(aC);
            // The lookup by tag returns the same Image as playerCards[c], so the card's value and
            // its image stay in step.
            LoadCard(GameObject.FindGameObjectWithTag("card" + (c + 1)).GetComponent<Image>(), aC);
        }

        // These burned cards are drawn and dropped. Higher levels burn more of them, which leaves
        // fewer deck draws and fewer cards for the 10000-point tally after a win.
        for (int del = 0; del < deckCardCount; del++)
        {
            playDeck.Draw();
        }

        Card activeCardToPlay = playDeck.Draw();
        playCards.Add(activeCardToPlay);
        LoadCard(activeCard, activeCardToPlay);
        aCard = activeCardToPlay;

        // The bonus card gets its image now but stays hidden, because InitializeGame disabled it.
        // card_Click shows it when a run of combos reaches 3.
        Card bonusCardToPlay = playDeck.Draw();
        playCards.Add(bonusCardToPlay);
        LoadCard(bonusCard, bonusCardToPlay);
        bCard = bonusCardToPlay;

        UpdateUIPlayerCards();

        // Seeds the deck count before the first Update. From then on, Update copies
        // playDeck.CardsLeft into it every frame.
        cardLeftCount = playDeck.CardsLeft;
        lblCardsLeft.text = cardLeftCount.ToString();
    }

    /// <summary>
    /// Loads the stored score and high score, then the difficulty table for the current level. Each
    /// step down a level gives a shorter round (roundSeconds falls by 5), a larger reward and
    /// penalty, and more discarded deck cards. A levels value outside 1 to 10 leaves all of these
    /// at zero.
    /// </summary>
    private void LoadData()
    {
        // A missing key reads as 0. On level 1, InitializeGame sets the score back to zero after
        // this load.
        score = PlayerPrefs.GetInt("score");
        // The key is spelled "heighscore" here and in SaveData. Both must match for the high score
        // to carry over.
        heighscore = PlayerPrefs.GetInt("heighscore");

        switch (levels)
        {
            case 1:
                // Level 1 example: the third straight combo earns 3 × 4400 = 13200 points, and a
                // wrong click costs 8000.
                roundSeconds = 85;
                plusPoint = 4400;
                minusPoint = 8000;
                towerPoint = 32000;
                flushPoint = 22000;
                finishPoint = 80000;
                deckCardCount = 1;
                break;
            case 2:
                roundSeconds = 80;
                plusPoint = 5200;
                minusPoint = 10000;
                towerPoint = 36000;
                flushPoint = 26000;
                finishPoint = 90000;
                deckCardCount = 2;
                break;
            case 3:
                roundSeconds = 75;
                plusPoint = 6000;
                minusPoint = 12000;
                towerPoint = 40000;
                flushPoint = 30000;
                finishPoint = 100000;
                deckCardCount = 2;
                break;
            case 4:
                roundSeconds = 70;
                plusPoint = 6800;
                minusPoint = 14000;
                towerPoint = 44000;
                flushPoint = 34000;
                finishPoint = 110000;
                deckCardCount = 3;
                break;
            case 5:
                roundSeconds = 65;
                plusPoint = 7600;
                minusPoint = 16000;
                towerPoint = 48000;
                flushPoint = 38000;
                finishPoint = 120000;
                deckCardCount = 3;
                break;
            case 6:
                roundSeconds = 60;
                plusPoint = 8400;
                minusPoint = 18000;
                towerPoint = 52000;
                flushPoint = 42000;
                finishPoint = 130000;
                deckCardCount = 4;
                break;
            case 7:
                roundSeconds = 55;
                plusPoint = 9200;
                minusPoint = 20000;
                towerPoint = 56000;
                flushPoint = 46000;
                finishPoint = 140000;
                deckCardCount = 4;
                break;
            case 8:
                roundSeconds = 50;
                plusPoint = 10000;
                minusPoint =22000;
                towerPoint = 60000;
                flushPoint = 50000;
                finishPoint = 150000;
                deckCardCount = 5;
                break;
            case 9:
                roundSeconds = 45;
                plusPoint = 10800;
                minusPoint = 24000;
                towerPoint = 64000;
                flushPoint = 54000;
                finishPoint = 160000;
                deckCardCount = 5;
                break;
            case 10:
                roundSeconds = 40;
                plusPoint = 11600;
                minusPoint = 26000;
                towerPoint = 68000;
                flushPoint = 58000;
                finishPoint = 170000;
                deckCardCount = 6;
                break;
        }
    }

    private void Update()
    {
        // delayIsRunning stays true while a TimeDelay coroutine waits, so time rises by about one
        // per second and not once per frame.
        if (!delayIsRunning)
        {
            StartCoroutine(TimeDelay());
        }

        if (sliderIsActive == true)
        {
            // While sliderIsActive is false, the slider stops at its last value. WinGame then
            // reads that frozen value to count the seconds left.
            slider.value = time;
        }

        if (pauseMenu.activeSelf == true)
        {
            // WaitForSeconds in TimeDelay runs on scaled time. With timeScale at 0 the pending
            // wait never finishes, so time, and with it the round clock, stops while paused.
            Time.timeScale = 0;
        }

        // Every label is redrawn from the fields each frame, so other methods only change the
        // fields. cardLeftCount is also copied from the deck here, replacing any value left from
        // the last frame.
        lblCardsLeft.text = playDeck.CardsLeft.ToString();
        cardLeftCount = playDeck.CardsLeft;
        scoreText.text = score.ToString();
        levelsText.text = levels.ToString() + "/10";
        highscoreText.text = heighscore.ToString();
        lblCombos.text = combos.ToString();

        // The round is lost one second before the slider reaches roundSeconds. LoseGame clears
        // sliderIsActive, so this fires only once.
        if (sliderIsActive && slider.value == roundSeconds - 1)
        {
            LoseGame();
            SaveData();
        }

        // Set by WinGame. Each frame first turns one deck card into 10000 points, drawing it from
        // the deck. Once the deck is empty, each frame turns one leftover second into 1000 points.
        // Example: 3 deck cards and 45 seconds left add 30000 + 45000 over that many frames.
        if (scoreIsCounting)
        {
            if (cardLeftCount > 0)
            {
                score += 10000;
                scoreText.text = score.ToString();
                cardLeftCount -= 1;
                playDeck.Draw();
                lblCardsLeft.text = cardLeftCount.ToString();
            }
            if (cardLeftCount == 0)
            {
                // timeValue is set once by WinGame and only counts down here, one second per
                // frame.
                if (timeValue > 0)
                {
                    score += 1000;
                    scoreText.text = score.ToString();
                    timeValue -= 1;
                }
                else 
                {
                    // Reached only when both the deck and the remaining time are used up, so the
                    // tallied score and high score are stored, the level is saved and the panel is
                    // shown once.
                    UpdateScore();
                    SaveData();
                    scoreIsCounting = false;
                    ShowScores();
                }
            }
        }
    }

    /// <summary>
    /// Adds one to time as soon as it starts, then holds delayIsRunning for one second of scaled
    /// time. So time counts up in whole steps, with the first step on the first frame.
    /// </summary>
    IEnumerator TimeDelay()
    {
        delayIsRunning = true;
        time += 1;
        yield return new WaitForSeconds(1.0f);
        delayIsRunning = false;
    }

    /// <summary>
    /// Called after a loss as well as after the win tally, so in both cases a level below 10 stores
    /// levels + 1 and the current score for the next scene. On level 10 only the high score is
    /// written, and the stored level stays at 10 until Conitunue or ExitGame resets it.
    /// </summary>
    private void SaveData()
    {
        if (levels < 10)
        {
            PlayerPrefs.SetInt("levels", (levels + 1));
            PlayerPrefs.SetInt("score", (score));
        }
        if(levels == 10)
        {
            PlayerPrefs.SetInt("heighscore", heighscore);
        }
           
    }

    /// <summary>
    /// Runs after every card click and at the end of the win tally. It writes the score at once,
    /// but only raises the in-memory high score, which reaches PlayerPrefs only through SaveData on
    /// level 10.
    /// </summary>
    private void UpdateScore()
    {
        PlayerPrefs.SetInt("score", score);
        if (score > heighscore)
        {
            heighscore = score;
        }
    }

    /// <summary>
    /// Draws a new active card only while the deck has cards. Each draw breaks the combo and suit
    /// streaks and hides the bonus pile again, so the bonus has to be earned again with three new
    /// combos.
    /// </summary>
    public void deckCard_Click(Image deckCard)
    {
        // cardLeftCount here is the count Update copied before this click, not the count after the
        // draw below.
        if (cardLeftCount > 0)
        {
            aCard = playDeck.Draw();
            LoadCard(activeCard, aCard);
            combos = 0;
            sp = 0;
            he = 0;
            cl = 0;
            di = 0;
            bonusCard.enabled = false;
            FindObjectOfType<AudioManager>().Play("DCard_Sound");
        }

        if (cardLeftCount == 0)
        {
            deckCard.sprite = null;
        }

        // Any deck click that leaves the deck empty ends the level, even if moves remain on the
        // table. Example: with one card left, the click draws it, CardsLeft drops to 0 and
        // LoseGame runs straight away.
        if (!HasMovesLeft())
        {
            LoseGame();
            SaveData();
        }
    }

    /// <summary>
    /// Counts table slots that still have a sprite. card_Click sets a played card's sprite to null,
    /// while face-down cards keep the cardSkin sprite, so 0 means every table card has been played.
    /// </summary>
    int CardsLeft()
    {
        int left = 0;
        for (int i = playerCards.Length - 1; i >= 0; i--)
        {
            if (playerCards[i].sprite != null)
            {
                left++;
            }
        }
        return left;
    }

    void LoadCardSkinImages()
    {
        try
        {
            // The deck pile always shows the card back. LoadCard uses the same "cardSkin" key for
            // face-down table cards.
            deckCard1.sprite = StringToSprite("cardSkin");
        }
        catch (OutOfMemoryException)
        {
            Debug.Log("Card skin images are not loading correctly.  Make sure the card skin images are in the correct location.");
        }
    }

    /// <summary>
    /// Walks from card28 down to card1 and moves each unplayed card to the end of its parent's
    /// child list. Later siblings draw on top in Unity UI, so card1 ends up drawn over all the
    /// others. Played slots are skipped and stay disabled.
    /// </summary>
    void UpdateUIPlayerCards()
    {
        for (int i = playerCards.Length - 1; i >= 0; i--)
        {
            if (playerCards[i].sprite != null)
            {
                playerCards[i].enabled = true;
                playerCards[i].transform.SetAsLastSibling();
            }
        }
        activeCard.enabled = true;
    }

    /// <summary>
    /// Turns a key built by LoadCard into the matching public sprite field. A key that matches no
    /// case returns null, which the rest of the class treats as an empty, already-played slot.
    /// </summary>
    Sprite StringToSprite(string stringName)
    {
        Sprite newSprite = null;
        switch (stringName)
        {
            case "cardSkin":
                newSprite = cardSkin;
                break;
            case "he1":
                newSprite = he1;
                break;
            case "he2":
                newSprite = he2;
                break;
            case "he3":
                newSprite = he3;
                break;
            case "he4":
                newSprite = he4;
                break;
            case "he5":
                newSprite = he5;
                break;
            case "he6":
                newSprite = he6;
                break;
            case "he7":
                newSprite = he7;
                break;
            case "he8":
                newSprite = he8;
                break;
            case "he9":
                newSprite = he9;
                break;
            case "he10":
                newSprite = he10;
                break;
            case "hej":
                newSprite = hej;
                break;
            case "hek":
                newSprite = hek;
                break;
            case "heq":
                newSprite = heq;
                break;
            case "sp1":
                newSprite = sp1;
                break;
            case "sp2":
                newSprite = sp2;
                break;
            case "sp3":
                newSprite = sp3;
                break;
            case "sp4":
                newSprite = sp4;
                break;
            case "sp5":
                newSprite = sp5;
                break;
            case "sp6":
                newSprite = sp6;
                break;
            case "sp7":
                newSprite = sp7;
                break;
            case "sp8":
                newSprite = sp8;
                break;
            case "sp9":
                newSprite = sp9;
                break;
            case "sp10":
                newSprite = sp10;
                break;
            case "spj":
                newSprite = spj;
                break;
            case "spk":
                newSprite = spk;
                break;
            case "spq":
                newSprite = spq;
                break;
            case "cl1":
                newSprite = cl1;
                break;
            case "cl2":
                newSprite = cl2;
                break;
            case "cl3":
                newSprite = cl3;
                break;
            case "cl4":
                newSprite = cl4;
                break;
            case "cl5":
                newSprite = cl5;
                break;
            case "cl6":
                newSprite = cl6;
                break;
            case "cl7":
                newSprite = cl7;
                break;
            case "cl8":
                newSprite = cl8;
                break;
            case "cl9":
                newSprite = cl9;
                break;
            case "cl10":
                newSprite = cl10;
                break;
            case "clj":
                newSprite = clj;
                break;
            case "clk":
                newSprite = clk;
                break;
            case "clq":
                newSprite = clq;
                break;
            case "di1":
                newSprite = di1;
                break;
            case "di2":
                newSprite = di2;
                break;
            case "di3":
                newSprite = di3;
                break;
            case "di4":
                newSprite = di4;
                break;
            case "di5":
                newSprite = di5;
                break;
            case "di6":
                newSprite = di6;
                break;
            case "di7":
                newSprite = di7;
                break;
            case "di8":
                newSprite = di8;
                break;
            case "di9":
                newSprite = di9;
                break;
            case "di10":
                newSprite = di10;
                break;
            case "dij":
                newSprite = dij;
                break;
            case "dik":
                newSprite = dik;
                break;
            case "diq":
                newSprite = diq;
                break;
        }

        return newSprite;
    }

    /// <summary>
    /// Builds a sprite key from a suit prefix (di, he, sp, cl) and a rank part (1 for the ace, 2 to
    /// 10, then j, q, k). Example: the Queen of Hearts gives "heq" and the Ace of Spades gives
    /// "sp1". A face-down card uses "cardSkin" instead.
    /// </summary>
    void LoadCard(Image card, Card c)
    {
        try
        {
            System.Text.StringBuilder imgStr = new System.Text.StringBuilder();

            switch (c.Suit)
            {
                case Suit.Diamonds:
                    imgStr.Append("di");
                    break;
                case Suit.Hearts:
                    imgStr.Append("he");
                    break;
                case Suit.Spades:
                    imgStr.Append("sp");
                    break;
                case Suit.Clubs:
                    imgStr.Append("cl");
                    break;
            }

            switch (c.FaceVal)
            {
                case FaceValue.Ace:
                    imgStr.Append("1");
                    break;
                case FaceValue.King:
                    imgStr.Append("k");
                    break;
                case FaceValue.Queen:
                    imgStr.Append("q");
                    break;
                case FaceValue.Jack:
                    imgStr.Append("j");
                    break;
                case FaceValue.Ten:
                    imgStr.Append("10");
                    break;
                case FaceValue.Nine:
                    imgStr.Append("9");
                    break;
                case FaceValue.Eight:
                    imgStr.Append("8");
                    break;
                case FaceValue.Seven:
                    imgStr.Append("7");
                    break;
                case FaceValue.Six:
                    imgStr.Append("6");
                    break;
                case FaceValue.Five:
                    imgStr.Append("5");
                    break;
                case FaceValue.Four:
                    imgStr.Append("4");
                    break;
                case FaceValue.Three:
                    imgStr.Append("3");
                    break;
                case FaceValue.Two:
                    imgStr.Append("2");
                    break;
            }

            //if card is face down, use cardSkin image
            if (!c.IsCardUp)
            {
                // Swaps the whole built text for "cardSkin", so a face-down card shows the back no
                // matter what its value is.
                imgStr.Replace(imgStr.ToString(), "cardSkin");
            }

            card.sprite = StringToSprite(imgStr.ToString());
        }
        catch (ArgumentOutOfRangeException)
        {
            Debug.Log("Card images are not loading correctly.  Make sure all card images are in the right location.");
        }
    }

    /// <summary>
    /// cstr is the clicked card's number. Playing card26, card27 or card28 each gives towerPoint,
    /// shows that card's badge and plays the sound. Any other number does nothing here.
    /// </summary>
    private void CheckTowers(string cstr)
    {
        if (Convert.ToInt32(cstr) == 26)
        {
            InstantiateObject(bonusTower, towerPoint.ToString());
            b26.enabled = true;
            FindObjectOfType<AudioManager>().Play("JCard_Sound");
            score += towerPoint;
           
        }
        if (Convert.ToInt32(cstr) == 27)
        {
            InstantiateObject(bonusTower, towerPoint.ToString());
            b27.enabled = true;
            FindObjectOfType<AudioManager>().Play("JCard_Sound");
            score += towerPoint;
        }
        if (Convert.ToInt32(cstr) == 28)
        {
            InstantiateObject(bonusTower, towerPoint.ToString());
            b28.enabled = true;
            FindObjectOfType<AudioManager>().Play("JCard_Sound");
            score += towerPoint;

        }
        
    }

    /// <summary>
    /// Spawns a short-lived popup under the object tagged "canvas" and shows textResult in its
    /// first child Text. The prefab therefore needs a Text component among its children. The popup
    /// is destroyed after one second.
    /// </summary>
    private void InstantiateObject(GameObject obj, string textResult)
    {
        GameObject Obj;
        Obj = Instantiate(obj, transform.position, transform.rotation);
        Obj.transform.SetParent(GameObject.FindGameObjectWithTag("canvas").transform, false);
        Obj.GetComponentInChildren<Text>().text = textResult;
        Destroy(Obj, 1f);

    }

    /// <summary>
    /// Keeps a run of same-suit plays. A card of one suit adds one to that suit's count and sets
    /// the other three to zero. Example: three Hearts in a row bring he to 3 and pay flushPoint,
    /// and a fourth Heart pays it again. The switch compares Suit.ToString(), so the case texts
    /// must match the enum names.
    /// </summary>
    private void CheckFlushBonus(Card flushCard)
    {
        
        switch (flushCard.Suit.ToString())
        {
            case "Diamonds":
                di += 1;
                sp = 0;
                cl = 0;
                he = 0;
                if (di >= 3)
                {
                    InstantiateObject(diamonds, flushPoint.ToString());
                    score += flushPoint;
                }
                break;
            case "Spades":
                sp += 1;
                di = 0;
                cl = 0;
                he = 0;
                if (sp >= 3)
                {
                    InstantiateObject(sprades, flushPoint.ToString());
                    score += flushPoint;
                }
                break;
            case "Clubs":
                cl += 1;
                sp = 0;
                di = 0;
                he = 0;
                if (cl >= 3)
                {
                    InstantiateObject(clubs, flushPoint.ToString());
                    score += flushPoint;
                }
                break;
            case "Hearts":
                he += 1;
                sp = 0;
                cl = 0;
                di = 0;
                if (he >= 3)
                {
                    InstantiateObject(hearts, flushPoint.ToString());
                    score += flushPoint;
                }
                break;
        }
    }

    /// <summary>
    /// The clicked Image's GameObject name must be "card" followed by its number. Removing "card"
    /// leaves N, and playCards[N - 1] is that slot's card. Clicks on played slots (null sprite) are
    /// ignored.
    /// </summary>
    public void card_Click(Image sender)
    {
        if (sender.sprite != null)
        {
            string cstr = sender.name;
            cstr = cstr.Replace("card", string.Empty);

            // Result 1 means the card is one rank from the active card. The combo grows and pays
            // combos × plusPoint, and the card then becomes the new active card. A result of 3
            // (face down) matches none of the branches below and only causes the updates at the
            // end.
            if (CanCardBePlayed(playCards[Convert.ToInt32(cstr) - 1]) == 1)
            {
                combos++;
                comboplus = combos * plusPoint;
                score += comboplus;
                InstantiateObject(plus, comboplus.ToString());
                CheckTowers(cstr);
                aCard = playCards[Convert.ToInt32(cstr) - 1];
                LoadCard(activeCard, aCard);
                CheckFlushBonus(aCard);
                sender.sprite = null;
                sender.enabled = false;
                // The bonus pile appears only when the combo count is exactly 3 at this point.
                // Later combos keep it open until a deck draw hides it again.
                if (combos == 3)
                {
                    bonusCard.enabled = true;
                    FindObjectOfType<AudioManager>().Play("BCard_Sound");
                }

                // Clearing the last table card pays finishPoint and starts the win tally through
                // WinGame.
                if (CardsLeft() == 0)
                {
                    InstantiateObject(bonusTower, finishPoint.ToString());
                    score += finishPoint;
                    WinGame();
                }

                FindObjectOfType<AudioManager>().Play("CCard_Sound");
            }
            else if (CanCardBePlayed(playCards[Convert.ToInt32(cstr) - 1]) == 2 && bonusCard.enabled == false)
            {
                score = score - minusPoint;
                InstantiateObject(minus, "-" + minusPoint.ToString());
                FindObjectOfType<AudioManager>().Play("WCard_Sound");
            }
            else if (bonusCard.enabled == true)
            {
                if (CanCardBePlayed(playCards[Convert.ToInt32(cstr) - 1]) == 2)
                {
                    if (CanBCardBePlayed(playCards[Convert.ToInt32(cstr) - 1]) == 1)
                    {
                        combos++;
                        comboplus = combos * plusPoint;
                        score += comboplus;
                        InstantiateObject(plus, comboplus.ToString());
                        CheckTowers(cstr);
                        bCard = playCards[Convert.ToInt32(cstr) - 1];
                        LoadCard(bonusCard, bCard);
                        CheckFlushBonus(bCard);
                        sender.sprite = null;
                        sender.enabled = false;

                        if (CardsLeft() == 0)
                        {
                            InstantiateObject(bonusTower, finishPoint.ToString());
                            score += finishPoint;
                            WinGame();
                        }

                        FindObjectOfType<AudioManager>().Play("CCard_Sound");
                    }
                    else if (CanBCardBePlayed(playCards[Convert.ToInt32(cstr) - 1]) == 2)
                    {
                        score = score - minusPoint;
                        InstantiateObject(minus, "-" + minusPoint.ToString());
                        FindObjectOfType<AudioManager>().Play("WCard_Sound");
                    }
                }
            }
            // Runs after any click on an unplayed card, whatever its result: it saves the score,
            // puts the table back in drawing order and turns up any card that was just uncovered.
            UpdateScore();
            UpdateUIPlayerCards();
            FlipCards();
        }
    }

    //check next card: 1 - playable; 2 - not playable; 3 - card is face down
    int CanCardBePlayed(Card c)
    {
        // Compares the rank numbers of the candidate card and the active card. The local int
        // activeCard hides the Image field of the same name inside this method. The wrap makes 14
        // and 2 neighbours: an active card of value 2 accepts 3 or 14, and one of value 14 accepts
        // 13 or 2.
        if (c.IsCardUp)
        {
            int nextCard = (int)c.FaceVal;
            int activeCard = (int)aCard.FaceVal;

            int rankAbove = activeCard + 1;
            int rankBelow = activeCard - 1;

            if (rankBelow == 1)
            {
                rankBelow = 14;
            }

            if (rankAbove == 15)
            {
                rankAbove = 2;
            }

            if (rankBelow == nextCard || rankAbove == nextCard)
            {
                return 1;
            }
            return 2;
        }
        return 3;
    }

    /// <summary>
    /// Same rank rule as CanCardBePlayed, but it compares with the bonus card bCard, and the local
    /// int bonusCard hides the Image field inside this method.
    /// </summary>
    int CanBCardBePlayed(Card c)
    {
        if (c.IsCardUp)
        {
            int nextCard = (int)c.FaceVal;
            int bonusCard = (int)bCard.FaceVal;

            int rankAbove = bonusCard + 1;
            int rankBelow = bonusCard - 1;

            if (rankBelow == 1)
            {
                rankBelow = 14;
            }

            if (rankAbove == 15)
            {
                rankAbove = 2;
            }

            if (rankBelow == nextCard || rankAbove == nextCard)
            {
                return 1;
            }
            return 2;
        }
        return 3;
    }

    //flip card method
    void FlipCards()
    {
        // Each card from card11 to card28 is covered by two others, and it turns face up once both
        // are played. The coverers are c-10 and c-9 for 11 to 19, c-9 and c-8 for 20 and 21, c-8
        // and c-7 for 22 and 23, c-7 and c-6 for 24 and 25, and 20-21, 22-23 and 24-25 for cards
        // 26, 27 and 28. Example: card11 turns up when card1 and card2 are gone.
        for (int c = 11; c <= 28; c++)
        {
            Image thisCard = null;
            Image upOne = null;
            Image upTwo = null;

            thisCard = GameObject.FindGameObjectWithTag("card" + c).GetComponent<Image>();
            if (c < 20)
            {
                upOne = GameObject.FindGameObjectWithTag("card" + (c - 10)).GetComponent<Image>();
                upTwo = GameObject.FindGameObjectWithTag("card" + ((c - 10) + 1)).GetComponent<Image>();
            }
            else if (c < 22)
            {
                upOne = GameObject.FindGameObjectWithTag("card" + (c - 9)).GetComponent<Image>();
                upTwo = GameObject.FindGameObjectWithTag("card" + ((c - 9) + 1)).GetComponent<Image>();
            }
            else if (c < 24)
            {
                upOne = GameObject.FindGameObjectWithTag("card" + (c - 8)).GetComponent<Image>();
                upTwo = GameObject.FindGameObjectWithTag("card" + ((c - 8) + 1)).GetComponent<Image>();
            }
            else if (c < 26)
            {
                upOne = GameObject.FindGameObjectWithTag("card" + (c - 7)).GetComponent<Image>();
                upTwo = GameObject.FindGameObjectWithTag("card" + ((c - 7) + 1)).GetComponent<Image>();
            }
            else if (c < 27)
            {
                upOne = GameObject.FindGameObjectWithTag("card" + (c - 6)).GetComponent<Image>();
                upTwo = GameObject.FindGameObjectWithTag("card" + ((c - 6) + 1)).GetComponent<Image>();
            }
            else if (c < 28)
            {
                upOne = GameObject.FindGameObjectWithTag("card" + (c - 5)).GetComponent<Image>();
                upTwo = GameObject.FindGameObjectWithTag("card" + ((c - 5) + 1)).GetComponent<Image>();
            }
            else if (c < 29)
            {
                upOne = GameObject.FindGameObjectWithTag("card" + (c - 4)).GetComponent<Image>();
                upTwo = GameObject.FindGameObjectWithTag("card" + ((c - 4) + 1)).GetComponent<Image>();
            }

            // Played cards (null sprite) are skipped. Cards that are already face up pass the
            // check again and are simply redrawn with their face.
            if (thisCard.sprite != null && upOne.sprite == null && upTwo.sprite == null)
            {
                playCards[c - 1].IsCardUp = true;
                LoadCard(thisCard, playCards[c - 1]);
            }
        }
    }

    /// <summary>
    /// Looks only at the deck. Table cards that could still be played do not count as moves.
    /// </summary>
    private bool HasMovesLeft()
    {
        if (playDeck.CardsLeft > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Covers every card image with the gameOver sprite and stops the timer. A loss on level 10
    /// plays a different sound from earlier levels. The callers run SaveData after this, so the
    /// next level is still stored.
    /// </summary>
    private void LoseGame()
    {
        foreach (Image card in playerCards)
        {
            // gameOver is a non-null sprite, so CardsLeft counts these slots as unplayed after a
            // loss.
            card.sprite = gameOver;
        }

        deckCard1.sprite = gameOver;
        activeCard.sprite = gameOver;
        bonusCard.sprite = gameOver;

        FindObjectOfType<AudioManager>().Stop("BG_Sound");
        if (levels < 10)
        {
            FindObjectOfType<AudioManager>().Play("Lose_Sound");
        }
        else 
        {
            FindObjectOfType<AudioManager>().Play("GOver_Sound");
        }
        sliderIsActive = false;

        ShowScores();
        
    }

    private void WinGame()
    { 
        // timeValue is the number of whole seconds left. On level 1 (roundSeconds 85), a win at 40
        // seconds leaves 45 seconds, worth 45000 points in the Update tally.
        timeValue = roundSeconds - (int)slider.value;
        FindObjectOfType<AudioManager>().Stop("BG_Sound");
        FindObjectOfType<AudioManager>().Play("Win_Sound");
        sliderIsActive = false;
        // Clearing sliderIsActive freezes the slider, so timeValue stays valid while the Update
        // tally spends it.
        scoreIsCounting = true;
    }

    /// <summary>
    /// Below level 10, it reloads build index 1 so the next level starts from the values SaveData
    /// stored. After level 10, it resets the stored level to 1 and decides the next scene after a
    /// short delay.
    /// </summary>
    public void Conitunue()
    {
        scorePanel.SetActive(false);

        if (levels < 10)
        {
            SceneManager.LoadScene(1);
        }
        else
        {
            PlayerPrefs.SetInt("levels", 1);
            StartCoroutine(ResetScore());
        }
    }

    /// <summary>
    /// Waits half a second of scaled time. A run whose final score is at least the high score goes
    /// to scene 5. Otherwise the stored score is cleared and scene 2 loads. UpdateScore has already
    /// raised heighscore to any higher score, so the first case means this run's score is the best.
    /// </summary>
    IEnumerator ResetScore()
    {
        yield return new WaitForSeconds(0.5f);
        if (score >= heighscore)
        {
            SceneManager.LoadScene(5);
        }
        else
        {
            PlayerPrefs.SetInt("score", 0);
            SceneManager.LoadScene(2);
        }
    }

    /// <summary>
    /// Reached both from LoseGame and from the end of the win tally. It shows the interstitial,
    /// stops the timer, and draws the panel above all other siblings with the final score, high
    /// score and level.
    /// </summary>
    private void ShowScores()
    {
        ads.ShowInterstitial();
        sliderIsActive = false;
        scorePanel.SetActive(true);
        scorePanel.transform.SetAsLastSibling();
        pnlScoreText.text = score.ToString();
        pnlHighscoreText.text = heighscore.ToString();
        pnlRoundText.text = levels.ToString() + "/10";
    }

    /// <summary>
    /// Resets the stored level and score before loading scene 0. The stored high score is left as
    /// it was.
    /// </summary>
    public void ExitGame()
    {
        PlayerPrefs.SetInt("levels", 1);
        PlayerPrefs.SetInt("score", 0);
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// The deck for this level, created in NewGame. Deck clicks and the win tally draw from it, and
    /// Update reads its CardsLeft every frame.
    /// </summary>
    private Deck playDeck;
    /// <summary>
    /// The current top cards of the active and bonus piles. They are the targets for
    /// CanCardBePlayed and CanBCardBePlayed.
    /// </summary>
    private Card aCard, bCard;
    /// <summary>
    /// timeValue is the whole seconds left at a win, spent one per frame by the Update tally.
    /// comboplus keeps the last combo payout shown in the popup.
    /// </summary>
    private int levels, score, heighscore, comboplus, timeValue;
    private int combos;
    /// <summary>
    /// Per-level values set by LoadData. They stay 0 for a level outside 1 to 10.
    /// </summary>
    private int roundSeconds, plusPoint, minusPoint, towerPoint, flushPoint, finishPoint;
    /// <summary>
    /// cardLeftCount copies the deck count each frame and is counted down during the win tally.
    /// deckCardCount is how many cards NewGame burns.
    /// </summary>
    private int deckCardCount, cardLeftCount;
    public GameObject scorePanel, minus, plus, bonusTower, sprades, hearts, clubs, diamonds;
    private Animator anim1, anim2, anim3, anim4, anim5, anim6, anim7, anim8, anim9, anim10;
    private Animator anim11, anim12, anim13, anim14, anim15, anim16, anim17, anim18, anim19;
    private Animator anim21, anim22, anim23, anim24, anim25, anim26, anim27, anim28, anim20;
    /// <summary>
    /// Consecutive same-suit play counts for CheckFlushBonus. At most one of them is non-zero at a
    /// time.
    /// </summary>
    private int sp, he, cl, di;
    /// <summary>
    /// The 28 table images in card1 to card28 order, so index i is the card tagged card(i + 1).
    /// </summary>
    private Image[] playerCards;
    private Image card1, card2, card3, card4, card5, card6, card7, card8, card9, card10, card11;
    private Image card12, card13, card14, deckCard1, bonusCard;
    private Image card15, card16, card17, card18, card19, card20, card21, card22, card23, card24, card25;
    private Image card26, card27, card28, activeCard, b26, b27, b28;
    public Sprite cardSkin;
    public Sprite di1, di2, di3, di4, di5, di6, di7, di8, di9, di10, dij, dik, diq;
    public Sprite he1, he2, he3, he4, he5, he6, he7, he8, he9, he10, hej, hek, heq;
    public Sprite cl1, cl2, cl3, cl4, cl5, cl6, cl7, cl8, cl9, cl10, clj, clk, clq;
    /// <summary>
    /// The sprite LoseGame puts over every card image.
    /// </summary>
    public Sprite gameOver;
    public Sprite sp1, sp2, sp3, sp4, sp5, sp6, sp7, sp8, sp9, sp10, spj, spk, spq;
    public GameObject pauseMenu;
    /// <summary>
    /// Seconds counted by TimeDelay since the scene started, shown on the slider and checked
    /// against roundSeconds.
    /// </summary>
    private int time;
    private bool delayIsRunning;
    /// <summary>
    /// sliderIsActive gates the slider and the timeout check, and is cleared by a win or a loss.
    /// scoreIsCounting is true only during the win tally.
    /// </summary>
    private bool sliderIsActive, scoreIsCounting;
    public AddMob ads;

    /// <summary>
    /// Indices 0 to 27 hold the table cards, 28 the first active card and 29 the first bonus card.
    /// Cards drawn later from the deck are not added.
    /// </summary>
    private List<Card> playCards = new List<Card>();
}
