/*
 * Plays a timed victory sequence. Show starts one coroutine that chains LeanTween fades, scales
 * and moves with fixed waits, and another that turns the ray group without end. The sequence
 * finishes by starting a frame-by-frame dance loop and fading in the home and share buttons.
 * ResetOnLeaveScene restores every start value the tweens rely on and deactivates the object, so a
 * replay must follow a reset or the scene's initial layout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RivalModeEnding : MonoBehaviour
{
    public GameObject ShiningGroup;
    public Image BgImage;
    public Image[] ShineImages;

    public Image CrownImage;
    public Image ManImage;

    public Image Title1Image;
    public Image Title2Image;
    public Image Title3Image;

    public Image UploadBtnImage;
    public Image UploadBtnShadowImage;
    public Image HomeBtnImage;
    public Image HomeBtnShadowImage;

    public Text EndingNowText;
    public Text EndingPingText;
    public Text EndingPongText;
    public Text EndingKingText;

    public Image Dance1Image;
    public Image Dance2Image;
    public Image Dance3Image;
    public Sprite[] Dance1Sequence;
    public Sprite[] Dance2Sequence;
    public Sprite[] Dance3Sequence;

    public void Show()
    {
        // Runs alongside ShinesRotate; neither waits for the other.
        StartCoroutine("EndingAnim");
        StartCoroutine("ShinesRotate");
    }

    /// <summary>
    /// The waits add up so the crown pops in at 1 s and the three titles at 6.25, 6.45 and 6.65 s.
    /// The buttons become tappable at 8.3 s, and the dance swap happens at 8.95 s (its 7.95 s start
    /// plus its own 1 s wait).
    /// </summary>
    IEnumerator EndingAnim()
    {
        LeanTween.alpha(BgImage.rectTransform, 1, 0.5f);
        yield return new WaitForSeconds(1f);

        // These grow from the zero scale set on reset, so easeOutElastic overshoots and then
        // settles at full size.
        LeanTween.scale(CrownImage.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
        LeanTween.scale(EndingNowText.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
        for (int i = 0; i < ShineImages.Length; i++)
            LeanTween.alpha(ShineImages[i].rectTransform, 0.25f, 0.25f);
        yield return new WaitForSeconds(0.9f);
        // This leaves the text's alpha at zero; the color reassigned below restores it.
        LeanTween.textAlpha(EndingNowText.rectTransform, 0, 0.2f);
        yield return new WaitForSeconds(0.85f);
        LeanTween.scale(CrownImage.gameObject, Vector3.one * 0.76f, 0.3f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(CrownImage.gameObject, 823.6f, 0.3f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(ShiningGroup, 801, 0.3f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(0.25f);
        // The same Text is reused for a second caption: while invisible it is moved, shrunk to
        // zero and retitled, then popped in again.
        EndingNowText.transform.localPosition = new Vector3(0, 351, 0);
        EndingNowText.rectTransform.localScale = Vector3.zero;
        EndingNowText.text = "You Are";
        // This is needed because the textAlpha fade above left alpha at zero, and without it the
        // new caption would stay invisible.
        EndingNowText.color = OGGameUtil.HexToColor("161616FF");
        LeanTween.scale(EndingNowText.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(1.25f);
        LeanTween.textAlpha(EndingNowText.rectTransform, 0, 0.08f);
        yield return new WaitForSeconds(0.5f);
        // The man rises from his reset position far below view (y -2183) while the crown and rays
        // slide down to meet him.
        LeanTween.moveLocalY(CrownImage.gameObject, 492.6f, 0.7f);
        LeanTween.moveLocalY(ShiningGroup, 470, 1f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(ManImage.gameObject, 0.36f, 0.7f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(1f);

        // In this settle pass the crown shrinks to 0.64 and the man to 0.819 of full size.
        LeanTween.moveLocalY(CrownImage.gameObject, 478.8f, 0.7f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(ShiningGroup, 460, 0.45f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(ManImage.gameObject, 75f, 0.25f).setEase(LeanTweenType.easeOutSine);
        LeanTween.scale(CrownImage.gameObject, Vector3.one * 0.64f, 0.45f).setEase(LeanTweenType.easeOutSine);
        LeanTween.scale(ManImage.gameObject, Vector3.one * 0.819f, 0.45f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(0.5f);

        // The titles pop in 0.2 s apart, each growing from its reset zero scale.
        LeanTween.scale(EndingPingText.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(0.2f);
        LeanTween.scale(EndingPongText.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(0.2f);
        LeanTween.scale(EndingKingText.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(1.3f);

        // It is started by name so that ResetOnLeaveScene can stop it by the same name.
        StartCoroutine("ManDancingAnim");
        LeanTween.alpha(HomeBtnImage.rectTransform, 1, 0.5f);
        LeanTween.alpha(UploadBtnImage.rectTransform, 1, 0.5f);
        LeanTween.alpha(HomeBtnShadowImage.rectTransform, 1, 0.5f);
        LeanTween.alpha(UploadBtnShadowImage.rectTransform, 1, 0.5f);
        yield return new WaitForSeconds(0.35f);
        // Raycasts switch on 0.35 s into the 0.5 s fade, so taps register only after the buttons
        // are partly visible.
        HomeBtnImage.raycastTarget = true;
        UploadBtnImage.raycastTarget = true;
    }

    /// <summary>
    /// Each pass tweens 100 degrees further on z from the current angle over 3 s, which matches the
    /// wait, so the rotation never pauses and one full turn takes 10.8 s.
    /// </summary>
    IEnumerator ShinesRotate()
    {
        while (true)
        {
            LeanTween.rotateLocal(ShiningGroup, ShiningGroup.transform.localEulerAngles + new Vector3(0, 0, 100), 3f);
            yield return new WaitForSeconds(3f);
        }
    }

    /// <summary>
    /// The static man and crown give way to three dance images, and only one is enabled at a time.
    /// Each sequence plays twice at 0.095 s a frame, so a 10-sprite sequence lasts 1.9 s, and the
    /// cycle repeats until it is stopped.
    /// </summary>
    IEnumerator ManDancingAnim()
    {
        yield return new WaitForSeconds(1f);

        ManImage.enabled = false;
        CrownImage.enabled = false;
        Dance1Image.enabled = true;
        while (true)
        {
            Dance1Image.enabled = true;
            Dance2Image.enabled = false;
            Dance3Image.enabled = false;
            for (int i = 0; i < Dance1Sequence.Length; i++)
            {
                Dance1Image.sprite = Dance1Sequence[i];
                yield return new WaitForSeconds(0.095f);
            }
            for (int i = 0; i < Dance1Sequence.Length; i++)
            {
                Dance1Image.sprite = Dance1Sequence[i];
                yield return new WaitForSeconds(0.095f);
            }

            Dance1Image.enabled = false;
            Dance2Image.enabled = true;
            Dance3Image.enabled = false;
            for (int i = 0; i < Dance2Sequence.Length; i++)
            {
                Dance2Image.sprite = Dance2Sequence[i];
                yield return new WaitForSeconds(0.095f);
            }
            for (int i = 0; i < Dance2Sequence.Length; i++)
            {
                Dance2Image.sprite = Dance2Sequence[i];
                yield return new WaitForSeconds(0.095f);
            }

            Dance1Image.enabled = false;
            Dance2Image.enabled = false;
            Dance3Image.enabled = true;
            for (int i = 0; i < Dance3Sequence.Length; i++)
            {
                Dance3Image.sprite = Dance3Sequence[i];
                yield return new WaitForSeconds(0.095f);
            }
            for (int i = 0; i < Dance3Sequence.Length; i++)
            {
                Dance3Image.sprite = Dance3Sequence[i];
                yield return new WaitForSeconds(0.095f);
            }
        }

    }

    /// <summary>
    /// Restores what EndingAnim tweens from: zero scales for the pop-ins, zero-alpha colors for the
    /// fades, the man below view, and buttons that ignore taps. Each dance sequence needs at least
    /// one sprite, because index 0 is read. Deactivating the GameObject also ends any coroutine
    /// still running on it.
    /// </summary>
    public void ResetOnLeaveScene()
    {
        StopCoroutine("ManDancingAnim");

        Dance3Image.sprite = Dance3Sequence[0];
        Dance1Image.sprite = Dance1Sequence[0];
        Dance2Image.sprite = Dance2Sequence[0];
        Dance3Image.enabled = false;
        Dance1Image.enabled = false;
        Dance2Image.enabled = false;

        BgImage.color = OGGameUtil.HexToColor("FFCB3900");
        CrownImage.rectTransform.localScale = Vector3.zero;

        // This is the first caption's spot; y 351 is applied only during the animation.
        EndingNowText.rectTransform.localPosition = new Vector3(0, -113, 0);
        EndingNowText.rectTransform.localScale = Vector3.zero;
        EndingNowText.color = OGGameUtil.HexToColor("161616FF");

        ShiningGroup.transform.localPosition = new Vector3(0, 40, 0);
        for (int i = 0; i < ShineImages.Length; i++)
            ShineImages[i].color = OGGameUtil.HexToColor("FFFFFF00");

        CrownImage.rectTransform.localPosition = new Vector3(0, 80, 0);
        CrownImage.rectTransform.localScale = Vector3.zero;
        CrownImage.color = Color.white;

        ManImage.rectTransform.localPosition = new Vector3(0, -2183, 0);
        ManImage.rectTransform.localScale = new Vector3(1, 1, 1);

        EndingPingText.rectTransform.localScale = Vector3.zero;
        EndingPongText.rectTransform.localScale = Vector3.zero;
        EndingKingText.rectTransform.localScale = Vector3.zero;

        HomeBtnImage.color = OGGameUtil.HexToColor("FFFFFF00");
        UploadBtnImage.color = OGGameUtil.HexToColor("FFFFFF00");
        HomeBtnShadowImage.color = OGGameUtil.HexToColor("FFFFFF00");
        UploadBtnShadowImage.color = OGGameUtil.HexToColor("FFFFFF00");
        HomeBtnImage.raycastTarget = false;
        UploadBtnImage.raycastTarget = false;

        // These are re-enabled because ManDancingAnim hid them.
        ManImage.enabled = true;
        CrownImage.enabled = true;
        gameObject.SetActive(false);

        return;
    }

    //버튼
    public void OnShareBtnClick()
    {
        // The message and link are fixed; the native helper does the sharing.
        TechMgr.NativeHelper.ShareGIFLink("Yessss!! I’m Ping Pong King!! Come Challenge Me Now~", "https://gph.is/2ImWK0B");
    }

    public void OnHomeBtnClick()
    {
        // These are turned off first, so repeat taps on either button do nothing while the scene
        // changes.
        HomeBtnImage.raycastTarget = false;
        UploadBtnImage.raycastTarget = false;

        Singleton<GameMgr>.Instance.Scenes.PopupAndShowScene<HomeScene>();
        FindObjectOfType<RivalModeScene>().SetViewActive(false);
    }

}
