using UnityEngine;

/// <summary>
/// Gives the scene's one T. The reference is found again once its object is gone, as after a scene
/// change.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    protected Singleton()
    {
    }

    public static T Instance
    {
        get
        {
            if (null == instance)
            {
                instance = FindObjectOfType<T>();
            }

            return instance;
        }
    }
}
