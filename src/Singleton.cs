/*
 * Base of the one-per-scene managers. Instance is the T found in the scene, else a new GameObject
 * named after T with T added. The found object is cached and looked up again once it has been
 * destroyed, so a fresh world gets a fresh instance.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return _instance;
        }
    }
}
