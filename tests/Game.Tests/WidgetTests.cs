/*
 * Tests for the UI widgets. Each test builds a root through UiRoot, or calls Start directly, and
 * Start resets the shared state first: the player loop, the screen, the cached interface scale and
 * the language. That reset lets tests run in any order. A test then creates widgets under the
 * root, calls their setters, and checks labels, sprites, colliders, geometry, depths or clicks.
 * The one test that changes TestConfig restores it in a finally block, so a failed assertion does
 * not leave the changed multiplier for later tests.
 */
using System;
using System.Linq;
using GameAssets;
using MeshGeneration;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class WidgetTests
    {
        // A fresh player on a 1280 x 720 screen at 320 dpi, past the boot's language: where every screen starts.
        internal static void Start()
        {
            PlayerLoop.Reset();
            PlayerLoop.SetScreen(1280, 720, 320f);
            // The interface scale is chosen once, for the screen of its first use: this screen.
            typeof(DpiAssets).GetField("buckets", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            Localization.SelectLanguage(App.GameConfig.DefaultLanguage().ToString(), false);
        }

        // A UI root as a scene holds it: the root with its panel, and an orthographic event camera over it.
        internal static GameObject UiRoot()
        {
            // Start runs before anything is created, so every widget is built under the fixed
            // screen and a fresh scale.
            Start();
            GameObject root = new GameObject("UIRoot");
            root.AddComponent<UIRoot>();
            root.AddComponent<UIPanel>();
            // The clip planes run from -10 to 10 around the camera, so widgets lying at z 0 under
            // the root fall inside its view.
            Camera camera = NGUITools.AddChild(root).AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 1f;
            camera.nearClipPlane = -10f;
            camera.farClipPlane = 10f;
            camera.gameObject.AddComponent<UICamera>();
            // One frame runs before the root is handed back, so the added components have been
            // through a frame before any test uses them.
            PlayerLoop.RunFrame();
            return root;
        }

        // The resolution multiplier scales the screen once: 800 x 450 at 200 dpi, doubled, reaches hdpi.
        [Fact]
        public void TheInterfaceScaleIsTheDensestBucketTheScaledScreenReaches()
        {
            // TestConfig.Set returns the previous value, which the finally block writes back.
            string multiplier = TestConfig.Set("ResolutionMultiplier", "2");
            try
            {
                Start();
                // The screen changes after Start but before the first CurrentScale call, so the
                // cleared cache picks its bucket for this screen and not for 1280 x 720.
                PlayerLoop.SetScreen(800, 450, 200f);
                Assert.Equal(1.5f, DpiAssets.CurrentScale());
            }
            finally
            {
                TestConfig.Set("ResolutionMultiplier", multiplier);
            }
        }

        [Fact]
        public void APaddedLabelShowsItsTextPaddingAndBackground()
        {
            GameObject root = UiRoot();
            PaddedLabel button = PaddedLabel.GetButton(root, FightUiSprites.FightUiAtlas(), FightUiSprites.ButtonSelectedBack(), "Start the mission");
            button.SetFont(new Fonts.FontData { Size = 20 });
            button.SetPadding(new Vector4(4f, 10f, 8f, 14f));
            button.SetWidth(400);
            button.SetHeight(60);
            // The setters above only store values; the asserted sizes and positions below are
            // checked after this layout pass.
            button.LayoutContents();

            Assert.Equal("Start the mission", button.GetText());
            Assert.Equal("button_selected_back", button.GetFrameSprite().spriteName);
            Assert.Equal(17 * 10 + 24, button.GetWidth());
            Assert.Equal(new Vector2(194f, 60f), button.GetFrameSprite().localSize);
            Assert.Equal(170, button.GetLabel().width);
            Assert.Equal(new Vector3(2f, 2f, 0f), button.GetLabel().transform.localPosition);
            Assert.Equal(new Vector3(194f, 60f, 1f), button.GetComponent<BoxCollider>().size);
            button.GetFrameSprite().UpdateGeometry();
            Assert.Equal(36, button.GetFrameSprite().geometry.verts.size);
            // An icon set on the built button is drawn under its text.
            button.SetBackground(CommonSprites.CommonAtlas(), CommonSprites.MiniButtonGoIcon);
            Assert.True(button.GetLabel().depth > button.GetBackgroundSprite().depth);
            // A button with no text yet is one line of its font high, with its margin.
            PaddedLabel empty = PaddedLabel.GetButton(root, "");
            // Expected height is 48: the font line of 28 plus a margin of 20.
            Assert.Equal(28 + 20, empty.GetHeight());
        }

        [Fact]
        public void ADisabledSpriteFrameShowsItsDisabledSprite()
        {
            GameObject root = UiRoot();
            // The three sprites are the unselected, selected and disabled backs; the disabled one
            // is passed as a value, not called.
            SpriteFrame frame = ComponentBase<SpriteFrame>.Create(root).SetSprites(FightUiSprites.FightUiAtlas(),
                FightUiSprites.ButtonUnselectedBack(), FightUiSprites.ButtonSelectedBack(), FightUiSprites.ButtonDisabledBack);
            frame.SetIsEnabled(false);
            Assert.Equal("button_disabled_back", frame.GetMainSprite().spriteName);
            Assert.Equal(new Vector3(100f, 100f, 0f), frame.GetComponent<BoxCollider>().size);
            // The main sprite sits at (50, -50), half of the 100 x 100 collider to the right and
            // half of it down.
            Assert.Equal(new Vector3(50f, -50f, 0f), frame.GetMainSprite().transform.localPosition);
            frame.SetIsSelected(true);
            // The frame is still disabled here, yet the selected sprite is shown: selection takes
            // precedence over the disabled state.
            Assert.Equal("button_selected_back", frame.GetMainSprite().spriteName);
        }

        [Fact]
        public void ASkillCounterShowsItsRecoveryAndLevel()
        {
            GameObject root = UiRoot();
            SkillCounter counter = ComponentBase<SkillCounter>.Create(root);
            counter.SetIconValue(IconAtlas.GrenadeIcon, 2);
            // With this state the counter shows "1", "/3" and "4" as labels, and the icon value 2
            // from the line above appears as a label too.
            counter.SetState(1, 3, 4, true, true);
            string[] shown = counter.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
            Assert.Contains("1", shown);
            Assert.Contains("/3", shown);
            Assert.Contains("4", shown);
            Assert.Contains("2", shown);

            // With 0, 0 and -1, the "/3" and "4" labels are no longer shown, and the asserted
            // "infinity_text" sprite appears.
            counter.SetState(0, 0, -1, false, true);
            shown = counter.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
            Assert.DoesNotContain("/3", shown);
            Assert.DoesNotContain("4", shown);
            Assert.Contains(counter.GetComponentsInChildren<UISprite>(), sp => sp.spriteName == "infinity_text");
        }

        /// <summary>
        /// The view camera is a new one at the world origin with default settings. Points off to
        /// the side put the arrow on the screen edge, measured from the bottom-left. For (-20, -40)
        /// the direction from the centre (640, 360) is two down for one left. Reaching the bottom
        /// edge 360 pixels down moves 180 left, to (460, 0). The angle is atan2(-40, -20), 243.4
        /// degrees.
        /// </summary>
        [Theory]
        [InlineData(20f, 0f, 1280f, 360f, 0f)]
        [InlineData(0f, 20f, 640f, 720f, 90f)]
        [InlineData(-20f, -40f, 460f, 0f, 243.4f)]
        public void AWorldScreenPointerPointsAtTheScreenEdgeTowardAnOffScreenPoint(float x, float y, float edgeX, float edgeY, float angle)
        {
            GameObject root = UiRoot();
            WorldScreenPointer pointer = ComponentBase<WorldScreenPointer>.Create(root);
            Camera view = new GameObject("view").AddComponent<Camera>();
            pointer.PointToWorld(view, new Vector3(x, y, 10f));
            UISprite arrow = pointer.GetComponentInChildren<UISprite>();
            Assert.True(arrow.gameObject.activeSelf);
            Assert.Equal(edgeX, arrow.transform.localPosition.x, 1);
            Assert.Equal(edgeY, arrow.transform.localPosition.y, 1);
            Assert.Equal(angle, arrow.transform.localRotation.eulerAngles.z, 1);
            // A point straight ahead of the camera is on screen, so the arrow is hidden.
            pointer.PointToWorld(view, new Vector3(0f, 0f, 10f));
            Assert.False(arrow.gameObject.activeSelf);
        }

        [Fact]
        public void TheSmallWidgetsShowWhatTheirSettersGaveThem()
        {
            GameObject root = UiRoot();
            IconLabel iconLabel = ComponentBase<IconLabel>.Create(root);
            iconLabel.SetSprite(IconAtlas.Atlas, IconAtlas.MedkitIcon);
            iconLabel.SetText("Medkit");
            // Index 1 picks the second sprite among the children, the one given the icon.
            Assert.Equal("skill_icon_medkit", iconLabel.GetComponentsInChildren<UISprite>()[1].spriteName);
            Assert.Equal("Medkit", iconLabel.GetText());
            Assert.Equal(iconLabel.GetWidth(), iconLabel.GetComponent<BoxCollider>().size.x);

            HitAreaWidget area = new GameObject("area").AddComponent<HitAreaWidget>();
            area.Width = 50;   // before Build: nothing to resize yet
            area.Build();
            // Height set after Build resizes the built hit box, so the box ends up with both
            // values, 50 x 20.
            area.Height = 20;
            Assert.Equal(new Vector3(50f, 20f, 1f), area.HitBox().size);

            CaptionLabel price = ComponentBase<CaptionLabel>.Create(root).SetIcon(CommonSprites.HpIcon).SetText("[00ff00]5[-] left");
            UILabel caption = price.GetComponentInChildren<UILabel>();
            // The whole caption is wrapped in one [360D0D]...[-] colour tag, and the caller's own
            // [00ff00] markup is kept inside it.
            Assert.Equal("[360D0D][00ff00]5[-] left[-]", caption.text);
            price.SetText("10").SetHighlighted(true);
            // Highlighting changes the label colour itself, not the text markup.
            Assert.Equal(Color.red, caption.color);
            Assert.Equal("hp_icon", price.GetComponentInChildren<UISprite>().spriteName);

            UnitPortraitView portrait = NGUITools.AddWidget<UnitPortraitView>(root);
            portrait.PortraitSprite = CharacterPortraits.CharBaseFighterPmc();
            portrait.PortraitSize = UnitPortraitView.Size.SelectedView;
            // The SelectedView size is 105 scaled by the current DPI scale, set as a square.
            Assert.Equal(Vector2.one * Game.DpiScale.Scale(105), portrait.localSize);
            portrait.PortraitSprite = null;
            Assert.False(portrait.gameObject.activeSelf);
        }

        [Theory]
        [InlineData(OrientedBar.Direction.Right, 1f, 0f)]
        [InlineData(OrientedBar.Direction.Left, -1f, 0f)]
        [InlineData(OrientedBar.Direction.Top, 0f, 1f)]
        [InlineData(OrientedBar.Direction.Bottom, 0f, -1f)]
        public void AnOrientedBarPointsItsWay(OrientedBar.Direction direction, float x, float y)
        {
            GameObject root = UiRoot();
            OrientedBar bar = ComponentBase<OrientedBar>.Create(root);
            UISprite arrow = bar.GetComponentInChildren<UISprite>();
            bar.SetOrientation(direction);
            // Rotating Vector3.right by the arrow's local rotation gives the direction it points,
            // compared to three decimals.
            Vector3 tip = arrow.transform.localRotation * Vector3.right;
            Assert.Equal(x, tip.x, 3);
            Assert.Equal(y, tip.y, 3);
            // For Top and Bottom (y not 0) the arrow is turned a quarter turn, so the collider's
            // width and height are the arrow's height and width swapped.
            Vector3 size = y == 0f ? new Vector3(arrow.width, arrow.height, 1f) : new Vector3(arrow.height, arrow.width, 1f);
            Assert.Equal(size, bar.GetComponent<BoxCollider>().size);
        }

        [Fact]
        public void AClickOnAButtonsColliderRunsItsHandlers()
        {
            GameObject root = UiRoot();
            PaddedLabel button = PaddedLabel.GetButton(root, "OK");
            // The click point (440, 460) is the screen centre (640, 360) moved by this local
            // position of (-200, 100); the point (1000, 100) hits nothing and returns null.
            button.transform.localPosition = new Vector3(-200f, 100f);
            PaddedLabel clicked = null;
            int count = 0;
            Action<PaddedLabel> counting = b => count++;
            button.AddClickHandler(b => clicked = b);
            button.AddClickHandler(counting);
            Assert.Null(UICamera.Click(new Vector2(1000f, 100f)));
            Assert.Same(button.gameObject, UICamera.Click(new Vector2(440f, 460f)));
            Assert.Same(button, clicked);
            // Only the counting handler is removed; the other handler still runs on the second
            // click, and count stays at 1.
            button.RemoveClickHandler(counting);
            UICamera.Click(new Vector2(440f, 460f));
            Assert.Equal(1, count);
        }

        [Theory]
        [InlineData(typeof(ChamferedSprite), 16)]
        [InlineData(typeof(EdgingSprite), 16)]
        [InlineData(typeof(FilledLine), 36)]
        [InlineData(typeof(RoundSprite), 16)]
        [InlineData(typeof(SlicedLine), 12)]
        public void EachCustomSpriteFillsItsVertices(Type type, int vertices)
        {
            GameObject root = UiRoot();
            SpriteBase sprite = (SpriteBase)NGUITools.AddChild(root).AddComponent(type);
            sprite.atlas = CommonSprites.CommonAtlas();
            sprite.spriteName = CommonSprites.WindowBegeBack();
            sprite.width = 300;
            sprite.height = 120;
            // The frame lets each sprite build its geometry before the vertex, UV and colour
            // buffers are counted.
            PlayerLoop.RunFrame();

            Assert.Equal(vertices, sprite.geometry.verts.size);
            Assert.Equal(vertices, sprite.geometry.uvs.size);
            Assert.Equal(vertices, sprite.geometry.cols.size);
            // The UVs lie in the sprite's rectangle of the atlas texture.
            UISpriteData data = sprite.GetAtlasSprite();
            Texture texture = sprite.atlas.texture;
            foreach (Vector2 uv in sprite.geometry.uvs.ToArray())
            {
                Assert.InRange(uv.x * texture.width, data.x - 0.01f, data.x + data.width + 0.01f);
                // The atlas rectangle is measured from the texture's top, while UVs are measured
                // from its bottom, so y is flipped before comparing. Both checks allow 0.01 of
                // rounding.
                Assert.InRange((1f - uv.y) * texture.height, data.y - 0.01f, data.y + data.height + 0.01f);
            }
            // With a 300 x 120 sprite centred on its origin, every vertex stays within 150 across
            // and 60 up or down.
            Assert.All(sprite.geometry.verts.ToArray(), v => Assert.True(Mathf.Abs(v.x) <= 150.01f && Mathf.Abs(v.y) <= 60.01f));
        }

        [Fact]
        public void OffsettingDepthShiftsEveryPartOnce()
        {
            GameObject root = UiRoot();
            PaddedLabel button = PaddedLabel.GetButtonInOwnPanel(root, "OK");
            ((IDepthable)button).SetDepth(20);
            // Depth 20 puts the panel at 20, the frame sprite at 21 and the label at 22.
            Assert.Equal(new[] { 20, 21, 22 }, new[] { button.UiPanel.depth, button.GetFrameSprite().depth, button.GetLabel().depth });
            button.OffsetDepth(5);
            Assert.Equal(new[] { 25, 26, 27 }, new[] { button.UiPanel.depth, button.GetFrameSprite().depth, button.GetLabel().depth });
            // GetDepth reports the panel's depth, so 25 after the offset of 5.
            Assert.Equal(25, ((IDepthable)button).GetDepth());
        }

        [Fact]
        public void ASpriteMissingFromItsAtlasDrawsNothing()
        {
            GameObject root = UiRoot();
            SpriteView view = ComponentBase<SpriteView>.Create(root);
            view.SpriteName = EmoticonSprites.CryEmoticon;
            UISprite sprite = view.GetComponentInChildren<UISprite>();
            Vector2 size = new Vector2(sprite.GetAtlasSprite().width, sprite.GetAtlasSprite().height);
            Assert.Equal(size, sprite.localSize);
            // The sprite is renamed to one the atlas does not hold, and the frame lets the
            // geometry rebuild.
            view.SpriteName = "no_such_sprite";
            PlayerLoop.RunFrame();
            Assert.Null(sprite.GetAtlasSprite());
            // The size from the previous sprite is kept, while no vertices are drawn.
            Assert.Equal(size, sprite.localSize);
            Assert.False(sprite.geometry.hasVertices);
        }

        [Theory]
        [InlineData("one two three four", "one two\nthree four")]
        [InlineData("long-worded text", "long-\nworded\ntext")]
        [InlineData("abcdefghijklmno", "abcdefghij\nklmno")]
        [InlineData("[ff0000]red[-] words", "[ff0000]red[-] words")]
        public void AWrappedLabelBreaksAtSpacesThenHyphensThenAnywhere(string text, string wrapped)
        {
            // At font size 20 ten characters fill the 100 width, as the "abcdefghij" case shows.
            // Lines break first at spaces, then after a hyphen, which stays on the first line,
            // then anywhere. Colour tags take no width: "red words" is nine visible characters and
            // stays on one line.
            GameObject root = UiRoot();
            UILabel label = WidgetFactory.CreateWrappedLabel(root);
            label.fontSize = 20;
            label.overflowMethod = UILabel.Overflow.ResizeHeight;
            label.width = 100;
            label.text = text;
            Assert.Equal(wrapped, label.processedText);
            // ResizeHeight lets the label grow, so its printed height is 20 per line: 40 for two
            // lines, 60 for three.
            Assert.Equal(wrapped.Split('\n').Length * 20f, label.printedSize.y);
        }
    }
}
