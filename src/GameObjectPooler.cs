using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of a prefab and hands one out on request, making another when all are in
/// use.
/// </summary>
public class GameObjectPooler : MonoBehaviour
{
    [SerializeField] private GameObject pooledObject;
    [SerializeField] private int pooledAmount;

    private List<GameObject> pooledObjects = new List<GameObject>();

    public void Awake()
    {
        for (int i = 0; i < pooledAmount; ++i)
        {
            createPooledObject();
        }
    }

    public GameObject getPooledObject()
    {
        foreach (GameObject pooled in pooledObjects)
        {
            if (false == pooled.activeSelf)
            {
                return pooled;
            }
        }

        return createPooledObject();
    }

    private GameObject createPooledObject()
    {
        GameObject pooled = Instantiate(pooledObject);
        pooled.SetActive(false);
        pooledObjects.Add(pooled);
        return pooled;
    }
}
