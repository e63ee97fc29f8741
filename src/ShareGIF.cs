/*
 * Shows a share panel that slides in, loops an animated sprite sequence and reports the outcome.
 * SetShareGIF must run before ShowShareScene, which counts the showing and starts the loop once
 * the slide ends. The share and cancel buttons update counters in the saved game data and call
 * delegates that the owner assigns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShareGIF : MonoBehaviour
{
    public GameObject ShareGroup, RotateGroup;
    public Image BgImage, ShareImage, ShareBtnImage;
    public Sprite[] GIFSpriteSequence;
    public Text TitleText, BeggingText;

    private int GIFIndex;
    /// <summary>
    /// Cached yield object reused for every frame of the loop; SetShareGIF replaces it.
    /// </summary>
    private WaitForSeconds GIFFrameInterval = new WaitForSeconds(0.1f);

    public delegate void ShareComplete_Event();

    public ShareComplete_Event ShareComplete_Delegate;

    public delegate void CancelShare_Event();

    public CancelShare_Event CancelShare_Delegate;

    public void Init()
    {
    }

    public void ShowShareScene()
    {
        ++TechMgr.Datastore.GameDb.NumOfShareShow;
        LeanTween.moveLocalX(gameObject, 0f, 0.35f).setEase(LeanTweenType.easeOutQuint).setOnComplete(delegate
        {
            StartCoroutine("PlayGIF");
        });
    }

    public void SetShareGIF(string title, string beggingText, Sprite[] sequence, float interval, int gifIndex)
    {
        TitleText.text = title;
        BeggingText.text = beggingText;

        GIFSpriteSequence = sequence;
        // Reads element zero, so the sequence needs at least one sprite.
        ShareImage.sprite = sequence[0];
        GIFFrameInterval = new WaitForSeconds(interval);
        GIFIndex = gifIndex;
    }

    /// <summary>
    /// Cycles the frames forever at the set interval, until ResetOnLeaveScene stops it or the
    /// object is disabled.
    /// </summary>
    private IEnumerator PlayGIF()
    {
        while (true)
        {
            int index = 0;
            while (index < GIFSpriteSequence.Length)
            {
                ShareImage.sprite = GIFSpriteSequence[index];
                yield return GIFFrameInterval;
                index++;
            }
        }
    }

    public void OnShareBtnClick()
    {
        // The link shared depends on GIFIndex 1 to 4; other values share nothing but still update
        // the data below.
        if (this.GIFIndex == 1)
        {
            TechMgr.NativeHelper.ShareGIFLink("Yessss!! I’m Ping Pong King!! Come Challenge Me Now~", "https://gph.is/2rSOxGj");
        }
        else if (this.GIFIndex == 2)
        {
            TechMgr.NativeHelper.ShareGIFLink("Yessss!! I’m Ping Pong King!! Come Challenge Me Now~", "https://gph.is/2Iq2arH");
        }
        else if (this.GIFIndex == 3)
        {
            TechMgr.NativeHelper.ShareGIFLink("Yessss!! I’m Ping Pong King!! Come Challenge Me Now~", "https://gph.is/2IqXJwW");
        }
        else if (this.GIFIndex == 4)
        {
            TechMgr.NativeHelper.ShareGIFLink("Yessss!! I’m Ping Pong King!! Come Challenge Me Now~", "https://gph.is/2wRrHEL");
        }

        // GIFIndex is also the index into RivalMode_GifShare.
        TechMgr.Datastore.GameDb.RivalMode_GifShare[GIFIndex] = true;
        ++TechMgr.Datastore.GameDb.NumOfShareShare;
        ShareComplete_Delegate();
    }

    public void OnCancelBtnClick()
    {
        ++TechMgr.Datastore.GameDb.NumOfShareClose;
        CancelShare_Delegate();
    }

    public void ResetOnLeaveScene()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }
}
