using UnityEngine;
using System.Collections;

/// <summary>
/// Instance finds the scene's T, or creates one on a new GameObject.
/// </summary>
public class SingeltonBase<T> : MonoBehaviour where T : MonoBehaviour {
    static T instance;

    public static T Instance {
        get {
            if (!instance) {
                instance = FindObjectOfType<T>();
                if (!instance)
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }
}
