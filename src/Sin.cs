/*
 * Bobs the object along local Z around its starting z.
 */
using UnityEngine;

public class Sin : MonoBehaviour
{
    [SerializeField] private float frequency = 1f;
    [SerializeField] private float amplitude = .1f;
    
    private float baseline;

    private void Awake()
    {
        baseline = transform.localPosition.z;
    }

    void FixedUpdate()
    {
        // Time is divided by frequency, so a larger value slows the motion: a value of 1 gives a
        // period of about 6.28 s, swinging ±0.1.
        float newZ = baseline + Mathf.Sin(Time.time / frequency) * amplitude;
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, newZ);
    }
}
