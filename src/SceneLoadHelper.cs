/*
 * Waits loadDelay seconds after the object starts, then loads targetScene by name.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoadHelper : MonoBehaviour 
{
    [SerializeField]
    private float loadDelay;

    [SerializeField]
    private string targetScene = string.Empty;

    public IEnumerator Start()
    {
        // WaitForSeconds uses scaled time, so a zero time scale stalls the load.
        yield return new WaitForSeconds(loadDelay);

        SceneManager.LoadScene(targetScene);
    }
}
