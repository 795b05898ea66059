/*
 * Writes a LayoutBook with one layout, Plain, and its arranging script to a temporary folder, lays
 * out a TapTarget with that layout, and checks what the layout scripts log or set on the widgets.
 * Covers arithmetic, comparisons, lists, pattern binding, conditionals, lambdas, built-ins, parse
 * errors and widget properties, and ends with the project's TutorialScreen layout. LayOut points
 * PlayerLoop.ResourcesFolder at the temporary folder only while SetLayoutName runs, and it
 * destroys the LayoutBook instance both before and after, so later tests see the project's book.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using App;
using GameAssets;
using MeshGeneration;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class LayoutTests
    {
        // A plain IDepthable laid out by the layout "Plain" of a LayoutBook written for the test: a sliced sprite
        // "_bg" with a collider, a sprite "_icon", a label "_label", a list "_cells" of two sprites and a value
        // "gap" = 50, at 320 dpi (scale 1.5). The project's LayoutBook comes back afterwards.
        static IDepthable LayOut(string init, string arrange)
        {
            GameObject root = WidgetTests.UiRoot();
            string folder = Path.Combine(Path.GetTempPath(), "layout-tests");
            Directory.CreateDirectory(Path.Combine(folder, "Books"));
            Directory.CreateDirectory(Path.Combine(folder, "Lala"));
            // The init script goes through JsonSerializer so quotes and newlines stay valid JSON.
            // _none is listed as an item list, but nothing is ever registered under it.
            File.WriteAllText(Path.Combine(folder, "Books", "LayoutBook.asset"), "{ \"Infos\": [ { \"Type\": \"Plain\", \"InitLalaText\": "
                + JsonSerializer.Serialize(init) + ", \"Items\": [ \"_bg\", \"_icon\", \"_label\" ], \"ItemLists\": [ \"_cells\", \"_none\" ] } ] }");
            File.WriteAllText(Path.Combine(folder, "Lala", "Plain.txt"), arrange);
            string projectResources = PlayerLoop.ResourcesFolder;
            IDepthable plain = ComponentBase<TapTarget>.Create(root);
            try
            {
                PlayerLoop.ResourcesFolder = folder;
                // Destroying the instance first makes SetLayoutName read the test book. The
                // finally block destroys it again after the folder is restored, even if
                // SetLayoutName throws.
                Object.DestroyImmediate(LayoutBook.GetInstance());
                plain.SetLayoutName("Plain");
            }
            finally
            {
                PlayerLoop.ResourcesFolder = projectResources;
                Object.DestroyImmediate(LayoutBook.GetInstance());
            }
            UISprite bg = NGUITools.AddSprite(plain.gameObject, CommonSprites.CommonAtlas(), CommonSprites.WindowBegeBack());
            bg.gameObject.AddComponent<BoxCollider>();
            plain.RegisterSprite("_bg", bg);
            plain.RegisterSprite("_icon", NGUITools.AddSprite(plain.gameObject, CommonSprites.CommonAtlas(), CommonSprites.ApIcon));
            UILabel label = WidgetFactory.CreateWrappedLabel(plain.gameObject);
            Fonts.ApplyTo(label, Fonts.GetMediumFont());
            label.text = "Ready";
            plain.RegisterLabel("_label", label);
            plain.AddWidget("_cells", NGUITools.AddWidget<UISprite>(plain.gameObject));
            plain.AddWidget("_cells", NGUITools.AddWidget<UISprite>(plain.gameObject));
            plain.SetFloatValue("gap", 50f);
            plain.SetDepth(10);
            // Relayout comes after every sprite, label, list entry and value is registered, so the
            // scripts can refer to _bg, _cells and gap.
            plain.Relayout();
            return plain;
        }

        static T Widget<T>(IDepthable layout, string name) where T : UIWidget
        {
            // true includes inactive children, so _icon is still found after a script sets it
            // inactive.
            return layout.GetComponentsInChildren<T>(true).First(w => w.name == name);
        }

        [Theory]
        [InlineData("log(2 + 3 * 4 - 10 / 4)", "{11.50}")]
        [InlineData("log(10 - 4 - 3, -(2 + 1) * 2, 7 % 4)", "({3.00}, {-6.00}, {3.00},)")]
        [InlineData("log(0.1 * 10, 2d, 1 / 0, 5 % 0)", "({0.98}, {3.00}, {100500.00}, {0.00},)")]
        [InlineData("log((3 > 2 && 2 >= 3 || 7), !(1 == 2), ((1, 2) != (1, 2)), (2 <= 2 && 1 < 2))", "({7.00}, {1.00}, {0.00}, {1.00},)")]
        [InlineData("l = (1, 2) * 2 + (10, 20, 30)  log(l, l.count, $l, (l @ (4, 5)))", "(({12.00}, {24.00}, {30.00},), {3.00}, {12.00}, ({12.00}, {24.00}, {30.00}, {4.00}, {5.00},),)")]
        [InlineData("a :: rest ?= (1, 2, 3)  log(a, rest, ((x, 2) ?= (1, 3)), ((x, 2) ?= (1, 2)), x)", "({1.00}, ({2.00}, {3.00},), {0.00}, {1.00}, {1.00},)")]
        [InlineData("x = 1  x += 2  x *= 3  ? x > 9 log(1) :? x > 3 log(x) : log(0) ;", "{9.00}")]
        [InlineData("add = \\n \\x x + n ; ;  inc = add(1)  n = 10  log(inc(5), _cells.count, _none)", "({6.00}, {2.00}, {0.00},)")]
        public void TheEvaluatorsRules(string script, string logged)
        {
            // Each case runs as the arranging script with no init script. The last log line is
            // what log printed: numbers with two decimals in braces, lists in parentheses with a
            // trailing comma. For example, 2 + 3 * 4 - 10 / 4 = 2 + 12 - 2.5 = 11.5, and 2d is 2
            // at scale 1.5, so 3.
            LayOut(null, script);
            Assert.Equal("Lala: " + logged, PlayerLoop.Log.Last());
        }

        [Theory]
        [InlineData("log(sqrt(2.25), floor(-1.5), sin(0), cos(0))", "({1.50}, {-2.00}, {0.00}, {1.00},)")]
        [InlineData("log(reverse(1, 2, 3), zip((1, 2), (3, 4, 5)))", "(({3.00}, {2.00}, {1.00},), (({1.00}, {3.00},), ({2.00}, {4.00},), ({0.00}, {5.00},),),)")]
        [InlineData("log(filter(\\x x > 1;, 1, 2, 3), reduce(\\(a, b) a * 10 + b;, 0, (1, 2, 3)))", "(({2.00}, {3.00},), {123.00},)")]
        [InlineData("log(sum(1, 2, 3), sum(\\x x * x;, (1, 2)), min(3, 1, 2), max(\\x 0 - x;, (3, 1, 2)))", "({6.00}, {5.00}, {1.00}, {-1.00},)")]
        [InlineData("log(map(\\x x * 2;, (1, 2)), mapi(\\(x, i) x * i;, (5, 6)), index(7, 8))", "(({2.00}, {4.00},), ({0.00}, {6.00},), (({7.00}, {0.00},), ({8.00}, {1.00},),),)")]
        public void TheBuiltIns(string script, string logged)
        {
            // zip pads the shorter list with 0, giving (0, 5). mapi passes the index, so (5 × 0, 6
            // × 1). reduce folds from 0: ((0 × 10 + 1) × 10 + 2) × 10 + 3 = 123.
            LayOut(null, script);
            Assert.Equal("Lala: " + logged, PlayerLoop.Log.Last());
        }

        [Theory]
        [InlineData("x = 1\n  y = (2 + x", "Line 2, char 6: Missing ')' or ';'")]
        [InlineData("x = 1\r\n_bg.size = 2", "Line 2, char 4: Requested value 'size' was not found.")]
        [InlineData("x = 1 # 2", "Line 1, char 7: Parsing collapse: symbol '#'")]
        public void AParseErrorNamesItsLineAndCharAndLeavesThatPhaseOut(string init, string error)
        {
            // The error names the line and character of the init script. That phase is left out,
            // but the arranging script still runs, so _icon.x ends up as 5.
            IDepthable plain = LayOut(init, "_icon.x = 5");
            Assert.Contains("Error: " + error, PlayerLoop.Log);
            Assert.Equal(5, Widget<UISprite>(plain, "_icon").transform.localPosition.x);
        }

        [Fact]
        public void APlainLayoutSetsItsWidgetsAfterItsInitScript()
        {
            // Widget depths come out offset by the layout's depth of 10. The label's init depth of
            // 5 plus 1 from the arranging script gives 16, and _bg's 2 gives 12.
            IDepthable plain = LayOut("_label.depth = 5", @"
                _bg.pivot = TopLeft
                _bg.xywh = 10, -20, 300d, 100d
                fixtile(_bg)
                _bg.colliderxywh = _bg.w / 2, -_bg.h / 2, _bg.w, _bg.h
                _bg.depth = 2
                _icon.wh = 10, 10d
                perfect(_icon)
                _icon.active = 0
                _label.overflow = ResizeFreely
                _label.depth = _label.depth + 1
                _label.xy = call(_bg, width, 1, 2), _bg.y - _bg.h - gap
                mapi(\(c, i) c.x = i * gap;, _cells)");
            UISprite bg = Widget<UISprite>(plain, "_bg"), icon = Widget<UISprite>(plain, "_icon");
            UILabel label = Widget<UILabel>(plain, "_label");
            // 300d and 100d would be 450 and 150 at scale 1.5; the expected 432 × 144 is the size
            // after fixtile. The collider centre (216, -72) is half of that size, placed down and
            // to the right of the top-left pivot.
            Assert.Equal((UIWidget.Pivot.TopLeft, new Vector3(10f, -20f, 0f), 432, 144, 12), (bg.pivot, bg.transform.localPosition, bg.width, bg.height, bg.depth));
            Assert.Equal((new Vector3(216f, -72f, 0f), new Vector3(432f, 144f, 0f)), (bg.GetComponent<BoxCollider>().center, bg.GetComponent<BoxCollider>().size));
            Assert.Equal((96, 96, false), (icon.width, icon.height, icon.gameObject.activeSelf));
            Assert.Equal((UILabel.Overflow.ResizeFreely, Mathf.CeilToInt(label.printedSize.x), 16), (label.overflowMethod, label.width, label.depth));
            // The label's y is _bg.y - _bg.h - gap = -20 - 144 - 50 = -214.
            Assert.Equal(new Vector3(0f, -214f, 0f), label.transform.localPosition);
            // Only the two _cells sprites have no atlas, and mapi places them at i × gap, so at 0
            // and 50.
            Assert.Equal(new[] { 0f, 50f }, plain.GetComponentsInChildren<UISprite>().Where(w => w.atlas == null).Select(w => w.transform.localPosition.x));

            // Arranging again runs only the arranging script, so the label's depth rises by one
            // more, to 17.
            plain.ArrangeWidgets();
            Assert.Equal(17, label.depth);
        }

        [Fact]
        public void TheTutorialScreenLaysOutItsWindowByItsScript()
        {
            TutorialScreen screen = ComponentBase<TutorialScreen>.Create(ScreenTests.Rig().TopAnchor());
            screen.SetState(TutorialState.UnitSelection);
            UISprite bg = Widget<UISprite>(screen, "_bg"), titleBg = Widget<UISprite>(screen, "_titleBg");
            // The window's collider centre (0, -360) is half of its 1280 × 720 size below the top
            // anchor. The title background is the title's width plus 180, capped at the window's
            // 1160.
            Assert.Equal((new Vector3(0f, -60f, 0f), 1160, 600, 1001), (bg.transform.localPosition, bg.width, bg.height, bg.depth));
            Assert.Equal((new Vector3(0f, -360f, 0f), new Vector3(1280f, 720f, 0f)), (screen.GetComponent<BoxCollider>().center, screen.GetComponent<BoxCollider>().size));
            Assert.Equal(Mathf.Min(Widget<UILabel>(screen, "_title").width + 180, 1160), titleBg.width);
            PaddedLabel tryButton = screen.GetComponentsInChildren<PaddedLabel>().First(b => b.name == "_tryButton");
            Assert.Equal((new Vector3(0f, -555f, 0f), 480, 144), (tryButton.transform.localPosition, tryButton.GetWidth(), tryButton.GetHeight()));
        }
    }
}
