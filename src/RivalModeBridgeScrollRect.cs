/*
 * Extends ScrollRect so that starting a drag sets a user-scrolled flag in the shared datastore,
 * while ending one hides the content's Image, then after 0.1 s halts inertia, notifies Bridge and
 * shows the Image again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RivalModeBridgeScrollRect : ScrollRect
{
    public RivalModeBridge Bridge;
    public GameObject Obj;

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        content.GetComponent<Image>().enabled = false;
        StartCoroutine("EndDragAnim");
    }

    public IEnumerator EndDragAnim()
    {
        // The content keeps coasting for this 0.1 s before StopMovement freezes it.
        yield return new WaitForSeconds(0.1f);
        StopMovement();
        Bridge.OnEndDrag();
        content.GetComponent<Image>().enabled = true;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        TechMgr.Datastore.GameDb.IsBridgeScrolledByUser = true;
    }
}
