/*
 * Smooths a polyline by fitting one AnimationCurve to each axis, with key times 0, 1, 2 and so on
 * that match the point indices. It keeps every input point. Between each pair of neighbours it
 * adds points sampled evenly in time along the curves, and the number of added points depends on
 * the distance between the two points divided by segmentSize.
 */
using UnityEngine;
using System.Collections.Generic;


public class LineSmoother : MonoBehaviour {

	public static Vector3[] SmoothLine(Vector3[] inputPoints, float segmentSize) {

		// Create collections
		AnimationCurve curveX = new AnimationCurve();
		AnimationCurve curveY = new AnimationCurve();
		AnimationCurve curveZ = new AnimationCurve();

		//// Create Keys
		Keyframe[] k_X = new Keyframe[inputPoints.Length];
		Keyframe[] k_Y = new Keyframe[inputPoints.Length];
		Keyframe[] k_Z = new Keyframe[inputPoints.Length];
		for(int i = 0; i < inputPoints.Length; ++i)
		{
			k_X[i] = new Keyframe(i, inputPoints[i].x);
			k_Y[i] = new Keyframe(i, inputPoints[i].y);
			k_Z[i] = new Keyframe(i, inputPoints[i].z);
		}
		curveX.keys = k_X;
		curveY.keys = k_Y;
		curveZ.keys = k_Z;

		// Set Tangents - smooth _ linear are the options
		for(int i=0; i<inputPoints.Length; ++i)
		{
			// A weight of 0 smooths the tangent at every key, so each curve passes through the
			// points without sharp corners.
			curveX.SmoothTangents(i, 0f);
			curveY.SmoothTangents(i, 0f);
			curveZ.SmoothTangents(i, 0f);
		}

		// Sample the Curve
		List<Vector3> outputVector3sList = new List<Vector3>();
		for(int i = 0; i < inputPoints.Length; ++i)
		{
			outputVector3sList.Add(inputPoints[i]);

			// Check to see if we are not on the last point
			if(i+1 < inputPoints.Length)
			{
				float dist = Vector3.Distance(inputPoints[i], inputPoints[i+1]);
				// The count is truncated, so pairs less than two segment sizes apart get no added
				// points.
				int numberOfSegmentsBetweenPts = (int)(dist/segmentSize);

				// Iterate segments
				for(int segment = 1; segment < numberOfSegmentsBetweenPts; ++segment)
				{
					// With points 1 unit apart and a segment size of 0.25 there are 4 segments, so
					// the loop adds samples at times i+0.25, i+0.5 and i+0.75.
					float inBetweenTime = (float)segment/(float)numberOfSegmentsBetweenPts + i;
					Vector3 newPoint = new Vector3( curveX.Evaluate(inBetweenTime) , curveY.Evaluate(inBetweenTime), curveZ.Evaluate(inBetweenTime) );
					outputVector3sList.Add(newPoint);
				}
			}

		}
		// An empty input gives an empty array, and a single point is returned alone.
		return outputVector3sList.ToArray();
	}

}
