/*
 * Builds two screens under a test UI root and checks their text, depth, buttons and events. The
 * mission bonus test walks one slot through its states in order, so each Assign, Selected and
 * Refresh call sets up the assertions that follow it.
 */
using System.Linq;
using GameAssets;
using MeshGeneration;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Screens that lay themselves out with their layout scripts (Resources/Lala).
    public class ScreenLayoutTests
    {
        [Fact]
        public void TheWaitPanelAsksToWait()
        {
            GameObject root = WidgetTests.UiRoot();
            WaitPanel panel = ComponentBase<WaitPanel>.Create(root);
            Assert.Equal(LocalizedStrings.WaitPleaseText(), panel.GetComponentInChildren<UILabel>().text);
            // The wait panel is expected at depth 100.
            Assert.Equal(100, panel.GetDepth());
        }

        [Fact]
        public void AMissionBonusSlotOffersActivationAndDonationAndRaisesItsEvents()
        {
            GameObject root = WidgetTests.UiRoot();
            MissionBonusSlotView slot = ComponentBase<MissionBonusSlotView>.Create(root);
            MissionBonusInfo medkit = new MissionBonusInfo { Type = "mission_bonus_hp", ItemType = "bonus_medkit", MaxCount = 2 };
            string events = "";
            slot.Activated += s => events += "on ";
            slot.Deactivated += s => events += "off ";
            slot.Donated += s => events += "buy ";
            // With a count of 2 the slot offers only the activate button and shows the count; the
            // price set here only becomes visible once the count drops to 0.
            slot.Assign(medkit, 2).Bonus = new MissionBonus { Price = 5, PriceIcon = CommonSprites.PayBigDonateIcon() };
            slot.Refresh();
            PaddedLabel[] buttons = slot.GetComponentsInChildren<PaddedLabel>();
            Assert.Equal(new[] { LocalizedStrings.MissionBonusSelectActivateButtonText() }, buttons.Select(b => b.GetText()));
            Assert.Contains(slot.GetComponentsInChildren<UILabel>(), l => l.text.Contains("2"));
            // Events are appended in click order, so the final string shows that each of the three
            // buttons raised its own event exactly once.
            UICamera.Notify(buttons[0].gameObject, "OnClick", null);

            slot.Selected = true;
            slot.Refresh();
            PaddedLabel deactivate = slot.GetComponentsInChildren<PaddedLabel>().Single();
            Assert.Equal(LocalizedStrings.MissionBonusSelectDeactivateButtonText(), deactivate.GetText());
            UICamera.Notify(deactivate.gameObject, "OnClick", null);

            slot.Selected = false;
            // A count of 0 while not selected replaces activation with a single donate button
            // whose text is the price, 5.
            slot.Assign(medkit, 0).Refresh();
            PaddedLabel donate = slot.GetComponentsInChildren<PaddedLabel>().Single();
            Assert.Equal("5", donate.GetText());
            UICamera.Notify(donate.gameObject, "OnClick", null);
            Assert.Equal("on off buy ", events);

            // An unknown bonus type and item still fall back to the activate button instead of
            // failing.
            slot.Assign(new MissionBonusInfo { Type = "mission_bonus_none", ItemType = "no_such_item" }, 1).Refresh();
            Assert.Equal(new[] { LocalizedStrings.MissionBonusSelectActivateButtonText() }, slot.GetComponentsInChildren<PaddedLabel>().Select(b => b.GetText()));
        }
    }
}
