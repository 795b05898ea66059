/*
 * Interprets a parsed expression tree to read and write fields of layout elements through an
 * ILayoutEditor, using 8-bit fixed-point numbers where 256 means 1.0 and also serves as true. Run
 * resets the cell store and maps identifier names to indices. It then registers the native
 * functions, hands itself to the editor's ApplyLayout, and finally evaluates Body with
 * EvaluateNode. Lists, variable bindings and closures all live as linked cells in one growable
 * array, where index 0 is a sentinel meaning end of chain. The current scope is just the index of
 * the newest binding cell, so scopes are saved and restored by copying one int. MatchPattern
 * drives assignment and function parameters by destructuring values into bindings or element
 * fields, and the native list functions receive their arguments as a single list value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App.Expressions
{
	/// <summary>
	/// Uses Tokenizer's static ToFixedPoint, FixedToInt, FixedToString and LogMessage to convert
	/// between the editor's floats and ints and the fixed-point values used throughout.
	/// </summary>
	public class ExpressionEvaluator : Tokenizer
	{
		/// <summary>
		/// Names indexed by identifier id. Ident nodes, binding Keys, Item values and native
		/// registration all refer to a name by its position here.
		/// </summary>
		public List<string> identifiers = new List<string>();
		/// <summary>
		/// Indexed by a Fun value's ShortValue. Each entry is either a Separator node, with the
		/// parameter pattern on the left and the body on the right, or a bare pattern with no body.
		/// </summary>
		public List<ExpressionNode> functionBodies = new List<ExpressionNode>();
		/// <summary>
		/// Root of the program, evaluated once per Run.
		/// </summary>
		public ExpressionNode Body;
		/// <summary>
		/// Index of the newest binding cell, with 0 meaning no bindings. Lookups walk Next from
		/// here, so pushing a cell shadows older bindings of the same Key, and restoring a saved
		/// index drops every binding made since.
		/// </summary>
		private int environment;
		/// <summary>
		/// Filled from identifiers at the start of Run and cleared at its end, so the Push methods
		/// and RegisterNative only bind anything during Run. Names the program never mentions are
		/// silently skipped.
		/// </summary>
		private Dictionary<string, int> identifierIndices = new Dictionary<string, int>();
		/// <summary>
		/// Indexed by a NativeFun value's Value, in registration order.
		/// </summary>
		private List<ExpressionEvaluator.NativeFunction> nativeFunctions = new List<ExpressionEvaluator.NativeFunction>();
		/// <summary>
		/// Shared by all instances and built once. Maps each LayoutPivot and LayoutOverflow member
		/// name to its integer value in fixed point.
		/// </summary>
		private static Dictionary<string, int> enumConstants;
		/// <summary>
		/// Backing store for both lists and variable bindings. Each ValueSpan holds a value, the
		/// index of the next cell (Next) and, for bindings, the identifier index (Key).
		/// </summary>
		private ValueSpan[] cells = new ValueSpan[32];
		/// <summary>
		/// Number of used cells, which is also the index the next PushCell returns. Cells are
		/// reclaimed only by Reset.
		/// </summary>
		private int cellCount;
		/// <summary>
		/// Scratch stack used by MatchPattern to flatten cons chains. Nested matches push above the
		/// caller's entries and remove only their own range.
		/// </summary>
		private List<ExpressionNode> patternStack = new List<ExpressionNode>();
		/// <summary>
		/// Set at the start of Run and cleared at its end.
		/// </summary>
		private ILayoutEditor editor;
		public ExpressionEvaluator()
		{
		}
		/// <summary>
		/// Binds name to the element itself, an Item with Extra -1, when the editor has it, and to
		/// Default otherwise.
		/// </summary>
		public void PushElement(string name)
		{
			int index;
			if (this.identifierIndices.TryGetValue(name, out index))
			{
				this.environment = this.PushCell(this.editor.HasElement(name, -1) ? new TypedValue(LType.Item, 0, index, -1) : TypedValue.Default, this.environment, index);
			}
		}
		/// <summary>
		/// Binds name to a list with one entry per indexed element. Index i becomes an Item with
		/// Extra i, or Default when the editor lacks that element. Nothing is bound for a count of
		/// 0 or below.
		/// </summary>
		public void PushItem(string name, int count)
		{
			int index;
			if (count <= 0 || !this.identifierIndices.TryGetValue(name, out index))
			{
				return;
			}
			int list = 0;
			// Cells are pushed from the last index down, so the head is index 0. For count 3 the
			// pushes go 2, 1, 0 and the list reads (name[0], name[1], name[2]).
			for (int i = count - 1; i >= 0; i--)
			{
				list = this.PushCell(this.editor.HasElement(name, i) ? new TypedValue(LType.Item, 0, index, (short)i) : TypedValue.Default, list, 0);
			}
			// The list's ShortValue carries the identifier index, whereas lists built during
			// evaluation use 0.
			this.environment = this.PushCell(this.MakeList(list, (short)index), this.environment, index);
		}
		public void PushNumber(string name, float value)
		{
			int index;
			if (this.identifierIndices.TryGetValue(name, out index))
			{
				// The float is stored as fixed point, so 1.5 becomes 384.
				this.environment = this.PushCell(new TypedValue(LType.Number, 0, Tokenizer.ToFixedPoint(value), -1), this.environment, index);
			}
		}
		/// <summary>
		/// Only names the program mentions get a binding. The delegate's slot is taken from Count
		/// before Add, so it equals the position Add gives the delegate.
		/// </summary>
		private void RegisterNative(string name, ExpressionEvaluator.NativeFunction function)
		{
			int index;
			if (!this.identifierIndices.TryGetValue(name, out index))
			{
				return;
			}
			int functionIndex = this.nativeFunctions.Count;
			this.environment = this.PushCell(new TypedValue(LType.NativeFun, 0, functionIndex, -1), this.environment, index);
			this.nativeFunctions.Add(function);
		}
		private static void InitConstants()
		{
			// The table is built on the first Run only.
			if (ExpressionEvaluator.enumConstants != null)
			{
				return;
			}
			ExpressionEvaluator.enumConstants = new Dictionary<string, int>();
			string[] names = Enum.GetNames(typeof(LayoutPivot));
			for (int i = 0; i < names.Length; i++)
			{
				string text = names[i];
				int value = (int)((LayoutPivot)Enum.Parse(typeof(LayoutPivot), text));
				// Shifted left 8 so the constant is a fixed-point number equal to the enum's
				// integer, e.g. 3 becomes 768. A LayoutOverflow name that equals a LayoutPivot
				// name overwrites it.
				ExpressionEvaluator.enumConstants[text] = value << 8;
			}
			names = Enum.GetNames(typeof(LayoutOverflow));
			for (int i = 0; i < names.Length; i++)
			{
				string text = names[i];
				int value = (int)((LayoutOverflow)Enum.Parse(typeof(LayoutOverflow), text));
				ExpressionEvaluator.enumConstants[text] = value << 8;
			}
		}
		/// <summary>
		/// Order matters here. Cells are reset and identifierIndices filled before any binding is
		/// pushed, and natives are registered before ApplyLayout. Body is evaluated last.
		/// Afterwards the name map, natives, pattern stack, scope and editor are dropped, but cells
		/// stay in place until the next Reset.
		/// </summary>
		public void Run(ILayoutEditor layoutEditor)
		{
			ExpressionEvaluator.InitConstants();
			this.editor = layoutEditor;
			this.identifierIndices.Clear();
			// Recreates cell 0, the sentinel that every list end and the empty scope point at.
			this.Reset();
			this.patternStack.Clear();
			this.environment = 0;
			for (int i = 0; i < this.identifiers.Count; i++)
			{
				this.identifierIndices[this.identifiers[i]] = i;
			}
			this.RegisterNative("log", new ExpressionEvaluator.NativeFunction(this.LogValue));
			this.RegisterNative("sqrt", new ExpressionEvaluator.NativeFunction(this.Sqrt));
			this.RegisterNative("sin", new ExpressionEvaluator.NativeFunction(this.Sin));
			this.RegisterNative("cos", new ExpressionEvaluator.NativeFunction(this.Cos));
			this.RegisterNative("floor", new ExpressionEvaluator.NativeFunction(this.Floor));
			this.RegisterNative("call", new ExpressionEvaluator.NativeFunction(this.CallMethod));
			this.RegisterNative("perfect", new ExpressionEvaluator.NativeFunction(this.Perfect));
			this.RegisterNative("fixtile", new ExpressionEvaluator.NativeFunction(this.FixTile));
			this.RegisterNative("reverse", new ExpressionEvaluator.NativeFunction(this.Reverse));
			this.RegisterNative("zip", new ExpressionEvaluator.NativeFunction(this.Zip));
			this.RegisterNative("filter", new ExpressionEvaluator.NativeFunction(this.Filter));
			this.RegisterNative("reduce", new ExpressionEvaluator.NativeFunction(this.Reduce));
			this.RegisterNative("sum", new ExpressionEvaluator.NativeFunction(this.Sum));
			this.RegisterNative("map", new ExpressionEvaluator.NativeFunction(this.Map));
			this.RegisterNative("mapi", new ExpressionEvaluator.NativeFunction(this.MapIndexed));
			this.RegisterNative("index", new ExpressionEvaluator.NativeFunction(this.Index));
			this.RegisterNative("min", new ExpressionEvaluator.NativeFunction(this.Min));
			this.RegisterNative("max", new ExpressionEvaluator.NativeFunction(this.Max));
			// Runs after names and natives exist. Any Push call made during ApplyLayout adds to
			// the global scope that Body starts from.
			layoutEditor.ApplyLayout(this);
			this.EvaluateNode(this.Body);
			this.identifierIndices.Clear();
			this.nativeFunctions.Clear();
			this.patternStack.Clear();
			this.environment = 0;
			this.editor = null;
		}
		/// <summary>
		/// Renders a value for logging. Scalars appear in braces, items as quoted names with an
		/// optional [index], and lists recursively as "(a, b,)", with a comma after every element.
		/// </summary>
		public string FormatValue(TypedValue value)
		{
			switch (value.Type)
			{
			case LType.Ident:
				return "{" + this.identifiers[value.Value] + "}";
			case LType.Op:
				return "{" + OperatorInfo.ById[value.Value].Symbol + "}";
			case LType.Field:
				return "{" + (LField)value.ShortValue + "}";
			case LType.Item:
				return string.Concat(new object[]
				{
					"{\"",
					this.identifiers[value.Value],
					(value.Extra == -1) ? "" : ("[" + value.Extra + "]"),
					"\"}"
				});
			case LType.Number:
				return "{" + Tokenizer.FixedToString(value.Value) + "}";
			case LType.DpiNumber:
				return "{" + Tokenizer.FixedToString(value.Value) + "dpi}";
			// Reads cells[value.Value] before testing Next, which relies on a List value always
			// having at least one cell. MakeList never produces an empty List.
			case LType.List:
			{
				ValueSpan cell = this.cells[value.Value];
				string text = "(";
				while (true)
				{
					text = text + this.FormatValue(cell.Value) + ",";
					if (cell.Next == 0)
					{
						break;
					}
					cell = this.cells[cell.Next];
					text += " ";
				}
				return text + ")";
			}
			default:
				return value + "";
			}
		}
		/// <summary>
		/// Evaluates one node recursively and returns its value. Unhandled node kinds and
		/// unsupported operand types yield Default. Comparisons and logic use 256 for true and 0
		/// for false.
		/// </summary>
		public TypedValue EvaluateNode(ExpressionNode node)
		{
			// Walks the scope chain from the newest binding. An unbound name evaluates to the
			// Ident itself: And, Or and Not treat it as false, and MatchPattern and CallMethod use
			// it as a name.
			if (node.Kind == LType.Ident)
			{
				TypedValue value = new TypedValue(LType.Ident, 0, node.Data, -1);
				bool notFound = true;
				for (int i = this.environment; i != 0; i = this.cells[i].Next)
				{
					if (this.cells[i].Key == value.Value)
					{
						value = this.cells[i].Value;
						notFound = false;
						break;
					}
				}
				if (notFound)
				{
					string key = this.identifiers[value.Value];
					// Only unbound names that start with an uppercase ASCII letter fall back to
					// enum constants, so a binding with the same name hides the constant.
					if (key[0] >= 'A' && key[0] <= 'Z' && ExpressionEvaluator.enumConstants.ContainsKey(key))
					{
						value = new TypedValue(LType.Number, 0, ExpressionEvaluator.enumConstants[key], -1);
					}
				}
				return value;
			}
			if (node.Kind == LType.Field)
			{
				// The field id is carried in ShortValue for the Member operator to consume.
				return new TypedValue(LType.Field, (short)node.Data, 0, -1);
			}
			if (node.Kind == LType.Number)
			{
				return new TypedValue(LType.Number, 0, node.Data, -1);
			}
			if (node.Kind == LType.DpiNumber)
			{
				// Converts a dpi-relative literal to pixels using the editor's scale, rounding
				// with +0.499. For example, 256 (1.0) at scale 2 gives 512. The result is typed
				// Number.
				return new TypedValue(LType.Number, 0, (int)(node.Data * this.editor.GetScale() + 0.499f), -1);
			}
			if (node.Kind == LType.Fun)
			{
				// A function value is a closure. ShortValue selects its definition in
				// functionBodies, and Value records the scope at creation, which Call switches to.
				return new TypedValue(LType.Fun, (short)node.Data, this.environment, -1);
			}
			if (node.Kind == LType.Op)
			{
				switch (node.Data)
				{
				case OperatorInfo.Member:
				{
					// Item.field reads from the editor and converts the result to fixed point. The
					// compound fields xy, wh, xywh and colliderxywh read several scalars and
					// return them as a list in that order. On a list only count is supported, and
					// every other combination yields Default.
					TypedValue target = this.EvaluateNode(node.Left);
					TypedValue field = this.EvaluateNode(node.Right);
					if (target.Type == LType.Item && field.Type == LType.Field)
					{
						LField fieldId = (LField)field.ShortValue;
						if (fieldId == LField.xy)
						{
							int x = Tokenizer.ToFixedPoint(this.editor.GetFieldValue(this.identifiers[target.Value], target.Extra, LField.x));
							int y = Tokenizer.ToFixedPoint(this.editor.GetFieldValue(this.identifiers[target.Value], target.Extra, LField.y));
							// The y cell is pushed first so the x cell can point at it, giving the
							// list (x, y).
							return this.MakeList(this.PushCell(new TypedValue(LType.Number, 0, x, -1), this.PushCell(new TypedValue(LType.Number, 0, y, -1), 0, 0), 0), 0);
						}
						if (fieldId == LField.wh)
						{
							int w = Tokenizer.ToFixedPoint(this.editor.GetFieldValue(this.identifiers[target.Value], target.Extra, LField.w));
							int h = Tokenizer.ToFixedPoint(this.editor.GetFieldValue(this.identifiers[target.Value], target.Extra, LField.h));
							return this.MakeList(this.PushCell(new TypedValue(LType.Number, 0, w, -1), this.PushCell(new TypedValue(LType.Number, 0, h, -1), 0, 0), 0), 0);
						}
						if (fieldId == LField.xywh)
						{
							int x = Tokenizer.ToFixedPoint(this.editor.GetFieldValue(this.identifiers[target.Value], target.Extra, LField.x));
							int y = Tokenizer.ToFixedPoint(this.editor.GetFieldValue(this.identifiers[target.Value], target.Extra, LField.y));
							int w = Tokenizer.ToFixedPoint(this.editor.GetFieldValue(this.identifiers[target.Value], target.Extra, LField.w));
							int h = Tokenizer.ToFixedPoint(this.editor.GetFieldValue(this.identifiers[target.Value], target.Extra, LField.h));
							// Built back to front so the head is x, giving (x, y, w, h).
							int list = 0;
							list = this.PushCell(new TypedValue(LType.Number, 0, h, -1), list, 0);
							list = this.PushCell(new TypedValue(LType.Number, 0, w, -1), list, 0);
							list = this.PushCell(new TypedValue(LType.Number, 0, y, -1), list, 0);
							list = this.PushCell(new TypedValue(LType.Number, 0, x, -1), list, 0);
							return this.MakeList(list, 0);
						}
						if (fieldId == LField.colliderxywh)
						{
							int x = Tokenizer.ToFixedPoint(this.editor.GetFieldValue(this.identifiers[target.Value], target.Extra, LField.colliderx));
							int y = Tokenizer.ToFixedPoint(this.editor.GetFieldValue(this.identifiers[target.Value], target.Extra, LField.collidery));
							int w = Tokenizer.ToFixedPoint(this.editor.GetFieldValue(this.identifiers[target.Value], target.Extra, LField.colliderw));
							int h = Tokenizer.ToFixedPoint(this.editor.GetFieldValue(this.identifiers[target.Value], target.Extra, LField.colliderh));
							int list = 0;
							list = this.PushCell(new TypedValue(LType.Number, 0, h, -1), list, 0);
							list = this.PushCell(new TypedValue(LType.Number, 0, w, -1), list, 0);
							list = this.PushCell(new TypedValue(LType.Number, 0, y, -1), list, 0);
							list = this.PushCell(new TypedValue(LType.Number, 0, x, -1), list, 0);
							return this.MakeList(list, 0);
						}
						int fieldValue = Tokenizer.ToFixedPoint(this.editor.GetFieldValue(this.identifiers[target.Value], target.Extra, fieldId));
						return new TypedValue(LType.Number, 0, fieldValue, -1);
					}
					else
					{
						if (target.Type != LType.List || field.Type != LType.Field)
						{
							return TypedValue.Default;
						}
						LField listField = (LField)field.ShortValue;
						if (listField != LField.count)
						{
							return TypedValue.Default;
						}
						return this.Count(target);
					}
				}
				case OperatorInfo.Assign:
				{
					// The right side is evaluated before matching, so bindings made by the pattern
					// are not visible to it. The assigned value is returned even when the match
					// fails.
					TypedValue assigned = this.EvaluateNode(node.Right);
					this.MatchPattern(node.Left, assigned);
					return assigned;
				}
				case OperatorInfo.AddAssign:
				{
					// The left side is evaluated once as an expression for its current value, then
					// used again as a pattern for the result. An unbound name on the left
					// evaluates to an Ident, and arithmetic on it goes through ApplyElementwise
					// and GetIntValue.
					TypedValue result = this.Add(this.EvaluateNode(node.Left), this.EvaluateNode(node.Right));
					this.MatchPattern(node.Left, result);
					return result;
				}
				case OperatorInfo.SubtractAssign:
				{
					TypedValue result = this.Subtract(this.EvaluateNode(node.Left), this.EvaluateNode(node.Right));
					this.MatchPattern(node.Left, result);
					return result;
				}
				case OperatorInfo.MultiplyAssign:
				{
					TypedValue result = this.Multiply(this.EvaluateNode(node.Left), this.EvaluateNode(node.Right));
					this.MatchPattern(node.Left, result);
					return result;
				}
				case OperatorInfo.DivideAssign:
				{
					TypedValue result = this.Divide(this.EvaluateNode(node.Left), this.EvaluateNode(node.Right));
					this.MatchPattern(node.Left, result);
					return result;
				}
				case OperatorInfo.ModuloAssign:
				{
					TypedValue result = this.Modulo(this.EvaluateNode(node.Left), this.EvaluateNode(node.Right));
					this.MatchPattern(node.Left, result);
					return result;
				}
				case OperatorInfo.ConditionalAssign:
				{
					ExpressionNode pattern = node.Left;
					ExpressionNode source = node.Right;
					TypedValue value = this.EvaluateNode(source);
					bool matched = this.MatchPattern(pattern, value);
					// Returns the match result as a truth value. Since EvaluateConditional keeps
					// bindings made by its condition, names bound here are visible in the
					// then-branch.
					return new TypedValue(LType.Number, 0, (!matched) ? 0 : 256, -1);
				}
				case OperatorInfo.Add:
				{
					TypedValue left = this.EvaluateNode(node.Left);
					TypedValue right = this.EvaluateNode(node.Right);
					return this.Add(left, right);
				}
				case OperatorInfo.Subtract:
				{
					TypedValue left = this.EvaluateNode(node.Left);
					TypedValue right = this.EvaluateNode(node.Right);
					return this.Subtract(left, right);
				}
				case OperatorInfo.Multiply:
				{
					TypedValue left = this.EvaluateNode(node.Left);
					TypedValue right = this.EvaluateNode(node.Right);
					return this.Multiply(left, right);
				}
				case OperatorInfo.Divide:
				{
					TypedValue left = this.EvaluateNode(node.Left);
					TypedValue right = this.EvaluateNode(node.Right);
					return this.Divide(left, right);
				}
				case OperatorInfo.Modulo:
				{
					TypedValue left = this.EvaluateNode(node.Left);
					TypedValue right = this.EvaluateNode(node.Right);
					return this.Modulo(left, right);
				}
				case OperatorInfo.Negate:
				{
					TypedValue operand = this.EvaluateNode(node.Left);
					// Negation goes through GetIntValue, so it accepts non-Number operands and
					// always yields a Number.
					return new TypedValue(LType.Number, 0, -operand.GetIntValue(), -1);
				}
				case OperatorInfo.Head:
				{
					TypedValue list = this.EvaluateNode(node.Left);
					// Returns the first element of a list, or Default for anything else.
					return (list.Type == LType.List) ? this.cells[list.Value].Value : TypedValue.Default;
				}
				case OperatorInfo.Greater:
				{
					TypedValue left = this.EvaluateNode(node.Left);
					TypedValue right = this.EvaluateNode(node.Right);
					// Comparisons use GetIntValue of both sides and return 256 or 0. For example,
					// 1.5 > 1 compares 384 with 256 and gives 256.
					return new TypedValue(LType.Number, 0, (left.GetIntValue() <= right.GetIntValue()) ? 0 : 256, -1);
				}
				case OperatorInfo.Less:
				{
					TypedValue left = this.EvaluateNode(node.Left);
					TypedValue right = this.EvaluateNode(node.Right);
					return new TypedValue(LType.Number, 0, (left.GetIntValue() >= right.GetIntValue()) ? 0 : 256, -1);
				}
				case OperatorInfo.GreaterOrEqual:
				{
					TypedValue left = this.EvaluateNode(node.Left);
					TypedValue right = this.EvaluateNode(node.Right);
					return new TypedValue(LType.Number, 0, (left.GetIntValue() < right.GetIntValue()) ? 0 : 256, -1);
				}
				case OperatorInfo.LessOrEqual:
				{
					TypedValue left = this.EvaluateNode(node.Left);
					TypedValue right = this.EvaluateNode(node.Right);
					return new TypedValue(LType.Number, 0, (left.GetIntValue() > right.GetIntValue()) ? 0 : 256, -1);
				}
				case OperatorInfo.Equal:
				{
					TypedValue left = this.EvaluateNode(node.Left);
					TypedValue right = this.EvaluateNode(node.Right);
					// Equality is structural: two lists are equal when they have the same length
					// and pairwise equal elements.
					return new TypedValue(LType.Number, 0, (!this.ValuesEqual(left, right)) ? 0 : 256, -1);
				}
				case OperatorInfo.NotEqual:
				{
					TypedValue left = this.EvaluateNode(node.Left);
					TypedValue right = this.EvaluateNode(node.Right);
					return new TypedValue(LType.Number, 0, this.ValuesEqual(left, right) ? 0 : 256, -1);
				}
				case OperatorInfo.And:
				{
					TypedValue left = this.EvaluateNode(node.Left);
					// Short-circuits. A left value that is an unbound Ident or has Value 0 is
					// returned as it is, and the right side is not evaluated. Otherwise the result
					// is the right side's value itself, not a normalized 256.
					return ((left.Type == LType.Ident || left.Value == 0) ? left : this.EvaluateNode(node.Right));
				}
				case OperatorInfo.Or:
				{
					TypedValue left = this.EvaluateNode(node.Left);
					// Returns the left value when it is truthy, that is, neither an unbound Ident
					// nor Value 0. Only otherwise is the right side evaluated and returned.
					return ((left.Type == LType.Ident || left.Value == 0) ? this.EvaluateNode(node.Right) : left);
				}
				case OperatorInfo.Not:
				{
					TypedValue operand = this.EvaluateNode(node.Left);
					// Uses the same truthiness test as And and Or, but always yields 256 or 0.
					return new TypedValue(LType.Number, 0, (operand.Type != LType.Ident && operand.Value != 0) ? 0 : 256, -1);
				}
				case OperatorInfo.Separator:
				{
					// Sequencing: the left value is discarded, but bindings it makes remain in
					// scope for the right side.
					this.EvaluateNode(node.Left);
					return this.EvaluateNode(node.Right);
				}
				case OperatorInfo.Call:
				{
					TypedValue function = this.EvaluateNode(node.Left);
					TypedValue argument = this.EvaluateNode(node.Right);
					// The argument is one value, and natives receive it as their only parameter.
					return this.Call(function, argument);
				}
				case OperatorInfo.DoubleColon:
				{
					TypedValue head = this.EvaluateNode(node.Left);
					TypedValue tail = this.EvaluateNode(node.Right);
					// Prepends head to an existing list without copying, so both lists share the
					// tail cells. A non-list tail, including 0, makes a one-element list, so 5 ::
					// 0 gives (5).
					return (tail.Type == LType.List) ? new TypedValue(LType.List, 0, this.PushCell(head, tail.Value, 0), -1) : new TypedValue(LType.List, 0, this.PushCell(head, 0, 0), -1);
				}
				case OperatorInfo.At:
				{
					TypedValue left = this.EvaluateNode(node.Left);
					TypedValue right = this.EvaluateNode(node.Right);
					return this.Concat(left, right);
				}
				case OperatorInfo.If:
					// The If operator keeps its whole condition and branch structure in its left
					// child.
					return this.EvaluateConditional(node.Left);
				default:
					return TypedValue.Default;
				}
			}
			return TypedValue.Default;
		}
		private TypedValue Add(TypedValue left, TypedValue right)
		{
			// Two Numbers add directly. Any other combination, such as a list operand, goes
			// through ApplyElementwise.
			return (left.Type != LType.Number || right.Type != LType.Number) ? this.ApplyElementwise(left, right, OperatorInfo.Add) : new TypedValue(LType.Number, 0, left.Value + right.Value, -1);
		}
		private TypedValue Subtract(TypedValue left, TypedValue right)
		{
			return (left.Type != LType.Number || right.Type != LType.Number) ? this.ApplyElementwise(left, right, OperatorInfo.Subtract) : new TypedValue(LType.Number, 0, left.Value - right.Value, -1);
		}
		private TypedValue Multiply(TypedValue left, TypedValue right)
		{
			// Fixed-point product: the raw values are multiplied and then shifted right 8. For
			// example, 1.5 * 2 is 384 * 512 >> 8 = 768, i.e. 3.0. The raw product is computed in
			// int, so operands whose real product reaches 32768 wrap.
			return (left.Type != LType.Number || right.Type != LType.Number) ? this.ApplyElementwise(left, right, OperatorInfo.Multiply) : new TypedValue(LType.Number, 0, left.Value * right.Value >> 8, -1);
		}
		private TypedValue Divide(TypedValue left, TypedValue right)
		{
			if (left.Type != LType.Number || right.Type != LType.Number)
			{
				return this.ApplyElementwise(left, right, OperatorInfo.Divide);
			}
			// Division by zero does not throw; it returns DivideByZeroResult's signed substitute.
			if (right.Value == 0)
			{
				return new TypedValue(LType.Number, 0, this.DivideByZeroResult(left.Value), -1);
			}
			// The dividend is shifted up 8 first to keep the fraction. For example, 1.5 / 2 is
			// (384 << 8) / 512 = 192, i.e. 0.75.
			return new TypedValue(LType.Number, 0, (left.Value << 8) / right.Value, -1);
		}
		private TypedValue Modulo(TypedValue left, TypedValue right)
		{
			// The raw remainder equals the fixed-point remainder. For example, 2.5 % 1 is 640 %
			// 256 = 128, i.e. 0.5. The sign follows C#'s %, and a zero divisor gives 0.
			return (left.Type != LType.Number || right.Type != LType.Number) ? this.ApplyElementwise(left, right, OperatorInfo.Modulo) : new TypedValue(LType.Number, 0, (right.Value == 0) ? 0 : (left.Value % right.Value), -1);
		}
		/// <summary>
		/// Handles a Head pattern. If the operand evaluates to a list, its first cell is
		/// overwritten in place, which every list sharing that cell sees. If the operand is an
		/// unbound name, the name is bound to a new one-element list. Any other operand is ignored.
		/// </summary>
		private void AssignHead(ExpressionNode node, TypedValue value)
		{
			TypedValue target = this.EvaluateNode(node.Left);
			if (target.Type == LType.List)
			{
				ValueSpan cell = this.cells[target.Value];
				cell.Value = value;
				this.cells[target.Value] = cell;
				return;
			}
			if (target.Type == LType.Ident)
			{
				TypedValue list = this.MakeList(this.PushCell(value, 0, 0), 0);
				this.environment = this.PushCell(list, this.environment, target.Value);
			}
		}
		/// <summary>
		/// Destructures value against pattern and returns whether it matched. It binds names by
		/// pushing cells onto the scope, writes element fields, or compares literals. Used for
		/// plain, compound and conditional assignment and for function parameters.
		/// </summary>
		public bool MatchPattern(ExpressionNode pattern, TypedValue value)
		{
			// A Number literal that matches exactly returns here. A non-matching literal falls
			// through to the final branch, which compares it again and fails.
			if (pattern.Kind == LType.Number && value.Type == LType.Number && pattern.Data == value.Value)
			{
				return true;
			}
			if (pattern.Kind == LType.DpiNumber && value.Type == LType.Number)
			{
				TypedValue scaled = this.EvaluateNode(pattern);
				if (scaled.Value == value.Value)
				{
					return true;
				}
			}
			if (pattern.Kind == LType.Ident)
			{
				// An identifier always matches and shadows any earlier binding of the same name.
				this.environment = this.PushCell(value, this.environment, pattern.Data);
				return true;
			}
			if (pattern.Kind == LType.Op && pattern.Data == OperatorInfo.Member)
			{
				// Item.field as a target writes through SetField. The field id is read directly
				// from the right child's Data, so the right side must be a Field node.
				TypedValue target = this.EvaluateNode(pattern.Left);
				if (target.Type == LType.Item)
				{
					this.SetField(this.identifiers[target.Value], target.Extra, (LField)pattern.Right.Data, value);
					return true;
				}
				return false;
			}
			else
			{
				if (pattern.Kind == LType.Op && pattern.Data == OperatorInfo.Head)
				{
					this.AssignHead(pattern, value);
					return true;
				}
				if (pattern.Kind == LType.Op && pattern.Data == OperatorInfo.DoubleColon)
				{
					// Only a List value can match. An empty list is never of type List, so a cons
					// pattern never matches an empty list.
					if (value.Type != LType.List)
					{
						return false;
					}
					// Saved so a failed match can drop partial bindings. Field writes and in-place
					// head writes already made are not undone.
					int savedEnvironment = this.environment;
					int stackStart = this.patternStack.Count;
					ExpressionNode tail = pattern;
					// Flattens a :: b :: c :: tail into the element patterns a, b and c on
					// patternStack, leaving tail as the final pattern.
					while (tail.Kind == LType.Op && tail.Data == OperatorInfo.DoubleColon)
					{
						this.patternStack.Add(tail.Left);
						tail = tail.Right;
					}
					ValueSpan cell = this.cells[value.Value];
					bool matched = true;
					int position = stackStart;
					int stackEnd = this.patternStack.Count;
					// Matches one element pattern per list cell, in order. Names bind, Number and
					// DpiNumber literals compare, and Head assigns. Nested cons, Member and Assign
					// patterns recurse, and any other pattern kind fails the match.
					while (true)
					{
						ExpressionNode element = this.patternStack[position];
						if (element.Kind == LType.Ident)
						{
							this.environment = this.PushCell(cell.Value, this.environment, element.Data);
						}
						else if (element.Kind == LType.Number)
						{
							if (cell.Value.Type != LType.Number || cell.Value.Value != element.Data)
							{
								matched = false;
								break;
							}
						}
						else if (element.Kind == LType.DpiNumber)
						{
							if (cell.Value.Type != LType.Number || cell.Value.Value != this.EvaluateNode(element).Value)
							{
								matched = false;
								break;
							}
						}
						else if (element.Kind == LType.Op)
						{
							if (element.Data == OperatorInfo.Head)
							{
								this.AssignHead(element, cell.Value);
							}
							else if (element.Data == OperatorInfo.DoubleColon || element.Data == OperatorInfo.Member || element.Data == OperatorInfo.Assign)
							{
								if (!this.MatchPattern(element, cell.Value))
								{
									matched = false;
									break;
								}
							}
							else
							{
								matched = false;
								break;
							}
						}
						else
						{
							matched = false;
							break;
						}
						position++;
						if (position >= stackEnd)
						{
							break;
						}
						// Element patterns remain but the list has ended, so a list shorter than
						// the pattern fails.
						if (cell.Next == 0)
						{
							matched = false;
							break;
						}
						cell = this.cells[cell.Next];
					}
					// Once all elements have matched, cell is the last consumed cell. A name tail
					// binds the remainder as a list, or Number 0 when nothing is left. A Head tail
					// assigns the remainder, and a literal 0 tail requires the list to end exactly
					// here. For example, a :: b :: rest against (1, 2, 3) binds a=1, b=2 and
					// rest=(3).
					if (matched)
					{
						if (tail.Kind == LType.Ident)
						{
							this.environment = this.PushCell((cell.Next == 0) ? new TypedValue(LType.Number, 0, 0, -1) : new TypedValue(LType.List, 0, cell.Next, -1), this.environment, tail.Data);
						}
						else if (tail.Kind == LType.Op && tail.Data == OperatorInfo.Head)
						{
							this.AssignHead(tail, (cell.Next == 0) ? new TypedValue(LType.Number, 0, 0, -1) : new TypedValue(LType.List, 0, cell.Next, -1));
						}
						else if (tail.Kind != LType.Number || tail.Data != 0 || cell.Next != 0)
						{
							matched = false;
						}
					}
					if (!matched)
					{
						this.environment = savedEnvironment;
					}
					// Removes only this call's entries, leaving those of an enclosing MatchPattern
					// intact.
					this.patternStack.RemoveRange(stackStart, this.patternStack.Count - stackStart);
					return matched;
				}
				else
				{
					// Any other pattern is evaluated as an expression. If the result is an unbound
					// name, that name is bound to value. Otherwise the match is an equality test
					// against value.
					int savedEnvironment = this.environment;
					TypedValue evaluated = this.EvaluateNode(pattern);
					if (evaluated.Type == LType.Ident)
					{
						this.environment = this.PushCell(value, this.environment, evaluated.Value);
						return true;
					}
					if (this.ValuesEqual(evaluated, value))
					{
						return true;
					}
					this.environment = savedEnvironment;
					return false;
				}
			}
		}
		/// <summary>
		/// TypedValue.Equals is tried first. Only when it fails are two lists compared element by
		/// element, recursing into nested lists. Lists of different lengths are unequal because one
		/// index reaches 0 before the other.
		/// </summary>
		private bool ValuesEqual(TypedValue left, TypedValue right)
		{
			bool result = false;
			if (left.Equals(right))
			{
				result = true;
			}
			else if (left.Type == LType.List && right.Type == LType.List)
			{
				result = true;
				int leftIndex = left.Value;
				int rightIndex = right.Value;
				while (leftIndex != 0 || rightIndex != 0)
				{
					if (leftIndex == 0 || rightIndex == 0)
					{
						result = false;
						break;
					}
					ValueSpan leftCell = this.cells[leftIndex];
					ValueSpan rightCell = this.cells[rightIndex];
					if (!this.ValuesEqual(leftCell.Value, rightCell.Value))
					{
						result = false;
						break;
					}
					leftIndex = leftCell.Next;
					rightIndex = rightCell.Next;
				}
			}
			return result;
		}
		/// <summary>
		/// Writes a fixed-point value to an element field as an int via FixedToInt. Compound fields
		/// take a list in the order (x, y), (w, h) or (x, y, w, h), or the collider equivalent.
		/// Scalar fields take GetIntValue of the value.
		/// </summary>
		private void SetField(string elementName, int elementIndex, LField field, TypedValue value)
		{
			if (value.Type == LType.List)
			{
				if (field == LField.xy)
				{
					ValueSpan cell = this.cells[value.Value];
					TypedValue x = cell.Value;
					// With a one-element list, cell.Next is 0, so y is read from the sentinel cell
					// 0, which holds Default.
					TypedValue y = this.cells[cell.Next].Value;
					this.editor.SetFieldValue(elementName, elementIndex, LField.x, Tokenizer.FixedToInt(x.GetIntValue()));
					this.editor.SetFieldValue(elementName, elementIndex, LField.y, Tokenizer.FixedToInt(y.GetIntValue()));
					return;
				}
				if (field == LField.wh)
				{
					ValueSpan cell = this.cells[value.Value];
					TypedValue w = cell.Value;
					TypedValue h = this.cells[cell.Next].Value;
					this.editor.SetFieldValue(elementName, elementIndex, LField.w, Tokenizer.FixedToInt(w.GetIntValue()));
					this.editor.SetFieldValue(elementName, elementIndex, LField.h, Tokenizer.FixedToInt(h.GetIntValue()));
					return;
				}
				if (field == LField.xywh)
				{
					int index = value.Value;
					ValueSpan cell = this.cells[index];
					this.editor.SetFieldValue(elementName, elementIndex, LField.x, Tokenizer.FixedToInt(cell.Value.GetIntValue()));
					index = cell.Next;
					cell = this.cells[index];
					this.editor.SetFieldValue(elementName, elementIndex, LField.y, Tokenizer.FixedToInt(cell.Value.GetIntValue()));
					index = cell.Next;
					cell = this.cells[index];
					this.editor.SetFieldValue(elementName, elementIndex, LField.w, Tokenizer.FixedToInt(cell.Value.GetIntValue()));
					index = cell.Next;
					cell = this.cells[index];
					this.editor.SetFieldValue(elementName, elementIndex, LField.h, Tokenizer.FixedToInt(cell.Value.GetIntValue()));
					return;
				}
				if (field == LField.colliderxywh)
				{
					int index = value.Value;
					ValueSpan cell = this.cells[index];
					this.editor.SetFieldValue(elementName, elementIndex, LField.colliderx, Tokenizer.FixedToInt(cell.Value.GetIntValue()));
					index = cell.Next;
					cell = this.cells[index];
					this.editor.SetFieldValue(elementName, elementIndex, LField.collidery, Tokenizer.FixedToInt(cell.Value.GetIntValue()));
					index = cell.Next;
					cell = this.cells[index];
					this.editor.SetFieldValue(elementName, elementIndex, LField.colliderw, Tokenizer.FixedToInt(cell.Value.GetIntValue()));
					index = cell.Next;
					cell = this.cells[index];
					this.editor.SetFieldValue(elementName, elementIndex, LField.colliderh, Tokenizer.FixedToInt(cell.Value.GetIntValue()));
					return;
				}
				// For a scalar field, a list value is passed as it is to GetIntValue.
				this.editor.SetFieldValue(elementName, elementIndex, field, Tokenizer.FixedToInt(value.GetIntValue()));
				return;
			}
			this.editor.SetFieldValue(elementName, elementIndex, field, Tokenizer.FixedToInt(value.GetIntValue()));
		}
		/// <summary>
		/// Operators Else and ElseIf carry an else branch, and ElseIf chains into a further conditional. A
		/// then-part with operator Separator splits into condition and body; without it, the branch has a
		/// condition only and yields Default.
		/// </summary>
		private TypedValue EvaluateConditional(ExpressionNode node)
		{
			if (node.Kind != LType.Op)
			{
				return TypedValue.Default;
			}
			ExpressionNode elseBranch;
			ExpressionNode thenBranch;
			ExpressionNode condition;
			if (node.Data == OperatorInfo.Else)
			{
				thenBranch = node.Left;
				elseBranch = node.Right;
				if (thenBranch.Kind == LType.Op && thenBranch.Data == OperatorInfo.Separator)
				{
					condition = thenBranch.Left;
					thenBranch = thenBranch.Right;
				}
				else
				{
					condition = thenBranch;
					thenBranch = null;
				}
			}
			else if (node.Data == OperatorInfo.ElseIf)
			{
				thenBranch = node.Left;
				elseBranch = node.Right;
				if (thenBranch.Kind == LType.Op && thenBranch.Data == OperatorInfo.Separator)
				{
					condition = thenBranch.Left;
					thenBranch = thenBranch.Right;
				}
				else
				{
					condition = thenBranch;
					thenBranch = null;
				}
			}
			else
			{
				// A plain If that has no else branch.
				thenBranch = node;
				elseBranch = null;
				if (thenBranch.Kind == LType.Op && thenBranch.Data == OperatorInfo.Separator)
				{
					condition = thenBranch.Left;
					thenBranch = thenBranch.Right;
				}
				else
				{
					condition = thenBranch;
					thenBranch = null;
				}
			}
			// The condition is evaluated before the scope is saved, so bindings it makes, for
			// example through a conditional assignment, stay visible in the branch and after the
			// If. Only bindings made inside the taken branch are dropped.
			TypedValue test = this.EvaluateNode(condition);
			int savedEnvironment = this.environment;
			TypedValue result;
			// Truth here means a nonzero GetIntValue, unlike And, Or and Not, which look at Type
			// and Value.
			if (test.GetIntValue() != 0)
			{
				result = ((thenBranch == null) ? TypedValue.Default : this.EvaluateNode(thenBranch));
			}
			else if (elseBranch != null)
			{
				// ElseIf recurses so its right child is treated as another conditional. Else
				// evaluates its right child as a plain expression.
				result = ((node.Data != OperatorInfo.ElseIf) ? this.EvaluateNode(elseBranch) : this.EvaluateConditional(elseBranch));
			}
			else
			{
				result = TypedValue.Default;
			}
			this.environment = savedEnvironment;
			return result;
		}
		/// <summary>
		/// Natives get the argument directly, in the caller's scope. A user function instead runs
		/// in its captured scope: the parameter pattern is matched there, the body is evaluated,
		/// and the caller's scope is restored, so no binding leaks out. A failed parameter match,
		/// or a definition with no Separator, returns Default without evaluating a body.
		/// </summary>
		private TypedValue Call(TypedValue function, TypedValue argument)
		{
			if (function.Type == LType.NativeFun)
			{
				return this.nativeFunctions[function.Value](argument);
			}
			if (function.Type != LType.Fun)
			{
				return TypedValue.Default;
			}
			ExpressionNode definition = this.functionBodies[function.ShortValue];
			ExpressionNode parameter = definition;
			ExpressionNode body = null;
			if (definition.Kind == LType.Op && definition.Data == OperatorInfo.Separator)
			{
				parameter = definition.Left;
				body = definition.Right;
			}
			int savedEnvironment = this.environment;
			// Switching to the closure's scope means the body sees the bindings from where the
			// function was created, plus its parameters.
			this.environment = function.Value;
			bool matched = this.MatchPattern(parameter, argument);
			TypedValue result = (!matched || body == null) ? TypedValue.Default : this.EvaluateNode(body);
			this.environment = savedEnvironment;
			return result;
		}
		/// <summary>
		/// Writes the formatted value through Tokenizer.LogMessage and returns Default.
		/// </summary>
		public TypedValue LogValue(TypedValue value)
		{
			Tokenizer.LogMessage("Lala: " + this.FormatValue(value));
			return TypedValue.Default;
		}
		private TypedValue Sqrt(TypedValue value)
		{
			// Converts fixed point to float, applies the math function, and converts back with
			// +0.499 rounding. For example, the square root of 2.25 (raw 576) is 1.5, giving raw
			// 384. Sin and Cos below take radians the same way.
			return (value.Type != LType.Number) ? TypedValue.Default : new TypedValue(LType.Number, 0, (int)(Math.Sqrt(value.Value / 256f) * 256.0 + 0.49900001287460327), -1);
		}
		private TypedValue Sin(TypedValue value)
		{
			return (value.Type != LType.Number) ? TypedValue.Default : new TypedValue(LType.Number, 0, (int)(Math.Sin(value.Value / 256f) * 256.0 + 0.49900001287460327), -1);
		}
		private TypedValue Cos(TypedValue value)
		{
			return (value.Type != LType.Number) ? TypedValue.Default : new TypedValue(LType.Number, 0, (int)(Math.Cos(value.Value / 256f) * 256.0 + 0.49900001287460327), -1);
		}
		/// <summary>
		/// Wraps a head cell index as a List. Head 0 yields Default, so there is no List-typed
		/// empty list.
		/// </summary>
		private TypedValue MakeList(int head, short extra = 0)
		{
			if (head != 0)
			{
				return new TypedValue(LType.List, extra, head, -1);
			}
			return TypedValue.Default;
		}
		/// <summary>
		/// Accepts Number 0 as the empty list, which is what cons-pattern tails bind when nothing
		/// remains.
		/// </summary>
		private bool IsList(TypedValue value)
		{
			return value.Type == LType.List || (value.Type == LType.Number && value.Value == 0);
		}
		/// <summary>
		/// Copies first by reversing it and pushing its items back onto second. First keeps its own
		/// cells, while the result shares second's cells. For example, (1, 2) @ (3) reverses to (2,
		/// 1), then pushes 2 and 1 in front of (3), giving (1, 2, 3). A non-list operand yields
		/// Default.
		/// </summary>
		private TypedValue Concat(TypedValue first, TypedValue second)
		{
			if (!this.IsList(first) || !this.IsList(second))
			{
				return TypedValue.Default;
			}
			first = this.Reverse(first);
			int result = second.Value;
			int index = first.Value;
			while (index != 0)
			{
				result = this.PushCell(this.cells[index].Value, result, 0);
				index = this.cells[index].Next;
			}
			return this.MakeList(result, 0);
		}
		/// <summary>
		/// Builds a new list by pushing each element in front of the result, which reverses the
		/// order in one pass. The list builders below push their results the same way and call this
		/// to restore the original order.
		/// </summary>
		private TypedValue Reverse(TypedValue list)
		{
			if (!this.IsList(list))
			{
				return TypedValue.Default;
			}
			int result = 0;
			int index = list.Value;
			while (index != 0)
			{
				result = this.PushCell(this.cells[index].Value, result, 0);
				index = this.cells[index].Next;
			}
			return this.MakeList(result, 0);
		}
		/// <summary>
		/// Expects (f, list), or (f, x1, x2, ...) where the items after f form the list. Keeps the
		/// items for which f returns a nonzero Value, in their original order.
		/// </summary>
		private TypedValue Filter(TypedValue args)
		{
			if (args.Type != LType.List)
			{
				return TypedValue.Default;
			}
			TypedValue function = this.cells[args.Value].Value;
			if (function.Type != LType.Fun && function.Type != LType.NativeFun)
			{
				return TypedValue.Default;
			}
			TypedValue list = this.cells[this.cells[args.Value].Next].Value;
			if (!this.IsList(list))
			{
				// If the second argument is not a list, the argument cells from it onward are
				// taken as the list, so filter(f, 1, 2, 3) filters over (1, 2, 3). A second
				// argument of 0 counts as an empty list, so filter(f, 0, 1) processes no items.
				list = this.MakeList(this.cells[args.Value].Next, 0);
			}
			int result = 0;
			int index = list.Value;
			while (index != 0)
			{
				ValueSpan cell = this.cells[index];
				if (this.Call(function, cell.Value).Value != 0)
				{
					result = this.PushCell(cell.Value, result, 0);
				}
				index = cell.Next;
			}
			return this.Reverse(this.MakeList(result, 0));
		}
		/// <summary>
		/// Expects (f, init, list) or (f, init, x1, x2, ...). Folds left, calling f with the pair
		/// (accumulator, item) each time, and returns init when there are no items. For example,
		/// reduce(f, 0, 1, 2) calls f((0, 1)) and then f((r, 2)), where r is the first result.
		/// </summary>
		private TypedValue Reduce(TypedValue args)
		{
			if (args.Type != LType.List)
			{
				return TypedValue.Default;
			}
			ValueSpan cell = this.cells[args.Value];
			TypedValue function = cell.Value;
			if ((function.Type != LType.Fun && function.Type != LType.NativeFun) || cell.Next == 0)
			{
				return TypedValue.Default;
			}
			cell = this.cells[cell.Next];
			TypedValue accumulator = cell.Value;
			TypedValue list = this.cells[cell.Next].Value;
			if (!this.IsList(list))
			{
				list = this.MakeList(cell.Next, 0);
			}
			int index = list.Value;
			while (index != 0)
			{
				ValueSpan item = this.cells[index];
				accumulator = this.Call(function, this.MakeList(this.PushCell(accumulator, this.PushCell(item.Value, 0, 0), 0), 0));
				index = item.Next;
			}
			return accumulator;
		}
		/// <summary>
		/// A non-list argument is returned unchanged. With (f, list), it sums f(item) over the
		/// list, and unlike Filter the second argument must then be a list or the result is
		/// Default. Otherwise it sums GetIntValue of every element of the argument list itself, so
		/// sum(1, 2, 3) and sum(xs) both work.
		/// </summary>
		private TypedValue Sum(TypedValue args)
		{
			if (args.Type != LType.List)
			{
				return args;
			}
			TypedValue function = this.cells[args.Value].Value;
			int total = 0;
			if (function.Type == LType.Fun || function.Type == LType.NativeFun)
			{
				TypedValue list = this.cells[this.cells[args.Value].Next].Value;
				if (!this.IsList(list))
				{
					return TypedValue.Default;
				}
				int index = list.Value;
				while (index != 0)
				{
					ValueSpan cell = this.cells[index];
					total += this.Call(function, cell.Value).GetIntValue();
					index = cell.Next;
				}
			}
			else
			{
				int index = args.Value;
				while (index != 0)
				{
					ValueSpan cell = this.cells[index];
					total += cell.Value.GetIntValue();
					index = cell.Next;
				}
			}
			return new TypedValue(LType.Number, 0, total, -1);
		}
		/// <summary>
		/// Takes the same argument forms as Filter and returns f applied to each item, in order.
		/// </summary>
		private TypedValue Map(TypedValue args)
		{
			if (args.Type != LType.List)
			{
				return TypedValue.Default;
			}
			TypedValue function = this.cells[args.Value].Value;
			if (function.Type != LType.Fun && function.Type != LType.NativeFun)
			{
				return TypedValue.Default;
			}
			TypedValue list = this.cells[this.cells[args.Value].Next].Value;
			if (!this.IsList(list))
			{
				list = this.MakeList(this.cells[args.Value].Next, 0);
			}
			int result = 0;
			int index = list.Value;
			while (index != 0)
			{
				ValueSpan cell = this.cells[index];
				result = this.PushCell(this.Call(function, cell.Value), result, 0);
				index = cell.Next;
			}
			return this.Reverse(this.MakeList(result, 0));
		}
		/// <summary>
		/// Like Map, but calls f with the pair (item, i), where i is the fixed-point index 0, 1, 2
		/// (raw 0, 256, 512).
		/// </summary>
		private TypedValue MapIndexed(TypedValue args)
		{
			if (args.Type != LType.List)
			{
				return TypedValue.Default;
			}
			TypedValue function = this.cells[args.Value].Value;
			if (function.Type != LType.Fun && function.Type != LType.NativeFun)
			{
				return TypedValue.Default;
			}
			TypedValue list = this.cells[this.cells[args.Value].Next].Value;
			if (!this.IsList(list))
			{
				list = this.MakeList(this.cells[args.Value].Next, 0);
			}
			int result = 0;
			int position = 0;
			int index = list.Value;
			while (index != 0)
			{
				ValueSpan cell = this.cells[index];
				// The pair is built back to front: the index cell first, then the item in front of
				// it, giving (item, i).
				int pair = this.PushCell(cell.Value, this.PushCell(new TypedValue(LType.Number, 0, position, -1), 0, 0), 0);
				result = this.PushCell(this.Call(function, this.MakeList(pair, 0)), result, 0);
				position += 256;
				index = cell.Next;
			}
			return this.Reverse(this.MakeList(result, 0));
		}
		/// <summary>
		/// Returns ((item0, 0), (item1, 1), ...) with fixed-point indices. A non-list argument
		/// gives Default, and Number 0 is treated as an empty list.
		/// </summary>
		private TypedValue Index(TypedValue list)
		{
			if (!this.IsList(list))
			{
				return TypedValue.Default;
			}
			int result = 0;
			int position = 0;
			int index = list.Value;
			while (index != 0)
			{
				ValueSpan cell = this.cells[index];
				int pair = this.PushCell(cell.Value, this.PushCell(new TypedValue(LType.Number, 0, position, -1), 0, 0), 0);
				result = this.PushCell(this.MakeList(pair, 0), result, 0);
				position += 256;
				index = cell.Next;
			}
			return this.Reverse(this.MakeList(result, 0));
		}
		/// <summary>
		/// Transposes up to four argument lists into rows, so zip((1, 2), (3)) gives ((1, 3), (2,
		/// Default)). Each row has one entry per argument present, which is count, at most four.
		/// Shorter lists and non-list arguments contribute Default, and arguments beyond the fourth
		/// are ignored.
		/// </summary>
		private TypedValue Zip(TypedValue args)
		{
			if (args.Type != LType.List)
			{
				return TypedValue.Default;
			}
			int count = 1;
			int index = args.Value;
			ValueSpan cell = this.cells[index];
			TypedValue first = cell.Value;
			bool firstIsList = this.IsList(first);
			// Stepping past the last argument lands on the sentinel cell 0, whose Next is 0 and
			// Value is Default. Missing arguments therefore read as Default and leave count
			// unchanged.
			index = cell.Next;
			cell = this.cells[index];
			TypedValue second = this.cells[index].Value;
			count += ((index == 0) ? 0 : 1);
			bool secondIsList = this.IsList(second);
			index = cell.Next;
			cell = this.cells[index];
			TypedValue third = this.cells[index].Value;
			count += ((index == 0) ? 0 : 1);
			bool thirdIsList = this.IsList(third);
			index = cell.Next;
			cell = this.cells[index];
			TypedValue fourth = this.cells[index].Value;
			count += ((index == 0) ? 0 : 1);
			bool fourthIsList = this.IsList(fourth);
			// Returns Default when none of the arguments is a list.
			if (!firstIsList && !secondIsList && !thirdIsList && !fourthIsList)
			{
				return TypedValue.Default;
			}
			int firstCursor = firstIsList ? first.Value : 0;
			int secondCursor = secondIsList ? second.Value : 0;
			int thirdCursor = thirdIsList ? third.Value : 0;
			int fourthCursor = fourthIsList ? fourth.Value : 0;
			int rows = 0;
			while (firstCursor != 0 || secondCursor != 0 || thirdCursor != 0 || fourthCursor != 0)
			{
				// Each row is built from the last column to the first, so its head is the first
				// list's item.
				int row = 0;
				if (count > 3)
				{
					TypedValue fourthItem;
					if (fourthCursor != 0)
					{
						cell = this.cells[fourthCursor];
						fourthItem = cell.Value;
						fourthCursor = cell.Next;
					}
					else
					{
						fourthItem = TypedValue.Default;
					}
					row = this.PushCell(fourthItem, row, 0);
				}
				if (count > 2)
				{
					TypedValue thirdItem;
					if (thirdCursor != 0)
					{
						cell = this.cells[thirdCursor];
						thirdItem = cell.Value;
						thirdCursor = cell.Next;
					}
					else
					{
						thirdItem = TypedValue.Default;
					}
					row = this.PushCell(thirdItem, row, 0);
				}
				if (count > 1)
				{
					TypedValue secondItem;
					if (secondCursor != 0)
					{
						cell = this.cells[secondCursor];
						secondItem = cell.Value;
						secondCursor = cell.Next;
					}
					else
					{
						secondItem = TypedValue.Default;
					}
					row = this.PushCell(secondItem, row, 0);
				}
				TypedValue firstItem;
				if (firstCursor != 0)
				{
					cell = this.cells[firstCursor];
					firstItem = cell.Value;
					firstCursor = cell.Next;
				}
				else
				{
					firstItem = TypedValue.Default;
				}
				row = this.PushCell(firstItem, row, 0);
				rows = this.PushCell(this.MakeList(row, 0), rows, 0);
			}
			return this.Reverse(this.MakeList(rows, 0));
		}
		/// <summary>
		/// Broadcasts arithmetic over lists. A list with a scalar applies the operation to each
		/// element and the scalar. Two lists pair elements by position, with Default standing in
		/// for the shorter list's missing ones, and nested lists recurse. Scalars of any type
		/// combine via GetIntValue using the same fixed-point rules as Add through Modulo, so (1,
		/// 2) + 1 gives (2, 3).
		/// </summary>
		private TypedValue ApplyElementwise(TypedValue left, TypedValue right, int operation)
		{
			bool leftIsList = left.Type == LType.List;
			bool rightIsList = right.Type == LType.List;
			if (!leftIsList || !rightIsList)
			{
				if (leftIsList)
				{
					int index = left.Value;
					int result = 0;
					while (index != 0)
					{
						ValueSpan cell = this.cells[index];
						TypedValue item = cell.Value;
						index = cell.Next;
						result = this.PushCell(this.ApplyElementwise(item, right, operation), result, 0);
					}
					return this.Reverse(this.MakeList(result, 0));
				}
				if (rightIsList)
				{
					int index = right.Value;
					int result = 0;
					while (index != 0)
					{
						ValueSpan cell = this.cells[index];
						TypedValue item = cell.Value;
						index = cell.Next;
						result = this.PushCell(this.ApplyElementwise(left, item, operation), result, 0);
					}
					return this.Reverse(this.MakeList(result, 0));
				}
				int leftValue = left.GetIntValue();
				int rightValue = right.GetIntValue();
				int number = 0;
				// An operation id not listed here leaves the result at 0.
				switch (operation)
				{
				case OperatorInfo.Add:
					number = leftValue + rightValue;
					break;
				case OperatorInfo.Subtract:
					number = leftValue - rightValue;
					break;
				case OperatorInfo.Multiply:
					number = leftValue * rightValue >> 8;
					break;
				case OperatorInfo.Divide:
					number = ((rightValue == 0) ? this.DivideByZeroResult(leftValue) : (leftValue << 8) / rightValue);
					break;
				case OperatorInfo.Modulo:
					number = ((rightValue == 0) ? 0 : (leftValue % rightValue));
					break;
				}
				return new TypedValue(LType.Number, 0, number, -1);
			}
			int leftIndex = left.Value;
			int rightIndex = right.Value;
			int combined = 0;
			while (leftIndex != 0 || rightIndex != 0)
			{
				TypedValue rightItem;
				TypedValue leftItem;
				if (leftIndex != 0)
				{
					ValueSpan leftCell = this.cells[leftIndex];
					leftItem = leftCell.Value;
					leftIndex = leftCell.Next;
				}
				else
				{
					leftItem = TypedValue.Default;
				}
				if (rightIndex != 0)
				{
					ValueSpan rightCell = this.cells[rightIndex];
					rightItem = rightCell.Value;
					rightIndex = rightCell.Next;
				}
				else
				{
					rightItem = TypedValue.Default;
				}
				combined = this.PushCell(this.ApplyElementwise(leftItem, rightItem, operation), combined, 0);
			}
			return this.Reverse(this.MakeList(combined, 0));
		}
		/// <summary>
		/// Stands in for x / 0: a fixed large magnitude carrying the dividend's sign, or 0 for 0 /
		/// 0.
		/// </summary>
		private int DivideByZeroResult(int dividend)
		{
			int result = 0;
			if (dividend > 0)
			{
				result = 25728000;
			}
			else if (dividend < 0)
			{
				result = -25728000;
			}
			return result;
		}
		/// <summary>
		/// Returns the element count as fixed point, so 3 elements give 768. Any non-list,
		/// including the empty Number 0, gives 0.
		/// </summary>
		private TypedValue Count(TypedValue list)
		{
			int count = 0;
			if (list.Type == LType.List)
			{
				int index = list.Value;
				while (index != 0)
				{
					ValueSpan cell = this.cells[index];
					count++;
					index = cell.Next;
				}
			}
			return new TypedValue(LType.Number, 0, count << 8, -1);
		}
		private TypedValue Min(TypedValue args)
		{
			return this.MinMax(args, true);
		}
		private TypedValue Max(TypedValue args)
		{
			return this.MinMax(args, false);
		}
		/// <summary>
		/// Takes the same argument forms as Sum. With (f, list) it compares f(item) over the list;
		/// otherwise it compares the argument list's own elements via GetIntValue. The first value
		/// seeds the result, an empty list gives 0, and a non-list argument is returned unchanged.
		/// </summary>
		private TypedValue MinMax(TypedValue args, bool minimum)
		{
			if (args.Type != LType.List)
			{
				return args;
			}
			TypedValue function = this.cells[args.Value].Value;
			int best = 0;
			if (function.Type == LType.Fun || function.Type == LType.NativeFun)
			{
				TypedValue list = this.cells[this.cells[args.Value].Next].Value;
				if (!this.IsList(list))
				{
					return TypedValue.Default;
				}
				bool isFirst = true;
				int index = list.Value;
				while (index != 0)
				{
					ValueSpan cell = this.cells[index];
					int current = this.Call(function, cell.Value).GetIntValue();
					if (isFirst)
					{
						best = current;
					}
					isFirst = false;
					if ((!minimum) ? (current > best) : (current < best))
					{
						best = current;
					}
					index = cell.Next;
				}
			}
			else
			{
				bool isFirst = true;
				int index = args.Value;
				while (index != 0)
				{
					ValueSpan cell = this.cells[index];
					int current = cell.Value.GetIntValue();
					if (isFirst)
					{
						best = current;
					}
					isFirst = false;
					if ((!minimum) ? (current > best) : (current < best))
					{
						best = current;
					}
					index = cell.Next;
				}
			}
			return new TypedValue(LType.Number, 0, best, -1);
		}
		/// <summary>
		/// Expects (item, name, a, b). Name must be an unbound identifier, so it evaluates to its
		/// own Ident and its text is passed as the method name. A and b are converted from fixed
		/// point with FixedToInt, and the editor's integer offset is returned as fixed point. Any
		/// other argument shape gives Default.
		/// </summary>
		private TypedValue CallMethod(TypedValue args)
		{
			if (args.Type == LType.List)
			{
				int index = args.Value;
				ValueSpan cell = this.cells[index];
				TypedValue item = cell.Value;
				index = cell.Next;
				// Missing trailing arguments read the sentinel cell 0, whose Value is Default.
				cell = this.cells[index];
				string methodName = null;
				if (cell.Value.Type == LType.Ident)
				{
					methodName = this.identifiers[cell.Value.Value];
				}
				index = cell.Next;
				cell = this.cells[index];
				int first = Tokenizer.FixedToInt(cell.Value.GetIntValue());
				index = cell.Next;
				cell = this.cells[index];
				int second = Tokenizer.FixedToInt(cell.Value.GetIntValue());
				if (item.Type == LType.Item && methodName != null)
				{
					int offset = this.editor.ComputeOffset(this.identifiers[item.Value], item.Extra, methodName, first, second);
					return new TypedValue(LType.Number, 0, offset << 8, -1);
				}
			}
			return TypedValue.Default;
		}
		/// <summary>
		/// Applies MakePixelPerfect to a single Item and ignores any other value.
		/// </summary>
		private TypedValue Perfect(TypedValue item)
		{
			if (item.Type == LType.Item)
			{
				this.editor.ApplyMethod(this.identifiers[item.Value], item.Extra, LMethod.MakePixelPerfect, 0, 0);
			}
			return TypedValue.Default;
		}
		/// <summary>
		/// Accepts (item, a, b) or a bare item, in which case both integers are -1.
		/// </summary>
		private TypedValue FixTile(TypedValue args)
		{
			TypedValue item;
			int first;
			int second;
			if (args.Type == LType.List)
			{
				int index = args.Value;
				ValueSpan cell = this.cells[index];
				item = cell.Value;
				index = cell.Next;
				cell = this.cells[index];
				first = Tokenizer.FixedToInt(cell.Value.GetIntValue());
				index = cell.Next;
				cell = this.cells[index];
				second = Tokenizer.FixedToInt(cell.Value.GetIntValue());
			}
			else
			{
				item = args;
				first = -1;
				second = -1;
			}
			if (item.Type == LType.Item)
			{
				this.editor.ApplyMethod(this.identifiers[item.Value], item.Extra, LMethod.MakeTiledPerfect, first, second);
			}
			return TypedValue.Default;
		}
		/// <summary>
		/// Clears the 8 fraction bits. The arithmetic shift rounds toward negative infinity, so
		/// -1.5 (raw -384) becomes -2.0 (raw -512).
		/// </summary>
		private TypedValue Floor(TypedValue value)
		{
			if (value.Type != LType.Number)
			{
				return TypedValue.Default;
			}
			return new TypedValue(LType.Number, 0, value.Value >> 8 << 8, -1);
		}
		/// <summary>
		/// Doubles capacity when the array is full, keeping every index already handed out valid.
		/// Cells are never removed one by one.
		/// </summary>
		private void AddCell(ValueSpan cell)
		{
			if (this.cellCount >= this.cells.Length)
			{
				ValueSpan[] array = new ValueSpan[this.cells.Length << 1];
				Array.Copy(this.cells, array, this.cells.Length);
				this.cells = array;
			}
			this.cells[this.cellCount] = cell;
			this.cellCount++;
		}
		/// <summary>
		/// Clears every cell and re-adds the sentinel at index 0, so the next PushCell returns 1
		/// and index 0 can mean end of list or empty scope.
		/// </summary>
		public void Reset()
		{
			Array.Clear(this.cells, 0, this.cells.Length);
			this.cellCount = 0;
			this.AddCell(new ValueSpan(TypedValue.Default, 0, 0));
		}
		/// <summary>
		/// Appends a cell and returns its index. Next links it in front of an existing list or
		/// scope, and key is the identifier index for bindings and 0 for list cells.
		/// </summary>
		public int PushCell(TypedValue value, int next, int key)
		{
			int index = this.cellCount;
			this.AddCell(new ValueSpan(value, next, key));
			return index;
		}
		/// <summary>
		/// Natives take one argument; multiple arguments arrive as one list value.
		/// </summary>
		public delegate TypedValue NativeFunction(TypedValue argument);
	}
}
