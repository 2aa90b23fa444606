/*
 * Chooses the first scene to load after GameCenter.SetupEncryptValue has run. It loads
 * fastLevelLoadID while the stored "tut" value is 0 or missing, and otherwise loads the next scene
 * in build order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FastStartScript : MonoBehaviour
{
    public int fastLevelLoadID;
    void Start()
    {
        GameCenter.SetupEncryptValue();
        // A missing key reads as 0, so a first run loads fastLevelLoadID.
        int fastStart = PlayerPrefs.GetInt("tut", 0);
        if (fastStart == 0)
            SceneManager.LoadSceneAsync(fastLevelLoadID, LoadSceneMode.Single);
        else
            SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex + 1, LoadSceneMode.Single);
    }
}
