/*
 * Drives the main menu's mission board for the Afghanistan pack. The helpers build a pilot who has
 * passed the licence exam, open the board, fly a slot and collect passenger balloon texts. Fly
 * selects a mission with a tap, sets its outcome and the player's passed count, then loads the
 * debriefing scene, after which the tests read the menu again. PlayerPrefs and the MainController
 * statistics objects carry state between these steps, so each test sets the flags it needs before
 * loading. Board and Slots search the scene on every use, so after Fly they return the objects of
 * the scene loaded at that moment.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MainMenuTests : GameTest
    {
        /// <summary>
        /// Names of methods the MissionCoordinator schedules; tests use IsInvoking to check that
        /// none is still pending once the board closes, so a renamed method must also be renamed
        /// here.
        /// </summary>
        static readonly string[] Timers = { "SetSlotToMissionMayday", "SetSlotToEmpty", "SetSlotToMissionDeparted", "SetSlotToMissionPlayed",
            "StartSpawningMaydayMissions", "StartSpawningEmptySlots", "ResetBalloonMissionStatus", "SpawnBalloon" };

        /// <summary>
        /// No cached value: after Fly reloads the menu, this yields the new scene's board rather
        /// than a destroyed one.
        /// </summary>
        static MissionBoardUIController Board { get { return Find<MissionBoardUIController>(); } }

        /// <summary>
        /// Throws while the board has no grid, because MissionGridUIController is null then, as the
        /// offline test shows.
        /// </summary>
        static List<MissionSlotUIController> Slots { get { return Board.MissionGridUIController.MissionSlots; } }

        static string Label(Component owner, string name)
        {
            // transform.Find only searches the given path, and a missing child returns null, so a
            // wrong name fails here with a null reference.
            return owner.transform.Find(name).GetComponent<UILabel>().text;
        }

        // A pilot who passed the tutorial's licence exam, so no licence pop-up comes before the board.
        static void PassTutorial()
        {
            // The statistics are read for player 0, changed and written back through
            // UpdateStatisticsForPlayer, the same round trip that Fly uses.
            PlayerStatistics statistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
            statistics.UnlockedLicenses.Add(LicenseSet.LicenseE);
            statistics.LastUnlockedLicense = LicenseSet.LicenseE;
            PlayerStatisticsController.MainController.UpdateStatisticsForPlayer(statistics, 0);
        }

        // The main menu with the board's first-time hint already seen, and the pack's board opened.
        static void OpenBoard()
        {
            PassTutorial();
            // Marks the first-time hint as seen, so OpenMissionPack shows the grid at once instead
            // of the two-click hint in the first test.
            PlayerPrefs.SetInt("MissionBoardFirstTimeOpened", 1);
            Load("MainMenu");
            Find<MainMenuUIController>().OpenMissionPack(MissionPackSet.Afghanistan);
        }

        // The player taps a slot, the flight ends with the status and the passed missions, and the game returns to the menu.
        static MissionConfigs Fly(int slot, MissionStatusSet status, int missionsPassed = 0)
        {
            // The tap goes through the slot's UIAction, which sets MissionSelected; the outcome is
            // then written on that same object, so callers can compare it by reference with a
            // slot's Mission.
            Slots[slot].PlayMission.GetComponent<UIAction>().OnClick();
            MissionConfigs mission = MissionBuildingController.MainController.MissionSelected;
            mission.Status = status;
            PlayerStatistics statistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
            statistics.MissionsPassed = missionsPassed;
            PlayerStatisticsController.MainController.UpdateStatisticsForPlayer(statistics, 0);
            // The tests that follow read the menu's board right after this call, so leaving the
            // debriefing scene brings the player back to the main menu.
            Load(GameConstants.MainConstants.DebriefingSceneName);
            return mission;
        }

        // The texts of the next balloons spawned, in order.
        static List<string> BalloonTexts(int count)
        {
            BalloonSpawner spawner = Find<BalloonSpawner>();
            List<string> texts = new List<string>();
            List<BalloonController> seen = new List<BalloonController>();
            // Stops at count texts or after 5000 frames, so a spawner that stops spawning gives a
            // shorter list instead of hanging, and an index into it then fails.
            for (int frame = 0; texts.Count < count && frame < 5000; frame++)
            {
                Frames(1);
                // Except against the previous frame's list keeps only the balloons new this frame,
                // in spawn order; a balloon that despawned is just absent and adds nothing.
                texts.AddRange(spawner.SpawnedBalloons.Except(seen).Select(b => b.TextLabel.text));
                // ToList takes a copy, so the next frame compares against this frame's balloons
                // and not the live list.
                seen = spawner.SpawnedBalloons.ToList();
            }
            return texts;
        }

        [Fact]
        public void MissionBoardShowsTheHintThenFillsThePacksGridAndItsTimersRunUntilItCloses()
        {
            PassTutorial();
            Load("MainMenu");
            // Kept from before the board opens so its timers can still be queried after
            // CloseMissionBoard.
            MissionCoordinator coordinator = Find<MissionCoordinator>();
            MissionBoardUIController board = Board;
            Find<MainMenuUIController>().OpenMissionPack(MissionPackSet.Afghanistan);
            // With no first-time flag the hint shows first, and the board stays transparent until
            // the hint's second forward click.
            Assert.True(board.TutorialMissions.gameObject.activeSelf);
            Assert.Equal(0f, board.MissionBoard.alpha);
            board.TutorialMissions.OnForwardButtonClicked();
            Assert.Equal(0f, board.MissionBoard.alpha);
            board.TutorialMissions.OnForwardButtonClicked();

            Assert.False(board.TutorialMissions.gameObject.activeSelf);
            Assert.Equal(1f, board.MissionBoard.alpha);
            MissionGridUIController grid = board.MissionGridUIController;
            Assert.Equal("missionsTableParent", grid.transform.parent.name);
            Assert.Equal(5, MissionBuildingController.MainController.Missions.Count);
            // The first three slots each carry a different difficulty.
            Assert.Equal(3, Slots.Take(3).Select(s => s.Mission.DifficultyLevelSet).Distinct().Count());
            Assert.All(Slots, s => Assert.Equal(Localization.Get(s.Mission.DepartureCityName), s.Destination.text));
            Assert.Equal("SkylineAfghanistan", board.ScenarioSkyline.spriteName);
            Assert.Equal("FlagAfghanistan", board.MissionBoardFlag.spriteName);
            Assert.Equal("MonitorAfghanistan", board.MissionMonitorBackground.spriteName);
            // A fresh pack has all five landings unlocked, the same default that ModelTests
            // checks.
            Assert.Equal("5/5", Label(board, "statusBarLandings"));

            // Slots turn Mayday one at a time until each difficulty on the board has one.
            int maydays = Slots.Count(s => s.Mission.Status == MissionStatusSet.Mayday);
            // Counted before the 30 seconds pass, so the next assertion needs at least one new
            // Mayday slot.
            Seconds(30f);
            Assert.True(Slots.Count(s => s.Mission.Status == MissionStatusSet.Mayday) > maydays);
            Assert.All(Slots.Where(s => s.Mission.Status == MissionStatusSet.OnTime),
                s => Assert.Contains(Slots, m => m.Mission.Status == MissionStatusSet.Mayday && m.DifficultyLevel == s.DifficultyLevel));
            Assert.All(Slots.Where(s => s.Mission.Status == MissionStatusSet.Mayday), s => Assert.Equal("MAYDAY", s.StatusMayday.text));

            Find<MainMenuUIController>().CloseMissionBoard();
            // Every name in Timers must have stopped. Unity's overloaded == makes a destroyed grid
            // compare equal to null, which Assert.Null would not detect, hence the == check.
            Assert.All(Timers, timer => Assert.False(coordinator.IsInvoking(timer)));
            Assert.True(grid == null);
            Assert.Equal(0f, board.MissionBoard.alpha);
        }

        [Fact]
        public void ATapOnASlotSelectsItsMissionOnceAndHandsItToTheGameplayLoader()
        {
            OpenBoard();
            MissionCoordinator coordinator = Find<MissionCoordinator>();
            MissionBoardUIController board = Board;
            MissionConfigs mission = Slots[3].Mission;

            Slots[3].PlayMission.GetComponent<UIAction>().OnClick();
            // A second selection from the coordinator, with another index, must not replace the
            // first: the assertions expect slot 3's mission and a single analytics start.
            coordinator.OnMissionSelected(board, 1);

            Assert.Same(mission, MissionBuildingController.MainController.MissionSelected);
            Assert.Same(mission, GameplayLoader.MainLoader.Mission);
            Assert.Equal("Gameplay", EngineHost.ActiveSceneName);
            Assert.Equal(1, Logged("Analytics: Scenery_ Afghanistan Start"));
        }

        [Fact]
        public void BackFromAMissionTheBoardShowsItsResultAfterTheDelayThenEmptiesAndRefills()
        {
            OpenBoard();
            // Rating conditions are off so that the rating prompt cannot hide the board after the
            // flight.
            NativeToolkitManager.SharedManager.RatingConditionsMet = false;
            MissionConfigs played = Fly(2, MissionStatusSet.Completed);

            // Right after the return, the played mission is still in slot 2 and shows MAYDAY, the
            // other slots read Landed, and the selection is cleared.
            Assert.Equal(1f, Board.MissionBoard.alpha);
            Assert.Same(played, Slots[2].Mission);
            Assert.Equal("MAYDAY", Slots[2].StatusMayday.text);
            Assert.All(Slots.Where(s => s != Slots[2]), s => Assert.Equal("Landed", s.Status.text));
            Assert.Null(MissionBuildingController.MainController.MissionSelected);
            // After 3.1 seconds slot 2 shows the result, and Completed reads Saved.
            Seconds(3.1f);
            Assert.Equal(MissionStatusSet.Completed, played.Status);
            Assert.Equal("Saved", Slots[2].Status.text);

            // The first balloon of the menu is casual talk; the next ones speak of the saved flight.
            List<string> texts = BalloonTexts(2);
            // Only the second text is checked, against the two lines for a saved flight.
            Assert.Contains(texts[1], new[] { "Thank you, pilot!", "What a landing!" });

            // After 30 more seconds the played mission has left the list and every slot is back to
            // OnTime or Mayday.
            Seconds(30f);
            Assert.All(Slots, s => Assert.Contains(s.Mission.Status, new[] { MissionStatusSet.OnTime, MissionStatusSet.Mayday }));
            Assert.DoesNotContain(played, MissionBuildingController.MainController.Missions);
        }

        [Fact]
        public void BalloonsMoveAwayAndEveryFourthForgetsTheFailedFlight()
        {
            OpenBoard();
            Fly(0, MissionStatusSet.Failed);
            BalloonSpawner spawner = Find<BalloonSpawner>();
            List<string> texts = BalloonTexts(1);
            BalloonController first = spawner.SpawnedBalloons[0];
            // Balloons despawn past x = -300. The mover is below -90 one second after the first
            // balloon, and the first despawn falls between 2.8 and 3.2 seconds after subscribing.
            Assert.Equal(-300f, first.DespawnThreshold);
            int despawned = 0;
            // Subscribed before time advances, so the count starts from zero at this point.
            spawner.BalloonDespawned += s => despawned++;
            Seconds(1f);
            Assert.True(spawner.BalloonsMover.transform.localPosition.x < -90f);
            Seconds(1.8f);
            Assert.Equal(0, despawned);
            Seconds(0.4f);
            Assert.Equal(1, despawned);

            texts.AddRange(BalloonTexts(4));
            string[] casual = { "When do we leave?", "I hope the weather holds.", "This delay is unacceptable!", "I will miss my connection..." };
            string[] disaster = { "Did you hear about that crash?", "I am taking the bus next time." };
            // After a failed flight the five texts run casual, three crash lines, then casual
            // again, so every fourth balloon drops the topic.
            Assert.Contains(texts[0], casual);
            Assert.All(texts.Skip(1).Take(3), text => Assert.Contains(text, disaster));
            Assert.Contains(texts[4], casual);
        }

        [Fact]
        public void RatingPromptComesAfterEnoughPassedMissionsAndItsAnswersSetTheNext()
        {
            OpenBoard();
            NativeToolkitManager.SharedManager.RatingConditionsMet = false;
            // Three passed missions with rating conditions off give no prompt.
            Fly(0, MissionStatusSet.Completed, 3);
            RatingUIController rating = Find<RatingUIController>();
            GameObject prompt = rating.transform.Find("ratingUI").gameObject;
            Assert.False(prompt.activeSelf);

            NativeToolkitManager.SharedManager.RatingConditionsMet = true;
            // With conditions on, two passed missions or a failed flight still show nothing; only
            // a completed flight with three passed opens the prompt.
            Fly(0, MissionStatusSet.Completed, 2);
            Assert.False(Find<RatingUIController>().transform.Find("ratingUI").gameObject.activeSelf);
            Fly(0, MissionStatusSet.Failed, 3);
            Assert.False(Find<RatingUIController>().transform.Find("ratingUI").gameObject.activeSelf);
            Fly(0, MissionStatusSet.Completed, 3);
            // Looked up again because Fly loaded the scenes anew, which leaves the earlier
            // references pointing at old objects.
            rating = Find<RatingUIController>();
            prompt = rating.transform.Find("ratingUI").gameObject;
            Assert.True(prompt.activeSelf);
            Assert.Equal("You have saved 3 flights! Would you rate the game?", Label(prompt.transform, "balloonLabel"));
            // The board is hidden while the prompt is up.
            Assert.Equal(0f, Board.MissionBoard.alpha);

            // No asks for later or never, and stores nothing yet.
            rating.OnNoButtonPressed();
            Assert.True(prompt.transform.Find("neverButton").gameObject.activeSelf);
            Assert.False(PlayerPrefs.HasKey("RatingNextRateLandings"));
            rating.OnLaterButtonPressed();
            Assert.False(prompt.activeSelf);
            Assert.Equal(1f, Board.MissionBoard.alpha);
            // Later stores 5 as the next threshold and 3 as the last count, and shows the board
            // again.
            Assert.Equal(5, PlayerPrefs.GetInt("RatingNextRateLandings"));
            Assert.Equal(3, PlayerPrefs.GetInt("RatingLastRateLandings"));

            // Expected from here on: no prompt at 7, a prompt at 8 answered with Never, none at
            // 27, one at 28 answered with Rate, none at 100.
            int[] passed = { 7, 8, 27, 28, 100 };
            bool[] prompted = { false, true, false, true, false };
            for (int i = 0; i < passed.Length; i++)
            {
                Fly(0, MissionStatusSet.Completed, passed[i]);
                rating = Find<RatingUIController>();
                Assert.Equal(prompted[i], rating.transform.Find("ratingUI").gameObject.activeSelf);
                if (passed[i] == 8) rating.OnNeverButtonPressed();
                if (passed[i] == 28) rating.OnRateButtonPressed();
                Assert.Equal(1f, Board.MissionBoard.alpha);
            }
            // Only the Rate answer marks the build as rated.
            Assert.Equal(1, PlayerPrefs.GetInt("RatingBuildRated"));
        }

        [Fact]
        public void OfflineTheBoardWaitsHiddenBehindThePopUpUntilTheNetworkIsBack()
        {
            PassTutorial();
            PlayerPrefs.SetInt("MissionBoardFirstTimeOpened", 1);
            Load("MainMenu");
            InternetUnreachableUIController popUp = Find<MissionCoordinator>().InternetUnreachableHint;
            // Set after the scene loads but before the pack opens, so the board opens into the
            // offline state.
            ConnectionUtilities.InternetReachable = false;
            Find<MainMenuUIController>().OpenMissionPack(MissionPackSet.Afghanistan);
            Seconds(5f);
            Assert.True(popUp.gameObject.activeSelf);
            Assert.Equal(0f, Board.MissionBoard.alpha);
            Assert.Null(Board.MissionGridUIController);

            ConnectionUtilities.InternetReachable = true;
            // One frame after the network returns, the pop-up hides and the grid is built with
            // five missions.
            Frames(1);
            Assert.False(popUp.gameObject.activeSelf);
            Assert.Equal(1f, Board.MissionBoard.alpha);
            Assert.Equal(5, Slots.Count(s => s.Mission != null));
        }

        [Fact]
        public void WithNoLandingLeftTheBoardClosesForTheRechargePopUp()
        {
            PassTutorial();
            PlayerPrefs.SetInt("MissionBoardFirstTimeOpened", 1);
            Load("MainMenu");
            MissionPackStatistics pack = MissionPackStatisticsController.MainController.GetMissionPackStatisticsFromSet(MissionPackSet.Afghanistan);
            // With no landing left, the label reads 0/5, and about four seconds later the recharge
            // pop-up takes over: the grid is destroyed and no timer is left.
            pack.LandingsUnlocked = 0;
            Find<MainMenuUIController>().OpenMissionPack(MissionPackSet.Afghanistan);
            Assert.Equal("0/5", Label(Board, "statusBarLandings"));
            MissionGridUIController grid = Board.MissionGridUIController;
            Seconds(4.1f);

            ReloadMissionCoordinator reload = Find<ReloadMissionCoordinator>();
            Assert.True(reload.transform.Find("popUp").gameObject.activeSelf);
            Assert.True(grid == null);
            Assert.All(Timers, timer => Assert.False(Find<MissionCoordinator>().IsInvoking(timer)));
            reload.OnCloseButtonClicked();
            // Closing the recharge pop-up leaves the pack board open in the menu.
            Assert.True(Find<MainMenuUIController>().transform.Find("missionPackBoard").gameObject.activeSelf);
        }
    }
}
