/*
 * Builds UI cards under WidgetTests.UiRoot with ComponentBase<T>.Create and checks what they show:
 * label texts, sprite names, collider sizes and active states after a few PlayerLoop frames. Tests
 * that need touches, clicks or time feed them through PlayerLoop and UICamera.Notify, and the
 * globe test resets the static CityMarker.Scale at its end. The last test checks which type names
 * ObjectFactory can turn into a service.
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
    // The cards of 003_GameAssets/src/MeshGeneration (skills, arena reward, location, loot, globe) and the service
    // factory.
    public class ScreenCardTests
    {
        [Fact]
        public void ASkillCardShowsAnActionsStatsAPerksTextAndALockedState()
        {
            GameObject root = WidgetTests.UiRoot();
            SkillCard card = ComponentBase<SkillCard>.Create(root);
            // Shows the grenade launcher at 0.55 with cost 3; the stats table then holds four
            // cells, one per stat icon.
            card.ShowAction(ActionType.GrenadeLauncher, 0.55f, false, 3, true);
            card.UpdateStats(0.55f, 3, true);
            PlayerLoop.RunFrame();
            StatsTable stats = card.GetComponentInChildren<StatsTable>();
            string[] cells = stats.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
            // The damage cell is wrapped in NGUI colour markup; the others are plain numbers.
            Assert.Equal(new[] { "[FF0000]17[-]", "8", "1.5", "4" }, cells);
            Assert.Equal(new[] { "damage_icon", "max_distance_icon", "splash_damage_icon", "poison_damage_icon" }, stats.GetComponentsInChildren<UISprite>().Select(i => i.spriteName));
            UILabel[] labels = card.GetComponentsInChildren<UILabel>();
            // Labels show localization keys in square brackets, so the test matches the keys
            // themselves.
            Assert.Contains(labels, l => l.text == "[skills.skill_GrenadeLauncher_name]");
            Assert.Contains(labels, l => l.text.Contains("3"));

            // A perk shown on the same card follows the perk's rules: this one costs nothing.
            card.ShowPerk(PerkType.HealingAura, 1f, 3, false);
            labels = card.GetComponentsInChildren<UILabel>();
            Assert.Contains(labels, l => l.text == "[skills.passive_HealingAura_description]");
            Assert.DoesNotContain(labels, l => l.text.Contains("3"));

            // Locking shrinks the card to a 50-unit scaled height, resizes the collider to match
            // and hides the stats.
            card.SetLocked(true);
            Assert.Equal(DpiScale.Scale(50), card.GetHeight());
            Assert.Equal(new Vector3(card.GetWidth(), DpiScale.Scale(50), 0f), card.GetComponent<BoxCollider>().size);
            Assert.False(stats.gameObject.activeSelf);
        }

        [Fact]
        public void TheArenaRewardPanelCountsOneForEachSignedInService()
        {
            GameObject root = WidgetTests.UiRoot();
            // The UpdateValues flags turn on the Facebook and win rows, with the Google Plus row
            // showing its sign-in button.
            LevelPanel panel = ComponentBase<LevelPanel>.Create(root).Build(false, true, true, true);
            int facebook = 0, googlePlus = 0;
            panel.AddThirdToggled(() => facebook++);
            panel.AddFirstToggled(() => googlePlus++);
            panel.UpdateValues(true, true, false);
            string[] shown = panel.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
            Assert.Equal(new[] { LocalizedStrings.ArenaFightRewardWinText(), "1", LocalizedStrings.ArenaFightRewardFacebookText(), "1",
                LocalizedStrings.ArenaFightFacebookStatusOnText(), LocalizedStrings.ArenaFightRewardGooglePlusText(), "0",
                LocalizedStrings.ArenaFightGooglePlusSignInButtonText(), LocalizedStrings.ArenaFightTotalText(), "3" }, shown);
            // The only padded label is the Google Plus sign-in button; clicking it calls only the
            // first-toggled handler.
            PaddedLabel signIn = panel.GetComponentsInChildren<PaddedLabel>().Single();
            UICamera.Notify(signIn.gameObject, "OnClick", null);
            Assert.Equal(new[] { 0, 1 }, new[] { facebook, googlePlus });

            LevelPanel small = ComponentBase<LevelPanel>.Create(root).Build(true, false, false, false);
            small.UpdateValues(false, false, false);
            // The Game Center status row appears in this smaller build when that service is off.
            Assert.Contains(small.GetComponentsInChildren<UILabel>(), l => l.text == LocalizedStrings.ArenaFightIosGameCenterStatusOffText());
        }

        [Fact]
        public void ALocationButtonShowsItsNameWeatherAndSelectionWhereItWasPlaced()
        {
            GameObject root = WidgetTests.UiRoot();
            WeatherView view = ComponentBase<WeatherView>.Create(root);
            view.transform.localPosition = new Vector3(100f, 200f);
            // Setting text and mode rebuilds the button but keeps the position it was given.
            view.Text = "London";
            view.Mode = LightMode.Rain;
            Assert.Equal(new Vector3(100f, 200f), view.transform.localPosition);
            UISprite[] sprites = view.GetComponentsInChildren<UISprite>(true);
            UISprite icon = sprites.Single(sp => sp.spriteName == "weathericon_rain");
            Assert.Same(CommonSprites.CommonAtlas(), icon.atlas);
            UISprite plate = sprites.Single(sp => sp.spriteName == MenuSprites.LocationNameBlue);
            // The name plate's width is the printed label width plus DpiScale.Scale(25).
            Assert.Equal((int)WidgetFactory.GetPrintedWidth(view.GetComponentInChildren<UILabel>()) + DpiScale.Scale(25), plate.width);
            Assert.Contains(view.GetComponentsInChildren<UILabel>(), l => l.text == App.Data.LocalizationManager.Translate(Core.LightModeExtensions.GetLightModeNameKey(LightMode.Rain)));

            // An undefined mode shows the warning sprite in place of a weather icon.
            view.Mode = LightMode.Undefined;
            Assert.Equal(HudSprites.Warning(), icon.spriteName);
            // Selection hides the name plate and shows the disabled-button sprite.
            view.Selected = true;
            Assert.True(view.Selected);
            Assert.False(plate.gameObject.activeSelf);
            Assert.True(sprites.Single(sp => sp.spriteName == MenuSprites.LocationButtonDisabled).gameObject.activeSelf);
        }

        [Fact]
        public void LootFliesAnItemCardThatATapEndsAndListsItemsAndDropRules()
        {
            GameObject root = WidgetTests.UiRoot();
            ItemInfo medkit = ItemsBook.GetByType("bonus_medkit");
            int ended = 0;
            // Shows three medkits at a screen point; the callback counts how many times the popup
            // ends.
            LootPopup popup = ComponentBase<LootPopup>.Create(root).Show(new Vector3(100f, 50f), medkit, 3, () => ended++);
            Assert.Equal(new[] { "[items.bonus_medkit_name]", "3" }, popup.GetComponentsInChildren<UILabel>().Select(l => l.text));
            for (int i = 0; i < 10; i++) PlayerLoop.RunFrame();
            // Ten frames move the popup away from the origin.
            Assert.NotEqual(Vector3.zero, popup.transform.localPosition);
            UICamera.Notify(popup.gameObject, "OnClick", null);
            PlayerLoop.RunFrame();
            Assert.Equal(1, ended);
            // Compared with == so Unity's check for destroyed objects applies: the tap destroyed
            // the popup.
            Assert.True(popup == null);

            ItemSlot slot = ComponentBase<ItemSlot>.Create(root).Show(new ItemWithCount { ItemType = "money", Count = 250 }, true);
            Assert.Equal(new[] { "250", "[items.money_name]" }, slot.GetComponentsInChildren<UILabel>().Select(l => l.text));
            // The slot collider is one slot wide and 190 scaled units high.
            Assert.Equal(new Vector3(ItemSlot.SlotWidth(), DpiScale.Scale(190), 0f), slot.GetComponent<BoxCollider>().size);

            LootRuleRow row = ComponentBase<LootRuleRow>.Create(root);
            row.SetRule(new LootRule { ItemType = "money", Chance = 25 });
            // The second sprite of the row is the item's icon, and it must exist in its atlas.
            UISprite icon = row.GetComponentsInChildren<UISprite>()[1];
            Assert.Equal(ItemsBook.Money().Icon, icon.spriteName);
            Assert.NotNull(icon.atlas.GetSprite(icon.spriteName));
            Assert.Equal("25%", row.GetComponentsInChildren<UILabel>(true)[1].text);
            // The chance label is filled in ("25%") but kept inactive.
            Assert.False(row.GetComponentsInChildren<UILabel>(true)[1].gameObject.activeSelf);

            Camera scene = new GameObject("scene").AddComponent<Camera>();
            // Creates a camera that Camera.main returns before the floating label is shown.
            scene.tag = "MainCamera";
            FloatingItemLabel floating = ComponentBase<FloatingItemLabel>.Create(root).Show(new Vector3(0f, 0f, 10f), new Vector3(1200f, 700f), medkit, 1);
            // A count of 1 shows no number label.
            Assert.Null(floating.GetComponentInChildren<UILabel>());
            for (int i = 0; i < 60; i++) PlayerLoop.RunFrame();
            // After 60 frames the icon is about half faded; 62 more frames and the label is gone.
            Assert.InRange(floating.GetComponentInChildren<UISprite>().alpha, 0.45f, 0.55f);
            for (int i = 0; i < 62; i++) PlayerLoop.RunFrame();
            Assert.True(floating == null);
        }

        /// <summary>
        /// Sends one moved touch per point, with finger ids 0, 1 and so on in order, then runs a
        /// frame.
        /// </summary>
        private static void Touches(params Vector2[] points)
        {
            PlayerLoop.SetTouches(points.Select((p, i) => new Touch { fingerId = i, phase = TouchPhase.Moved, position = p }).ToArray());
            PlayerLoop.RunFrame();
        }

        [Fact]
        public void TheGlobeShowsTheCitiesAndTurnsToAChosenOne()
        {
            GameObject root = WidgetTests.UiRoot();
            GlobeView globe = ComponentBase<GlobeView>.Create(root);
            // Cities are linked before loading so the markers can be built from them.
            CityBook.Instance().LinkCities();
            // New York is shown disabled and Tokyo carries the exclamation icon; these two
            // predicates set that.
            globe.LoadCities(false, type => type != "city_newyork", type => type == "city_tokyo");
            CityMarker[] markers = globe.GetComponentsInChildren<CityMarker>();
            Func<string, CityMarker> marker = type => markers.Single(m => ((CityInfo)m.TagObject).Type == type);
            Assert.Equal(3, markers.Length);
            Assert.Contains(marker("city_newyork").GetComponentsInChildren<UISprite>(true), sp => sp.spriteName == MenuSprites.LocationButtonDisabled);
            Assert.Contains(marker("city_tokyo").GetComponentsInChildren<UISprite>(true), sp => sp.spriteName == MenuSprites.IconExclamation && sp.gameObject.activeSelf);
            CityInfo activated = null, selected = null;
            globe.AddCityActivated(c => activated = c);
            globe.AddCitySelected(c => selected = c);

            // A click reports activation at once; selection comes only after the globe has turned,
            // which can take up to 600 frames.
            UICamera.Notify(marker("city_tokyo").gameObject, "OnClick", null);
            Assert.Equal("city_tokyo", activated.Type);
            Assert.Null(selected);
            for (int i = 0; i < 600 && selected == null; i++) PlayerLoop.RunFrame();
            Assert.Equal("city_tokyo", selected.Type);
            PlayerLoop.RunFrame();
            // Tokyo now faces the viewer, in front of the others; New York is on the far side.
            Assert.Equal(2, marker("city_tokyo").GetDepth());
            Assert.True(marker("city_tokyo").GetComponentInChildren<UISprite>() != null);
            Assert.Null(marker("city_newyork").GetComponentInChildren<UILabel>());

            // The first child of the planet container is the earth that drags rotate and pinches
            // scale.
            Transform earth = globe.transform.Find("_planetContainer").GetChild(0);
            Quaternion before = earth.localRotation;
            // Four horizontal moves 50 pixels apart drag the earth around.
            Touches(new Vector2(400f, 300f));
            Touches(new Vector2(450f, 300f));
            Touches(new Vector2(500f, 300f));
            Touches(new Vector2(550f, 300f));
            Assert.True(((before * Vector3.forward) - (earth.localRotation * Vector3.forward)).magnitude > 0.02f);
            // After the finger lifts, the globe keeps turning for a while.
            PlayerLoop.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Ended, position = new Vector2(600f, 300f) });
            PlayerLoop.RunFrame();
            // Clears touches so later frames run with no finger down.
            PlayerLoop.SetTouches();
            PlayerLoop.RunFrame();
            Quaternion released = earth.localRotation;
            PlayerLoop.RunFrame();
            Assert.True(((released * Vector3.forward) - (earth.localRotation * Vector3.forward)).magnitude > 0.001f);

            float size = earth.localScale.x;
            // The pinch spread grows from 200 pixels to 240 and then 360.
            Touches(new Vector2(500f, 300f), new Vector2(700f, 300f));
            Touches(new Vector2(480f, 300f), new Vector2(720f, 300f));
            Touches(new Vector2(420f, 300f), new Vector2(780f, 300f));
            // FixedUpdate runs 50 times a second, so it skips some frames.
            PlayerLoop.RunFrame();
            PlayerLoop.RunFrame();
            Assert.Equal(1.5f, CityMarker.Scale, 3);
            // A 1000-pixel spread brings marker and earth scale to 2.
            Touches(new Vector2(100f, 300f), new Vector2(1100f, 300f));
            PlayerLoop.RunFrame();
            PlayerLoop.RunFrame();
            Assert.Equal(2f, CityMarker.Scale);
            Assert.Equal(size * 2f, earth.localScale.x, 1);
            Assert.Equal(2f, marker("city_tokyo").transform.localScale.x);
            PlayerLoop.SetTouches();
            // The static scale is put back to 1 so later tests start unscaled.
            CityMarker.Scale = 1f;
        }

        [Theory]
        [InlineData("LocationSetupItem", typeof(LocationSetupItem))]
        [InlineData("MeshGeneration.UiManager", null)]
        [InlineData("NoSuchService", null)]
        public void AServiceIsMadeByItsTypeNameThroughTheLoaders(string typeName, Type made)
        {
            // MeshGeneration.TypeLoader is a copy of this factory (left out of the build).
            Backends.SerializableObject service = Backends.ObjectFactory.Create("service", typeName);
            // Only LocationSetupItem is made; MeshGeneration.UiManager and an unknown name both
            // give null.
            Assert.Equal(made, service == null ? null : service.GetType());
        }
    }
}
