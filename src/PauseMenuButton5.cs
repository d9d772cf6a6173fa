/*
 * Drives the in-game timer and pause button. Each frame, while OtherMenuActive is false, Update
 * adds the frame time to CurrTime, shows it as "MM : SS" on Timer, and checks for a new touch on
 * ThisCollider. StopWork sets OtherMenuActive, which freezes both timer and input, opens PauseMenu
 * and stops the car; ResumeWork clears it and restarts the car. Start also checks connectivity
 * before initializing ads.
 */
using UnityEngine;
using System.Collections;

public class PauseMenuButton5 : MonoBehaviour {
        public GameObject PauseMenu;
        public Collider ThisCollider;
        public Camera controlscam;
        public PlayerCar5 PlayerCarScript;
        /* My App ID */

        string AndroidGameID = "YOUR_ANDROID_GAME_ID";
        string IOSGameID = "YOUR_IOS_GAME_ID";

        public TextMesh Timer;


        [Header ("Leave Below Three UnAssigned")]
        public float CurrTime;
        public float Minutes;
        public float Seconds;
        /// <summary>
        /// When true, the timer stops and pause taps are ignored; set by StopWork and cleared by
        /// ResumeWork.
        /// </summary>
        public bool OtherMenuActive;

        // Use this for initialization
        void Start()
        {
            // Intializeing Advertiesment

            StartCoroutine(CheckConnectivity());
        }
	
	    // Update is called once per frame
	    void Update () 
        {
            if (OtherMenuActive)
                return;

            // Timer

            CurrTime += Time.deltaTime;
            // For example, 125.7 seconds gives 2 minutes and 5 seconds, displayed as "02 : 05".
            Minutes = Mathf.Floor (CurrTime / 60);
		    Seconds = Mathf.Floor (CurrTime % 60);
            Timer.text = Minutes.ToString ("00") + " : " + Seconds.ToString ("00");

            // Pause Menu Action
		    for (var i = 0 ; i < Input.touchCount ; i++)
            {
                var touch = Input.GetTouch(i);
                var ray = controlscam.ScreenPointToRay(touch.position);
                RaycastHit hit;
                // Only a Began touch whose ray hits ThisCollider within 10 units pauses the game.
                if (Physics.Raycast(ray, out hit, 10))
                {
                    // Start Doing Works

                
                    if (touch.phase == TouchPhase.Began && hit.collider == ThisCollider)
                    {
                        StopWork();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the flag first, so Update stops counting from the next frame.
        /// </summary>
        public void StopWork()
        {
            OtherMenuActive = true;
            PauseMenu.SetActive(true);
            PlayerCarScript.StopTheVeichle();
        }

        public void ResumeWork()
        {
            OtherMenuActive = false;
            // StartTheVeichle is run as a coroutine on this object.
            StartCoroutine( PlayerCarScript.StartTheVeichle());
        }

        // Initializeing Advertiesment
        private IEnumerator CheckConnectivity ()
        {
            // A request to a fixed web page serves as a reachability test. Ads are initialized
            // only if it succeeds and they are not yet initialized, then the request is disposed.
            WWW ChkConnection = new WWW ("https://google.com");
            yield return ChkConnection;
            if(string.IsNullOrEmpty(ChkConnection.error) && !UnityEngine.Advertisements.Advertisement.isInitialized)
                InitializeTheAds();
            ChkConnection.Dispose();
        }
    
        private void InitializeTheAds () => UnityEngine.Advertisements.Advertisement.Initialize(AndroidGameID ,true);
}
