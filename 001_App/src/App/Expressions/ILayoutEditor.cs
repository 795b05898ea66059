using UnityEngine;

namespace App.Expressions
{
	/// <summary>
	/// Contract the layout expression evaluator calls to read and write element fields by name and
	/// index.
	/// </summary>
	public interface ILayoutEditor
	{
		void ApplyLayout(ExpressionEvaluator evaluator);
		bool HasElement(string f, int i);
		int GetFieldValue(string f, int i, LField l);
		void SetFieldValue(string f, int i, LField l, int i2);
		void ApplyMethod(string f, int i, LMethod l, int i2, int i3);
		int ComputeOffset(string f, int i, string s, int i2, int i3);
		float GetScale();
	}	
}
