/*
 * Runs the home screen's intro and its exit into rival mode. Enabling the view starts a staggered
 * title pop-in and a bouncing physics ball. Pressing play either shows a one-time alert or goes to
 * the exit, which flings the ball, hides the titles, shrinks and fades the table, shows
 * RivalModeScene and then disables this view. OnViewDisable restores everything so the intro can
 * replay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HomeScene : BaseScene
{
    public GameObject HomeGroup, GameAlertGroup, AlertPanel;

    public Image Home_TitleImage, Home_PlayBtnImage, Home_PlayBtnShadowImage, TableImage, Home_BgImage, Home_BallImage, Home_BallShadowImage,
                 Title1Image, Title2Image, Title3Image, PlayBtnImage, PlayBtnShadowImage, TouchBlockPanelImage;

    public Rigidbody2D Home_BallRig2d;

    /// <summary>
    /// Limits the bounce sound to once per 0.3 seconds; it is set when the sound plays and cleared
    /// by a delayed call.
    /// </summary>
    bool isHomeBallBounceSfxPlayed = false;

    protected override void OnViewEnable()
    {
        // Started by name so OnLetsFightBtnUp can stop them by the same names.
        StartCoroutine("HomeTitleShowAnim");
        StartCoroutine("HomeBallAnimation");
    }

    protected override void OnViewDisable()
    {
        // Restores what the intro and exit change: titles back to zero scale for the pop-in, the
        // table at full size and opacity, ball physics off and the ball reparented under the
        // second title.
        TouchBlockPanelImage.enabled = false;

        PlayBtnImage.raycastTarget = true;
        Home_BgImage.color = OGGameUtil.HexToColor("FFCB39FF");
        Title1Image.rectTransform.localScale = new Vector3(0, 0, 0);
        Title2Image.rectTransform.localScale = new Vector3(0, 0, 0);
        Title3Image.rectTransform.localScale = new Vector3(0, 0, 0);

        Home_PlayBtnImage.color = Color.white;
        Home_PlayBtnShadowImage.color = Color.white;
        TableImage.rectTransform.sizeDelta = new Vector2(773, 888);
        TableImage.rectTransform.localPosition = new Vector3(0, -59, 0);
        TableImage.color = Color.white;
        TableImage.enabled = true;

        Home_BallRig2d.simulated = false;
        Home_BallRig2d.gravityScale = 0;
        Home_BallRig2d.velocity = Vector2.zero;
        Home_BallImage.transform.SetParent(Title2Image.transform);
        Home_BallImage.rectTransform.localPosition = new Vector3(135.6f, 23.3f, 0);

        StopAllCoroutines();
    }

    public IEnumerator HomeBallAnimation()
    {
        // Gravity stays off until physics is enabled after this 1.3 second delay.
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(1.3f);

        Home_BallRig2d.simulated = true;
        Home_BallRig2d.gravityScale = 3.3f;

        LeanTween.scale(Home_BallRig2d.gameObject, Vector3.one * 0.8f, 0.3f);

        LeanTween.delayedCall(0.3f, () =>
        {
            Home_BallShadowImage.enabled = true;
        });

        while (true)
        {
            // Below local y -745 counts as a floor hit: the ball gets upward speed 12 and a
            // lighter 2.2 gravity, so it rises more slowly than it falls.
            if ((Home_BallImage.transform.localPosition.y < -745))
            {
                Home_BallRig2d.velocity = new Vector2(0, 12);
                Home_BallRig2d.gravityScale = 2.2f;

                if (!isHomeBallBounceSfxPlayed)
                {
                    GameMgr.Instance.Audios.PlaySfx(GameMgr.Instance.Audios.PingPongPlayer);
                    isHomeBallBounceSfxPlayed = true;

                    LeanTween.delayedCall(0.3f, () => { isHomeBallBounceSfxPlayed = false; });
                }
            }

            // The heavier 3.3 gravity returns once the ball starts falling.
            if (Home_BallRig2d.velocity.y < 0)
            {
                Home_BallRig2d.gravityScale = 3.3f;
            }

            // Shadow width follows vertical speed, with t = |vy|/18 clamped by Lerp to 0..1. Right
            // after a bounce vy is 12, t is about 0.67 and the width about 40.1; at the top of the
            // arc the width is 19.52.
            Home_BallShadowImage.rectTransform.sizeDelta = Vector2.Lerp(new Vector2(19.52f, 16), new Vector2(50.4f, 16),
                Mathf.Abs(Home_BallImage.GetComponent<Rigidbody2D>().velocity.y) / 18);

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Each title overshoots to 1.3 and then settles to 1, starting 0.2 seconds after the previous
    /// one; the coroutine only schedules tweens.
    /// </summary>
    public IEnumerator HomeTitleShowAnim()
    {
        yield return new WaitForEndOfFrame();

        LeanTween.scale(Title1Image.gameObject, Vector3.one * 1.3f, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.scale(Title1Image.gameObject, Vector3.one, 0.2f);
        });

        Home_BallImage.gameObject.SetActive(true);

        LeanTween.delayedCall(0.2f, () =>
        {
            LeanTween.scale(Title2Image.gameObject, Vector3.one * 1.3f, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Title2Image.gameObject, Vector3.one, 0.2f);

            });
        });

        LeanTween.delayedCall(0.4f, () =>
        {
            LeanTween.scale(Title3Image.gameObject, Vector3.one * 1.3f, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Title3Image.gameObject, Vector3.one, 0.2f);

            });
        });

        yield return null;
    }

    /// <summary>
    /// Each title swells to 1.45 and then shrinks to zero, staggered by 0.15 seconds.
    /// </summary>
    public IEnumerator HomeTitleHideAnim()
    {
        LeanTween.scale(Title1Image.gameObject, Vector2.one * 1.45f, 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.scale(Title1Image.gameObject, Vector2.zero, 0.5f);
        });

        LeanTween.delayedCall(0.15f, () =>
        {
            LeanTween.scale(Title2Image.gameObject, Vector2.one * 1.45f, 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Title2Image.gameObject, Vector2.zero, 0.5f);
            });
        });

        LeanTween.delayedCall(0.30f, () =>
        {
            LeanTween.scale(Title3Image.gameObject, Vector2.one * 1.45f, 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                LeanTween.scale(Title3Image.gameObject, Vector2.zero, 0.5f);
            });
        });

        yield return null;
    }

    /// <summary>
    /// Raises the pressed button back to y 32 and blocks touches. Once the first-time alert flag is
    /// set it exits directly; otherwise the alert shows.
    /// </summary>
    public void OnLetsFightBtnClick_CheckSurvey()
    {
        PlayBtnImage.rectTransform.localPosition = new Vector3(0, 32, 0);
        TouchBlockPanelImage.enabled = true;

        if (TechMgr.Datastore.GameDb.HomeScene_FirstTimeAlertShow)
        {
            OnLetsFightBtnUp();
            TechMgr.Datastore.SaveGameDbToDisk();
        }
        else
        {
            ShowCustomAlert();
        }

    }

    public void ShowCustomAlert()
    {
        GameAlertGroup.SetActive(true);
        LeanTween.scale(AlertPanel, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack);
        TouchBlockPanelImage.enabled = false;
    }

    public void OnLetsFightBtnUp()
    {
        StopCoroutine("HomeTitleShowAnim");
        StopCoroutine("HomeBallAnimation");

        // If play is pressed before the 1.3 second delay, physics was never enabled, so it is
        // turned on here for the fling.
        if (!Home_BallRig2d.simulated)
        {
            Home_BallRig2d.simulated = true;
            Home_BallRig2d.gravityScale = 3.3f;
        }


        Home_BallRig2d.velocity = new Vector2(0, 0);
        // Out from under the title, the ball no longer shrinks with it; OnViewDisable reparents it
        // back.
        Home_BallImage.transform.SetParent(HomeGroup.transform);
        Home_BallRig2d.AddForce(new Vector2(600, 600));

        StartCoroutine("HomeTitleHideAnim");

        LeanTween.value(Home_BallShadowImage.gameObject, (Vector2 obj) =>
        {
            Home_BallShadowImage.rectTransform.sizeDelta = obj;
        }, Home_BallShadowImage.rectTransform.sizeDelta, new Vector2(0, 0), 0.1f);

        // After one second the table shrinks from 773x888 toward 483x554 while moving to y 105,
        // and then the background and table fade. The end of the background fade hides this view.
        LeanTween.delayedCall(1, () =>
        {
            LeanTween.alpha(Home_PlayBtnImage.rectTransform, 0, 0.3f);
            LeanTween.alpha(Home_PlayBtnShadowImage.rectTransform, 0, 0.3f);
            Home_PlayBtnImage.raycastTarget = false;

            LeanTween.moveLocalY(TableImage.gameObject, 105, 0.1f);
            LeanTween.value(TableImage.gameObject, (Vector2 obj) =>
            {
                TableImage.rectTransform.sizeDelta = obj;
            }, TableImage.rectTransform.sizeDelta, new Vector2(483, 554), 0.7f).setEase(LeanTweenType.easeInOutQuint).setOnComplete(() =>
            {
                LeanTween.alpha(Home_BgImage.rectTransform, 0, 0.5f).setOnComplete(() =>
                {
                    TableImage.enabled = false;
                    HomeScene homeScene = FindObjectOfType<HomeScene>();
                    homeScene.SetViewActive(false);
                });

                LeanTween.alpha(TableImage.rectTransform, 0, 0.5f);
            });

            // Rival mode is shown when the shrink starts, not after the fades.
            RivalModeScene s = FindObjectOfType<RivalModeScene>();
            s.SetViewActive(true);
        });

    }

    public void OnLetsFightBtnDown()
    {
        PlayBtnImage.rectTransform.localPosition = new Vector3(0, 18, 0);

    }

    /// <summary>
    /// Records and saves that the alert was seen, then reruns the check, which now exits directly.
    /// </summary>
    public void OnCustomAlertClick()
    {
        TouchBlockPanelImage.enabled = true;
        GameAlertGroup.SetActive(false);

        TechMgr.Datastore.GameDb.HomeScene_FirstTimeAlertShow = true;
        TechMgr.Datastore.SaveGameDbToDisk();

        OnLetsFightBtnClick_CheckSurvey();
    }
}
