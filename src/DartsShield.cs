/*
 * Singleton scoreboard for the knife board. Buttons or the panel pick a mode and start a game, and
 * Hit receives each knife with its points and updates score, remaining throws, the status light
 * and the on-screen text. Until a game starts, a coroutine scrolls the start message. A hit scores
 * only while PlayerOnPlace is set and the stage is Started, and hits worth 25 or 50 launch the
 * slow-motion replay. Mode, score and throws are saved as a DartShieldSave and restored after
 * load.
 */
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

/// <summary>
/// Knife-throwing board: G_501 counts down to exactly zero, G_0_PLUS and BELLATIX add up, and PreBELLATIX
/// practice throws move into BELLATIX.
/// </summary>
public class DartsShield : MonoBehaviour
{
    public KnifeCounter BELLATIXCounter;
    public GameObject TestInformation;

    public Texture G501;
    public Texture G0;

    public GameObject Model;

    public int Points
    {
        get { return points; }
    }

    /// <summary>
    /// Set in Awake; the buttons, the panel and the save data reach the board through it.
    /// </summary>
    public static DartsShield Me;

    public GameType game;
    public GameStage stage;
    private int points;
    public int throws;
    public bool gameActive;

    public Text mainText;
    public Text throwsText;

    public string StartComunicat = "    PRESS TO START    ";
    public float TimeToSlide = 0.3f;
    public int ShowedTextLength = 7;

    public Light diod;
    /// <summary>
    /// Seconds left of the red-light lock after a scored hit; Update counts it down.
    /// </summary>
    private float LockTime;

    /// <summary>
    /// Cleared when a Player-tagged collider enters the board's trigger and set again on exit.
    /// While it is false, hits don't score.
    /// </summary>
    public bool PlayerOnPlace;

    public Vector3 hitOffset;

    private void Awake()
	{
        Me = this;
        stage = GameStage.Idle;
    }

    void Start()
    {
        throwsText.text = string.Empty;

        if (diod != null)
            diod.gameObject.SetActive(false);
        PlayerOnPlace = true;
        if (diod != null)
            diod.color = Color.green;

        RefreshSelectedMode();

        StartCoroutine(ShowComunicat());
    }

    void RefreshSelectedMode()
    {
        if (game == GameType.G_0_PLUS)
        {
            Model.GetComponent<Renderer>().material.SetTexture("_EmissionMap", G0);
        }
        else
        { 
            Model.GetComponent<Renderer>().material.SetTexture("_EmissionMap", G501);
        }
    }

    IEnumerator ShowComunicat() {
        // Shows a window of ShowedTextLength characters that shifts one character every
        // TimeToSlide seconds and wraps with modulo. With the 22-character default and length 7,
        // index 20 takes characters 20, 21 and 0 to 4. The loop runs until StartGame stops all
        // coroutines.
        int firstLetterindex = 0;
        
        while (true) {

            string showedText = string.Empty;
            for (int a = 0; a < ShowedTextLength; a++) {
                showedText += StartComunicat[(firstLetterindex + a) % StartComunicat.Length];
            }
            mainText.text = showedText;

            yield return new WaitForSeconds(TimeToSlide);
            firstLetterindex++;
        }
    }

    /// <summary>
    /// Abandons any game in progress: the stage drops to NotStarted and the light is hidden, so
    /// RefreshText then blanks both texts.
    /// </summary>
    public void ChangeGame()
    {
        if (stage != GameStage.NotStarted)
        {
            stage = GameStage.NotStarted;
        }
        if (diod != null)
            diod.gameObject.SetActive(false);

        // Only G_501 and G_0_PLUS cycle; the BELLATIX modes stay as they are.
        switch (game)
        {
            case GameType.G_0_PLUS:
                game = GameType.G_501;
                break;
            case GameType.G_501:
                game = GameType.G_0_PLUS;
                break;
            default:
                break;
        }
        RefreshSelectedMode();
        RefreshText();
    }

    public void StartGame()
    {
        if (diod != null)
            diod.gameObject.SetActive(true);
        // Stops the scrolling start message, which is not restarted here.
        StopAllCoroutines();
        switch (game)
        {
            case GameType.G_0_PLUS:
                points = 0;
                throws = 2;
                break;
            case GameType.G_501:
                points = 501;
                throws = 30;
                break;
            case GameType.BELLATIX:
                points = 0;
                throws = 5;
                break;
            case GameType.PreBELLATIX:
                points = 0;
                throws =  2;
                break;
        }

        // The optional counter mirrors the remaining throws.
        if (BELLATIXCounter != null)
            BELLATIXCounter.Set(throws);
        
        stage = GameStage.Started;
        RefreshText();
    }
    
    bool LightChanged;
    /// <summary>
    /// Shows red while the post-hit lock runs. When the lock expires, the light returns to green
    /// only if the player is in place; otherwise the trigger's red stays.
    /// </summary>
    void Update() {
        if (LockTime > 0) {
            LockTime -= Time.deltaTime;
            if (diod != null)
                diod.color = Color.red;
            LightChanged = true;
        }
        else {
            if(LightChanged)
            {
                LightChanged = false;
                if (PlayerOnPlace)
                {
                    if (diod != null)
                        diod.color = Color.green;
                }
            }
        }
    }

    public void Hit(int p, GameObject actualKnife)
    {
        // The knife is offset before the guards, so it moves even when the hit is not scored.
        actualKnife.transform.position += hitOffset;

        if (!PlayerOnPlace)
        {
            return;
        }
            
        if(stage != GameStage.Started)
        {
            return;
        }

        //Main Script with slow montion camera
        if (p == 25 || p == 50)
        {
            GetComponent<DartsShieldSlowMontion>().StartSlowMontion(actualKnife);
        }

        // Each scored hit starts one second of red light.
        LockTime = 1f;

        throws--;
        if (BELLATIXCounter != null)
            BELLATIXCounter.Set(throws);

        // PreBELLATIX practice throws use up a throw but add no points.
        switch(game)
        {
            case GameType.PreBELLATIX:
                break;
            case GameType.G_0_PLUS:
            case GameType.BELLATIX:
                points += p;
               break;
            case GameType.G_501:
                // The total must land exactly on zero. At 40 points, a 40 hit gives 0 and a win,
                // while a 50 hit gives -10 and a loss.
                points -= p;

                if (points == 0)
                    Win();
                else if (points < 0)
                    Loose();
                break;
        }

        // Running out of throws ends G_501 and G_0_PLUS through Loose, which shows END for 0 plus.
        // If Win already ended the game on this throw, Loose does nothing because the stage is no
        // longer Started. BELLATIX opens the end screen instead.
        if (throws == 0)
        {
            if (game != GameType.BELLATIX && game != GameType.PreBELLATIX)
            {
                Loose();
            }
            else if(game == GameType.PreBELLATIX)
            {
                // Practice throws finished: switch to BELLATIX and restart with 5 throws, removing the
                // test knives.
                game = GameType.BELLATIX;

                StartGame();

                foreach(GameObject g in BELLATIX.DartsGameMenager.Me.TestDarts)
                {
                    Destroy(g);
                }

                TestInformation.SetActive(false);
            }
            else
            {
                BELLATIX.DartsGameMenager.Me.OpenEndScreen();
            }
        }

        RefreshText();
    }

    void Win()
    {
        // Ends the game only while gameActive is set.
        if(gameActive)
        {
            stage = GameStage.Ended;
            mainText.DOText("WIN!", 0.5f);
        }
    }

    void Loose()
    {
        if (stage == GameStage.Started)
        {
            stage = GameStage.Ended;
            mainText.DOText(game == GameType.G_501 ? "LOOSE" : "END", 0.5f);
        }
    }

    void RefreshText()
    {
        // Ended and Idle leave both texts unchanged, so WIN, LOOSE or END stays visible.
        switch (stage)
        {
            case GameStage.Started:
                mainText.DOText("" + points, 0.5f);
                throwsText.DOText("" + throws, 0.5f);
                break;
            case GameStage.NotStarted:
                mainText.text = string.Empty;
                throwsText.text = string.Empty;
                break;
            default:
                break;
        }
    }

    public enum GameType
    {
        G_501,
        G_0_PLUS,
        BELLATIX,
        PreBELLATIX,
    }

    public enum GameStage
    {
        Idle,
        NotStarted,
        Started,
        Ended
    }

    void OnTriggerEnter(Collider other)
    {
        // Any collider tagged Player entering the trigger blocks scoring and turns the light red;
        // OnTriggerExit restores both.
        if (other.tag == "Player")
        {
            PlayerOnPlace = false;
            if (diod != null)
                diod.color = Color.red;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            PlayerOnPlace = true;
            if (diod != null)
                diod.color = Color.green;
        }
    }

    public ISaveable SaveYourself() {
        var saveable = new DartShieldSave();
        saveable.IDMode = (int)game;
        saveable.Score = points;
        saveable.Throws = throws;
        // True only in the Started stage, so idle or ended games restore nothing on load.
        saveable.GameStarted = stage == GameStage.Started ? true : false;
        return saveable;
    }

    public class DartShieldSave : ISaveable {
        public int Score;
        public int Throws;
        public int IDMode;
        public int[] HighScore501 = new int[10];
        public int[] HighScore0 = new int[10];
        public bool GameStarted;

        /// <summary>
        /// StartGame runs first because it resets score and throws; the saved values are then
        /// written over them. The saved mode is applied after that, followed by a texture and text
        /// refresh.
        /// </summary>
        public void AfterLoad() {
            if (!GameStarted)
                return;
            DartsShield.Me.StartGame();
            DartsShield.Me.points = Score;
            DartsShield.Me.throws = Throws;
            if (DartsShield.Me.BELLATIXCounter != null)
                DartsShield.Me.BELLATIXCounter.Set(Throws);
            DartsShield.Me.game = (GameType)IDMode;
            DartsShield.Me.RefreshSelectedMode();
            DartsShield.Me.RefreshText();
        }

        public void BeforeSave() {
            
        }

        /// <summary>
        /// Reports no binary payload: it returns false with null data and id int.MinValue.
        /// </summary>
        public bool BinaryData(out int id, out byte[] data) {
            data = null;
            id = int.MinValue;
            return false;
        }

        public void DeserializeBinary(Dictionary<int, byte[]> data) {
            
        }
    }
}
