/*
 * Rotates the object about its local up axis at RotationSpeed degrees per second.
 */
using UnityEngine;
public class spin : MonoBehaviour {
    [Range(0, 1000)]
    public float RotationSpeed;
    void Start()
    {
    }

    void Update()
    {
        transform.Rotate(Vector3.up * Time.deltaTime * RotationSpeed);
    }
}
