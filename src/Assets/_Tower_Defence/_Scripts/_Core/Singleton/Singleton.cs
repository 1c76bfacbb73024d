/*
 * Each subclass's Awake stores itself in the static instance field, and a later Awake replaces it.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    public static T instance;

    public virtual void Awake()
    {
        instance = (T)this;
    }

}
