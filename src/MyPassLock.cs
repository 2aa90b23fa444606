using UnityEngine;

/// <summary>
/// Holds the password that GameCenter encrypts the saved values under.
/// </summary>
public class MyPassLock : MonoBehaviour
{
    public string passLock = "fnd96_plus9games";
}
