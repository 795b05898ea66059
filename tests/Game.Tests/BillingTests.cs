using System.Collections.Generic;
using System.IO;
using System.Reflection;
using App;
using com.bravirex.billing;
using Core;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // In-app billing: IngameBilling over the Android store and the Java proxy's stand-in, which answers unpaid.
    public class BillingTests
    {
        /// <summary>
        /// Every result handed to the global callback given to Init; xUnit builds a new instance
        /// per test, so this starts empty each time.
        /// </summary>
        private readonly List<BillingResult> global = new List<BillingResult>();
        private readonly List<BillingResult> own = new List<BillingResult>();

        public BillingTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.DataFolder = Path.Combine(Path.GetTempPath(), "billing-tests");
            Directory.CreateDirectory(PlayerLoop.DataFolder);
            // Init takes effect once per process; each test starts a fresh store.
            typeof(IngameBilling).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The `key => key` localizer leaves text keys unchanged. The store is built from the
            // shop's debug-priced types and its offers.
            IngameBilling.Init(ShopBook.GetDebugPricedTypes(), ShopBook.GetShopOffers(key => key), global.Add, null, null);
        }

        /// <summary>
        /// Billing answers are delivered by frames, not by the buy call itself, so tests must run
        /// frames before reading results.
        /// </summary>
        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                PlayerLoop.RunFrame();
            }
        }

        [Fact]
        public void InitWithTheShopsTwoSkusMakesTheStoreReadyWithTheirProducts()
        {
            Assert.True(IngameBilling.IsSupported());
            Assert.True(IngameBilling.IsReady);
            Assert.Equal("shop_money_pack", IngameBilling.GetProduct("shop_money_pack").Sku);
            Assert.Equal("shop_starter_set", IngameBilling.GetProduct("shop_starter_set").Sku);
            // The medkit pack is a shop offer but not a priced type, so the store holds no product
            // for it.
            Assert.Null(IngameBilling.GetProduct("shop_medkit_5"));
        }

        [Fact]
        public void APurchaseAnswersUnpaidToTheCallAndTheGlobalCallback()
        {
            IngameBilling.BuySku2("shop_money_pack", own.Add);
            // Two frames are enough for the unpaid answer: Cancel, no token, and the same single
            // result on both callbacks.
            Frames(2);

            Assert.Equal(global, own);
            BillingResult result = Assert.Single(own);
            Assert.Equal(("shop_money_pack", false, BillingResult.ErrorCode.Cancel, (string)null), (result.Sku, result.isSuccess, result.error, result.Token));
        }

        [Fact]
        public void AnApprovedPurchaseCompletesWithAnOrderTokenOnceConsumed()
        {
            BillingProxy.ApproveNextPurchase("shop_starter_set");
            IngameBilling.BuySku2("shop_starter_set", own.Add);
            // One frame is not enough for an approved purchase; the success and its "GPA." token
            // arrive on the second frame.
            Frames(1);
            Assert.Empty(own);
            Frames(1);

            BillingResult result = Assert.Single(own);
            Assert.Equal(global, own);
            Assert.True(result.isSuccess);
            Assert.Equal(BillingResult.ErrorCode.Ok, result.error);
            Assert.StartsWith("GPA.", result.Token);
        }

        [Fact]
        public void ABuyOfAnUnknownSkuOrDuringAnotherGivesItsError()
        {
            IngameBilling.BuySku2("shop_medkit_5", own.Add);
            // An unknown SKU fails at once with Api, before any frame, and the proxy's warning
            // appears in the log only after a frame.
            Assert.Equal(BillingResult.ErrorCode.Api, Assert.Single(own).error);
            Assert.Equal(global, own);
            Frames(1);
            Assert.Contains("Warning/ BillingProxy: unknown product shop_medkit_5", DebugLog.ReadLog());

            own.Clear();
            global.Clear();
            List<BillingResult> second = new List<BillingResult>();
            IngameBilling.BuySku2("shop_money_pack", own.Add);
            // The second buy starts while the first is still pending and gets Other. It goes only
            // to its own callback, since `global` ends up equal to `own`'s single Cancel.
            IngameBilling.BuySku2("shop_starter_set", second.Add);
            Frames(10);

            Assert.Equal(BillingResult.ErrorCode.Cancel, Assert.Single(own).error);
            Assert.Equal(global, own);
            Assert.Equal(("shop_starter_set", BillingResult.ErrorCode.Other), (Assert.Single(second).Sku, second[0].error));
        }
    }
}
