/*
 * Touch-driven 3D main menu with no ad unlocking. Update raycasts each new touch from MainCam and
 * maps the hit collider, by its index, to a settings toggle, a camera move, exit, an external page
 * or a level load. OnEnable marks a level unlocked only if its name already exists as a
 * PlayerPrefs key; locked levels ignore taps. ChangeScreen blocks input through TouchEnabled while
 * the camera moves.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class MainMenuForAds5 : MonoBehaviour 
{
	    /// <summary>
	    /// Index layout: 0-3 are screen buttons, 4-7 share one camera target, 8 exits, 9-11 open
	    /// external pages, and 12 onward are levels. A level's GameObject name is both its
	    /// PlayerPrefs key and its scene name.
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
        /// False while ChangeScreen is running, and Update then skips all touch handling.
        /// </summary>
        bool TouchEnabled = true;

        public Collider[] SettingMenuColliders;
        public GameObject[] SettingMenuTickMarks;
        int ActiveSteer = 0;

        void OnEnable()
        {
            // Seeding these three keys makes levels 12, 24 and 36 unlocked on every run. The array
            // needs at least 37 entries.
            if (!PlayerPrefs.HasKey(AllMenuObjects[12].gameObject.name))
                PlayerPrefs.SetInt(AllMenuObjects[12].gameObject.name , 0);

            if (!PlayerPrefs.HasKey(AllMenuObjects[24].gameObject.name))
                PlayerPrefs.SetInt(AllMenuObjects[24].gameObject.name, 0);

            if (!PlayerPrefs.HasKey(AllMenuObjects[36].gameObject.name))
                PlayerPrefs.SetInt(AllMenuObjects[36].gameObject.name, 0);
                    
            ActiveSteer = PlayerPrefs.GetInt("SteerID" ,0 );
            // Shows the tick for the stored steering option, or option 0 if none is saved.
            SettingMenuTickMarks[ActiveSteer].SetActive(true);

            for (int i = 12 ; i < AllMenuObjects.Length ; i++)
            {
                GameObject ChkObj = AllMenuObjects[i].gameObject;
                
                if (PlayerPrefs.HasKey(ChkObj.name))
                {
                    ChkObj.tag = "unlocked";
                    // Hides child 4 and shows the child chosen by the stored value, which is 0 for
                    // freshly seeded levels.
                    ChkObj.transform.GetChild(4).gameObject.SetActive(false);
                    ChkObj.transform.GetChild(PlayerPrefs.GetInt(ChkObj.name , 0)).gameObject.SetActive(true);
                }
            }

                    
        }

        void Update()
        {
            if (!TouchEnabled)
                return;

		    // Only touches in their Began phase whose ray hits a collider within 10 units are
		    // acted on.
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
                            // For j up to 4 the settings colliders are checked first, so
                            // SettingMenuColliders needs five entries; a match runs DoWork and
                            // stops the loop.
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
                                        // Buttons 0-3 move to their own AllObjPosRef entry;
                                        // buttons 4-7 all use AllObjPosRef[4].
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
                                        Application.OpenURL("https://store.example/apps/details?id=com.example.cargame&hl=en");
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
                                        // Level buttons without the "unlocked" tag fall through
                                        // and do nothing, though the loop still breaks.
                                        if(hit.collider.gameObject.tag == "unlocked")
                                            StartCoroutine(LoadingNew(hit.collider.gameObject.GetComponent<Animation>(), hit.collider.gameObject.name));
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
        // Input is blocked from the tap until the camera reaches NextPosition.
        TouchEnabled = false;

        ButtonSound.Play();
        animation.Play();
        yield return new WaitForSeconds (animation.clip.length);

        FadeInObject.SetActive(true);

        // MoveTowards lands exactly on the target once it is within one step, so the loop ends. At
        // MovingSpeed 10, a 5 unit move takes about half a second.
        while (MainCamT.position != NextPosition)
        {
            var CamSpeed = Time.deltaTime*MovingSpeed;
            MainCamT.position = Vector3.MoveTowards(MainCamT.position, NextPosition, CamSpeed);
            yield return null;
        }

        TouchEnabled = true;

    }

    /// <summary>
    /// Waits for the button animation to finish before loading the scene named by LevelToLoad.
    /// </summary>
    public IEnumerator LoadingNew (Animation animation, string LevelToLoad)
    {
        LoadLevelSign.SetActive(true);
        ButtonSound.Play();
        animation.Play();
 	    yield return new WaitForSeconds (animation.clip.length);
        SceneManager.LoadScene(LevelToLoad);
    }

    /// <summary>
    /// Options 0-3 swap the steering tick and store SteerID. Option 4 toggles volume between 1 and
    /// 0 with its tick shown while muted. Prefs are saved after every call.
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

    /// <summary>
    /// Saves prefs before quitting so the last steering choice is kept.
    /// </summary>
    public void ExitGame ()
    {
        PlayerPrefs.Save();
        Application.Quit();
    }
}
