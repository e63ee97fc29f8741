/*
 * Small code-driven animations. Shake jitters a target's local position by up to strength for
 * duration seconds, then puts it back where it was.
 */
using System.Collections;
using UnityEngine;

public class OGAnimation : Singleton<OGAnimation>
{
    public void Shake(GameObject target, float duration, float strength)
    {
        StartCoroutine(ShakeCoroutine(target.transform, duration, strength));
    }

    private IEnumerator ShakeCoroutine(Transform target, float duration, float strength)
    {
        Vector3 origin = target.localPosition;
        float elapsed = 0f;
        while (elapsed < duration)
        {
            target.localPosition = origin + new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), 0f);
            yield return null;
            elapsed += Time.deltaTime;
        }
        target.localPosition = origin;
    }
}
