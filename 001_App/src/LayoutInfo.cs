using System;
using System.Collections.Generic;
using UnityEngine;
using App.Expressions;

[Serializable]
public class LayoutInfo
{
    public string Type;
    public string File;
    public List<string> Items = new List<string>();
    public List<string> ItemLists = new List<string>();
    /// <summary>
    /// Optional init script, run only by a full relayout, before the arrange script. The entry's Lala
    /// text is the arrange script, which also runs alone whenever a widget rearranges.
    /// </summary>
    public string InitLalaText;
    private string content;
    private ExpressionEvaluator parseResult;
    private ExpressionEvaluator initParseResult;

    public LayoutInfo()
    {

    }

    /// <summary>
    /// Holds an entry's script text together with any parse result built from it.
    /// </summary>
    public string GetContent()
    {
        return content;
    }

    /// <summary>
    /// Clears any earlier parse result first, so a stale tree never goes with new text.
    /// </summary>
    public void SetContent(string text)
    {
        SetParseResult(null);
        content = text;
    }

    public ExpressionEvaluator GetParseResult()
    {
        return parseResult;
    }

    public void SetParseResult(ExpressionEvaluator result)
    {
        parseResult = result;
    }

    public ExpressionEvaluator GetInitParseResult()
    {
        return initParseResult;
    }

    public void SetInitParseResult(ExpressionEvaluator result)
    {
        initParseResult = result;
    }
}
