/*
 * Runs a knife-throwing darts round. StartGame locks and hides the cursor, turns off the start
 * camera, sets the shield to PreBELLATIX and flags a reload, so the next Update spawns knife 0.
 * After that, each release of Throw while no reload is pending starts Reload. Reload waits a
 * second, then waits out any slow motion, then spawns a random knife. OpenEndScreen waits a second
 * and hands the shield's points to the end screen. The static score holds the player list that
 * SaveLoadData writes to disk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanleTix;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace BELLATIX
{
    public class DartsGameMenager : MonoBehaviour
    {
        public static DartsScoreSave score = new DartsScoreSave();
        [HideInInspector] public bool GameStarted;
        public List<GameObject> TestDarts = new List<GameObject>();
        public GameObject StartCamera;
        public GameObject EndScreen;
        public GameObject[] InMenu;
        public DartsShield dartsShield;
        public GameObject[] Knifes;
        public Transform NewKnifeSpawnPoint;
        public bool KnifeInHand = false;
        /// <summary>
        /// Set by StartGame and cleared inside GetKnife, so Update spawns the first knife exactly
        /// once.
        /// </summary>
        private bool ShouldReload = false;
        public static DartsGameMenager Me;
        /// <summary>
        /// True while a Reload coroutine is waiting, so Throw releases during the wait start no
        /// second coroutine and spawn no extra knife.
        /// </summary>
        private bool underReloading = false;
        private float timeBetweenLastThrowAndEndScreen = 1f;
        private float timeBetweenThrowAndReload = 1f;
        private void Awake()
        {
            // Each Awake also gives the shared score a new, empty player list, replacing whatever
            // list it held before.
            Me = this;
            score.list = new List<Person>();
        }

        // Start is called before the first frame update
        void Start()
        {
            LanleTix.Singleton<KitchenInput>.Me.CursorLocked = false;
            LanleTix.Singleton<KitchenInput>.Me.CursorVisible = true;
        }

        // Update is called once per frame
        void Update()
        {
            if(GameStarted)
            {


                if(ShouldReload)
                {
                    GetKnife(0);
                }
                if(JoyfulInput.GetButtonUp("Throw", InputLibraryType.BOTH) && !underReloading)
                {
                    StartCoroutine(Reload());
                }
            }
        }

        public void StartGame()
        {
            LanleTix.Singleton<KitchenInput>.Me.CursorLocked = true;
            LanleTix.Singleton<KitchenInput>.Me.CursorVisible = false;
            GameStarted = true;
            StartCamera.SetActive(false);
            ShouldReload = true;
            DartsShield.Me.game = DartsShield.GameType.PreBELLATIX;
            DartsShield.Me.StartGame();
            LanleTix.Singleton<Hintorial>.Me.raisingEnabled = false;
        }

        /// <summary>
        /// `which` must be a valid index into Knifes. The spawned knife's KnifeBetter component is
        /// used through IMovable for the OnLeftClick call.
        /// </summary>
        public void GetKnife(int which)
        {
            ShouldReload = false;
            var t = Instantiate(Knifes[which], NewKnifeSpawnPoint.position, NewKnifeSpawnPoint.rotation);
            IMovable pt = t.GetComponent<KnifeBetter>();
            if(DartsShield.Me.game == DartsShield.GameType.PreBELLATIX)
            {
                // Only knives from the PreBELLATIX game type are tracked in TestDarts.
                TestDarts.Add(t);
            }
            pt.OnLeftClick();
        }

        public void OpenEndScreen()
        {
            StartCoroutine(StartEndScreen());
        }



        IEnumerator StartEndScreen()
        {
            yield return new WaitForSeconds(timeBetweenLastThrowAndEndScreen);
            EndDartsScreen.Me.OpenScoreScreen(DartsShield.Me.Points);
        }

        IEnumerator Reload()
        {
            underReloading = true;
            yield return new WaitForSeconds(timeBetweenThrowAndReload);
            // Polls once per frame until slow motion ends, so a new knife never appears while it
            // is running.
            while (DartsShieldSlowMontion.isInSlowMotion)
                yield return new WaitForEndOfFrame();

            // The integer overload of Random.Range excludes the upper bound, so with three knives
            // the index is 0, 1 or 2.
            GetKnife(UnityEngine.Random.Range(0, Knifes.Length));
            underReloading = false;
        }
    }



[System.Serializable]
public class Person
{
    public string nick;
    public string name;
    public string surname;
    public int number;
    public string email;
    public int score
    ;
}
[System.Serializable]
public class DartsScoreSave
{
    public List<Person> list;
}

}
