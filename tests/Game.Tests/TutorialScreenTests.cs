/*
 * Checks paging on the tutorial screen: set to the unit-selection state it opens on page 2 of 12,
 * the left button goes back to page 1, and the right and try buttons move on and close it. The
 * page label is the one UILabel whose text contains " / ", and the buttons are found as
 * PaddedLabels in the order try, right, left.
 */
using System.Linq;
using GameAssets;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class TutorialScreenTests
    {
        static UILabel PageLabel(TutorialScreen screen)
        {
            return screen.GetComponentsInChildren<UILabel>().Single(l => l.text.Contains(" / "));
        }

        static PaddedLabel[] Buttons(TutorialScreen screen)
        {
            // Passing true includes inactive buttons, so the indexes stay fixed while buttons are
            // hidden.
            return screen.GetComponentsInChildren<PaddedLabel>(true);
        }

        [Fact]
        public void TheTutorialPagesFromTheFirstPageToTheLastReached()
        {
            TutorialScreen screen = ComponentBase<TutorialScreen>.Create(ScreenTests.Rig().TopAnchor());
            TutorialScreen closed = null;
            screen.Closed += s => closed = s;
            screen.SetState(TutorialState.UnitSelection);
            PaddedLabel tryButton = Buttons(screen)[0], right = Buttons(screen)[1], left = Buttons(screen)[2];
            Assert.Equal("2 / 12", PageLabel(screen).text);
            Assert.Equal(new[] { true, false, true }, new[] { tryButton, right, left }.Select(b => b.gameObject.activeSelf));

            // The click is hit-tested at the button's screen point and returns the object it hit.
            Assert.Same(left.gameObject, UICamera.Click(ScreenTests.ScreenPoint(left)));
            Assert.Equal("1 / 12", PageLabel(screen).text);
            string[] shown = screen.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
            Assert.Contains("[tutorial.start_title]", shown);
            Assert.Contains("[tutorial.start_label]", shown);
            // On page 1 only the right button is shown.
            Assert.Equal(new[] { false, true, false }, new[] { tryButton, right, left }.Select(b => b.gameObject.activeSelf));

            // right returns to page 2, and try then closes the screen, raising Closed with the
            // screen itself.
            right.SendMessage("OnClick");
            tryButton.SendMessage("OnClick");
            Assert.Equal("2 / 12", PageLabel(screen).text);
            Assert.Same(screen, closed);
        }
    }
}
