using UnityEngine;

/// <summary>
/// Turns its object toward target every frame.
/// </summary>
public class LookAtTarget : MonoBehaviour
{
    public Transform target;

    void Update()
    {
        if (target != null)
        {
            transform.LookAt(target);
        }
    }
}
