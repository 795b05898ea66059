using System.Collections.Generic;

/// <summary>
/// Kinds of expression element: plain and DPI numbers, operators, identifiers, fields, native and
/// defined functions, items and lists.
/// </summary>
public enum LType
{
	Number,
	DpiNumber,
	Op,
	Ident,
	Field,
	NativeFun,
	Fun,
	Item,
	List
}
