using UnityEngine;

/// <summary>
/// A pooled challenge point that flies from a letter cell to the score bar. Its arrival plays the
/// hit sound and lets the score bar fill.
/// </summary>
public class MoveEffect : MonoBehaviour
{
    public float speed = 45f;

    private Transform target;
    private float moveSpeed;
    private bool moving;

    public void PositionSetup(Vector3 startPosition, Transform targetPoint, float add_speed)
    {
        transform.position = startPosition;
        target = targetPoint;
        moveSpeed = speed + add_speed;
        moving = true;
    }

    void Update()
    {
        if (!moving)
        {
            return;
        }

        transform.position = Vector3.MoveTowards(transform.position, target.position, moveSpeed * Time.deltaTime);
        if (Vector3.Distance(transform.position, target.position) < 0.01f)
        {
            moving = false;
            GameManager._interface.HitPoint_Event();
            GameManager._interface.startUpdateProgress = true;
            gameObject.SetActive(false);
        }
    }
}
