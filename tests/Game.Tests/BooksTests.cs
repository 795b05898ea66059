using System;
using System.Linq;
using System.Reflection;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // The books of 001_App, each loaded from Resources/Books/<Name>.asset through the engine stand-in.
    public class BooksTests
    {
        [Fact]
        public void CityBookLinksAChainListedHeadFirstAndNumbersItsLevels()
        {
            CityBook book = CityBook.Instance();
            CityInfo london = book.GetByType("city_london"), tokyo = book.GetByType("city_tokyo"), newYork = book.GetByType("city_newyork");

            // Links are set by this call, so every link and rank assertion below depends on it
            // running first.
            book.LinkCities();

            // London is the head of the chain. Primary links point forward (London to Tokyo to New
            // York), secondary links point back, and the head has no back link.
            Assert.Same(london, book.StartCity());
            Assert.Same(tokyo, london.GetPrimaryLink());
            Assert.Same(newYork, tokyo.GetPrimaryLink());
            Assert.Same(tokyo, newYork.GetSecondaryLink());
            Assert.Null(london.GetSecondaryLink());
            // Ranks count down along the chain, from 2 at the head to 0 at the tail.
            Assert.Equal(new[] { 2, 1, 0 }, new[] { london.GetRank(), tokyo.GetRank(), newYork.GetRank() });
            Assert.Null(book.GetByType("city_paris"));
        }

        [Fact]
        public void UnitsBookFindsUnitsAndListsACitysUnitsWithoutTheMannequin()
        {
            Assert.Equal("city_tokyo", UnitsBook.FindUnit(UnitsBook.NoobAgentUnitType).City);
            // A null type finds no unit rather than throwing.
            Assert.Null(UnitsBook.FindUnit(null));
            Assert.Equal(new[] { UnitsBook.PmcFighterUnitType, UnitsBook.SniperKnightUnitType },
                UnitsBook.Instance.GetUnitsInCity("city_london").Select(u => u.Type));
            Assert.Empty(UnitsBook.Instance.GetUnitsInCity("city_paris"));
        }

        [Theory]
        [InlineData(UnitsBook.PmcFighterUnitType, true)]
        [InlineData(UnitsBook.SniperKnightUnitType, false)] // a non-free action
        [InlineData(UnitsBook.NoobAgentUnitType, false)] // a non-free perk
        public void SkillBookDecidesWhetherAUnitWorksFromLevelZero(string unitType, bool free)
        {
            Assert.Equal(free, UnitsBook.Instance.FindUnitByType(unitType).IsFreeWorkLevel());
        }

        [Fact]
        public void SkillBookFindsActionsAndPerks()
        {
            // Actions are found by enum value, and a name key has the form
            // "skills.skill_<action>_name". An action missing from the book gives null.
            Assert.Equal(2, SkillBook.FindAction(ActionType.GrenadeLauncher).ActionPoints);
            Assert.Equal("skills.skill_Shot_name", SkillBook.GetInstance().FindActionByType(ActionType.Shot).GetNameKey());
            Assert.Equal(10, SkillBook.GetInstance().FindPerk(PerkType.HealingAura).RecoverHitpoints);
            Assert.Null(SkillBook.FindAction(ActionType.Cloacking));
        }

        [Fact]
        public void WeaponBookLinksUpgradeChainsAndFindsAnimationClasses()
        {
            WeaponBook book = WeaponBook.Instance;
            // Chains are set by this call; without it GetChainedWeapon has nothing to return.
            book.LinkWeaponChains();
            WeaponInfo first = book.FindWeapon("weapon_pistol_1"), second = book.FindWeapon("weapon_pistol_2");

            // The first pistol chains forward to the second, and the second walks back to the
            // first as its root.
            Assert.Same(second, first.GetChainedWeapon());
            Assert.Same(first, second.FindRootWeapon());
            Assert.Equal(WeaponAnimationClass.Knife, book.FindAnimationClassInfo(WeaponAnimationClass.Knife).Class);
            // A class with no entry in the book gives null.
            Assert.Null(book.FindAnimationClassInfo(WeaponAnimationClass.Katana));
            Assert.Null(book.FindWeapon("weapon_laser"));
        }

        [Theory]
        [InlineData("weapon_pistol_1", false, false, 1, 4, 2)]
        [InlineData("weapon_uzi", false, true, 5, 1, 1)] // its own weapon level
        [InlineData("weapon_knife", true, false, 1, 1, 1)]
        public void WeaponInfoRules(string type, bool melee, bool automatic, int level, int optimalDamage, int closeDamage)
        {
            WeaponInfo weapon = WeaponBook.Instance.FindWeapon(type);

            Assert.Equal(melee, weapon.IsMelee());
            Assert.Equal(automatic, weapon.IsAutomatic());
            Assert.Equal(level, weapon.GetEffectiveLevel());
            Assert.Equal(optimalDamage, weapon.GetOptimalDamageAverage());
            Assert.Equal(closeDamage, weapon.GetCloseDamageAverage());
            // All three weapons share a melee multiplier of 1.5.
            Assert.Equal(1.5f, weapon.GetMeleeDamageMultiplier());
        }

        [Fact]
        public void SmallBooksAnswerTheirLookUps()
        {
            // Each small book answers a lookup by type and lists its types in book order.
            Assert.Equal(300, LootBoxBook.GetByType("loot_box_big").MaxMoney);
            Assert.Equal(new[] { "loot_box_small", "loot_box_big" }, LootBoxBook.Instance().GetTypes());
            Assert.Equal(DropType.MedKit, HelpDropBook.GetByType("help_drop_default").DropSchemes[0].DropType);
            Assert.Equal(2, HelpDropBook.Instance().GetTypes().Count);
            Assert.Equal(new[] { "notify.comeback_1", "notify.comeback_2" }, NotifyBook.GetByType("notify_comeback").Texts);
            Assert.Equal("weapon_uzi", WaveBook.FindWave("wave_london_2").WeaponType);
            // On this book GetWaveTypes is a property, not a method.
            Assert.Equal(new[] { "wave_london_1", "wave_london_2" }, WaveBook.Instance.GetWaveTypes);
            Assert.Equal(new[] { 50, 20 }, GiftsBook.Instance().Items.Select(g => g.Chance));
            Assert.Equal(40, TacticParametersBook.GetInstance().PartialCover);
            // A null type returns null rather than throwing.
            Assert.Null(NotifyBook.GetByType(null));
        }

        [Theory]
        [InlineData(1, 3, 5, new[] { 5, 10, 15 })]
        [InlineData(2, 2, 3, new[] { 6 })]
        [InlineData(1, 2, 0, new[] { 0 })]
        public void LootRuleRollsEveryCountFromMinToMaxTimesTheMultiplier(int min, int max, int multiplier, int[] expected)
        {
            LootRule rule = new LootRule { MinCount = min, MaxCount = max, Multiplier = multiplier };
            // The seed is fixed and 200 rolls are taken, so every count in range appears among the
            // distinct results.
            RandomSource.SetSeed(7);

            // Counts run from MinCount to MaxCount inclusive, each times Multiplier. For example,
            // 1..3 with ×5 gives 5, 10 and 15, and a multiplier of 0 collapses every roll to 0.
            Assert.Equal(expected, Enumerable.Range(0, 200).Select(i => rule.RollCount()).Distinct().OrderBy(c => c));
        }

        [Fact]
        public void TutorialBookGivesTheScreenOfAState()
        {
            TutorialScreenInfo screen = TutorialBook.GetInstance().GetScreen(TutorialState.UnitSelection);

            Assert.Equal("tutorial_select", screen.Images[0].SpriteName);
            Assert.Equal(CustomFontSize.Big, TutorialBook.GetInstance().GetScreen(TutorialState.Start).Labels[0].Size);
            // A state with no screen in the book gives null.
            Assert.Null(TutorialBook.GetInstance().GetScreen(TutorialState.Done));
        }

        [Theory]
        [InlineData(false, false, "location_london_1", "music_menu")]
        [InlineData(true, true, "location_london_1", "music_tutorial")]
        [InlineData(true, false, "location_tokyo_1", "music_fight_tokyo")] // the general track disallows Tokyo
        [InlineData(true, false, "location_london_2", "music_fight_any")] // the others allow other locations only
        public void MusicBookPicksTheTrackForTheMoment(bool fight, bool tutor, string location, string music)
        {
            // Outside a fight the menu track plays, and a tutorial fight gets its own track.
            // Otherwise Tokyo gets its city track and other locations get the general one.
            Assert.Equal(music, MusicBook.PickMusic(fight, tutor, location).Type);
        }

        [Theory]
        [InlineData(100, 100, 0, 255, 255, 0)]
        [InlineData(0, 100, 255, 0, 0, 255)]
        [InlineData(50, 100, 127, 127, 127, 127)]
        public void CurveBookColoursTheHitpointsPie(int hp, int max, int r, int g, int invertedR, int invertedG)
        {
            Color32 color = CurveBook.Instance().GetHitpointsPieColor(hp, max);
            Color32 inverted = CurveBook.Instance().GetHitpointsPieInvertedColor(hp, max);

            // The pie runs from red at 0 hitpoints (255,0) to green at full (0,255), with 50 of
            // 100 giving 127 for both. Blue is always 0 and alpha 255 in these cases.
            Assert.Equal(new[] { r, g, 0, 255 }, new int[] { color.r, color.g, color.b, color.a });
            // The inverted colour swaps the ends: full hitpoints give red, none give green.
            Assert.Equal(new[] { invertedR, invertedG }, new int[] { inverted.r, inverted.g });
        }

        [Theory]
        [InlineData(false, 4, true)]
        [InlineData(true, 2, false)] // the editor reads the debug book
        public void AIBookReadsTheDebugBookInTheEditorAndTheOtherOnADevice(bool editor, int moveAway, bool grenadeAllowed)
        {
            // The editor flag must be set before CurrentValues runs, and the cached static is
            // cleared so the values are rebuilt for this mode.
            PlayerLoop.IsEditor = editor;
            typeof(AIBook).GetField("_Aggregated", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            try
            {
                AIBookValues values = AIBook.CurrentValues();

                Assert.Equal(moveAway, values.MoveAwayGroupMaxDistance);
                Assert.Equal(grenadeAllowed, values.GetActionInfo("GrenadeAttack").Allow);
                // An action the book does not list counts as allowed.
                Assert.True(values.GetActionInfo("UnknownAttack").Allow);
            }
            finally
            {
                // Both the flag and the cache are restored, so later tests get freshly built
                // values on a non-editor run.
                PlayerLoop.IsEditor = false;
                typeof(AIBook).GetField("_Aggregated", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        [Fact]
        public void AIBookValuesWeighEnemyClasses()
        {
            // LoadRelease reads the device book directly, without the editor switch.
            AIBookEnemySelector selector = AIBook.LoadRelease().Values.EnemySelector;

            Assert.Equal(1.5f, selector.GetMultiplier(UnitClass.Sniper));
            Assert.Equal(0.5f, selector.GetNegativeMultiplier(UnitClass.Sniper));
            // A class missing from the selector weighs 0.
            Assert.Equal(0f, selector.GetMultiplier(UnitClass.Tank)); // not listed
        }

        [Fact]
        public void ParametersBookReadsValuesAndFallsBackOnUnknownKeys()
        {
            // A stored key returns its own value, 2, not the fallback 9. The curve at 0.5 gives
            // 0.25 to three decimals.
            Assert.Equal(2f, ParametersBook.GetFloat("globe.maxScale", 9f));
            Assert.Equal(0.25f, ParametersBook.GetCurve("treatment.healer.curveX").Evaluate(0.5f), 3);
            Assert.Equal(7, ParametersBook.GetInt("no.such.key", 7));
            Assert.True(ParametersBook.GetBool("no.such.key", true));
            // Unknown int and bool keys fall back to the given default, but an unknown curve key
            // throws instead.
            Assert.Throws<NullReferenceException>(() => ParametersBook.GetCurve("no.such.key"));
        }

        [Theory]
        [InlineData(0, 1, 100, 0f)]
        [InlineData(99, 1, 1, 0.99f)]
        [InlineData(100, 2, 200, 0f)]
        [InlineData(150, 2, 150, 0.25f)]
        [InlineData(299, 2, 1, 0.995f)]
        [InlineData(300, 3, -1, 0f)] // the last level
        public void TeamLevelBookGivesLevelAndProgressAtBandEdges(int xp, int level, int toNext, float progress)
        {
            TeamLevelBook book = TeamLevelBook.Instance;

            // Bands start at 0, 100 and 300 experience. For example, 150 is level 2 with 150 left
            // to 300 and progress (150-100)/(300-100) = 0.25. At 300, the last level, the
            // remainder is -1 and progress 0.
            Assert.Equal(level, book.GetLevelForExperience(xp));
            Assert.Equal(toNext, book.GetExperienceToNextLevel(xp));
            Assert.Equal(progress, book.GetLevelProgress(xp), 3);
        }

        [Theory]
        [InlineData(49, 1, 1)]
        [InlineData(50, 2, 100)]
        [InlineData(150, 3, -1)]
        public void UnitLevelBookGivesLevelAtBandEdges(int xp, int level, int toNext)
        {
            UnitLevelBook book = UnitLevelBook.Instance;

            // Unit levels start at 0, 50 and 150. For example, 50 is level 2 with 100 left, and
            // level 3 is the last, so level 4 has no info.
            Assert.Equal(level, book.GetLevelForExperience(xp));
            Assert.Equal(toNext, book.GetExperienceToNextLevel(xp));
            Assert.Equal(level, book.GetLevelInfo(level).Level);
            Assert.Null(book.GetLevelInfo(4));
        }

        [Fact]
        public void CityMapFindsItsMarkersAndMarkersGetAKinematicBody()
        {
            PlayerLoop.Reset();
            CityMapBehaviour map = new GameObject("map").AddComponent<CityMapBehaviour>();
            CityMapObject bank = Marker(map.transform, CityMapObjectType.Bank, null);
            // The shop marker sits under the bank, so the map must search below its direct
            // children.
            CityMapObject shop = Marker(bank.transform, CityMapObjectType.Shop, null); // a grandchild
            CityMapObject london = Marker(map.transform, CityMapObjectType.Location, "location_london_1");
            london.gameObject.AddComponent<BoxCollider>();

            // One frame runs before any lookup; the map and markers do their setup on that frame.
            PlayerLoop.RunFrame();

            Assert.Same(london, map.FindLocation("location_london_1"));
            Assert.Null(map.FindLocation("location_tokyo_1"));
            Assert.Same(bank, map.GetBank());
            Assert.Same(shop, map.GetShop());
            // A marker without its own collider gets a kinematic Rigidbody and a BoxCollider.
            // London already had a collider and gets no body.
            Assert.True(bank.GetComponent<Rigidbody>().isKinematic);
            Assert.NotNull(bank.GetComponent<BoxCollider>());
            Assert.Null(london.GetComponent<Rigidbody>()); // it had its own collider
        }

        /// <summary>
        /// Creates a GameObject named after the type under the given parent, with a CityMapObject
        /// carrying the type and the location type.
        /// </summary>
        private static CityMapObject Marker(Transform parent, CityMapObjectType type, string location)
        {
            GameObject marker = new GameObject(type.ToString());
            marker.transform.parent = parent;
            CityMapObject cmo = marker.AddComponent<CityMapObject>();
            cmo.ObjectType = type;
            cmo.LocationType = location;
            return cmo;
        }
    }
}
