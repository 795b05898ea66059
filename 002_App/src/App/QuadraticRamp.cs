/*
 * Maps x to y along a quadratic Bezier curve with control points (X0, Y0), (X1, Y1), (X2, Y2), by
 * solving the x polynomial for t and evaluating the y polynomial at that t.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace App
{
	public struct QuadraticRamp
	{
		public float X0;

		public float Y0;

		public float X1;

		public float Y1;

		public float X2;

		public float Y2;

		public QuadraticRamp(float x0, float y0, float x1, float y1, float x2, float y2)
		{
			this.X0 = x0;
			this.Y0 = y0;
			this.X1 = x1;
			this.Y1 = y1;
			this.X2 = x2;
			this.Y2 = y2;
		}

		/// <summary>
		/// Changes the struct and returns a copy, so calls can be chained.
		/// </summary>
		public QuadraticRamp SetX(float x0, float x1, float x2)
		{
			this.X0 = x0;
			this.X1 = x1;
			this.X2 = x2;
			return this;
		}

		public QuadraticRamp SetY(float y0, float y1, float y2)
		{
			this.Y0 = y0;
			this.Y1 = y1;
			this.Y2 = y2;
			return this;
		}

		public float Evaluate(float x)
		{
			if (x <= this.X0)
			{
				return this.Y0;
			}
			if (x >= this.X2)
			{
				return this.Y2;
			}
			float t;
			float denominator = this.X0 - 2f * this.X1 + this.X2;
			// With X1 midway between X0 and X2, x is linear in t; for X0 0, X1 1, X2 2, an x of
			// 0.5 gives t 0.25.
			if (Mathf.Abs(denominator) < 1E-09f)
			{
				t = (x - this.X0) / (2f * (this.X1 - this.X0));
			}
			else
			{
				float discriminant = 4f * (this.X1 - this.X0) * (this.X1 - this.X0) - 4f * (this.X2 - 2f * this.X1 + this.X0) * (this.X0 - x);
				t = (-2f * (this.X1 - this.X0) + Mathf.Sqrt(discriminant)) / (2f * denominator);
			}
			return (this.Y2 - 2f * this.Y1 + this.Y0) * t * t + 2f * (this.Y1 - this.Y0) * t + this.Y0;
		}
	}
}
