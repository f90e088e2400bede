using DG.Tweening;
using UnityEngine;

/// <summary>
/// Sits on the pet model and names the anchors that hats and glasses are put on.
/// </summary>
public class PetDressControl : MonoBehaviour
{
    public Transform HatPos;
    public Transform GlassPos;
    public bool IsHasGlassPos;

    /// <summary>
    /// Sends the moves still running on the model and on its parent ("Parent") to their end, so a
    /// panel that opens starts from the pose those moves were heading for.
    /// </summary>
    public void SetTargetEnd()
    {
        transform.DOComplete();
        if (transform.parent != null)
        {
            transform.parent.DOComplete();
        }
    }
}
