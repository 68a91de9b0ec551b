/*
 * Checks two shared objects. The saved-games helper restarts its three-second delay on each
 * request, so a burst of requests writes one snapshot. The config controller keeps its instance
 * and values across a scene load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class SingletonTests : GameTest
    {
        [Fact]
        public void SavedGamesHelperSavesOneSnapshotThreeSecondsAfterTheLastRequest()
        {
            SavedGamesHelper helper = SavedGamesHelper.SharedHelper;
            Assert.Same(helper, SavedGamesHelper.SharedHelper);

            // The second request at 2 s moves the save to 5 s: nothing at 4.9 s, one at 5.1 s, and
            // none more by 10.1 s.
            helper.DelaySnapshotSaving();
            Seconds(2f);
            helper.DelaySnapshotSaving();
            Seconds(2.9f);
            Assert.Equal(0, Logged("snapshot saved"));
            Seconds(0.2f);
            Assert.Equal(1, Logged("snapshot saved"));
            Seconds(5f);
            Assert.Equal(1, Logged("snapshot saved"));
        }

        [Fact]
        public void InGameConfigsComeFromTheirPrefabAndSurviveASceneLoad()
        {
            PlayerPrefsConfigController config = PlayerPrefsConfigController.MainController;
            config.Rain = true;

            Load("FailureUIController");

            Assert.True(config != null);
            Assert.Same(config, PlayerPrefsConfigController.MainController);
            Assert.True(PlayerPrefsConfigController.MainController.Rain);
            Assert.NotNull(config.WeaterCondition);
        }
    }
}
