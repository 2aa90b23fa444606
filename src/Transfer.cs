using UnityEngine;

/// <summary>
/// Sits on a letter tile's collider and points at the tile it belongs to.
/// </summary>
public class Transfer : MonoBehaviour
{
    public GameObject trans_root;
}
