/*
 * Loads single widgets and checks how they behave: the tutorial quad's response to device tilt
 * once an axis is allowed, the failure tint's replayed colour tween, the font selector's label
 * setup, and the briefing UI's switch between its loading, in-game and end-game roots.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WidgetTests : GameTest
    {
        [Fact]
        public void TutorialQuadTurnsOnlyOnItsAllowedAxesOnceOneIsSet()
        {
            Load("TutorialQuadController");
            TutorialQuadController quad = Find<TutorialQuadController>();
            EngineHost.SetAcceleration(new Vector3(0.5f, 0.3f, -0.8f));
            Frames(20);
            // With no axis set, 20 frames of tilt leave the rotation at identity.
            Assert.Equal(Quaternion.identity.eulerAngles, quad.transform.localRotation.eulerAngles);

            EngineHost.SetAcceleration(new Vector3(0f, 0f, -1f));
            // Only the x axis is allowed, and ResetUI runs while the reading is flat at (0, 0,
            // -1).
            quad.SetAxisRotation(new Vector3(1f, 0f, 0f));
            quad.ResetUI();
            EngineHost.SetAcceleration(new Vector3(0.5f, 0.3f, -0.8f));
            Seconds(5f);

            // Only the sideways tilt counts: 0.5 turns the quad 20 degrees about its up axis.
            Vector3 euler = quad.transform.localRotation.eulerAngles;
            Assert.Equal(0f, euler.x, 2);
            // eulerAngles lies in the 0–360 range, so a turn of -20 degrees reads 340.
            Assert.Equal(340f, euler.y, 2);
            Assert.Equal(0f, euler.z, 2);
        }

        [Fact]
        public void FailureTintStartsFaintAndReplaysItsTweenOnEachActivate()
        {
            Load("FailureUIController");
            FailureUIController failure = Find<FailureUIController>();
            UISprite sprite = failure.GetComponent<UISprite>();
            TweenColor tween = failure.GetComponent<TweenColor>();
            Assert.Equal(new Color(0.41960785f, 0.08627451f, 0.08627451f, 0.07843137f), sprite.color);

            failure.Activate();
            Seconds(1f);
            // One second after Activate the colour has reached tween.to.
            Assert.Equal(tween.to, sprite.color);

            failure.Activate();
            // A second Activate puts the colour straight back to tween.from and runs the tween
            // again.
            Assert.Equal(tween.from, sprite.color);
            Assert.True(tween.enabled);
        }

        [Fact]
        public void FontSelectorGivesItsLabelTheAndroidFontAndStyle()
        {
            Load("FontSelector");
            FontSelector selector = Find<FontSelector>();
            UILabel label = selector.GetComponent<UILabel>();

            Assert.Same(selector.AndroidFont, label.trueTypeFont);
            Assert.Equal(FontStyle.Bold, label.fontStyle);
        }

        [Fact]
        public void BriefingShowsNoRootWhileLoadingAndOneRootAfter()
        {
            Load("BriefingUIController");
            BriefingUIController briefing = Find<BriefingUIController>();
            GameObject endGame = briefing.transform.Find("endgameUIRoot").gameObject;

            briefing.SetupLoadingUI();
            // SetupLoadingUI hides both roots; each of the other two setups shows only its own
            // root.
            Assert.False(endGame.activeSelf || briefing.IngameUIRoot.activeSelf);
            briefing.SetupInGameUI();
            Assert.True(briefing.IngameUIRoot.activeSelf && !endGame.activeSelf);
            briefing.SetupEndGameUI();
            Assert.True(endGame.activeSelf && !briefing.IngameUIRoot.activeSelf);
        }
    }
}
