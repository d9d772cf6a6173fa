/*
 * Fades this object's material out and back in using the alpha of its Renderer colour. Enabling
 * the object snaps alpha to 0.598, then FadeToClear lowers it each frame until it reaches zero and
 * the object switches itself off. FadeToBlack cancels that fade and raises alpha toward 1 instead.
 */
using UnityEngine;
using System.Collections;

public class Fadein : MonoBehaviour 
{
	/// <summary>
	/// Alpha change per second. At 0.3, the fade from 0.598 to zero takes about two seconds (0.598
	/// / 0.3 ≈ 1.99).
	/// </summary>
	private float fadeSpeed = 0.3f;

    void OnEnable()
    {
	    Color StartColor = gameObject.GetComponent<Renderer>().material.color;
	    StartColor.a = 0.598f;
	    gameObject.GetComponent<Renderer>().material.color = StartColor;
	    StartCoroutine(FadeToClear());
    }
	
	// Fade out of scene when entering a scene 
	
	public IEnumerator FadeToClear () 
	{
		// The loop ends once alpha is zero or below, so the last step can leave it slightly
		// negative.
		while (gameObject.GetComponent<Renderer>().material.color.a > 0)
        {
            Color FadeColor = gameObject.GetComponent<Renderer>().material.color;
            FadeColor.a = gameObject.GetComponent<Renderer>().material.color.a - fadeSpeed * Time.deltaTime;
            gameObject.GetComponent<Renderer>().material.color = FadeColor;
            yield return null;
        }
		// Deactivating here means the next SetActive(true) runs OnEnable again, which resets alpha
		// and restarts the fade.
		gameObject.SetActive(false);
	}

	// Fades the overlay back to opaque, the mirror of FadeToClear.

	public void FadeToBlack ()
	{
		// Stops FadeToClear first. Otherwise both coroutines would push alpha in opposite
		// directions every frame, and the clear fade could still switch the object off.
		StopAllCoroutines();
		StartCoroutine(FadeToOpaque());

		IEnumerator FadeToOpaque ()
		{
			while (gameObject.GetComponent<Renderer>().material.color.a < 1)
			{
				Color FadeColor = gameObject.GetComponent<Renderer>().material.color;
				FadeColor.a = gameObject.GetComponent<Renderer>().material.color.a + fadeSpeed * Time.deltaTime;
				gameObject.GetComponent<Renderer>().material.color = FadeColor;
				yield return null;
			}
		}
	}
}
