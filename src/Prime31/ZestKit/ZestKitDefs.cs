/*
 * Enums for tweens: which transform property a tween drives, which spline a path follows, and how
 * a loop repeats.
 */
using UnityEngine;


namespace Prime31.ZestKit
{
	public enum TransformTargetType
	{
		Position,
		LocalPosition,
		LocalScale,
		EulerAngles,
		LocalEulerAngles
	}

	public enum SplineType
	{ 
		StraightLine,
		QuadraticBezier,
		CubicBezier,
		CatmullRom,
		Bezier
	}

	public enum LoopType
	{
		None,
		RestartFromBeginning,
		PingPong
	}
}
