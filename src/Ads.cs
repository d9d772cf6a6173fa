using UnityEngine;

public class Ads: MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnEnable()
    {
        Debug.Log($"admob showbanner cs {gameObject.name}");
        AdController.bannerView.Show();

        // Exact name match; renaming the level-failed menu silently stops its interstitial.
        if(gameObject.name == "Level Failed menu"){
            AdMediator.showInterstitial();
        }

    }

    void OnDisable()
    {
        AdController.bannerView.Hide();
        // Reloaded on close so the next open shows a fresh banner.
        AdController.LoadBanner();
        Debug.Log("admob hidebanner cs");
    }
}
