/*
 * Moves its object, usually a camera, away from a fixed rest point by random offsets, and Update
 * pulls it back each frame. Awake keeps one instance reachable through Singleton, which other
 * scripts call to trigger shakes. Every public shake call first stores its intensity in maxOffset,
 * which _offset_camera reads. A later call therefore also changes the size of impulses from
 * coroutines that are still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShaker : MonoBehaviour
{
    #region variables

    public static CameraShaker Singleton { get; private set; }
    private float shake_return_speed = 5;
    private Vector3 defaultPos;
    private float maxOffset;

    #endregion

    void Start()
    {
        defaultPos = new Vector3(0, 0.75f, 0);
    }
    void Awake()
    {
        // A second instance destroys only this component, not its GameObject, and the first one
        // stays as Singleton.
        if (Singleton != null && Singleton != this)
        {
            Destroy(this);
            return;
        }

        Singleton = this;
    }
    
    void Update()
    {
        // Each frame closes deltaTime × speed of the remaining gap; at 60 fps and speed 5 that is
        // about 8%, so offsets fade out rather than snap back.
        transform.localPosition = Vector3.Lerp(transform.localPosition, defaultPos, Time.deltaTime * shake_return_speed);
    }

    #region Shake for amount with delay

    IEnumerator shakeForAmount(int impulseCount, float delay)
    {
        int i = 0;
        while (i < impulseCount)
        {
            _offset_camera();
            yield return new WaitForSeconds(delay);
            i++;
        }
    }
    #endregion
    #region Shake for time with delay

    IEnumerator shakeForTime(float duration, float delay)
    {
        float timeNow = 0;

        // timeNow adds up requested delays, not elapsed time, so duration 0.5 with delay 0.01
        // gives about 50 impulses however long each wait really lasts.
        while (duration > timeNow)
        {
            _offset_camera();
            timeNow += delay;
            yield return new WaitForSeconds(delay);
        }
    }
    #endregion

    #region Non IEnumerator functions

    public void ShakeOnce(float intensity)
    {
        maxOffset = intensity;
        _offset_camera();
    }
    public void Recoil(float intensity)
    {
        maxOffset = intensity;
        // x stays within ±half the intensity and y between half and the full intensity, so the
        // kick always goes up; intensity 0.5 gives y from 0.25 to 0.5.
        Vector3 shake_offset = new Vector3(Random.Range(-maxOffset / 2f, maxOffset / 2f), Random.Range(maxOffset / 2f, maxOffset), 0);
        transform.localPosition = defaultPos + shake_offset;
    }
    #endregion

    #region Functions with delay
    public void ShakeForAmount(float intensity, int impulses)
    {
        maxOffset = intensity;
        StartCoroutine(shakeForAmount(impulses, 0.01f));
    }
    public void ShakeForAmount(float intensity, int impulses, float impulseDelay)
    {
        maxOffset = intensity;
        StartCoroutine(shakeForAmount(impulses, impulseDelay));
    }
    public void ShakeForTime(float intensity, float duration)
    {
        maxOffset = intensity;
        StartCoroutine(shakeForTime(duration, 0.01f));
    }
    public void ShakeForTime(float intensity, float duration, float delay)
    {
        maxOffset = intensity;
        StartCoroutine(shakeForTime(duration, delay));
    }
    #endregion

    public void StopAllShaking()
    {
        // Update keeps easing the object back to rest after the coroutines stop.
        StopAllCoroutines();
    }
    public void SetShakeReturnSpeed(float speed)
    {
        shake_return_speed = speed;
    }

    private void _offset_camera() {
        Vector3 shake_offset = new Vector3(Random.Range(-maxOffset, maxOffset), Random.Range(-maxOffset, maxOffset), 0);
        transform.localPosition = defaultPos + shake_offset;
    }
}
