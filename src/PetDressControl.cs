using UnityEngine;

/// <summary>
/// The points on the pet where hats and glasses go.
/// </summary>
public class PetDressControl : MonoBehaviour {

    public Transform HatPos;
    public Transform GlassPos;
    public bool IsHasGlassPos;
}
