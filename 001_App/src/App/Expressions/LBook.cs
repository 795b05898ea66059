/*
 * Core data types shared by the expression parser and its evaluator. ExpressionNode is the binary
 * tree node the parser builds, and its Kind decides how Data is read. OperatorInfo is a static
 * table of operator codes, symbols, arity and precedence: Tokenize looks it up by symbol and
 * ToPostfix by code. TypedValue is a small tagged value, and ValueSpan links such values into
 * chains by index. Numeric data uses the fixed-point form from Tokenizer, 256 per unit.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace App.Expressions
{
    /// <summary>
    /// A cell of a list or binding chain: a value, the index of the next cell and, for a
    /// binding, the identifier index.
    /// </summary>
    public struct ValueSpan
    {
        /// <summary>
        /// The only field that can change after construction; Next and Key stay fixed.
        /// </summary>
        public TypedValue Value;
        public readonly int Next;
        public readonly int Key;

        public ValueSpan(TypedValue value, int next, int key)
        {
            this.Value = value;
            this.Next = next;
            this.Key = key;
        }
    }

    /// <summary>
    /// Kind selects the meaning of Data. It holds a fixed-point value for Number and DpiNumber, an
    /// index into the evaluator's identifiers for Ident, an LField value for Field, an OperatorInfo
    /// code for Op, and an index into functionBodies for Fun. Unary operators use only Left.
    /// </summary>
    public class ExpressionNode
    {
        public LType Kind;
        public int Data;
        public ExpressionNode Left;
        public ExpressionNode Right;
        /// <summary>
        /// Character offset in the source, taken before any leading whitespace. GetPositionPrefix
        /// turns it into a line and column.
        /// </summary>
        public int Position;

        /// <summary>
        /// Left and Right start null; ApplyOperator and BuildLists attach children afterwards.
        /// </summary>
        public static ExpressionNode Create(LType kind, int data, int position)
        {
            var node = new ExpressionNode();
            node.Kind = kind;
            node.Data = data;
            node.Position = position;
            return node;
        }

        /// <summary>
        /// Prints the subtree in prefix form, each node in parentheses with its children after it.
        /// Example: the tree for "1+x" with names ["", "x"] prints ({+} (1.00) ("x")).
        /// </summary>
        public string ToDebugString(List<string> names)
        {
            var builder = new StringBuilder();
            AppendDebugString(builder, names);
            return builder.ToString();
        }

        void AppendDebugString(StringBuilder builder, List<string> names)
        {
            builder.Append('(');
            switch (Kind)
            {
                case LType.Number:
                    builder.Append(Tokenizer.FixedToString(Data));
                    break;

                case LType.DpiNumber:
                    builder.Append(Tokenizer.FixedToString(Data) + "dpi");
                    break;

                case LType.Ident:
                    {
                        // Without a names list the raw id is shown, and an id outside the list
                        // shows [UnknownIdent].
                        var text = "[UnknownIdent]";
                        if (names != null)
                        {
                            if ((Data >= 0) && (Data < names.Count))
                            {
                                text = (names[Data] == null) ? "null" : ("\"" + names[Data] + "\"");
                            }
                        }
                        else
                        {
                            text = "[NoNames:" + Data + "]";
                        }
                        builder.Append(text);
                        break;
                    }
                case LType.Field:
                    {
                        var text = "[UnknownField]";
                        try
                        {
                            text = "'" + (LField)((short)Data) + "'";
                        }
                        catch
                        {
                        }
                        builder.Append(text);
                        break;
                    }
                case LType.Op:
                    {
                        var text = "[UnknownOp]";
                        // Codes outside ById print [UnknownOp] instead of indexing out of range.
                        if ((Data >= 0) && ((Data < OperatorInfo.ById.Length) && (OperatorInfo.ById[Data] != null)))
                        {
                            text = "{" + OperatorInfo.ById[Data].Symbol + "}";
                        }
                        builder.Append(text);
                        break;
                    }
                case LType.Fun:
                    builder.Append("FUN[" + Data + "]");
                    break;

                default:
                    builder.Append("[Unknown]");
                    break;
            }
            if (Left != null)
            {
                builder.Append(' ');
                Left.AppendDebugString(builder, names);
            }
            if (Right != null)
            {
                builder.Append(' ');
                Right.AppendDebugString(builder, names);
            }
            builder.Append(')');
        }
    }

    /// <summary>
    /// Operator table. ById is indexed by Code and holds codes 0 to 35. ToPostfix reads
    /// IsLeftAssociative as described at its pop loop. Higher Precedence binds tighter.
    /// </summary>
    public class OperatorInfo
    {
        /// <summary>
        /// These codes index ById and are stored in ExpressionNode.Data for Op nodes.
        /// </summary>
        public const int Member = 0;
        public const int Assign = 1;
        public const int Add = 2;
        public const int Subtract = 3;
        public const int Negate = 4;
        public const int Multiply = 5;
        public const int Divide = 6;
        public const int Modulo = 7;
        public const int OpenParen = 8;
        public const int CloseParen = 9;
        public const int Separator = 10;
        public const int Call = 11;
        public const int Head = 12;
        public const int Greater = 13;
        public const int Less = 14;
        public const int GreaterOrEqual = 15;
        public const int LessOrEqual = 16;
        public const int Equal = 17;
        public const int NotEqual = 18;
        public const int And = 19;
        public const int Or = 20;
        public const int Not = 21;
        public const int DoubleColon = 22;
        public const int Comma = 0x17;
        public const int Backtick = 24;
        public const int At = 25;
        public const int ConditionalAssign = 26;
        public const int Function = 27;
        public const int If = 0x1c;
        public const int Else = 0x1d;
        public const int ElseIf = 30;
        public const int AddAssign = 0x1f;
        public const int SubtractAssign = 0x20;
        public const int MultiplyAssign = 0x21;
        public const int DivideAssign = 0x22;
        public const int ModuloAssign = 0x23;
        /// <summary>
        /// Tokenize looks up typed symbols here. ReadOperator never produces '~', '#', '`', 'if',
        /// 'else', 'elif' or 'fun', so Op tokens for those are created in code.
        /// </summary>
        public static readonly Dictionary<string, OperatorInfo> BySymbol = new Dictionary<string, OperatorInfo>();
        /// <summary>
        /// Every code from 0 to 35 is registered by the static constructor, so no slot stays null.
        /// </summary>
        public static readonly OperatorInfo[] ById = new OperatorInfo[0x24];
        public readonly string Symbol;
        public readonly int ArgCount;
        public readonly bool IsLeftAssociative;
        public readonly int Precedence;
        public readonly int Code;

        public OperatorInfo(int code, string symbol, int argCount, bool isLeftAssociative, int precedence)
        {
            Code = code;
            Symbol = symbol;
            ArgCount = argCount;
            IsLeftAssociative = isLeftAssociative;
            Precedence = precedence;
        }

        /// <summary>
        /// "a+b*c" nests '*' under '+' because 13 &gt; 12. "a=b=c" groups as a=(b=c) because '=' is
        /// not left-associative. if and fun have precedence 0, so a group's if or fun is applied
        /// last, over everything up to its closing ';'. ToPostfix handles both parens by code, so
        /// their precedence and flag are not read there.
        /// </summary>
        static OperatorInfo()
        {
            Register(new OperatorInfo(OpenParen, "(", 0, false, 100));
            Register(new OperatorInfo(CloseParen, ")", 0, false, 100));
            Register(new OperatorInfo(Head, "$", 1, false, 17));
            Register(new OperatorInfo(Call, "#", 2, true, 16));
            Register(new OperatorInfo(Member, ".", 2, true, 15));
            Register(new OperatorInfo(Negate, "~", 1, false, 14));
            Register(new OperatorInfo(Not, "!", 1, false, 14));
            Register(new OperatorInfo(Multiply, "*", 2, true, 13));
            Register(new OperatorInfo(Divide, "/", 2, true, 13));
            Register(new OperatorInfo(Modulo, "%", 2, true, 13));
            Register(new OperatorInfo(Add, "+", 2, true, 12));
            Register(new OperatorInfo(Subtract, "-", 2, true, 12));
            Register(new OperatorInfo(DoubleColon, "::", 2, false, 11));
            Register(new OperatorInfo(Comma, ",", 2, false, 10));
            Register(new OperatorInfo(Backtick, "`", 2, false, 10));
            Register(new OperatorInfo(At, "@", 2, false, 9));
            Register(new OperatorInfo(Greater, ">", 2, true, 8));
            Register(new OperatorInfo(Less, "<", 2, true, 8));
            Register(new OperatorInfo(GreaterOrEqual, ">=", 2, true, 8));
            Register(new OperatorInfo(LessOrEqual, "<=", 2, true, 8));
            Register(new OperatorInfo(ConditionalAssign, "?=", 2, false, 7));
            Register(new OperatorInfo(Equal, "==", 2, true, 6));
            Register(new OperatorInfo(NotEqual, "!=", 2, true, 6));
            Register(new OperatorInfo(And, "&&", 2, true, 5));
            Register(new OperatorInfo(Or, "||", 2, true, 4));
            Register(new OperatorInfo(Assign, "=", 2, false, 3));
            Register(new OperatorInfo(AddAssign, "+=", 2, false, 3));
            Register(new OperatorInfo(SubtractAssign, "-=", 2, false, 3));
            Register(new OperatorInfo(MultiplyAssign, "*=", 2, false, 3));
            Register(new OperatorInfo(DivideAssign, "/=", 2, false, 3));
            Register(new OperatorInfo(ModuloAssign, "%=", 2, false, 3));
            Register(new OperatorInfo(Separator, ";", 2, false, 2)); // separator
            Register(new OperatorInfo(ElseIf, "elif", 2, false, 1));
            Register(new OperatorInfo(Else, "else", 2, false, 1));
            Register(new OperatorInfo(If, "if", 1, false, 0));
            Register(new OperatorInfo(Function, "fun", 1, false, 0));
        }

        /// <summary>
        /// A later registration with the same code or symbol would replace the earlier one, and no
        /// two entries above share either.
        /// </summary>
        static void Register(OperatorInfo op)
        {
            ById[op.Code] = op;
            BySymbol[op.Symbol] = op;
        }
    }

    public struct TypedValue
    {
        public LType Type;
        public int Value;
        public short ShortValue;
        public short Extra;

        public TypedValue(LType type, short shortValue, int value, short extra)
        {
            this.Type = type;
            this.ShortValue = shortValue;
            this.Value = value;
            this.Extra = extra;
        }

        /// <summary>
        /// A Number returns its raw fixed-point Value, an Item returns 256 (the fixed-point form of
        /// 1), and every other type returns 0.
        /// </summary>
        public int GetIntValue()
        {
            int result = 0;
            if (this.Type == LType.Number)
            {
                result = this.Value;
            }
            else if (this.Type == LType.Item)
            {
                result = 0x100;
            }
            return result;
        }

        public override string ToString()
        {
            // Extra is left out of this text.
            return ("{Type=" + this.Type + " ShortValue=" + this.ShortValue + " Value=" + this.Value + "}");
        }

        /// <summary>
        /// Number 0, with Extra set to -1.
        /// </summary>
        public static readonly TypedValue Default = new TypedValue(LType.Number, (short)0, 0, -1);
    }
}
