/*
 * In-game pause menu driven by touches raycast from controlscam. Settings swaps this menu for
 * SettingsMenu, Close resumes play through PauseMenuButtScript.ResumeWork, Home loads build index
 * 0, and Restart reloads the active scene. Each action first plays the tapped button's animation
 * and waits its length, so the switch happens only after it finishes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class PauseMenu5 : MonoBehaviour 
{
        public Camera controlscam;
        public PauseMenuButton5 PauseMenuButtScript;
        public GameObject ThisMenu;
        public AudioSource AudioSound;
        public AudioClip ButtonSoundClip;
        public AudioClip MenuSoundClip;

        public Collider CloseButtColl;
        public Animation CloseButtAnimation;

	    public GameObject SettingsMenu;
        public Collider SettingsMenuButtColl;
        public Animation SettingsMenuButtAnimation;

        public Collider HomeButtColl;
        public Animation HomeButtAnimation;

        public Collider RestartLevButtColl;
        public Animation RestartLevButtAnimation;

        // Use this for initialization
        void Start()
        {
	
        }
	
        // Update is called once per frame
        void Update() 
        {
		    // Every touch is scanned. Only a Began touch whose ray hits one of the four button
		    // colliders within 10 units starts an action.
		    for (var i = 0 ; i < Input.touchCount ; i++)
            {
                var touch = Input.GetTouch(i);
                var ray = controlscam.ScreenPointToRay(touch.position);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 10))
                {
                    // Start Doing Works
                    if (touch.phase == TouchPhase.Began)
                    {
                        if(hit.collider == SettingsMenuButtColl)
                        {
                            StartCoroutine(DoWork(true));
                        }
                        else if (hit.collider == HomeButtColl)
                        {
                            // Build index 0 is loaded for the home button.
                            StartCoroutine(LoadingNewLevel(HomeButtAnimation, 0, false));
                        }
                        else if (hit.collider == RestartLevButtColl)
                        {
                            // Reloads the current scene by its build index.
                            StartCoroutine(LoadingNewLevel(RestartLevButtAnimation, SceneManager.GetActiveScene().buildIndex, true));
                        }
                        else if (hit.collider == CloseButtColl)
                        {
                            StartCoroutine(DoWork(false));
                        }
                    }
                }
            }
        }

        IEnumerator DoWork (bool enablesettings)
        {

            // The button clip is set and played first. The menu clip is assigned afterwards, so
            // the click is not cut off but the next Play call uses the menu clip.
            AudioSound.clip = ButtonSoundClip;
            AudioSound.Play();

            // When Settings is Active

            if (enablesettings)
            {
                SettingsMenuButtAnimation.Play();
                yield return new WaitForSeconds(SettingsMenuButtAnimation.clip.length);
                SettingsMenu.SetActive(true);
                AudioSound.clip = MenuSoundClip;
                // This menu is hidden only after the button animation has finished.
                ThisMenu.SetActive(false);
            }

            // When Resume Button

            else if (!enablesettings)
            {
                CloseButtAnimation.Play();
                yield return new WaitForSeconds(CloseButtAnimation.clip.length);
                // Resumes the timer and the car before this menu closes.
                PauseMenuButtScript.ResumeWork();
                AudioSound.clip = MenuSoundClip;
                ThisMenu.SetActive(false);
            }
        }

        public IEnumerator LoadingNewLevel(Animation animation , int LevelToLoad , bool restart)
        {
            // Plays whatever clip AudioSound currently holds; after DoWork has run, that is
            // MenuSoundClip.
            AudioSound.Play();
            animation.Play();
            yield return new WaitForSeconds(animation.clip.length);
            SceneManager.LoadScene(LevelToLoad);
        }
}
