using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;

/// <summary>
/// Ads menu opened by MainMenu5 for a "watchads" slot. Watch shows a rewarded video and, when it is
/// watched to the end, unlocks the slot through MainMenuScript.ApplyAdsSettings; close unlocks
/// nothing. Either way the menu closes.
/// </summary>
public class ShowAdsMenu5 : MonoBehaviour
{
        public Camera MainCam;
        public MainMenu5 MainMenuScript;
        public GameObject ThisMenu;
        public Collider WatchButtColl;
        public Collider CloseButtColl;
        public string PlacementID = "rewardedVideo";

        // Update is called once per frame
        void Update()
        {
		    for (var i = 0 ; i < Input.touchCount ; i++)
            {
                var touch = Input.GetTouch(i);
                var ray = MainCam.ScreenPointToRay(touch.position);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 10))
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        if (hit.collider == WatchButtColl)
                        {
                            Advertisement.Show(PlacementID, new ShowOptions { resultCallback = HandleShowResult });
                        }
                        else if (hit.collider == CloseButtColl)
                        {
                            ThisMenu.SetActive(false);
                        }
                    }
                }
            }
        }

        void HandleShowResult(ShowResult result)
        {
            // Only an ad watched to the end unlocks the level.
            if (result == ShowResult.Finished)
                MainMenuScript.ApplyAdsSettings();
            ThisMenu.SetActive(false);
        }
}
