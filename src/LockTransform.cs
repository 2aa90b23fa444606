using UnityEngine;

/// <summary>
/// Runs in edit mode too, so the pinned values are enforced in the editor as well.
/// </summary>
[ExecuteInEditMode]
public class LockTransform : MonoBehaviour {

	public Transform target, target2;
	public Vector3 vecTarget;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if(target){
			target.eulerAngles = vecTarget;
		}

		if(target2){
			// Only x and y come from vecTarget; the z position is kept.
			target2.position = new Vector3(vecTarget.x, vecTarget.y, target2.position.z);
		}
	}
}
