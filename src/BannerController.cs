/*
 * Slides the banner into view, waits, shows a counted-down number, then fades out and deactivates
 * its text and button elements, all timed inside one coroutine that Show starts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BannerController : MonoBehaviour 
{
	public Image BgImage;
	public Image YesBtnImage;
	public Image RemoveAdsImage;
	public Text RemoveAdsWordText;
	public Text CountDownText;
	public Text YesWordText;

	public void Show () 
	{
		// Starting the coroutine by name lets StopCoroutine("ShowAnim") halt it; each call to Show
		// starts another independent run.
		StartCoroutine ("ShowAnim");
	}

	IEnumerator ShowAnim ()
	{
		LeanTween.moveLocalY(gameObject, -1034.3f, 0.3f);
		// The fade begins 6 + 1 + 1 + 1 + 1 = 10 seconds after the slide starts.
		yield return new WaitForSeconds(6);
		CountDownText.enabled=true;
		yield return new WaitForSeconds(1);
		CountDownText.text = "(2)";
		yield return new WaitForSeconds(1);
		CountDownText.text = "(1)";
		yield return new WaitForSeconds(1);	
		CountDownText.text = "(0)";
		yield return new WaitForSeconds(1);

		LeanTween.textAlpha(YesWordText.rectTransform, 0, 0.2f);
		LeanTween.textAlpha(CountDownText.rectTransform, 0, 0.2f);
		LeanTween.textAlpha(RemoveAdsWordText.rectTransform, 0, 0.2f);
		LeanTween.alpha(YesBtnImage.rectTransform, 0, 0.2f);
		LeanTween.alpha(RemoveAdsImage.rectTransform, 0, 0.2f);	
		// Waiting out the 0.2-second fades before deactivating means each object is hidden only
		// once it is fully transparent.
		yield return new WaitForSeconds(0.2f);

		YesWordText.gameObject.SetActive(false);
		CountDownText.gameObject.SetActive(false);
		RemoveAdsWordText.gameObject.SetActive(false);
		YesBtnImage.gameObject.SetActive(false);
		RemoveAdsImage.gameObject.SetActive(false);
	}
}
