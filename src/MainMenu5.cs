/*
 * Touch-driven 3D main menu. Each frame, Update raycasts every new touch from MainCam and maps the
 * hit collider, by its index in SettingMenuColliders or AllMenuObjects, to a settings toggle, a
 * camera move, exit, an external page, a level load or an ad unlock prompt. OnEnable rebuilds
 * level state from PlayerPrefs: a level whose key exists is unlocked, and its int value picks
 * which child marker to show. ChangeScreen clears TouchEnabled while the camera glides, so no taps
 * are read until it arrives. A tapped "watchads" level stores its number in LevelToUnlockInt and
 * LevelToUnlockName, which ApplyAdsSettings later uses.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class MainMenu5 : MonoBehaviour 
{
	    /// <summary>
	    /// Index order drives all behaviour. Indices 0-3 are screen buttons, 4-7 share one camera
	    /// target, 8 exits, 9-11 open external pages, and 12 onward are level buttons. Each level
	    /// button's GameObject name serves as both its PlayerPrefs key and its scene name.
	    /// </summary>
	    public Collider[] AllMenuObjects;
        public Transform[] AllObjPosRef;
        public AudioSource ButtonSound;
        public GameObject LoadLevelSign;
        public float MovingSpeed = 10;
        public Camera MainCam;
        public Transform MainCamT;
        public GameObject FadeInObject;
        /// <summary>
        /// Cleared by ChangeScreen for the whole press animation and camera move. While it is
        /// false, Update returns before reading any touch.
        /// </summary>
        bool TouchEnabled = true;

        public Collider[] SettingMenuColliders;
        public GameObject[] SettingMenuTickMarks;
        /// <summary>
        /// Index into SettingMenuTickMarks of the ticked steering option. It mirrors the
        /// PlayerPrefs key SteerID.
        /// </summary>
        int ActiveSteer = 0;

        string AndroidGameID = "YOUR_ANDROID_GAME_ID";
        string IOSGameID = "YOUR_IOS_GAME_ID";

        /* Unlockable Stuff */

        public GameObject ShowAdsMenu;
        public GameObject[] AdsLogos;

        public ShowAdsMenu5 ShowAdsMenuScript;
        public MainMenu5 ThisMenuScript;

        /// <summary>
        /// Menu index of the one level per mode that may be unlocked by an ad. It is stored
        /// progress plus a fixed base, so Mode2Prog 3 gives index 27.
        /// </summary>
        int Mode2NextLevel;
        int Mode3NextLevel;
        /// <summary>
        /// Set when a watchads level is tapped. The number is the menu index minus 11, so index 25
        /// gives 14 and the name "Level 14".
        /// </summary>
        int LevelToUnlockInt;
        string LevelToUnlockName;

        void Start()
        {
            StartCoroutine(CheckConnectivity());
        }

        void OnEnable()
        {

            /* Unlockable Stuff */

            if (!PlayerPrefs.HasKey("Mode2Prog"))
                PlayerPrefs.SetInt("Mode2Prog", 0);
            // With no saved progress, the ad-unlock candidates are indices 24 and 36.
            Mode2NextLevel = PlayerPrefs.GetInt("Mode2Prog", 0) + 24;

            if (!PlayerPrefs.HasKey("Mode3Prog"))
                PlayerPrefs.SetInt("Mode3Prog", 0);
            Mode3NextLevel = PlayerPrefs.GetInt("Mode3Prog", 0) + 36;


            // Seeds keys for indices 12, 24 and 36, so those three levels are unlocked on every
            // run. AllMenuObjects needs at least 37 entries, or these lookups throw.
            if (!PlayerPrefs.HasKey(AllMenuObjects[12].gameObject.name))
                PlayerPrefs.SetInt(AllMenuObjects[12].gameObject.name , 0);

            if (!PlayerPrefs.HasKey(AllMenuObjects[24].gameObject.name))
                PlayerPrefs.SetInt(AllMenuObjects[24].gameObject.name, 0);

            if (!PlayerPrefs.HasKey(AllMenuObjects[36].gameObject.name))
                PlayerPrefs.SetInt(AllMenuObjects[36].gameObject.name, 0);
                    
            ActiveSteer = PlayerPrefs.GetInt("SteerID" ,0 );
            // Only ticks the saved option. Other tick marks are left as they are.
            SettingMenuTickMarks[ActiveSteer].SetActive(true);

            // Starts at 12 because only level buttons carry unlock state.
            for (int i = 12 ; i < AllMenuObjects.Length ; i++)
            {
                GameObject ChkObj = AllMenuObjects[i].gameObject;
                
                if (PlayerPrefs.HasKey(ChkObj.name))
                {
                    ChkObj.tag = "unlocked";
                    // For any level with a key, child 4 is hidden and the stored int chooses which
                    // child to show. A freshly seeded value of 0 shows child 0.
                    ChkObj.transform.GetChild(4).gameObject.SetActive(false);
                    ChkObj.transform.GetChild(PlayerPrefs.GetInt(ChkObj.name , 0)).gameObject.SetActive(true);
                }
                else
                {
                    if (!PlayerPrefs.HasKey(ChkObj.name))
                    {
                        // A locked level becomes tappable only if it is the next level of mode two
                        // or three. AdsLogos uses the same indices as AllMenuObjects. Other locked
                        // levels keep their scene tag, and the tap handler ignores them.
                        if (i == Mode2NextLevel || i == Mode3NextLevel)
                        {
                            ChkObj.tag = "watchads";
                            ChkObj.transform.GetChild(4).gameObject.SetActive(false);
                            AdsLogos[i].SetActive(true);
                        }
                    }
                }
            }

                    
        }

        void Update()
        {
            if (!TouchEnabled)
                return;

		    // Every touch is scanned, but only a touch in its Began phase whose ray hits a
		    // collider within 10 units does anything.
		    for (var i = 0 ; i < Input.touchCount ; i++)
                {
                    var touch = Input.GetTouch(i);
                    var ray = MainCam.ScreenPointToRay(touch.position);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, 10))
                    {
                        // Start Doing Works
                        if (touch.phase == TouchPhase.Began)
                        {
                            // Settings colliders are checked only for j 0-4, so
                            // SettingMenuColliders needs five entries. A settings hit takes
                            // priority and ends the search.
                            for (var j = 0 ; j < AllMenuObjects.Length ; j++) // ChkingALl Menu
                            {
                                // SettingWill Come First
                                if ( j <= 4 && hit.collider == SettingMenuColliders[j])
                                {
                                    DoWork(j);
                                    break;
                                }

                                // Then Most Menu will come

                                if (hit.collider == AllMenuObjects[j])
                                {
                                    /* That mean its a Menu Buttons */
                                    if(j <= 3)
                                    {
                                        // Buttons 0-3 each move the camera to their own
                                        // AllObjPosRef entry. Buttons 4-7 all go to
                                        // AllObjPosRef[4].
                                        StartCoroutine(ChangeScreen(hit.collider.gameObject.GetComponent<Animation>(), AllObjPosRef[j].position));
                                    }
                                    else if ( j > 3 && j <= 7)
                                    {
                                        StartCoroutine(ChangeScreen(hit.collider.gameObject.GetComponent<Animation>(), AllObjPosRef[4].position));
                                    }
                                    else if ( j == 8)
                                    {
                                        ExitGame();
                                    }
                                    else if ( j == 9)
                                    {
                                        RatePlugin.show("com.example.drivinggame");
                                    }
                                    else if ( j == 10)
                                    {
                                        Application.OpenURL("https://social.example/pages/studio-page");
                                    }
                                    else if ( j == 11)
                                    {
                                        Application.OpenURL("https://microblog.example/studio-games");
                                    }
                                    else if ( j > 11)
                                    {
                                        // An unlocked level loads the scene named after its
                                        // GameObject. A watchads level opens the ad prompt
                                        // instead. Any other tag does nothing.
                                        if(hit.collider.gameObject.tag == "unlocked")
                                            StartCoroutine(LoadingNew(hit.collider.gameObject.GetComponent<Animation>(), hit.collider.gameObject.name));
                                        else if (hit.collider.gameObject.tag == "watchads")
                                        {
                                            ShowAdsMenu.SetActive(true);
                                            LevelToUnlockInt = j-11;
                                            LevelToUnlockName = "Level " + LevelToUnlockInt;
                                        }
                                    }

                                    break; // No Need to Keep Extra Loop
                                }

                                    
                            }
                                    
                        }
                    }


                }
                    
        }

    // When Entering The BuildingMenu

    public IEnumerator ChangeScreen (Animation animation, Vector3 NextPosition)
    {
        // Taps made during the press animation or the camera move are dropped, because Update
        // checks this flag first.
        TouchEnabled = false;

        ButtonSound.Play();
        animation.Play();
        yield return new WaitForSeconds (animation.clip.length);

        FadeInObject.SetActive(true);

        // MoveTowards never overshoots and lands exactly on the target once it is within one step,
        // so this loop ends. The speed is MovingSpeed units per second: 10 units away at speed 10
        // takes about one second.
        while (MainCamT.position != NextPosition)
        {
            var CamSpeed = Time.deltaTime*MovingSpeed;
            MainCamT.position = Vector3.MoveTowards(MainCamT.position, NextPosition, CamSpeed);
            yield return null;
        }

        TouchEnabled = true;

    }

    public IEnumerator LoadingNew (Animation animation, string LevelToLoad)
    {
        // Shows the loading sign and waits the full press animation length before the scene load
        // replaces this menu.
        LoadLevelSign.SetActive(true);
        ButtonSound.Play();
        animation.Play();
 	    yield return new WaitForSeconds (animation.clip.length);
        SceneManager.LoadScene(LevelToLoad);
    }

    /// <summary>
    /// Options 0-3 are exclusive steering choices: untick the old one, then store and tick the new
    /// one. Option 4 toggles master volume between exactly 1 and 0, showing its tick while muted;
    /// any other volume value leaves it unchanged. Prefs are saved on every call.
    /// </summary>
    public void DoWork(int steerno)
    {
        if (steerno <= 3)
        {
            // Disableing Steer Tick Mark

            SettingMenuTickMarks[ActiveSteer].SetActive(false);

            // Activating Steer Tick Mark

            PlayerPrefs.SetInt("SteerID", steerno);
            SettingMenuTickMarks[steerno].SetActive(true);
            
            // WriteingNewSteer

            ActiveSteer = steerno;
        }
        else if ( steerno == 4)
        {
            // Volume Controll

            if (AudioListener.volume == 1)
            {
                AudioListener.volume = 0;
                SettingMenuTickMarks[steerno].SetActive(true);
            }
            else if (AudioListener.volume == 0)
            {
                AudioListener.volume = 1;
                SettingMenuTickMarks[steerno].SetActive(false);
            }
        }
        PlayerPrefs.Save();
    }

    public void ExitGame ()
    {
        PlayerPrefs.Save();
        Application.Quit();
    }

    /// <summary>
    /// Stores a "Level N" key with value 0. It then converts back to a menu index with +11 (14
    /// gives 25) to hide that button's ad logo. Tagging the button "unlocked" lets Update load it
    /// right away without waiting for OnEnable.
    /// </summary>
    public void ApplyAdsSettings ()
    {
        if(!PlayerPrefs.HasKey(LevelToUnlockName))
        {
            PlayerPrefs.SetInt(LevelToUnlockName , 0);
        }

        PlayerPrefs.Save();
        AdsLogos[(LevelToUnlockInt+11)].SetActive(false);
        AllMenuObjects[(LevelToUnlockInt+11)].tag = "unlocked";
    }

    // Initializeing Advertiesment

    private IEnumerator CheckConnectivity ()
    {
        // Fetches a fixed web page as a reachability test. Ads are initialized only when there is
        // no error and they are not already initialized; the request is disposed either way.
        WWW ChkConnection = new WWW ("https://google.com");
        yield return ChkConnection;
        if(string.IsNullOrEmpty(ChkConnection.error) && !UnityEngine.Advertisements.Advertisement.isInitialized)
            InitializeTheAds();
        ChkConnection.Dispose();
    }
    
    /// <summary>
    /// The second argument of Advertisement.Initialize is the test-mode flag.
    /// </summary>
    private void InitializeTheAds () => UnityEngine.Advertisements.Advertisement.Initialize(AndroidGameID ,true);
}
