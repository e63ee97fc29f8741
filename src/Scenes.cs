/*
 * Loads, shows, hides and destroys scene views built from prefabs named after each BaseScene
 * subclass under Prefabs/Scenes, parented to this object. GoToScene and the popup calls defer to
 * the end of the frame through coroutines. GoToScene then waits until the target exists and
 * destroys every other scene, while the popup calls leave other scenes in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scenes : MonoBehaviour
{
	public void Init() { }

    public void GoToScene<T>() where T : BaseScene
    {
        StartCoroutine(DisableAndGoToScene<T>());
    }

    IEnumerator DisableAndGoToScene<T>() where T : BaseScene
    {
        bool is_target_scene_shown = false;
       

        yield return new WaitForEndOfFrame();

        ShowScene<T>();

        // Polls each frame until an instance of T is found, then waits one more frame before
        // destroying the rest.
        while(!is_target_scene_shown)
        {   
            if(FindObjectOfType<T>() != null)
                is_target_scene_shown = true;

            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();

        DisableAllScenesExceptScene<T>();
    }
    
    public void PopupAndShowScene<T>() where T : BaseScene
    {
        StartCoroutine(WaitAndPopupScene<T>());
    }
    
    public void PopupAndHideScene<T>() where T : BaseScene
    {
        StartCoroutine(WaitPopupAnidHideSnene<T>());
    }

    IEnumerator WaitAndPopupScene<T>() where T : BaseScene
    {
        yield return new WaitForEndOfFrame();
        ShowScene<T>();
    }

    public void CloseScene<T>() where T : BaseScene
    {
        BaseScene scene = FindObjectOfType<T>();
        
        if(scene != null)
        {
            scene.SetViewActive(false);
            // The view is disabled first so its OnViewDisable hook runs before the object is
            // destroyed.
            Destroy(scene.gameObject);
        }
    }
    
    private void DisableAllScenes()
    {
        BaseScene[] scenes = FindObjectsOfType<BaseScene>();
        
        foreach(var scene in scenes)
        {
            Destroy(scene.gameObject);
        }

    }

    private void DisableAllScenesExceptScene<T>() where T : BaseScene
    {
        BaseScene[] scenes = FindObjectsOfType<BaseScene>();
        
        foreach(var scene in scenes)
        {
            // Scenes are matched by short type name, so any scene class with the same name is kept
            // as well.
            if(scene.GetType().Name == typeof(T).Name)
                continue;

            Destroy(scene.gameObject);
        }
    }

    private void ShowScene<T>() where T : BaseScene
    {
        BaseScene scene = FindObjectOfType<T>();

        if(scene == null)
        {
            // Instantiated with worldPositionStays false so it takes local placement under this
            // object; the object is renamed to drop the (Clone) suffix.
            GameObject targetScene = Instantiate(Resources.Load("Prefabs/Scenes/" + typeof(T).Name), transform, false) as GameObject;  

            targetScene.name = typeof(T).Name;

            targetScene.GetComponentInChildren<BaseScene>().SetViewActive(true);

            // Canvases are given Camera.main as their camera. The default search skips inactive
            // objects, so when no canvas is found the BaseScene's own canvas is set directly.
            if (targetScene.GetComponentInChildren<Canvas>() == null)
            {
                targetScene.GetComponentInChildren<BaseScene>().m_canvas.GetComponent<Canvas>().worldCamera = Camera.main;
            }
            else
            {
                foreach (var canvas in targetScene.GetComponentsInChildren<Canvas>())
                {
                    canvas.worldCamera = Camera.main;
                }
            }
        }
        else
            scene.SetViewActive(true);
    }

    IEnumerator WaitPopupAnidHideSnene<T>() where T : BaseScene
    {
        yield return new WaitForEndOfFrame();

        BaseScene scene = FindObjectOfType<T>();

        if (scene == null)
        {
            GameObject targetScene = Instantiate(Resources.Load("Prefabs/Scenes/" + typeof(T).Name), transform, false) as GameObject;

            targetScene.name = typeof(T).Name;

            // Created with its canvas off but without SetViewActive, so OnViewDisable does not run
            // on a fresh instance.
            targetScene.GetComponentInChildren<BaseScene>().m_canvas.SetActive(false);

            if (targetScene.GetComponentInChildren<Canvas>() == null)
            {
                targetScene.GetComponentInChildren<BaseScene>().m_canvas.GetComponent<Canvas>().worldCamera = Camera.main;
            }
            else
            {
                foreach (var canvas in targetScene.GetComponentsInChildren<Canvas>())
                {
                    canvas.worldCamera = Camera.main;
                }
            }
        }
        else
            scene.SetViewActive(false);
    }

    public void RestartScenes()
    {
        // Destroy takes effect at the end of the frame, so GameMgr reinitializes while the old
        // scenes still exist.
        DisableAllScenes();
        GameMgr.Instance.Init();
    }
}
