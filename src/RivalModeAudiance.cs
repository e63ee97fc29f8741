/*
 * Shows and animates crowd figures for rival mode. Three groups, A, B and C, each have three Image
 * slots and one shared sprite sequence. SetUpPattern hides all nine images, then for a chosen
 * layout enables some, places them off-screen at y -1805, sizes them and tweens them up into view.
 * Show does this and starts one flipbook coroutine per group. Pause holds every flipbook on its
 * current frame, and Hide tweens all nine images back down to -1805, deactivating the object when
 * the last tween ends. The shown layouts use only the first and second slot of each group.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// 對戰模式觀眾群
/// </summary>
public class RivalModeAudiance : MonoBehaviour {
  public enum Pattern
  {
    Common,
    Middle,
    Galaxy,
    VeryGalaxy
  }

  public GameObject AudianceGroup;

  /// <summary>
  /// Frames for group A, played in order on all three A slots at once; an empty array leaves their
  /// sprite as it is.
  /// </summary>
  public Sprite[] AudianceASeq;
  public Image AudianceA_1Image;
  public Image AudianceA_2Image;
  public Image AudianceA_3Image;

  public Sprite[] AudianceBSeq;
  public Image AudianceB_1Image;
  public Image AudianceB_2Image;
  public Image AudianceB_3Image;

  public Sprite[] AudianceCSeq;
  public Image AudianceC_1Image;
  public Image AudianceC_2Image;
  public Image AudianceC_3Image;

  /// <summary>
  /// 遊戲是否暫停中(不是暫停選單的暫停, 指Disable所有球動作的暫停)
  /// </summary>
  private bool isGamePause = false;

  /// <summary>
  /// Reused for each paused frame instead of allocating a new wait object every frame.
  /// </summary>
  private WaitForEndOfFrame oneFrameDelay = new WaitForEndOfFrame();

  /// <summary>
  /// Disabling all nine first means a layout only shows the images it enables, whatever the
  /// previous layout was.
  /// </summary>
  public void SetUpPattern(Pattern pattern)
  {
    AudianceA_1Image.enabled = false;
    AudianceA_2Image.enabled = false;
    AudianceA_3Image.enabled = false;

    AudianceB_1Image.enabled = false;
    AudianceB_2Image.enabled = false;
    AudianceB_3Image.enabled = false;

    AudianceC_1Image.enabled = false;
    AudianceC_2Image.enabled = false;
    AudianceC_3Image.enabled = false;

    switch (pattern)
    {
      // Three figures side by side at x -317, 0 and 312, rising in 0.3 s from -1805 to -1079,
      // -1000 and -1030; their rotations are zeroed here.
      case Pattern.Common:
        AudianceA_1Image.enabled = true;
        AudianceB_1Image.enabled = true;
        AudianceC_1Image.enabled = true;

        AudianceA_1Image.rectTransform.localPosition = new Vector3(-317, -1805, 0);
        AudianceB_1Image.rectTransform.localPosition = new Vector3(0, -1805, 0);
        AudianceC_1Image.rectTransform.localPosition = new Vector3(312, -1805, 0);

        AudianceA_1Image.color = Color.white;
        AudianceB_1Image.color = Color.white;
        AudianceC_1Image.color = Color.white;

        AudianceA_1Image.rectTransform.sizeDelta = new Vector2(387.8f, 755.2f);
        AudianceB_1Image.rectTransform.sizeDelta = new Vector2(370.5f, 817);
        AudianceC_1Image.rectTransform.sizeDelta = new Vector2(467.7f, 811.8f);

        AudianceA_1Image.rectTransform.eulerAngles = new Vector3(0, 0, 0);
        AudianceB_1Image.rectTransform.eulerAngles = new Vector3(0, 0, 0);
        AudianceC_1Image.rectTransform.eulerAngles = new Vector3(0, 0, 0);

        LeanTween.moveLocalY(AudianceA_1Image.gameObject, -1079, 0.3f).setEase(LeanTweenType.easeOutBack);
        LeanTween.moveLocalY(AudianceB_1Image.gameObject, -1000, 0.30f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(AudianceC_1Image.gameObject, -1030, 0.30f).setEase(LeanTweenType.easeOutBack);

        break;
      // Six smaller figures spread from x -590 to 575; only A_1 and C_2 get a tilt, and the other
      // four keep whatever rotation they already had.
      case Pattern.Middle:
        AudianceA_1Image.enabled = true;
        AudianceB_1Image.enabled = true;
        AudianceC_1Image.enabled = true;
        AudianceA_2Image.enabled = true;
        AudianceB_2Image.enabled = true;
        AudianceC_2Image.enabled = true;

        AudianceA_1Image.color = Color.white;
        AudianceB_1Image.color = Color.white;
        AudianceC_1Image.color = Color.white;
        AudianceA_2Image.color = Color.white;
        AudianceB_2Image.color = Color.white;
        AudianceC_2Image.color = Color.white;

        AudianceA_1Image.rectTransform.localPosition = new Vector3(-590, -1805, 0);
        AudianceB_1Image.rectTransform.localPosition = new Vector3(-337, -1805, 0);
        AudianceC_1Image.rectTransform.localPosition = new Vector3(-66, -1805, 0);
        AudianceA_2Image.rectTransform.localPosition = new Vector3(106.80f, -1805, 0);
        AudianceB_2Image.rectTransform.localPosition = new Vector3(293, -1805, 0);
        AudianceC_2Image.rectTransform.localPosition = new Vector3(575, -1805, 0);

        AudianceA_1Image.rectTransform.sizeDelta = new Vector2(334.93f, 652.2f);
        AudianceB_1Image.rectTransform.sizeDelta = new Vector2(319.5f, 704.5f);
        AudianceC_1Image.rectTransform.sizeDelta = new Vector2(373.6f, 648.4f);
        AudianceA_2Image.rectTransform.sizeDelta = new Vector2(334.93f, 652.2f);
        AudianceB_2Image.rectTransform.sizeDelta = new Vector2(319.5f, 704.5f);
        AudianceC_2Image.rectTransform.sizeDelta = new Vector2(373.6f, 648.4f);

        AudianceA_1Image.transform.eulerAngles = new Vector3(0, 0, -15.5f);
        AudianceC_2Image.transform.eulerAngles = new Vector3(0, 0, 21.0f);

        AudianceA_1Image.color = Color.white;
        AudianceB_1Image.color = Color.white;
        AudianceC_1Image.color = Color.white;

        LeanTween.moveLocalY(AudianceA_1Image.gameObject, -997, 0.5f).setEase(LeanTweenType.easeOutBack);
        LeanTween.moveLocalY(AudianceC_1Image.gameObject, -1079.4f, 0.4f).setEase(LeanTweenType.easeOutBack);
        LeanTween.moveLocalY(AudianceB_2Image.gameObject, -1010, 0.4f).setEase(LeanTweenType.easeOutSine);
        // The second wave of three starts 0.2 s later, so the crowd pops up staggered rather than
        // all at once.
        LeanTween.delayedCall(0.2f, ()=>{
          LeanTween.moveLocalY(AudianceB_1Image.gameObject, -1010f, 0.30f).setEase(LeanTweenType.easeOutSine);
          LeanTween.moveLocalY(AudianceA_2Image.gameObject, -1079.4f, 0.50f).setEase(LeanTweenType.easeOutBack);
          LeanTween.moveLocalY(AudianceC_2Image.gameObject, -997, 0.3f).setEase(LeanTweenType.easeOutBack);
        });
        break;
      // These layouts only leave every image disabled.
      case Pattern.Galaxy:
        break;
      case Pattern.VeryGalaxy:
        break;
    }
  }

  /// <summary>
  /// Each group's coroutine is started by name and runs until it is stopped or the object
  /// deactivates.
  /// </summary>
  public void Show(Pattern pattern)
  {
    SetUpPattern(pattern);

    StartCoroutine("Audiance1Anim");
    StartCoroutine("Audiance2Anim");
    StartCoroutine("Audiance3Anim");
  }

  public void Hide()
  {
    // All nine images move down, enabled or not, so the end state is the same whatever layout was
    // shown.
    LeanTween.moveLocalY(AudianceA_1Image.gameObject, -1805, 0.25f).setEase(LeanTweenType.easeInBack);
    LeanTween.moveLocalY(AudianceA_2Image.gameObject, -1805, 0.25f).setEase(LeanTweenType.easeInBack);
    LeanTween.moveLocalY(AudianceA_3Image.gameObject, -1805, 0.25f).setEase(LeanTweenType.easeInBack);

    LeanTween.moveLocalY(AudianceB_1Image.gameObject, -1805, 0.25f).setEase(LeanTweenType.easeInBack);
    LeanTween.moveLocalY(AudianceB_2Image.gameObject, -1805, 0.25f).setEase(LeanTweenType.easeInBack);
    LeanTween.moveLocalY(AudianceB_3Image.gameObject, -1805, 0.25f).setEase(LeanTweenType.easeInBack);

    LeanTween.moveLocalY(AudianceC_1Image.gameObject, -1805, 0.25f).setEase(LeanTweenType.easeInBack);
    LeanTween.moveLocalY(AudianceC_2Image.gameObject, -1805, 0.25f).setEase(LeanTweenType.easeInBack);
    // Deactivating the object also stops the flipbook coroutines; C_3 finishes with the others
    // because every tween here takes 0.25 s.
    LeanTween.moveLocalY(AudianceC_3Image.gameObject, -1805, 0.25f).setEase(LeanTweenType.easeInBack).setOnComplete(()=>{
      gameObject.SetActive(false);
    });
  }



  IEnumerator Audiance1Anim()
  {
    // With no frames the inner loop never runs, and the outer loop would spin forever without
    // yielding, so the coroutine exits instead.
    if (AudianceASeq.Length == 0)
      yield break;

    while (true)
    {
      int index = 0;

      // Each frame shows for 0.04 s, so a 10-sprite sequence loops every 0.4 s before the index
      // resets to 0.
      while (index < AudianceASeq.Length)
      {
        AudianceA_1Image.sprite = AudianceASeq[index];
        AudianceA_2Image.sprite = AudianceASeq[index];
        AudianceA_3Image.sprite = AudianceASeq[index];

        yield return new WaitForSeconds(0.04f);

        // While paused the index does not advance, so the figures hold the frame already shown
        // until Pause(false).
        while (isGamePause)
        {
          yield return oneFrameDelay;
        }

        index++;
      }
    }
  }

  /// <summary>
  /// Same flipbook as Audiance1Anim, applied to group B.
  /// </summary>
  IEnumerator Audiance2Anim()
  {
    if (AudianceBSeq.Length == 0)
      yield break;

    while (true)
    {
      int index = 0;

      while (index < AudianceBSeq.Length)
      {
        AudianceB_1Image.sprite = AudianceBSeq[index];
        AudianceB_2Image.sprite = AudianceBSeq[index];
        AudianceB_3Image.sprite = AudianceBSeq[index];

        yield return new WaitForSeconds(0.04f);

        while (isGamePause)
        {
          yield return oneFrameDelay;
        }

        index++;
      }
    }
  }

  /// <summary>
  /// Same flipbook, applied to group C.
  /// </summary>
  IEnumerator Audiance3Anim()
  {
    if (AudianceCSeq.Length == 0)
      yield break;

    while (true)
    {
      int index = 0;

      while (index < AudianceCSeq.Length)
      {
        AudianceC_1Image.sprite = AudianceCSeq[index];
        AudianceC_2Image.sprite = AudianceCSeq[index];
        AudianceC_3Image.sprite = AudianceCSeq[index];

        yield return new WaitForSeconds(0.04f);

        while (isGamePause)
        {
          yield return oneFrameDelay;
        }

        index++;
      }
    }
  }

  /// <summary>
  /// Affects only the flipbooks; tweens already started by SetUpPattern or Hide keep moving.
  /// </summary>
  public void Pause(bool isPause)
  {
    isGamePause = isPause;
  }
}
