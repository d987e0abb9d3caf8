/*
 * Moves and zooms the orthographic camera through coroutines, one of each kind at a time. move and
 * zoom stop any running coroutine of their kind before starting a new one, and each coroutine
 * clears its field when done. reset stops both and restores the position and size captured in
 * Awake.
 */
using UnityEngine;

public class MainCamera : Singleton<MainCamera>
{
    private new Camera camera;
    private Vector3 initialPosition = Vector3.zero;
    private float initialOrthographicSize;

    private Coroutine moveCoroutine;
    private Coroutine zoomCoroutine;

    protected MainCamera()
    {
    }


    public void Awake()
    {
        camera = GetComponent<Camera>();
        // Captured once so reset can return to the scene's starting view.
        initialOrthographicSize = camera.orthographicSize;
        initialPosition = transform.position;
    }


    public void reset()
    {
        if (null != moveCoroutine)
        {
            StopCoroutine(moveCoroutine);
            moveCoroutine = null;
        }

        if (null != zoomCoroutine)
        {
            StopCoroutine(zoomCoroutine);
            zoomCoroutine = null;
        }

        camera.orthographicSize = initialOrthographicSize;
        transform.position = initialPosition;
    }


    public void move(Vector3 to, float time)
    {
        if (null != moveCoroutine)
        {
            StopCoroutine(moveCoroutine);
            moveCoroutine = null;
        }

        moveCoroutine = StartCoroutine(_move(to, time));
    }

    /// <summary>
    /// With a time of 0 or less the loop never runs and the camera stays where it is.
    /// </summary>
    private System.Collections.IEnumerator _move(Vector3 to, float time)
    {
        float t = 0;
        while (t < time)
        {
            t += Time.deltaTime;
            // Lerps from the current position by a growing fraction, which eases out. A paused
            // frame (deltaTime 0) lerps by 0, so the camera stands still. Once t reaches time the
            // fraction is at least 1, so the last frame lands exactly on the target.
            transform.position = Vector3.Lerp(transform.position, to, 0 < Time.deltaTime ? t / time : 0);

            yield return null;
        }

        // Cleared so a later move or reset does not try to stop a finished coroutine.
        moveCoroutine = null;
    }


    public void zoom(float to, float time)
    {
        if (null != zoomCoroutine)
        {
            StopCoroutine(zoomCoroutine);
            zoomCoroutine = null;
        }

        zoomCoroutine = StartCoroutine(_zoom(to, time));
    }

    private System.Collections.IEnumerator _zoom(float to, float time)
    {
        float t = 0;
        while (t < time)
        {
            t += Time.deltaTime;
            // Same easing as _move: the fraction grows each frame and is at least 1 on the last
            // frame, so the size lands on the target.
            camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, to, 0 < Time.deltaTime ? t / time : 0);

            yield return null;
        }

        zoomCoroutine = null;
    }
}
