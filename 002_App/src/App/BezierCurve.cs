/*
 * Quadratic Bezier curve in 3D, evaluated by repeated linear interpolation and split at a
 * parameter into two curves that trace the same points.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using UnityEngine;

namespace App
{
	public class BezierCurve
	{
		public Vector3 Start;

		public Vector3 End;

		public Vector3 Control;

		public BezierCurve()
		{
		}

		public BezierCurve(Vector3 start, Vector3 control, Vector3 end)
		{
			this.Start = start;
			this.Control = control;
			this.End = end;
		}

		public Vector3 Evaluate(float t)
		{
			// Start (0,0,0), Control (1,2,0), End (2,0,0) at t 0.5 gives (0.5,1,0) and (1.5,1,0),
			// then (1,1,0).
			Vector3 startToControl = this.Start + (this.Control - this.Start) * t;
			Vector3 controlToEnd = this.Control + (this.End - this.Control) * t;
			return startToControl + (controlToEnd - startToControl) * t;
		}

		/// <summary>
		/// Covers parameters 0 to t; SecondHalf covers t to 1, and both meet at Evaluate(t).
		/// </summary>
		public BezierCurve FirstHalf(float t)
		{
			return new BezierCurve(this.Start, this.Start + (this.Control - this.Start) * t, this.Evaluate(t));
		}

		public BezierCurve SecondHalf(float t)
		{
			return new BezierCurve(this.Evaluate(t), this.Control + (this.End - this.Control) * t, this.End);
		}
	}
}
