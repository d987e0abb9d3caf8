/*
 * Calls the GameManager singleton's game over whenever any collider enters this edge trigger.
 */
using UnityEngine;

[RequireComponent(typeof(EdgeCollider2D))]
public class GameOverHelper : MonoBehaviour 
{
    public void OnTriggerEnter2D()
    {
        Singleton<GameManager>.Instance.gameOver();
    }
}
