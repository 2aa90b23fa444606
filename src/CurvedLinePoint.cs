/*
 * Marks one control point of a curved line. In the editor it draws the point as a colored sphere,
 * and while the point is selected it calls Update on a CurvedLineRenderer found on its parent.
 */
using UnityEngine;

public class CurvedLinePoint : MonoBehaviour {
	[HideInInspector]
	public bool showGizmo = true;
	[HideInInspector]
	public float gizmoSize = .1f;					// Size of the gizmo
	[HideInInspector]
	public Color gizmoColor = new Color(1, 0, 0, 0.5f);		// Color of the gizmo

	void OnDrawGizmos () {
		if(showGizmo) {
			Gizmos.color = gizmoColor;
			Gizmos.DrawSphere(this.transform.position, gizmoSize);
		}

	}

	void OnDrawGizmosSelected() {
		// The call to Update happens only when the parent carries a CurvedLineRenderer.
		CurvedLineRenderer parent = this.transform.parent.GetComponent<CurvedLineRenderer>();
		if(parent != null) {
			parent.Update();
		}
	}
}
