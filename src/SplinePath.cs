/*
 * Builds a smooth path through the world positions of this object's children and lets other code
 * sample it by fraction or by distance. Child positions are cached, scaled on x and z by
 * generateSpline, and then loaded as keys on per-axis curves spaced evenly from 0 to 1. These
 * curves are smoothed and resampled into curves keyed by accumulated distance. Sampled points
 * always take their y from GameController.playFieldHeight, and drawGizmo rebuilds the curves
 * itself before drawing.
 */
using UnityEngine;
using System.Collections.Generic;

using Ellavex;

public class SplinePath : MonoBehaviour 
{
	//	curving options
	public float smoothNess;

	/// <summary>
	/// Child positions taken by cachePoints. generateSpline scales from these rather than from the
	/// children's current positions.
	/// </summary>
	List<Vector3> originalPoints = new List<Vector3>();
	Vector3 pos = new Vector3 ();

	/// <summary>
	/// Total length of the sampled path, summed from straight segments between samples;
	/// pointOnCurveAtLerp multiplies by it.
	/// </summary>
	public float curveLength;

	bool firstRun = true;

	public void cachePoints()
	{
		// Outside the editor only the first call reads the children; in the editor every call
		// reads them again.
		if (firstRun || Application.isEditor)
		{
			originalPoints = new List<Vector3> ();

			for (int i = 0; i < transform.childCount; i++)
			{
				originalPoints.Add (transform.GetChild (i).position);
			}

			firstRun = false;
		}
	}

	public void generateSpline(float widthFactor, float heightFactor)
	{
		cachePoints ();
	
		int numberOfPoints = originalPoints.Count;

		// Only the cached count is used below, so children added after caching are not scaled.
		if (numberOfPoints != transform.childCount)
		{
			MDebug.LogError ("Bad transform count in this spline");
		}

		for (int i = 0; i < numberOfPoints; i++)
		{
			pos = originalPoints[i];

			// Scaling is about the world origin. With widthFactor 2, a point at x 3 moves to x 6,
			// and y is left unchanged.
			pos.x *= widthFactor;
			pos.z *= heightFactor;

			transform.GetChild(i).position = pos;
		}

		// Keys must be loaded first, so that SmoothCurve's MoveKey calls find one key per point.
		LoadCurve ();
		SmoothCurve ();
	}

	public void drawGizmo()
	{
		//	nothing to draw without points
		if(transform.childCount == 0)
		{
			return;
		}

		//	pre-cache in case were in the editor
		cachePoints ();

		//	calculate common points
		LoadCurve ();
		SmoothCurve ();

		smoothedPoints.Clear ();


		// Steps of 0.005 give roughly 200 segments for the drawn line.
		for (float t = 0; t <= 1; t += 0.005f)
		{
			Vector3 bla = pointOnCurveAtLerp (t);
			smoothedPoints.Add (bla);
		}

		GizmoExtensions.DrawLineArray (smoothedPoints);


		Quaternion rotation = Quaternion.identity;


		// Places eight direction triangles, at t = 0, 0.133 and so on up to 0.933, each pointing
		// from its sample toward the point 0.01 further along.
		for (float t = 0; t < 1;t += 0.13333334f)
		{
			Vector3 bla = pointOnCurveAtLerp (t);
			Vector3 bla2 = pointOnCurveAtLerp (t + 0.01f);

			rotation.SetLookRotation (bla2 - bla);
			GizmoExtensions.DrawTriangle(bla, rotation, 0.5f);
		}

		//	draw start / end points
		Gizmos.DrawCube (transform.GetChild(0).position, Vector3.one * 0.5f);
		Gizmos.DrawCube (transform.GetChild (transform.childCount - 1).position, Vector3.one * 0.5f);

		//	draw spline points
		for (int i = 0; i < transform.childCount; i++)
		{
			GizmoExtensions.DrawCross(transform.GetChild (i).position, 0.5f);
		}
	}

	public void placeOnCurve(Transform theItem, float lerp)
	{
		theItem.position = pointOnCurveAtLerp (lerp);


	}

	public Vector3 startOfCurve()
	{
		return pointOnCurveAtDistance(0);
	}

	public Vector3 pointOnCurveAtLerp (float lerp)
	{
		// lerp 0 gives the start and 1 the end. For example, with curveLength 20, a lerp of 0.25
		// samples the point 5 units along.
		return pointOnCurveAtDistance (lerp * curveLength);
	}

	public Vector3 pointOnCurveAtDistance (float distance)
	{
		// y is taken from playFieldHeight, so every returned point lies at that height whatever
		// the children's heights are.
		return new Vector3 (resultantXCurve.Evaluate (distance), GameController.playFieldHeight, resultantZCurve.Evaluate (distance));
	}

	public string keypointString()
	{
		string returnString = string.Empty;

		for (int i = 0; i < transform.childCount; i++)
		{
			pos = transform.GetChild (i).position;

			if(i != 0)
				returnString += "\t";
			// Points are joined by a tab and coordinates by commas. For example, children at
			// (1,0,2) and (3,0,4) give 1,0,2, then a tab, then 3,0,4.
			returnString += pos.x.ToString() + "," + pos.y.ToString() + "," + pos.z.ToString();
		}

		return returnString;
	}

	/// <summary>
	/// Number of evenly spaced samples used for the distance-keyed curves. The spacing is
	/// 1/(samples-1), so 100 gives steps of about 0.0101.
	/// </summary>
	public int samples = 100;

	/// <summary>
	/// Per-axis curves keyed by fraction 0 to 1, one key per control point.
	/// </summary>
	private AnimationCurve xCurve = new AnimationCurve();
	private AnimationCurve yCurve = new AnimationCurve();
	private AnimationCurve zCurve = new AnimationCurve();
	/// <summary>
	/// Per-axis curves keyed by distance travelled. SmoothCurve fills them and
	/// pointOnCurveAtDistance reads them.
	/// </summary>
	private AnimationCurve resultantXCurve = new AnimationCurve();
	private AnimationCurve resultantYCurve = new AnimationCurve();
	private AnimationCurve resultantZCurve = new AnimationCurve();

	void LoadCurve()
	{
		if (transform.childCount == 0)
		{
			return;
		}
		if (originalPoints.Count == 0)
		{
			return;
		}
		
		xCurve = new AnimationCurve();
		yCurve = new AnimationCurve();
		zCurve = new AnimationCurve();
		
		float animationNodeTime = 0;
		// Keys are spaced evenly whatever the gaps between points are: with 5 points they sit at
		// 0, 0.25, 0.5, 0.75 and 1. Values come from the current child positions, not from the
		// cache.
		float animationNodeTimeDelta = 1.0f / ((float)originalPoints.Count - 1);
		
		for (int i = 0; i < originalPoints.Count; i++)
		{
			Vector3 point = transform.GetChild(i).position;

			xCurve.AddKey(animationNodeTime, point.x);
			yCurve.AddKey(animationNodeTime, point.y);
			zCurve.AddKey(animationNodeTime, point.z);

			animationNodeTime += animationNodeTimeDelta;
		}
	}
	
	void SmoothCurve()
	{
		if (transform.childCount == 0)
		{
			return;
		}
		if (originalPoints.Count == 0)
		{
			return;
		}
		// Loads keys when the curves are empty, so that MoveKey has indices to move.
		if (xCurve.length < 1)
		{
			LoadCurve();
		}
		
		float animationNodeTime = 0;
		float animationNodeTimeDelta = 1.0f / ((float)originalPoints.Count - 1);

		for (int i = 0; i < originalPoints.Count; i++)
		{
			Vector3 point = transform.GetChild(i).position;

			// Replaces key i with the point's current position and then smooths that key's
			// tangents by smoothNess, so the curve bends through each point instead of turning
			// sharply.
			xCurve.MoveKey(i, new Keyframe(animationNodeTime, point.x));
			xCurve.SmoothTangents(i, smoothNess);
			
			yCurve.MoveKey(i, new Keyframe(animationNodeTime, point.y));
			yCurve.SmoothTangents(i, smoothNess);
			
			zCurve.MoveKey(i, new Keyframe(animationNodeTime, point.z));
			zCurve.SmoothTangents(i, smoothNess);
			
			animationNodeTime += animationNodeTimeDelta;

		}

		resultantXCurve = new AnimationCurve();
		resultantYCurve = new AnimationCurve();
		resultantZCurve = new AnimationCurve();

		//	now, run through and add more samples to get a smoothed out curve
		int numberOfSamples = samples;
		animationNodeTime = 0;
		animationNodeTimeDelta = 1.0f / ((float)numberOfSamples - 1);

		curveLength = 0;

		// Starting from the curve's own first point means the first sample adds zero length and is
		// keyed at distance 0.
		Vector3 lastPosition = new Vector3 (xCurve.Evaluate(0), yCurve.Evaluate(0), zCurve.Evaluate(0));

		for (int i = 0; i < numberOfSamples; i++)
		{
			Vector3 pos = new Vector3 (xCurve.Evaluate(animationNodeTime), yCurve.Evaluate(animationNodeTime), zCurve.Evaluate(animationNodeTime));

			float distance = Vector3.Distance (lastPosition, pos);

			// The length is a sum of chords between samples, so it falls slightly short of the
			// true arc; more samples narrow that gap.
			curveLength += distance;

			lastPosition = pos;

			// Keying by cumulative distance makes evaluation at d return the point about d units
			// along. For example, with samples a, b and c each 2 units apart, c is keyed at 4.
			resultantXCurve.AddKey(curveLength, pos.x);
			resultantYCurve.AddKey(curveLength, pos.y);
			resultantZCurve.AddKey(curveLength, pos.z);
			
			animationNodeTime += animationNodeTimeDelta;
		}
	}

	/// <summary>
	/// Scratch list that drawGizmo fills with sampled points for the drawn line.
	/// </summary>
	private List<Vector3> smoothedPoints = new List<Vector3>();
}
