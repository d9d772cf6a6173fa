/*
 * Settings panel opened from the pause menu. Update raycasts each new touch from ControlsCam and
 * runs DoWork with the index of the matching collider: 0-3 choose steering, 4 toggles mute, 5
 * closes back to PauseMenu. OnEnable loads the saved steering choice and ticks it; OnDisable
 * writes the current choice back to SteerID.
 */
using UnityEngine;
using System.Collections;

public class SettingMenu5 : MonoBehaviour 
{
        public GameObject ThisMenu;
        public GameObject PauseMenu;


        public Collider[] AllColliders;
        public GameObject[] AllTickMarks;
        /// <summary>
        /// Only held in memory while the panel is open. It reaches PlayerPrefs in OnDisable.
        /// </summary>
        int ActiveSteer;

        public Animation CloseButtAnimation;
        public AudioSource ButtonSound;
        public Camera ControlsCam;

        // Use this for initialization
        void Start()
        {
	
        }
	
        // Update is called once per frame
        void Update() 
        {
		    for (var i = 0 ; i < Input.touchCount ; i++)
            {
                var touch = Input.GetTouch(i);
                var ray = ControlsCam.ScreenPointToRay(touch.position);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 10))
                {
                    // Start Doing Works
                    if (touch.phase == TouchPhase.Began)
                    {
                        // There is no break, so every collider equal to the hit one starts its own
                        // DoWork.
                        for (var j = 0 ; j < AllColliders.Length ; j++)
                        {
                            if (hit.collider == AllColliders[j])
                                StartCoroutine(DoWork(j));
                        }
                    }
                }
            }
        }

        public IEnumerator DoWork (int steerno)
        {
            // Unlike the main menu, a steering choice here is not written to PlayerPrefs right
            // away.
            if (steerno <= 3)
            {

                // Disableing Steer Tick Mark

                AllTickMarks[ActiveSteer].SetActive(false);

                // Activating Steer Tick Mark

                AllTickMarks[steerno].SetActive(true);

                // WriteingNewSteer

                ActiveSteer = steerno;
            }

            else if ( steerno == 4)
            {
                // Volume Controll

                if (AudioListener.volume == 1)
                {
                    // Volume toggles only between exactly 1 and 0, with the tick shown while
                    // muted; any other volume value leaves everything unchanged.
                    AudioListener.volume = 0;
                    AllTickMarks[steerno].SetActive(true);
                }
                else if (AudioListener.volume == 0)
                {
                    AudioListener.volume = 1;
                    AllTickMarks[steerno].SetActive(false);
                }
            }

            else if ( steerno == 5)
            {
                // CloseButton Works

                ButtonSound.Play();
                // The close action plays the sound and animation, then waits its full length
                // before switching panels.
                CloseButtAnimation.Play();
                yield return new WaitForSeconds(CloseButtAnimation.clip.length);
                PauseMenu.SetActive(true);
                ThisMenu.SetActive(false);
                // Saving after the deactivation means that, if this component was disabled, the
                // SteerID written by OnDisable is already set.
                PlayerPrefs.Save();
            }

            
        }

        void OnEnable()
        {
            // Defaults to option 0 when no choice is stored.
            ActiveSteer = PlayerPrefs.GetInt("SteerID" , 0);
            AllTickMarks[ActiveSteer].SetActive(true);
        }

        void OnDisable()
        {
            // Persists the choice so both menus read the same SteerID.
            PlayerPrefs.SetInt("SteerID" , ActiveSteer);
        }

}
