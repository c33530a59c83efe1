using UnityEngine;

/// <summary>
///    Spinning tool, use for rotating 2d object.
///    To use this, attach it to the object that you want to rotate as a component.
/// </summary>
public class RotationObject : MonoBehaviour
{
    /// <summary>Public variable for spinspeed, you can manipulate 
    ///       this in the inspector to make it spin faster or slower</summary>

    public int spinSpeed = 10;

    void Start()
    {
    }
    void Update()
    {
        // The minus sign turns positive spinSpeed clockwise; deltaTime makes it degrees per
        // second, so 10 gives 10° each second at any frame rate.
        transform.Rotate(0, 0, -spinSpeed * Time.deltaTime);
    }
}
