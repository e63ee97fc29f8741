/*
 * Runs the revive offer panel. ShowUpReviveScene resets a ten-step countdown and starts the
 * ReviveCountDown coroutine, which slides the panel in and bounces a ball, taking one off the
 * counter per bounce. When the count runs out or the player taps No Thanks, every graphic fades,
 * the panel is parked at x 2000 and deactivated, and NoThanksBtnClick_Delegate fires; a rewarded
 * video instead raises VideoReward_Delegate. Init must run first so the ad events reach this
 * panel, and the owner must assign both delegates before they are raised, since they are invoked
 * without a null check.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Revive : MonoBehaviour {
  public Text OneMoreBallText;
  public Text CountDownText;
  public Text NoThanksText;
  public Image BgImage;
  public Image BallShadowImage;
  public Image BallImage;
  public Image WatchVideoImage;
  public Image WatchVideoShadowImage;
  /// <summary>
  /// Bounces left before the offer closes; reset to 10 on each showing.
  /// </summary>
  private int counter = 10;

  public delegate void VideoReward_Event();
  public VideoReward_Event VideoReward_Delegate;

  public delegate void NoThanksBtn_Event();
  public NoThanksBtn_Event NoThanksBtnClick_Delegate;

  /// <summary>
  /// Each call adds another set of handlers to the ad events, so it is meant to run once.
  /// </summary>
  public void Init()
  {
    TechMgr.Ad.OnVideoOpening += OnVideoOpen;
    TechMgr.Ad.OnVideoRewarded += OnVideoReward;
    TechMgr.Ad.OnVideoClosed += OnVideoClosed;
    TechMgr.Ad.OnVideoFailedToLoad += OnVideoFailedToLoad;
    TechMgr.Ad.OnVideoLoaded += OnVideoLoaded;
  }

  public void ShowUpReviveScene()
  {
    counter = 10;
    CountDownText.text = counter + "";

    // The coroutine is started by its string name because the StopCoroutine("ReviveCountDown")
    // calls elsewhere can only stop a coroutine started by name.
    StartCoroutine("ReviveCountDown");

    TechMgr.Datastore.GameDb.NumOfReviveShow++;
  }

  public IEnumerator ReviveCountDown()
  {
    // Restores full colours and button input, since an earlier close faded everything to alpha 0
    // and turned raycasts off.
    WatchVideoImage.raycastTarget = true;
    NoThanksText.raycastTarget = true;

    OneMoreBallText.color = new Color(1, 1, 1, 1);
    CountDownText.color = new Color(1, 1, 1, 0.3f);
    NoThanksText.color = new Color(1, 1, 1, 1);

    BgImage.color = new Color(0, 0, 0, 0.85f);
    BallImage.color = new Color(1, 1, 1, 1);
    BallShadowImage.color = new Color(1, 1, 1, 0.2f);
    WatchVideoImage.color = new Color(1, 1, 1, 1);
    WatchVideoShadowImage.color = new Color(1, 1, 1, 0.2f);
    WatchVideoShadowImage.enabled = true;

    // Waits a frame, then slides the panel from its parked x 2000 to x 0.
    yield return new WaitForEndOfFrame();
    LeanTween.moveLocalX(this.gameObject, 0, 0.35f).setEase(LeanTweenType.easeOutQuint);

    // One pass is one bounce of 0.9 s: the ball drops to y -23 while its shadow widens from 67.88
    // to 107.93, then rises to 496.5 while the shadow narrows back.
    while (true)
    {
      LeanTween.moveLocalY(BallImage.gameObject, -23, 0.45f).setEase(LeanTweenType.easeInQuad);
      LeanTween.value(BallShadowImage.gameObject, (Vector2 obj) => {
        BallShadowImage.rectTransform.sizeDelta = obj;
      }, new Vector2(67.88f, 32.36f), new Vector2(107.93f, 32.36f), 0.45f).setEase(LeanTweenType.easeInQuad).setOnComplete(() =>{
        // The decrement runs when the fall tween finishes, so starting from 10 the text reads 0
        // after the tenth fall, about nine seconds in.
        counter--;
        CountDownText.text = counter + "";
      });

      yield return new WaitForSeconds(0.45f);

      if(counter == 0)
      {
        // Input goes off first so neither button can fire during the 0.4 s fade.
        WatchVideoImage.raycastTarget = false;
        NoThanksText.raycastTarget = false;

        LeanTween.textAlpha(OneMoreBallText.rectTransform, 0, 0.4f);
        LeanTween.textAlpha(CountDownText.rectTransform, 0, 0.4f);
        LeanTween.textAlpha(NoThanksText.rectTransform, 0, 0.4f);

        LeanTween.alpha(BgImage.rectTransform, 0, 0.4f);
        LeanTween.alpha(BallShadowImage.rectTransform, 0, 0.4f);
        LeanTween.alpha(BallImage.rectTransform, 0, 0.4f);
        LeanTween.alpha(WatchVideoImage.rectTransform, 0, 0.4f);
        // Only the last fade carries the completion callback; all fades last 0.4 s, so it stands
        // for the whole set.
        LeanTween.alpha(WatchVideoShadowImage.rectTransform, 0, 0.4f).setOnComplete(() =>{
          TechMgr.Datastore.GameDb.NumOfReviveClose++;
          this.gameObject.transform.localPosition = new Vector3(2000, 0,0);
          this.gameObject.SetActive(false);
          NoThanksBtnClick_Delegate();
        });

        StopCoroutine("ReviveCountDown");
      }

      LeanTween.moveLocalY(BallImage.gameObject, 496.5f, 0.45f).setEase(LeanTweenType.easeOutQuad);
      LeanTween.value(BallShadowImage.gameObject, (Vector2 obj) => {
        BallShadowImage.rectTransform.sizeDelta = obj;
      }, new Vector2(107.93f, 32.36f), new Vector2(67.88f, 32.36f), 0.45f).setEase(LeanTweenType.easeOutQuad);

      yield return new WaitForSeconds(0.45f);
    }
  }

  #region Callback
  public void OnVideoOpen()
  {
  }

  /// <summary>
  /// Reached through the ad event registered in Init; counts the watch, lets the owner revive, and
  /// halts the bounce loop.
  /// </summary>
  public void OnVideoReward(string item, double reward)
  {
    TechMgr.Datastore.GameDb.NumOfReviveWatch++;
    VideoReward_Delegate();

    StopCoroutine("ReviveCountDown");
  }

  public void OnVideoClosed()
  {
  }

  public void OnVideoFailedToLoad(string message)
  {
  }

  public void OnVideoLoaded()
  {
  }
  #endregion

  #region ButtonAction
  /// <summary>
  /// Pressed look: drops the button to y -497 and hides its shadow; the video itself only opens on
  /// release.
  /// </summary>
  public void OnWatchVideoDown()
  {
    LeanTween.moveLocalY(WatchVideoImage.gameObject, -497, 0.05f);
    WatchVideoShadowImage.enabled = false;
  }

  public void OnWatchVideoUp()
  {
    TechMgr.Ad.ShowVideo();
  }

  public void OnNoThanksClick()
  {
    // Same fade-out as the countdown end, but here the close is counted up front rather than in
    // the completion callback.
    WatchVideoImage.raycastTarget = false;
    NoThanksText.raycastTarget = false;

    StopCoroutine("ReviveCountDown");

    TechMgr.Datastore.GameDb.NumOfReviveClose++;

    LeanTween.textAlpha(OneMoreBallText.rectTransform, 0, 0.4f);
    LeanTween.textAlpha(CountDownText.rectTransform, 0, 0.4f);
    LeanTween.textAlpha(NoThanksText.rectTransform, 0, 0.4f);

    LeanTween.alpha(BgImage.rectTransform, 0, 0.4f);
    LeanTween.alpha(BallShadowImage.rectTransform, 0, 0.4f);
    LeanTween.alpha(BallImage.rectTransform, 0, 0.4f);
    LeanTween.alpha(WatchVideoImage.rectTransform, 0, 0.4f);
    LeanTween.alpha(WatchVideoShadowImage.rectTransform, 0, 0.4f).setOnComplete(() =>{
      this.gameObject.transform.localPosition = new Vector3(2000, 0,0);
      this.gameObject.SetActive(false);
      NoThanksBtnClick_Delegate();
    });
  }

  #endregion

  public void ResetOnLeaveScene()
  {
    // Stops the countdown and any other coroutine on this object at once, without the fade.
    StopAllCoroutines();
    gameObject.SetActive(false);
  }
}
