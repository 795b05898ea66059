using UnityEngine;

namespace App.Expressions
{
	/// <summary>
	/// Gives access to layout widgets, each addressed by a widget name plus an array index. Through
	/// it, callers check that a widget exists, read and write LField values as ints, run LMethod
	/// operations, compute offsets and read a scale.
	/// </summary>
	public interface ILayoutEditor
	{
		void ApplyLayout(ExpressionEvaluator evaluator);
		bool HasElement(string widgetName, int arrayIndex);
		int GetFieldValue(string widgetName, int arrayIndex, LField field);
		void SetFieldValue(string widgetName, int arrayIndex, LField field, int value);
		void ApplyMethod(string widgetName, int arrayIndex, LMethod method, int value1, int value2);
		int ComputeOffset(string widgetName, int arrayIndex, string parameter, int value1, int value2);
		float GetScale();
	}	
}
