/*
 * Tests lookups in the item, achievement, shop, mission-bonus, start-inventory and location books.
 * Each assertion names concrete entries, so the tests pin down both the lookup rules and the book
 * data. A change to either breaks them. The location tests also cover light settings, where asking
 * for an unset mode adds a default entry to the location.
 */
using System.Collections.Generic;
using System.Linq;
using Backends;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The books that hold items (items, achievements, shop, mission bonuses, start inventory) and the locations.
    public class BooksItemsTests
    {
        [Fact]
        public void ItemsBookFindsItemsAndPicksARandomBonus()
        {
            // Each fixed accessor must return the item whose type is at the same position in this
            // list.
            Assert.Equal(new[] { "xp", "donate", "money", "loot_box", "gift_box", "weapons_factory", "ads_block" },
                new[] { ItemsBook.Xp(), ItemsBook.Donate(), ItemsBook.Money(), ItemsBook.LootBox(), ItemsBook.GiftBox(), ItemsBook.WeaponsFactory(), ItemsBook.AdsBlock() }.Select(i => i.Type));
            Assert.Equal("items.bonus_medkit_name", ItemsBook.GetByType("bonus_medkit").GetNameKey());
            // The random bonus is always drawn from items whose type starts with "bonus_".
            Assert.StartsWith("bonus_", ItemsBook.Instance().GetRandomBonus().Type);
        }

        [Fact]
        public void ItemsBookLogsAnErrorWhenALookUpMisses()
        {
            UnityEngine.StandIn.PlayerLoop.Log.Clear();
            Assert.Null(ItemsBook.Instance().FindByType("laser_gun"));
            Assert.Equal(new[] { "Error: ItemsBook:GetByType (laser_gun) not found!" }, UnityEngine.StandIn.PlayerLoop.Log);
        }

        [Fact]
        public void AchievementsBookSortsByOrderThenType()
        {
            // Listed order follows the book's order value, with type breaking ties.
            Assert.Equal(new[] { "first_win", "kill_5", "win_10" }, AchievementsBook.Instance().Items.Select(a => a.Type));
            Assert.Equal(10, AchievementsBook.GetByType("win_10").TargetCount);
        }

        [Fact]
        public void ShopBookFindsOffersByTypeItemCountAndUnit()
        {
            ShopBook shop = ShopBook.GetInstance();
            ItemInfo medkit = ItemsBook.GetByType("bonus_medkit");

            Assert.Equal(ShopItemType.Unit, ShopBook.FindItemByType("shop_unit_knight").ShopItemType);
            Assert.Equal("shop_medkit_5", shop.FindByItem(medkit).Type);
            // Two offers hold a medkit, and the count chooses between them: 2 picks the starter
            // set, 4 picks the five-pack.
            Assert.Equal("shop_starter_set", shop.FindByItemWithCount(medkit, 2).Type);
            Assert.Equal("shop_medkit_5", shop.FindByItemWithCount(medkit, 4).Type);
            Assert.Equal("shop_medkit_5", shop.FindConsumableByItem("bonus_medkit").Type);
            // An offer can be found through the unit it sells.
            Assert.Equal("shop_unit_knight", shop.FindByUnit(UnitsBook.FindUnit(UnitsBook.SniperKnightUnitType)).Type);
            Assert.Null(shop.FindByType("shop_laser_gun"));
        }

        [Fact]
        public void ShopBookGivesTheBillingItsPricedOffersInTheirOwnWords()
        {
            // The localizer wraps each key in angle brackets, so the assertions show which key fed
            // which field.
            List<ProductInfo> offers = ShopBook.GetShopOffers(key => "<" + key + ">");

            Assert.Equal(new[] { "shop_money_pack", "shop_starter_set" }, ShopBook.GetDebugPricedTypes());
            Assert.Equal(new[] { "shop_money_pack", "shop_starter_set" }, offers.Select(o => o.Sku));
            // The money pack takes its caption from the item's name key, while the starter set
            // uses the shop caption key. The caption lands in Signature and the description in
            // PurchaseToken.
            Assert.Equal(new[] { "<items.money_name>", "<shop.shop_starter_set_caption>" }, offers.Select(o => o.Signature));
            Assert.Equal(new[] { "<items.money_description>", "<shop.shop_starter_set_description>" }, offers.Select(o => o.PurchaseToken));
            Assert.Equal(new[] { "USD", "USD" }, offers.Select(o => o.PriceCurrencyCode));
            // The starter set's price, 4.99, is carried in PriceAmountMicros.
            Assert.Equal(4.99f, offers[1].PriceAmountMicros);
        }

        [Fact]
        public void MissionBonusAndStartBooksHoldTheirItems()
        {
            Assert.Equal(20, MissionBonusBook.GetByType("mission_bonus_hp").PlusHitpoints);
            Assert.Equal(new[] { 2, 1 }, MissionBonusBook.Instance().RandomBonuses.Select(b => b.Weight));
            // An empty type finds nothing and returns null.
            Assert.Null(MissionBonusBook.GetByType(""));
            Assert.Equal(new[] { "money", "bonus_medkit" }, StartBook.GetInstance().StartInventory.Select(i => i.ItemType));
        }

        [Fact]
        public void LocationsBookTagsCitiesAndFindsRootAndLevelLocations()
        {
            GameLocationInfo hard = LocationsBook.GetByType("location_london_1_hard");
            GameLocationInfo first = LocationsBook.GetByType("location_london_1");

            // A location reports its city, and Tokyo's atlas is the preview one. The tutorial
            // location belongs to no city.
            Assert.Equal("city_london", LocationsBook.GetByType("location_london_2").GetCity().Type);
            Assert.Equal("TokyoPreview", LocationsBook.GetByType("location_tokyo_1").GetAtlasName());
            Assert.Null(LocationsBook.GetByType(LocationsBook.TutorialLocation).GetCity());
            // The hard variant's root is the first London location, which reaches the hard variant
            // as level 2 and has no level 3.
            Assert.Same(first, hard.FindRootLocation());
            Assert.Same(hard, first.GetLevelLocation(2));
            Assert.Null(first.GetLevelLocation(3));
            Assert.True(first.IsRootLocation());
            Assert.False(hard.IsRootLocation());
            Assert.Null(LocationsBook.GetByType("location_paris"));
        }

        [Fact]
        public void LocationsBookGivesTheLightOfALocationInAMode()
        {
            Assert.Equal(0.8f, LocationsBook.GetLightScale("location_london_1", LightMode.Day));
            Assert.Equal(new Vector3(0, 1, 0), LocationsBook.GetLightDirection("location_london_1", LightMode.Day));
            Assert.Equal(1.5f, LocationsBook.GetBloom("location_london_1", LightMode.Day).BlurSize);
            // An unknown location falls back to a light scale of 1.
            Assert.Equal(1f, LocationsBook.GetLightScale("location_paris", LightMode.Day));

            // A mode with no entry gets one default entry, made once.
            LocationsBook.GetLightScale("location_london_1", LightMode.Dawn);
            Assert.Equal(1f, LocationsBook.GetLightScale("location_london_1", LightMode.Dawn));
            // The count is still 3 after two Dawn calls, so the second call reused the entry the
            // first one added.
            Assert.Equal(3, LocationsBook.GetByType("location_london_1").LightmapInfos.Count);
        }
    }
}
