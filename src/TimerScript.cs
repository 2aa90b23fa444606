using UnityEngine;

/// <summary>
/// Hides obj_trans again a few seconds after it was shown.
/// </summary>
public class TimerScript : MonoBehaviour
{
    public GameObject obj_trans;
    public float timer = 3f;

    private float elapsed;

    void Update()
    {
        if (!obj_trans.activeSelf)
        {
            return;
        }

        elapsed += Time.deltaTime;
        if (elapsed >= timer)
        {
            elapsed = 0;
            obj_trans.SetActive(false);
        }
    }
}
