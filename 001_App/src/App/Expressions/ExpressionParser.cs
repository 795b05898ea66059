/*
 * Turns source text of the expression language into a tree stored on an ExpressionEvaluator. Parse
 * runs the stages in a fixed order. Tokenize scans characters into a flat token list and inserts
 * implicit separators, calls, parentheses and zeros. ToPostfix runs a shunting-yard pass that
 * builds the tree directly on a value stack through ApplyOperator. BuildLists rewrites comma
 * chains into '::' lists ending in 0, and ExtractFunctions moves function bodies into the
 * evaluator's functionBodies and folds negated number literals. The stages share the token list,
 * both stacks, the identifier map and the evaluator field, and these hold state only during one
 * Parse call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App.Expressions
{
    /// <summary>
    /// Extends Tokenizer, but every Tokenizer helper is called through the class name as a static
    /// member.
    /// </summary>
    public class ExpressionParser : Tokenizer
    {
        /// <summary>
        /// The shared instance, created lazily by GetInstance.
        /// </summary>
        private static ExpressionParser instance;
        /// <summary>
        /// The target of the current Parse. GetIdentifierId, ToPostfix and ExtractFunctions all
        /// write into it.
        /// </summary>
        private ExpressionEvaluator evaluator;
        /// <summary>
        /// Maps each identifier text to its index in evaluator.identifiers for the current Parse,
        /// so repeated names share one id.
        /// </summary>
        private Dictionary<string, int> identifierIds = new Dictionary<string, int>();
        /// <summary>
        /// The flat token list that Tokenize fills and ToPostfix reads in order.
        /// </summary>
        private List<ExpressionNode> tokens = new List<ExpressionNode>();
        /// <summary>
        /// The operator stack of the precedence pass. It holds '(' markers and operators not yet
        /// applied.
        /// </summary>
        private Stack<ExpressionNode> operatorStack = new Stack<ExpressionNode>();
        /// <summary>
        /// The operand stack. It holds leaf tokens and the subtrees built by ApplyOperator, and
        /// exactly one node must remain at the end.
        /// </summary>
        private Stack<ExpressionNode> valueStack = new Stack<ExpressionNode>();

        public static ExpressionParser GetInstance()
        {
            if (instance == null)
            {
                instance = new ExpressionParser();
            }
            return instance;
        }

        /// <summary>
        /// The working collections are cleared both before and after, so a failed parse leaves none
        /// of its tokens behind while the exception still reaches the caller. The target's
        /// identifiers are rebuilt from scratch, and its Body is replaced once ToPostfix succeeds.
        /// All working state lives on the shared instance, so one Parse must finish before another
        /// starts.
        /// </summary>
        public void Parse(string text, ExpressionEvaluator target)
        {
            evaluator = target;
            tokens.Clear();
            identifierIds.Clear();
            operatorStack.Clear();
            valueStack.Clear();
            try
            {
                Tokenize(text);
                // The text is passed only so that errors can be given a line and char prefix.
                ToPostfix(text);
                BuildLists(evaluator.Body);
                // Emptied here rather than inside ExtractFunctions, because that method recurses
                // and appends as it goes. Fun node ids are indexes into this list.
                evaluator.functionBodies.Clear();
                ExtractFunctions(evaluator.Body);
            }
            finally
            {
                tokens.Clear();
                identifierIds.Clear();
                operatorStack.Clear();
                valueStack.Clear();
            }
            // This step is outside the finally block, so it runs only when every stage succeeded.
            evaluator = null;
        }

        /// <summary>
        /// Interns a name: a new name gets the next index of evaluator.identifiers and is appended
        /// there. Example: for "a b a", a gets 1, b gets 2 and the second a reuses 1.
        /// </summary>
        private int GetIdentifierId(string name)
        {
            int id;
            if (!identifierIds.TryGetValue(name, out id))
            {
                id = evaluator.identifiers.Count;
                identifierIds[name] = id;
                evaluator.identifiers.Add(name);
            }
            return id;
        }

        /// <summary>
        /// Id 0 is reserved by the placeholder added first, so real identifiers start at 1. A
        /// separator (OperatorInfo.Separator) is inserted before a value whenever the previous token is a value or
        /// ')', so juxtaposed items such as "a b" parse as "a ; b".
        /// </summary>
        private void Tokenize(string text)
        {
            // Cleared here in step with identifierIds, which Parse has emptied, so every id stays
            // equal to its list position.
            evaluator.identifiers.Clear();
            evaluator.identifiers.Add("");
            int length = text.Length;
            int position = 0;
            while (true)
            {
                // previous is the last emitted token, which may be a synthetic one. Comments and
                // whitespace emit nothing, so after a comment previous is still the token before
                // it.
                ExpressionNode previous = (tokens.Count <= 0) ? null : tokens[tokens.Count - 1];
                int tokenStart = position;
                // tokenStart holds the position before whitespace, so error messages and node positions
                // point at the whitespace-preceded start, not the token itself.
                Tokenizer.SkipWhitespace(text, ref position);
                if (position >= length)
                {
                    return;
                }
                char ch = text[position];
                if (Tokenizer.IsIdentStart(ch))
                {
                    var name = Tokenizer.ReadIdentifier(text, ref position);
                    if ((previous != null) && ((previous.Kind != LType.Op) || (previous.Data == OperatorInfo.CloseParen)))
                    {
                        tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.Separator, tokenStart));
                    }

                    // '
                    var quoteIndex = name.IndexOf('\'');
                    // A quote after the first character splits a primed name: "x'y" becomes "( 'y
                    // = x )", so the suffix, quote included, is an identifier assigned the base
                    // name. A name that starts with a quote (index 0) stays a plain identifier.
                    if (quoteIndex > 0)
                    {
                        var baseName = name.Substring(0, quoteIndex);
                        var suffix = name.Substring(quoteIndex);
                        tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.OpenParen, tokenStart));
                        tokens.Add(ExpressionNode.Create(LType.Ident, GetIdentifierId(suffix), tokenStart));
                        tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.Assign, tokenStart));
                        tokens.Add(ExpressionNode.Create(LType.Ident, GetIdentifierId(baseName), tokenStart));
                        tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.CloseParen, tokenStart));
                    }
                    else
                    {
                        tokens.Add(ExpressionNode.Create(LType.Ident, this.GetIdentifierId(name), tokenStart));
                    }
                }
                else if (Tokenizer.IsDecimalDigit(ch) || ((ch == '.') && ((position + 1) < length) && Tokenizer.IsDecimalDigit(text[position + 1])))
                {
                    // A number starts with a digit, or with '.' directly followed by a digit. So
                    // ".5" is a number, while a lone '.' falls through to the member branch.
                    if ((previous != null) && ((previous.Kind != LType.Op) || (previous.Data == OperatorInfo.CloseParen)))
                    {
                        tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.Separator, tokenStart));
                    }
                    // ReadNumber returns fixed point with 8 fractional bits, so "1.5" gives 384.
                    int number = Tokenizer.ReadNumber(text, ref position);
                    ExpressionNode numberNode;
                    // A 'd' right after the digits marks a DpiNumber: "2d" gives a DpiNumber with
                    // data 512.
                    if ((position < length) && (text[position] == 'd'))
                    {
                        position++;
                        numberNode = ExpressionNode.Create(LType.DpiNumber, number, tokenStart);
                    }
                    else
                    {
                        numberNode = ExpressionNode.Create(LType.Number, number, tokenStart);
                    }
                    // A quote right after a number attaches a suffix, as with identifiers: "5'y"
                    // emits "( 'y = 5 )", keeping the Number or DpiNumber node as the assigned
                    // value.
                    if ((position < length) && (text[position] == '\''))
                    {
                        string suffix = Tokenizer.ReadIdentifier(text, ref position);
                        this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.OpenParen, tokenStart));
                        this.tokens.Add(ExpressionNode.Create(LType.Ident, this.GetIdentifierId(suffix), tokenStart));
                        this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.Assign, tokenStart));
                        this.tokens.Add(numberNode);
                        this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.CloseParen, tokenStart));
                    }
                    else
                    {
                        this.tokens.Add(numberNode);
                    }
                }
                else if (ch == '.')
                {
                    // A '.' not followed by a digit is member access. The next word must match an
                    // LField member name, or Enum.Parse throws and its message is re-thrown with
                    // the line/char prefix.
                    this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.Member, tokenStart));
                    position++;
                    Tokenizer.SkipWhitespace(text, ref position);
                    if (position >= length)
                    {
                        return;
                    }
                    var fieldName = Tokenizer.ReadIdentifier(text, ref position);
                    try
                    {
                        LField field = (LField)((short)Enum.Parse(typeof(LField), fieldName));
                        tokens.Add(ExpressionNode.Create(LType.Field, (int)field, tokenStart));
                    }
                    catch (Exception exception)
                    {
                        throw new Exception(GetPositionPrefix(text, tokenStart) + exception.Message);
                    }
                }
                else if ((ch == '-') && (((position + 1) < length) && (text[position + 1] == '-')))
                {
                    // '--' starts a comment. "--[[" opens a block comment that ends after the next
                    // "]]--" or at the end of the text; otherwise the comment runs to the end of
                    // the line. Comments emit no token.
                    position += 2;
                    if (((position + 1) < length) && ((text[position] == '[') && (text[position + 1] == '[')))
                    {
                        while (position < length)
                        {
                            if (((text[position] == ']') && ((position + 3) < length)) && ((text[position + 1] == ']') && ((text[position + 2] == '-') && (text[position + 3] == '-'))))
                            {
                                position += 4;
                                break;
                            }
                            position++;
                        }
                    }
                    else
                    {
                        while (((position < length) && (text[position] != '\n')) && (text[position] != '\r'))
                        {
                            position++;
                        }
                    }
                }
                else
                {
                    // An unknown character, or a lone '&', yields an empty op and adds no token.
                    var op = Tokenizer.ReadOperator(text, ref position);
                    if (op != "")
                    {
                        // '?' opens an implicit group "( if", and a later ';' closes it. Example:
                        // "? c : a ;" emits "( if c else a )", which ToPostfix builds into
                        // if(else(c, a)).
                        if (op == "?")
                        {
                            if ((previous != null) && ((previous.Kind != LType.Op) || (previous.Data == OperatorInfo.CloseParen)))
                            {
                                this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.Separator, tokenStart));
                            }
                            this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.OpenParen, tokenStart));
                            this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.If, tokenStart));
                        }
                        else if (op == "|")
                        {
                            // A single '|' opens the same group as '?', with 256, the fixed-point
                            // form of 1, already in place as its first operand.
                            if ((previous != null) && ((previous.Kind != LType.Op) || (previous.Data == OperatorInfo.CloseParen)))
                            {
                                this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.Separator, tokenStart));
                            }
                            this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.OpenParen, tokenStart));
                            this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.If, tokenStart));
                            this.tokens.Add(ExpressionNode.Create(LType.Number, 0x100, tokenStart));
                        }
                        else if (op == ";")
                        {
                            // ';' is emitted as the same CloseParen token as ')', so it closes the
                            // nearest open group, whether that was opened by '(' or implicitly by
                            // '?', '|' or '\'. If the token just before is ':' (Else), a 0 is
                            // supplied as its right operand, so "? c :;" gives else(c, 0).
                            if ((previous != null) && (previous.Kind == LType.Op) && (previous.Data == OperatorInfo.Else))
                            {
                                this.tokens.Add(ExpressionNode.Create(LType.Number, 0, tokenStart));
                            }
                            this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.CloseParen, tokenStart));
                        }
                        else if (op == ":?")
                        {
                            // ':?' is elif and ':' is else. Both are binary with precedence 1,
                            // just above if, so inside a group they combine before the group's if
                            // is applied.
                            this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.ElseIf, tokenStart));
                        }
                        else if (op == ":")
                        {
                            this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.Else, tokenStart));
                        }
                        else if (op == "::")
                        {
                            this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.DoubleColon, tokenStart));
                        }
                        else if (op == @"\")
                        {
                            // '\' opens "( fun". Everything up to the matching ';' or ')' becomes
                            // the single operand of Function, which ExtractFunctions later moves
                            // into functionBodies.
                            if ((previous != null) && ((previous.Kind != LType.Op) || (previous.Data == OperatorInfo.CloseParen)))
                            {
                                this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.Separator, tokenStart));
                            }
                            this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.OpenParen, tokenStart));
                            this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.Function, tokenStart));
                        }
                        else if (op == "$")
                        {
                            // '$' is Head, a unary prefix operator. After a value it gets a
                            // separator like any new value.
                            if ((previous != null) && ((previous.Kind != LType.Op) || (previous.Data == OperatorInfo.CloseParen)))
                            {
                                this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.Separator, tokenStart));
                            }
                            this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.BySymbol[op].Code, tokenStart));
                        }
                        else
                        {
                            // A '(' after a number or field starts a new statement. After an
                            // identifier or ')' it is a call, unless a space comes before it.
                            // position has already passed the '(' here, so position - 2 is the
                            // character just before it.
                            if ((op == "(") && (previous != null))
                            {
                                if ((previous.Kind == LType.Number) || (previous.Kind == LType.Field))
                                {
                                    this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.Separator, tokenStart));
                                }
                                else if ((previous.Kind != LType.Op) || ((previous.Kind == LType.Op) && (previous.Data == OperatorInfo.CloseParen)))
                                {
                                    if ((position >= 2) && char.IsWhiteSpace(text[position - 2]))
                                    {
                                        this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.Separator, tokenStart));
                                    }
                                    else
                                    {
                                        this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.Call, tokenStart));
                                    }
                                }
                            }
                            else if ((op == ")") && ((previous != null) && ((previous.Kind == LType.Op) && (previous.Data == OperatorInfo.OpenParen))))
                            {
                                // Empty parentheses get a 0 inside, so the group still yields one
                                // value.
                                this.tokens.Add(ExpressionNode.Create(LType.Number, 0, tokenStart));
                            }
                            // A '-' after any operator other than ')' is unary negation (OperatorInfo.Negate), as
                            // is a '-' at the very start of the text, where there is no previous
                            // token.
                            if ((op == "-") && ((previous == null) || ((previous.Kind == LType.Op) && (previous.Data != OperatorInfo.CloseParen))))
                            {
                                this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.Negate, tokenStart));
                            }
                            else
                            {
                                // This also covers '-' after a value or ')', which maps to binary
                                // Subtract through the table.
                                this.tokens.Add(ExpressionNode.Create(LType.Op, OperatorInfo.BySymbol[op].Code, tokenStart));
                            }
                        }
                    }
                }
                // tokenStart is taken before whitespace, so this fires only when no whitespace was
                // skipped and nothing was consumed. That is a character no branch accepts, and a
                // skipped-whitespace case reaches here on the next pass.
                if (position == tokenStart)
                {
                    throw new Exception(this.GetPositionPrefix(text, tokenStart) + "Parsing collapse: symbol '" + ch + "'");
                }
            }
        }

        private string GetPositionPrefix(string text, int position)
        {
            int line = 1;
            int column = 0;
            for (int i = 0; i < text.Length; i++)
            {
                column++;
                if (i >= position)
                {
                    break;
                }
                bool newLine = false;
                if (text[i] == '\r')
                {
                    newLine = true;
                    if (((i + 1) < text.Length) && (text[i + 1] == '\n'))
                    {
                        i++;
                    }
                }
                else if ((text[i] == '\r') || (text[i] == '\n'))
                {
                    newLine = true;
                }
                if (newLine)
                {
                    column = 0;
                    line++;
                }
            }
            return ("Line " + line + ", char " + column + ": ");
        }

        /// <summary>
        /// Shunting-yard pass that builds the tree as it goes. Leaves are pushed on valueStack, and
        /// each operator applied by ApplyOperator replaces its operands there with a node. It
        /// relies on tokens and evaluator as set up by Parse. Example: in "a+b*c", '*' is applied
        /// first at the end, giving +(a, *(b, c)).
        /// </summary>
        public void ToPostfix(string text)
        {
            // Counts open parentheses, including the implicit ones from '?', '|', '\' and primed
            // names. Its parity decides how ',' is coded.
            int depth = 0;
            int count = this.tokens.Count;
            int index = 0;
            while (index < count)
            {
                ExpressionNode item = this.tokens[index];
                if (item.Kind != LType.Op)
                {
                    this.valueStack.Push(item);
                }
                else if (item.Kind == LType.Op)
                {
                    // At odd paren depth, ',' is recoded as '`' (OperatorInfo.Backtick). BuildLists later turns
                    // both into '::' chains, keeping the two list kinds apart until that rewrite.
                    if (((depth % 2) == 1) && (item.Data == OperatorInfo.Comma))
                    {
                        item.Data = OperatorInfo.Backtick;
                    }
                    var type = OperatorInfo.ById[item.Data];
                    if (type.Code == OperatorInfo.OpenParen) // (
                    {
                        depth++;
                        this.operatorStack.Push(item);
                    }
                    else if (type.Code == OperatorInfo.CloseParen) // )
                    {
                        // Applies operators down to the nearest '(' and discards it. Running out
                        // of stack means the ')' or ';' has no match.
                        depth--;
                        bool found = false;
                        while (this.operatorStack.Count > 0)
                        {
                            var top = OperatorInfo.ById[this.operatorStack.Peek().Data];
                            if (top.Code == OperatorInfo.OpenParen)
                            {
                                found = true;
                                this.operatorStack.Pop();
                                break;
                            }
                            this.ApplyOperator(text);
                        }
                        if (!found)
                        {
                            throw new Exception(this.GetPositionPrefix(text, item.Position) + "Missing '(' or superfluous ';'");
                        }
                    }
                    else
                    {
                        while (this.operatorStack.Count > 0)
                        {
                            OperatorInfo top = OperatorInfo.ById[this.operatorStack.Peek().Data];
                            // Stop popping at '(' or at a lower-precedence top operator. A
                            // flag-true operator keeps popping at an equal-precedence top; a
                            // flag-false one stops there. So the flag-true operators ('+', '*',
                            // '==' and the like) group from the left, and '=' and ';' group from
                            // the right.
                            if (
                                    (top.Code == OperatorInfo.OpenParen) 
                                    || 
                                    (
                                        ((!type.IsLeftAssociative || (type.Precedence > top.Precedence))
                                            && (type.IsLeftAssociative || (type.Precedence >= top.Precedence)))
                                    )
                               )
                            {
                                break;
                            }
                            this.ApplyOperator(text);
                        }
                        this.operatorStack.Push(item);
                    }
                }
                index++;
            }
            // At the end any '(' still on the stack is unclosed, and every other pending operator
            // is applied.
            while (operatorStack.Count > 0)
            {
                var op = OperatorInfo.ById[this.operatorStack.Peek().Data];
                if (op.Code == OperatorInfo.OpenParen)
                {
                    throw new Exception(this.GetPositionPrefix(text, this.operatorStack.Peek().Position) + "Missing ')' or ';'");
                }
                this.ApplyOperator(text);
            }
            // Exactly one tree must remain; empty text leaves 0 values and throws here.
            if (this.valueStack.Count != 1)
            {
                throw new Exception("Unexpected end vals count: " + valueStack.Count);
            }
            this.evaluator.Body = this.valueStack.Pop();
        }

        /// <summary>
        /// Rewrites a right-nested chain of one list operator into a '::' list ending in Number 0,
        /// then recurses into both children, new nodes included. "a,b,c" arrives as ,(a, ,(b, c))
        /// and leaves as ::(a, ::(b, ::(c, 0))). In "a,(b,c)" the inner comma became '`', so the
        /// chain stops there: the inner list is wrapped as one element and then rewritten by the
        /// recursion.
        /// </summary>
        private void BuildLists(ExpressionNode node)
        {
            if ((node.Kind == LType.Op) && ((node.Data == OperatorInfo.Comma) || (node.Data == OperatorInfo.Backtick)))
            {
                // Saved before the loop overwrites Data, so later links are matched against the
                // original list kind.
                int op = node.Data;
                ExpressionNode current = node;
                while (true)
                {
                    current.Data = OperatorInfo.DoubleColon; // ::
                    if (current.Right == null)
                    {
                        break;
                    }
                    if ((current.Right.Kind != LType.Op) || (current.Right.Data != op))
                    {
                        ExpressionNode item = current.Right;
                        current.Right = ExpressionNode.Create(LType.Op, OperatorInfo.DoubleColon, item.Position);
                        current.Right.Left = item;
                        current.Right.Right = ExpressionNode.Create(LType.Number, 0, item.Position);
                        break;
                    }
                    current = current.Right;
                }
            }
            if (node.Left != null)
            {
                this.BuildLists(node.Left);
            }
            if (node.Right != null)
            {
                this.BuildLists(node.Right);
            }
        }

        /// <summary>
        /// Pops one operator and its operands and pushes a new node in their place. For binary
        /// operators the right operand is on top, so "a-b" yields -(a, b). A unary operand goes in
        /// Left. Parens have ArgCount 0 but are never applied by ToPostfix, which discards or
        /// reports them.
        /// </summary>
        private void ApplyOperator(string text)
        {
            if (operatorStack.Count < 1)
            {
                throw new Exception("Missing op on stack");
            }
            var op = operatorStack.Pop();
            var type = OperatorInfo.ById[op.Data];
            if (valueStack.Count < type.ArgCount)
            {
                throw new Exception(GetPositionPrefix(text, op.Position) + "Missing parameters for " + DescribeOperator(type.Symbol));
            }
            if (type.ArgCount == 2) // binary
            {
                var right = this.valueStack.Pop();
                var left = this.valueStack.Pop();
                var node = ExpressionNode.Create(LType.Op, type.Code, op.Position);
                node.Left = left;
                node.Right = right;
                valueStack.Push(node);
            }
            else if (type.ArgCount == 1) // unary
            {
                var operand = this.valueStack.Pop();
                var node = ExpressionNode.Create(LType.Op, type.Code, op.Position);
                node.Left = operand;
                valueStack.Push(node);
            }
            else
            {
                throw new Exception(GetPositionPrefix(text, op.Position) + "Unexpected parameters count for " + DescribeOperator(type.Symbol) + ": " + type.ArgCount);
            }
        }

        /// <summary>
        /// Gives readable names to Call ('#') and Separator (';'), which Tokenize only ever inserts
        /// implicitly, so their symbols would not match what the user typed.
        /// </summary>
        private string DescribeOperator(string symbol)
        {
            if (symbol == "#")
            {
                return "{fun call}";
            }
            if (symbol == ";")
            {
                return "{separator}";
            }
            return "'" + symbol + "'";
        }

        /// <summary>
        /// Edits each child slot of node. A Function child is replaced by a Fun leaf whose Data is
        /// the next index in functionBodies, and its operand is stored there. Recursion then
        /// continues into the old Function node, so nested functions get higher indexes than the
        /// one around them. A Negate child over a Number or DpiNumber is folded into the literal:
        /// "-2" arrives as negate(512) and becomes the number -512. Only children are examined, so
        /// the node passed in is never itself replaced.
        /// </summary>
        private void ExtractFunctions(ExpressionNode node)
        {
            if (node.Left != null)
            {
                var left = node.Left;
                if (left.Kind == LType.Op)
                {
                    if (left.Data == OperatorInfo.Function)
                    {
                        node.Left = ExpressionNode.Create(LType.Fun, this.evaluator.functionBodies.Count, node.Position);
                        this.evaluator.functionBodies.Add(left.Left);
                    }
                    else if (left.Data == OperatorInfo.Negate)
                    {
                        if ((left.Left.Kind == LType.Number) || (left.Left.Kind == LType.DpiNumber))
                        {
                            left.Left.Data = -left.Left.Data;
                            node.Left = left.Left;
                        }
                    }
                }
                this.ExtractFunctions(left);
            }
            if (node.Right != null)
            {
                var right = node.Right;
                if (right.Kind == LType.Op)
                {
                    if (right.Data == OperatorInfo.Function)
                    {
                        node.Right = ExpressionNode.Create(LType.Fun, this.evaluator.functionBodies.Count, node.Position);
                        this.evaluator.functionBodies.Add(right.Left);
                    }
                    else if (right.Data == OperatorInfo.Negate)
                    {
                        if ((right.Left.Kind == LType.Number) || (right.Left.Kind == LType.DpiNumber))
                        {
                            right.Left.Data = -right.Left.Data;
                            node.Right = right.Left;
                        }
                    }
                }
                this.ExtractFunctions(right);
            }
        }
    }
}
