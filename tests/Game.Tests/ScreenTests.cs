/*
 * Tests the UI manager and the game's screens by building them under a UI root or the full rig,
 * then driving them with simulated clicks, drags and frames and checking layout, text and events.
 * Rig makes a scene camera tagged MainCamera with every layer visible before it creates the
 * UiManager, then runs one frame before handing the manager back. ScreenPoint converts a widget's
 * world position to a UI-camera screen point for real clicks. The games-service test changes a
 * private static flag by reflection and sets it back in a finally block.
 */
using System;
using System.Linq;
using Core;
using GameAssets;
using MeshGeneration;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // The screens of 003_GameAssets/src/MeshGeneration, built under a UI root as the game's screens build them.
    public class ScreenTests
    {
        // The scene camera the UI rig takes its layers from, and the rig.
        internal static UiManager Rig()
        {
            WidgetTests.Start();
            Camera scene = new GameObject("scene").AddComponent<Camera>();
            scene.tag = "MainCamera";
            // A mask of -1 sets every bit, so the later check that each UI layer bit is cleared
            // from Camera.main shows the manager removed those bits.
            scene.cullingMask = -1;
            UiManager ui = new UiManager();
            PlayerLoop.RunFrame();
            return ui;
        }

        internal static Vector2 ScreenPoint(Component widget)
        {
            // Widgets are projected through the UI camera, whose culling mask holds the UI layer,
            // not through the scene camera.
            return UiManager.UiCamera().camera.WorldToScreenPoint(widget.transform.position);
        }

        [Fact]
        public void TheUiManagerBuildsItsCamerasAndTellsWhatIsUnderAPoint()
        {
            UiManager ui = Rig();
            ui.CreatePerspectiveCamera();
            ui.CreatePostCamera();
            ui.CreatePostPerspectiveCamera(UiManager.PerspectiveCameraMode.Hilighting);
            // The expected depths are 1, 2, 3 and 4 in the order main, perspective, post,
            // post-perspective, and each camera's mask must hold exactly its own layer bit, e.g.
            // layer 5 gives mask 32.
            Camera[] cameras = { ui.MainCamera(), ui.PerspectiveCamera(), ui.PostCamera(), ui.PostPerspectiveCamera() };
            Assert.Equal(new[] { 1f, 2f, 3f, 4f }, cameras.Select(c => c.depth));
            int[] layers = { GameLayers.GetUILayer(), GameLayers.GetPerspectiveUILayer(), GameLayers.GetPostPerspectiveUILayer(), GameLayers.GetPostPostPerspectiveLayer() };
            Assert.Equal(layers.Select(l => 1 << l), cameras.Select(c => c.cullingMask));
            Assert.All(layers, l => Assert.Equal(0, Camera.main.cullingMask & (1 << l)));
            // The highlighting camera looks down at the configured pitch (45 degrees by default).
            Vector3 look = ui.PostPerspectiveCamera().transform.forward;
            // Atan2 of the forward vector's y over its z gives its pitch in the y-z plane; a
            // forward of (0, -0.707, 0.707) yields -45, checked to one decimal place.
            Assert.Equal(-45f, Mathf.Atan2(look.y, look.z) * Mathf.Rad2Deg, 1);

            PaddedLabel button = PaddedLabel.GetButton(ui.BottomLeftAnchor(), "OK");
            // The bottom-left anchor maps to screen (0, 0), so this local position lands on screen
            // point (200, 100).
            button.transform.localPosition = new Vector3(200f, 100f);
            Assert.True(UiManager.IsPointOverUi(new Vector2(200f, 100f)));
            Assert.Same(button.gameObject, UiManager.GetTopHitObject(new Vector2(200f, 100f)));
            Assert.True(UiManager.IsObjectUnderPoint(ui.BottomLeftAnchor(), new Vector2(200f, 100f)));
            // (900, 500) is clear of the button and of every other widget, so both queries report
            // nothing there.
            Assert.False(UiManager.IsPointOverUi(new Vector2(900f, 500f)));
            Assert.Null(UiManager.GetTopHitObject(new Vector2(900f, 500f)));

            // After Destroy, the point that hit the button no longer counts as over the UI.
            ui.Destroy();
            Assert.True(ui.IsDestroyed());
            Assert.False(UiManager.IsPointOverUi(new Vector2(200f, 100f)));
        }

        [Fact]
        public void EachAnchorOfTheUiManagerKeepsToItsOwnSide()
        {
            UiManager ui = Rig();
            // Each Side value names a public "<Side>Anchor" method found by reflection; a side
            // without such a method leaves GetMethod returning null and the Invoke call throws.
            foreach (UIAnchor.Side side in Enum.GetValues(typeof(UIAnchor.Side)))
            {
                GameObject anchor = (GameObject)typeof(UiManager).GetMethod(side + "Anchor").Invoke(ui, null);
                Assert.Equal(side, anchor.GetComponent<UIAnchor>().side);
                // Expected screen x is 0 for a Left side, 1280 for a Right side and 640 otherwise;
                // y is 0 for Bottom, 720 for Top and 360 otherwise, so TopRight expects (1280,
                // 720).
                Vector3 expected = new Vector3(side.ToString().Contains("Left") ? 0f : side.ToString().Contains("Right") ? 1280f : 640f,
                    side.ToString().Contains("Bottom") ? 0f : side.ToString().Contains("Top") ? 720f : 360f);
                Vector3 onScreen = ui.MainCamera().WorldToScreenPoint(anchor.transform.position);
                // Rounding absorbs floating-point error from the camera projection.
                Assert.Equal(expected, new Vector3(Mathf.Round(onScreen.x), Mathf.Round(onScreen.y)));
            }
        }

        [Fact]
        public void AConfirmDialogShowsItsTextsAndTellsWhenConfirmed()
        {
            GameObject root = WidgetTests.UiRoot();
            ConfirmDialog dialog = ComponentBase<ConfirmDialog>.Create(root);
            // Height is read before any text is set, so the later comparison shows that the texts
            // made the dialog taller.
            int empty = dialog.Height;
            int confirmed = 0;
            dialog.Confirmed += () => confirmed++;
            dialog.Title = "Leave the mission?";
            dialog.Body = "Your squad keeps what it found, but the mission counts as lost when you leave now.";
            dialog.ButtonText = "Leave";

            UILabel[] labels = dialog.GetComponentsInChildren<UILabel>();
            Assert.Contains(labels, l => l.text == "Leave the mission?");
            Assert.Equal("Leave", dialog.ButtonText);
            Assert.True(dialog.Height > empty);
            // The width is two thirds of 1280, 853 in integer arithmetic, plus a DPI-scaled margin
            // of 10.
            Assert.Equal(1280 * 2 / 3 + DpiScale.Scale(10), dialog.Width);
            PaddedLabel button = dialog.GetComponentInChildren<PaddedLabel>();
            UISprite window = dialog.GetComponentsInChildren<UISprite>().First(s => s.spriteName == CommonSprites.WindowBegeBack());
            // The button's bottom edge (centre y minus half its height) must sit a DPI-scaled 20
            // above the window sprite's bottom (its local y minus its height), within 1 unit.
            Assert.Equal(window.transform.localPosition.y - window.height + DpiScale.Scale(20), button.transform.localPosition.y - button.GetHeight() / 2f, 1.0);
            Camera camera = UICamera.mainCamera;
            dialog.transform.localPosition = new Vector3(-620f, 350f);
            // Click must return the button itself as the hit object, and that single click must
            // raise Confirmed once.
            Assert.Same(button.gameObject, UICamera.Click(camera.WorldToScreenPoint(button.transform.position)));
            Assert.Equal(1, confirmed);
        }

        [Fact]
        public void TheLoadingOverlayStaysOneOverlayAndSpinsUntilHidden()
        {
            GameObject root = WidgetTests.UiRoot();
            // The second Show call must reuse the one overlay rather than add another. It passes
            // no text, so no label remains, and it passes the TopLeft pivot.
            LoadingOverlay.Show(root.transform, true, "Connecting");
            LoadingOverlay.Show(root.transform, false, null, UIWidget.Pivot.TopLeft);
            PlayerLoop.RunFrame();

            LoadingOverlay overlay = root.GetComponentInChildren<LoadingOverlay>();
            Assert.Single(root.GetComponentsInChildren<LoadingOverlay>());
            Assert.Single(overlay.GetComponents<BoxCollider>());
            UISprite spinner = overlay.GetComponentsInChildren<UISprite>().Single();
            Assert.Empty(overlay.GetComponentsInChildren<UILabel>());
            // With the TopLeft pivot the overlay's centre sits at (640, -360), half of 1280 to the
            // right of the top-left corner and half of 720 below it.
            Assert.Equal(new Vector3(640f, -360f, 0f), overlay.transform.localPosition);
            Assert.Equal(99999, overlay.UiPanel.depth);
            // One frame plus 59 more make 60 frames, and the expected 60-degree z rotation is one
            // degree per frame.
            for (int i = 0; i < 59; i++) PlayerLoop.RunFrame();
            Assert.Equal(60f, spinner.transform.localRotation.eulerAngles.z, 1);

            // Hide takes no root and finds the overlay itself; the overlay is only gone after a
            // frame, as Unity's Destroy is deferred to the end of the frame.
            LoadingOverlay.Hide();
            PlayerLoop.RunFrame();
            Assert.Null(root.GetComponentInChildren<LoadingOverlay>());
        }

        [Fact]
        public void DraggingASlidersHandleSetsAndReportsItsValue()
        {
            GameObject root = WidgetTests.UiRoot();
            ProgressSlider slider = ComponentBase<ProgressSlider>.Create(root);
            // The handle's x is width times progress, so before the drag it sits at 200 x 0.5 =
            // 100.
            slider.Width = 200;
            slider.Progress = 0.5f;
            float reported = -1f;
            slider.ValueChanged += v => reported = v;
            UISprite handle = slider.GetComponentsInChildren<UISprite>().Single(s => s.GetComponent<BoxCollider>() != null);

            // The test expects this drag to move progress from 0.5 to 0.65 and the handle to 200 x
            // 0.65 = 130; the drag's y of 12 and the extra 0.4 in x leave no trace in these
            // results.
            UICamera.Notify(handle.gameObject, "OnDrag", new Vector2(30.4f, 12f));
            Assert.Equal(0.65f, reported, 3);
            Assert.Equal(0.65f, slider.Progress, 3);
            Assert.Equal(130f, handle.transform.localPosition.x);
            // A 500-unit drag would overshoot the end, and progress stops at 1.
            UICamera.Notify(handle.gameObject, "OnDrag", new Vector2(500f, 0f));
            Assert.Equal(1f, reported);

            // Once not interactive, drags are ignored (progress stays 1) and the handle switches
            // to the grayscale variant of the common atlas.
            slider.Interactive = false;
            UICamera.Notify(handle.gameObject, "OnDrag", new Vector2(-100f, 0f));
            Assert.Equal(1f, slider.Progress);
            Assert.Equal(AtlasVariants.GetGrayscale(CommonSprites.CommonAtlas()), handle.atlas);
        }

        [Fact]
        public void TheHireMoreCardIsOneTapTargetOfItsSize()
        {
            GameObject root = WidgetTests.UiRoot();
            ProgressBar2 card = ComponentBase<ProgressBar2>.Create(root);
            Assert.Equal(LocalizedStrings.MissionUnitsHireMoreButtonText(), card.GetComponentInChildren<UILabel>().text);
            card.Width = 300;
            BoxCollider box = card.GetComponent<BoxCollider>();
            // The collider covers the whole card and is centred half the width right and half the
            // height down, e.g. width 300 gives size (300, Height, 1) and centre (150, -Height/2),
            // so the card is one tap target with its origin at the top-left corner.
            Assert.Equal(new Vector3(300f, card.Height, 1f), box.size);
            Assert.Equal(new Vector3(150f, -card.Height / 2, 0f), box.center);
            Assert.Contains(card.GetComponentsInChildren<UISprite>(), s => s.spriteName == "plus_donate" && s.transform.localPosition.x == 150f);
        }

        [Theory]
        [InlineData(90061, "1{d} 1:01:01", "25 {h} 1 {m} 1 {s} ")]
        [InlineData(61, "01:01", "1 {m} 1 {s} ")]
        [InlineData(3600, "1:00:00", "1 {h} ")]
        [InlineData(-125, null, "{-} 2 {m} 5 {s} ")]
        public void DurationsReadAsClockTextAndAsWords(int seconds, string clock, string words)
        {
            // The placeholders in the data rows stand for localized unit words and are swapped in
            // here, so the expected strings follow the current language. 90061 s is 86400 + 3600 +
            // 60 + 1, so the clock form shows one day and 1:01:01, while the word form counts 25
            // hours. Zero parts are left out (3600 gives only "1 h"), and -125 has no clock form
            // to check.
            Func<string, string> fill = t => t.Replace("{d}", LocalizedStrings.DateShortDaysText()).Replace("{h}", LocalizedStrings.DateShortHoursText())
                .Replace("{m}", LocalizedStrings.DateShortMinutesText()).Replace("{s}", LocalizedStrings.DateShortSecondsText()).Replace("{-}", LocalizedStrings.DateMinusText());
            if (clock != null) Assert.Equal(fill(clock), TimeText.FormatDuration(seconds));
            Assert.Equal(fill(words), TimeText.FormatDurationWords(seconds));
        }

        [Theory]
        [InlineData(false, false, 25, true, null)]
        [InlineData(true, false, 0, true, "MissionCompletedUnitAliveText")]
        [InlineData(true, true, 0, true, "MissionCompletedUnitWoundedText")]
        [InlineData(true, false, 25, false, "MissionCompletedWeaponObsoleteText")]
        [InlineData(false, false, 0, true, "MissionCompletedUnitDownText")]
        public void AUnitResultCardShowsTheXpGainedOrTheUnitsState(bool showState, bool wounded, int xp, bool weaponUsable, string text)
        {
            GameObject root = WidgetTests.UiRoot();
            // The rows expect the xp number with an xp icon when no state is shown and xp is 25.
            // Otherwise the card shows a state text without the icon: weapon obsolete when the
            // weapon is unusable (even though the unit is alive), wounded when wounded, alive when
            // showing state with 0 xp, and unit down when not showing state with 0 xp.
            ValueBadge card = ComponentBase<ValueBadge>.Create(root).Setup(CharacterPortraits.CharBaseFighterPmc(), showState, wounded, xp, weaponUsable);
            string shown = card.GetComponentInChildren<UILabel>().text;
            // The expected text comes from the LocalizedStrings method named in the row, found by
            // reflection; a name with no such method makes GetMethod return null and Invoke throw.
            Assert.Equal(text == null ? "25" : (string)typeof(LocalizedStrings).GetMethod(text).Invoke(null, null), shown);
            Assert.Equal(text == null, card.GetComponentsInChildren<UISprite>().Any(s => s.spriteName == "xp_icon"));
        }

        private static ItemListPanel AchievementsScreen()
        {
            // The list is created under the rig's top anchor, so it can be clicked through the UI
            // camera at real screen points.
            return ComponentBase<ItemListPanel>.Create(Rig().TopAnchor());
        }

        [Fact]
        public void TheAchievementsListShowsEachRowsStateAndHandsOnAClaim()
        {
            ItemListPanel panel = AchievementsScreen();
            AchievementInfo won = new AchievementInfo { Type = "win_10", IconUnlocked = "symbol_locked", TargetCount = 10, DonateReward = 5 };
            AchievementInfo secret = new AchievementInfo { Type = "secret", TargetCount = 1, IsSecret = true };
            AchievementItem claimed = null;
            panel.AddButtonActivated((AchievementItem item) => claimed = item);
            // The setup callback runs once per row, with the source object in TagObject. It sets
            // the won row past its target and gives it a claim count of 2.
            panel.AddItems(new object[] { won, secret }, item =>
            {
                item.Achievement = (AchievementInfo)item.TagObject;
                item.IsHidden = item.Achievement.IsSecret;
                if (item.Achievement == won)
                {
                    item.Progress = 12;
                    item.IsUnlocked = true;
                    item.UnlockDate = new DateTime(2024, 5, 1);
                    item.ClaimCount = 2;
                }
            });

            AchievementItem[] rows = panel.GetComponentsInChildren<AchievementItem>();
            // The list's background spans the screen below the header.
            Assert.Contains(panel.GetComponentsInChildren<UISprite>(), s => s.spriteName == CommonSprites.WindowHeaderBackBlue() && s.height == 720 - DpiScale.Scale(142));
            // Rows stack downward by the item height plus a DPI-scaled gap of 10, so the second
            // row's y is -(ItemHeight + gap).
            Assert.Equal(-(AchievementItem.ItemHeight + DpiScale.Scale(10)), rows[1].transform.localPosition.y);
            string[] first = rows[0].GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
            // A progress of 12 reads back as 10, the target count, and the label shows 10/10.
            Assert.Equal(10, rows[0].Progress);
            Assert.Contains("10/10", first);
            Assert.Contains(new DateTime(2024, 5, 1).ToShortDateString(), first);
            // The name label carries a bracketed key built from the achievement type.
            Assert.Contains("[achievements.win_10_name]", first);
            Assert.Contains("2", rows[0].ClaimButton.GetText());
            string[] second = rows[1].GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
            // The secret row shows only the generic secret title and description, and its claim
            // button is inactive.
            Assert.Equal(new[] { LocalizedStrings.AchievementsSecretTitleText(), LocalizedStrings.AchievementsSecretDescriptionText() }, second);
            Assert.False(rows[1].ClaimButton.gameObject.activeSelf);

            // A real click at the claim button's screen point must hit that button and pass its
            // row to the registered handler.
            Assert.Same(rows[0].ClaimButton.gameObject, UICamera.Click(ScreenPoint(rows[0].ClaimButton)));
            Assert.Same(rows[0], claimed);
            // The games service's Java side is there, so the list offers its store page.
            Assert.Contains(panel.GetComponentsInChildren<PaddedLabel>(), b => b.GetText() == LocalizedStrings.AchievementsShowInGooglePlayText());
        }

        [Fact]
        public void WithoutAGamesServiceTheListOffersNoStorePage()
        {
            // The private static field is forced to false by reflection and set back to null in
            // finally, so tests that run later see it as before.
            System.Reflection.FieldInfo available = typeof(GamesServiceLocator).GetField("available", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            available.SetValue(null, false);
            try
            {
                ItemListPanel panel = AchievementsScreen();
                // Without the service, the only button left has empty text.
                Assert.Equal(new[] { "" }, panel.GetComponentsInChildren<PaddedLabel>().Select(b => b.GetText()));
            }
            finally
            {
                available.SetValue(null, null);
            }
        }

        [Fact]
        public void TheScrollBarHidesWhileTheListFitsAndFollowsALongOne()
        {
            ItemListPanel panel = AchievementsScreen();
            // An empty list fits the view, so after one frame the scroll bar draws no sprites.
            panel.AddItems(new object[0], item => { });
            PlayerLoop.RunFrame();
            ProgressBar bar = panel.GetComponentInChildren<ProgressBar>();
            Assert.Empty(bar.GetComponentsInChildren<UISprite>());

            AchievementInfo info = new AchievementInfo { Type = "win", TargetCount = 1 };
            // Twelve rows overflow the view, so the bar draws two sprites, and the second must be
            // no narrower than the bar's height and no wider than the first.
            panel.AddItems(Enumerable.Repeat((object)info, 12), item => item.Achievement = info);
            PlayerLoop.RunFrame();
            UISprite[] parts = bar.GetComponentsInChildren<UISprite>();
            Assert.Equal(2, parts.Length);
            Assert.InRange(parts[1].width, bar.GetHeight(), parts[0].width);
        }

        [Fact]
        public void AchievementToastsFadeInHoldAndFadeOutOneAfterAnother()
        {
            Rig();
            // Two toasts are queued, but only one object exists at a time; it hangs on the bottom
            // anchor and starts fully transparent.
            AchievementToast.Enqueue("First blood", "symbol_locked");
            AchievementToast.Enqueue("Sharpshooter", "button_achievements");
            AchievementToast toast = UnityEngine.Object.FindObjectOfType<AchievementToast>();
            Assert.Equal(UIAnchor.Side.Bottom, toast.transform.parent.GetComponent<UIAnchor>().side);
            Assert.Contains("First blood", toast.GetComponentInChildren<UILabel>().text);
            Assert.Equal(0f, toast.UiPanel.alpha);

            // Runs the given number of frames, then returns every toast object still alive.
            Func<int, AchievementToast[]> after = frames =>
            {
                for (int i = 0; i < frames; i++) PlayerLoop.RunFrame();
                return UnityEngine.Object.FindObjectsOfType<AchievementToast>();
            };
            // Cumulative timeline: fully faded in by frame 90, still the first toast at frame 150,
            // replaced by the second by frame 270, and none left by frame 570.
            Assert.Equal(1f, after(90)[0].UiPanel.alpha);
            Assert.Same(toast, after(60).Single());
            AchievementToast next = after(120).Single();
            Assert.NotSame(toast, next);
            Assert.Contains("Sharpshooter", next.GetComponentInChildren<UILabel>().text);
            Assert.Empty(after(300));
        }

        [Fact]
        public void TheMenuOpensShowsItsItemsAndRunsTheirActions()
        {
            GameObject root = WidgetTests.UiRoot();
            CollapsibleMenu menu = ComponentBase<CollapsibleMenu>.Create(root);
            int toggled = 0, shop = 0;
            menu.Toggled += () => toggled++;
            MenuItem open = menu.AddItem(true, MainMenuIconSprites.MainMenuIconAtlas, MainMenuIconSprites.BigButtonIconMenu, "Shop", () => shop++, false, "Sale!");
            MenuItem closed = menu.AddItem(false, MainMenuIconSprites.MainMenuIconAtlas, MainMenuIconSprites.BigButtonIconMenu, "Arena", () => { }, true, "Soon");
            // Items run left to right, each placed one default width plus a gap of 10 after the
            // previous one.
            Assert.Equal(open.transform.localPosition.x + MenuItem.DefaultWidth + 10f, closed.transform.localPosition.x);

            PaddedLabel toggle = menu.GetComponentsInChildren<PaddedLabel>().Single(b => b.GetText() == LocalizedStrings.MapMenuButtonText());
            UICamera.Notify(toggle.gameObject, "OnClick", null);
            // Twenty frames let the opening finish; the items' grandparent then sits at
            // ContentOffset, within one unit.
            for (int i = 0; i < 20; i++) PlayerLoop.RunFrame();
            Assert.True(menu.IsOpen);
            Assert.Equal(1, toggled);
            Assert.Equal((float)menu.ContentOffset, open.transform.parent.parent.localPosition.y, 1);

            UICamera.Notify(open.Button.gameObject, "OnClick", null);
            Assert.Equal(1, shop);
            // Close takes effect at once, with no frames run, and does not raise Toggled, which
            // stays at 1.
            menu.Close();
            Assert.False(menu.IsOpen);
            Assert.Equal(0f, open.transform.parent.parent.localPosition.y);
            Assert.Equal(1, toggled);
        }

        [Fact]
        public void AMenuItemIsDrawnSelectedWhenAddedActive()
        {
            GameObject root = WidgetTests.UiRoot();
            CollapsibleMenu menu = ComponentBase<CollapsibleMenu>.Create(root);
            MenuItem open = menu.AddItem(true, MainMenuIconSprites.MainMenuIconAtlas, MainMenuIconSprites.BigButtonIconMenu, "Shop", null, false, "Sale!");
            MenuItem closed = menu.AddItem(false, MainMenuIconSprites.MainMenuIconAtlas, MainMenuIconSprites.BigButtonIconMenu, "Arena", null, true, "Soon");
            // The first item, added with true first, gets a yellow label, its frame from the given
            // atlas and no "Sale!" label. The second item, added with false first and true sixth,
            // is gray and shows "Soon".
            Assert.Equal((Color)Colors.Yellow, open.Button.GetLabel().color);
            Assert.Same(MainMenuIconSprites.MainMenuIconAtlas, open.Button.GetFrameSprite().atlas);
            Assert.DoesNotContain(open.GetComponentsInChildren<UILabel>(), l => l.text == "Sale!");
            Assert.Equal((Color)Colors.Gray, closed.Button.GetLabel().color);
            Assert.Contains(closed.GetComponentsInChildren<UILabel>(), l => l.text == "Soon");
        }

        /// <summary>
        /// Records each lifecycle callback in Log, so the order of activation and frame calls can
        /// be compared as one string.
        /// </summary>
        private class Page : PageItem
        {
            public string Log = "";
            public Page(string title) : base(title) { }
            protected override void OnFirstActivate() { Log += "first "; }
            protected override void OnActivate() { Log += "on "; }
            protected override void OnDeactivate() { Log += "off "; }
            public override void OnUpdate() { Log += "u"; }
            public override void OnFixedUpdate() { Log += "f"; }
        }

        [Fact]
        public void APageBarShowsOnePageAtATimeAndForwardsItsFrames()
        {
            GameObject root = WidgetTests.UiRoot();
            PageBar bar = ComponentBase<PageBar>.Create(root).Initialize(800, 600);
            Page sound = new Page("Sound"), controls = new Page("Controls");
            int back = 0;
            bar.BackClicked += () => back++;
            bar.AddItem(sound);
            bar.AddItem(controls);
            // The first added page stays selected; adding sound again does not reactivate it, as
            // its log shows only one first/on pair.
            bar.AddItem(sound);
            Assert.Same(sound, bar.SelectedItem);
            Assert.Contains(bar.GetComponentsInChildren<UILabel>(), l => l.text == LocalizedStrings.OptionsCaptionText() + " : Sound");

            PaddedLabel tab = bar.GetComponentsInChildren<PaddedLabel>().Single(t => t.TagObject == controls);
            UICamera.Notify(tab.gameObject, "OnClick", null);
            PlayerLoop.RunFrame();
            Assert.Same(controls, bar.SelectedItem);
            // Switching tabs deactivates sound, while controls gets its first activation and then
            // on. In the one frame that follows, the fixed update "f" reaches it before the update
            // "u".
            Assert.Equal("first on off ", sound.Log);
            Assert.Equal("first on fu", controls.Log);
            // The selected tab is drawn 20 depth levels above the bar.
            Assert.Equal(bar.GetDepth() + 20, tab.GetDepth());

            // The bar's SpriteFrame child acts as the back button.
            UICamera.Notify(bar.GetComponentInChildren<SpriteFrame>().gameObject, "OnClick", null);
            Assert.Equal(1, back);
        }
    }
}
