using System;

namespace GameAssets
{
    // Compile-only declarations for IDepthable's layout-script calls, which the layout-script issue (11)
    // joins to App.Expressions (ILayoutEditor, ExpressionEvaluator, ExpressionParser, LayoutBook, LayoutInfo).
    // Nothing here runs a script: every member throws, so a widget that sets a layout name fails loudly.
    // Delete this file when IDepthable's layout calls point at the real classes.
    public interface ILayoutVisitor
    {
    }

    public class LayoutTextBinding
    {
        public void A(string itemName) { throw Pending(); }
        public void A(string listName, int count) { throw Pending(); }
        public void A(string valueName, float value) { throw Pending(); }
        public void A(IDepthable target) { throw Pending(); }

        internal static Exception Pending()
        {
            return new NotSupportedException("Layout scripts are not joined to IDepthable yet (issue 11).");
        }
    }

    public class LayoutBindingHub
    {
        public static LayoutBindingHub A() { throw LayoutTextBinding.Pending(); }
        public void A(string text, LayoutTextBinding target) { throw LayoutTextBinding.Pending(); }
    }

    public static class PendingLayoutJoin
    {
        extension(LayoutBook)
        {
            public static LayoutBook A() { throw LayoutTextBinding.Pending(); }
        }

        extension(LayoutBook book)
        {
            public LayoutInfo A(string type) { throw LayoutTextBinding.Pending(); }
        }

        extension(LayoutInfo info)
        {
            public string InitLalaText { get { throw LayoutTextBinding.Pending(); } }
            public string LalaText { get { throw LayoutTextBinding.Pending(); } }
            public LayoutTextBinding A() { throw LayoutTextBinding.Pending(); }
            public void A(LayoutTextBinding binding) { throw LayoutTextBinding.Pending(); }
            public LayoutTextBinding a() { throw LayoutTextBinding.Pending(); }
            public void a(LayoutTextBinding binding) { throw LayoutTextBinding.Pending(); }
        }
    }
}
