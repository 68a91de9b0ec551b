/*
 * Flies the Kabul mission of the Afghanistan pack to its end and checks the end game. It covers
 * the landing score handed out through EndGamePhaseDidBegin and SharingData, the results report
 * that fills in row by row, the statistics and leaderboard posts recorded on Continue, and the
 * replay of the recorded flight. Each test starts from FlightTest's Fly, which selects the
 * mission, loads Gameplay and taps Play. Time then advances in whole engine frames through Frames
 * or Seconds, and the state is read back from active labels, components and the log.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EndGameTests : FlightTest
    {
        // The UIAction of the button object of that name.
        static UIAction Button(string name)
        {
            // First throws when no object of that name carries a UIAction, so a missing button
            // fails the test at once instead of giving null.
            return EngineHost.SceneObjects().First(o => o.name == name && o.GetComponent<UIAction>() != null).GetComponent<UIAction>();
        }

        /// <summary>
        /// Holds the device level and steps one frame at a time, with no frame limit, until
        /// GameplayController reports the end game phase. The checks that follow therefore see the
        /// first frame of that phase.
        /// </summary>
        static void FlyToTheEnd()
        {
            EngineHost.SetAcceleration(Level);
            while (!Find<GameplayController>().IsEndGamePhase)
            {
                Frames(1);
            }
        }

        [Fact]
        public void OnTouchdownTheScoreMeasuresSpeedRollAndPitchAndABankedLandingFails()
        {
            GameplaySharedConfigs shared = null;
            Fly("CityKabul");
            // The handler keeps the data passed as the phase begins; shared stays null if the
            // event never fires, and the asserts below then throw.
            Find<GameplayController>().EndGamePhaseDidBegin += (controller, completed, replay, data) => shared = data;
            FlyToTheEnd();
            // 170 km/h for a landing speed of 150 and 5 degrees of pitch: 2500 + 1000 - 200 - 500.
            Assert.True(shared.missionCompleted);
            // The expected values pair with the fields in order: a speed delta of -20 costs 200, a
            // roll of 0 costs nothing, a pitch of 5 costs 500, leaving 2800 points and 2 stars.
            Assert.Equal(new[] { -20, 20, 200, 0, 0, 5, 5, 500, 2800, 2 }, new[] { shared.speedDelta, shared.speedValue, shared.speedErrorPoints,
                shared.rollAngle, shared.rollErrorPoints, shared.pitchDelta, shared.pitchAngle, shared.pitchErrorPoints, shared.earnedPoints, shared.stars });
            // Assert.Same checks that the status controller keeps the very instance passed with
            // the event.
            Assert.Same(shared, GameplayStatusController.MainController.SharingData);

            // Banked at touchdown, the roll costs more than its 1000 points.
            Fly("CityKabul");
            EngineHost.SetAcceleration(Level);
            Seconds(40f);
            // Forty level seconds, then ten seconds tilted right, so the airplane touches down
            // banked.
            EngineHost.SetAcceleration(new Vector3(0.3f, -0.707f, -0.707f));
            Seconds(10f);
            Assert.True(Find<GameplayController>().IsEndGamePhase);
            Assert.False(GameplayStatusController.MainController.SharingData.missionCompleted);
            // The failed landing earns 0 points even though its roll penalty is still computed.
            Assert.Equal(0, GameplayStatusController.MainController.SharingData.earnedPoints);
            Assert.True(GameplayStatusController.MainController.SharingData.rollErrorPoints > 1000);
            Assert.Equal(MissionFailedCauseSet.ErrorCause7, GameplayStatusController.MainController.FailedCause);
            Assert.Equal("Wings not level!", Label("failedCauseLabel"));
            Assert.Equal("Level the wings before you touch down.", Label("failedHintLabel"));
        }

        [Fact]
        public void TheResultsReportTheScoreRowByRowThenTheStarsAndContinueRecordsTheStatisticsOnce()
        {
            Fly("CityKabul");
            FlyToTheEnd();
            // On the first end game frame only the base 2500 shows, and no description row yet.
            Assert.Equal("2500", Label("scorePointsLabel"));
            Assert.Null(Label("descriptionLabel"));
            Seconds(0.6f);
            // After 0.6 s the next row adds 1000 and its damage description appears.
            Assert.Equal("3500", Label("scorePointsLabel"));
            Assert.Equal("Damage (0%)", Label("descriptionLabel"));
            Seconds(1.5f);
            Assert.Equal("2800", Label("scorePointsLabel"));
            // By 2.1 s all four description rows are active, but no star yet.
            Assert.Equal(4, EngineHost.SceneObjects().Count(o => o.name == "descriptionLabel" && o.activeInHierarchy));
            Assert.Equal(0, EngineHost.SceneObjects().Count(o => o.name == "StarSprite" && o.activeInHierarchy));
            Seconds(3f);
            // Three more seconds show the two stars earned; with two stars no perfectRoot label is
            // active.
            Assert.Equal(2, EngineHost.SceneObjects().Count(o => o.name == "StarSprite" && o.activeInHierarchy));
            Assert.Null(Label("perfectRoot"));

            // A retry flies the mission again; the retry costs 300 experience.
            Program.Tap("EndGameUIController.OnMissionCompletedRetryButtonClicked", null);
            Frames(1);
            Assert.Equal(1, GameplayStatusController.MainController.RetryCount);
            // The retry returns to the briefing, so Play is tapped again before flying to the end.
            Program.Tap("BriefingController.OnPlayButtonClicked", null);
            FlyToTheEnd();
            // Skipped, the report shows the whole table at once and reports no more.
            Seconds(0.6f);
            // Skipped 0.6 s in, all four rows show at once, and the total after 2 more seconds is
            // unchanged.
            Program.Tap("EndGameCoordinator.OnSkipScoreReportButtonClicked", null);
            Assert.Equal(4, EngineHost.SceneObjects().Count(o => o.name == "descriptionLabel" && o.activeInHierarchy));
            Seconds(2f);
            Assert.Equal("2800", Label("scorePointsLabel"));
            EndGameUIController results = Find<EndGameUIController>();
            // Continue is called twice; the counts below, one mission and one post per
            // leaderboard, show that the second call records nothing.
            results.OnMissionCompletedContinueButtonClicked();
            results.OnMissionCompletedContinueButtonClicked();
            Frames(1);
            Assert.Equal("MainMenu", EngineHost.ActiveSceneName);
            PlayerStatistics player = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
            // Experience 2500 is the 2800 earned less the 300 the retry cost.
            Assert.Equal(new[] { 1, 1, 2800, 2500, 1 }, new[] { player.TotalMissions, player.MissionsPassed, player.TotalScorePoints, player.ExperiencePoints, player.Mission2StarsCount });
            Assert.Equal(new[] { LicenseSet.LicenseE }, player.ActiveLicenses);
            MissionPackStatistics pack = MissionPackStatisticsController.MainController.GetMissionPackStatisticsOrNewFromSet(MissionPackSet.Afghanistan);
            Assert.Equal(new[] { 1, 2800, 2 }, new[] { pack.MissionsCompleted, pack.TotalScorePoints, pack.TotalStars });
            Assert.Equal(1, Logged("Leaderboard: 2800 to afghanistan_landings"));
            Assert.Equal(1, Logged("Leaderboard: 2800 to - / global_landings"));

            // The licence exam, passed, unlocks the licence its earlier score activated; a new
            // mission starts with no retries.
            Fly("CityKabul");
            // Set after Fly on the Copy held as the selected mission, so only this flight counts
            // as the licence exam.
            MissionBuildingController.MainController.MissionSelected.IsLicenseMission = true;
            FlyToTheEnd();
            Program.Tap("EndGameUIController.OnMissionCompletedContinueButtonClicked", null);
            player = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
            Assert.Equal(new[] { LicenseSet.LicenseE }, player.UnlockedLicenses);
            Assert.True(player.TutorialCompleted);
            // 5300 is the earlier 2500 plus this flight's 2800, with no retry to deduct.
            Assert.Equal(5300, player.ExperiencePoints);
        }

        [Fact]
        public void TheReplayButtonFliesTheRecordedFlightAgainAndItsViewSharesTheVideo()
        {
            // Some tilts, the flaps button and the gear button, recorded as the flight goes.
            Fly("CityKabul");
            // The positions at the start, after the turns and after landing are what the replay
            // must reproduce.
            Vector3 start = Airplane.transform.position;
            EngineHost.SetAcceleration(new Vector3(0.1f, -0.707f, -0.707f));
            Seconds(2f);
            EngineHost.SetAcceleration(new Vector3(-0.1f, -0.68f, -0.73f));
            Seconds(2f);
            Vector3 turned = Airplane.transform.position;
            EngineHost.SetAcceleration(Level);
            Seconds(14f);
            Button("flapsButton").OnClick();
            Seconds(10f);
            Button("gearButton").OnClick();
            Seconds(50f);
            Vector3 landed = Airplane.transform.position;
            Assert.NotNull(Label("scorePointsLabel"));

            // The player's tilt is not the recorded one.
            EngineHost.SetAcceleration(new Vector3(-0.5f, 0f, -1f));
            // Starting the replay puts the airplane back at the recorded start at once, hides the
            // score and schedules no retry-watch label.
            Button("replayButtonComplete").OnClick();
            Assert.Equal(start, Airplane.transform.position);
            Assert.False(Find<EndGameUIController>().IsInvoking("ShowRetryWatchLabelIfNeeded"));
            Assert.Null(Label("scorePointsLabel"));
            Seconds(4f);
            // Four seconds in, the replay matches the turned position exactly although the device
            // now tilts the other way, so it flies the recording, not the live tilt.
            Assert.Equal(turned, Airplane.transform.position);
            // 74 s more bring the replay to 78 s (2 + 2 + 14 + 10 + 50), the length of the
            // recorded flight, by which time the recorded flaps and gear are both applied.
            Seconds(74f);
            Assert.True(Airplane.FlapsEnabled && Airplane.IsGearDown);
            // The landing spot is checked to within one unit, not for equality.
            Assert.True(Vector3.Distance(landed, Airplane.transform.position) < 1f);
            Assert.NotNull(Label("scorePointsLabel"));

            // The video view is logged once for the whole flight and replay.
            Assert.Equal(1, Logged("Video sharing: view shown"));
            KamcordAdaptor.SharedAdaptor.ReportShare("video1", "Facebook", true);
            Assert.Equal(1, Logged("ResultsSuccessReplayShareFacebook"));
        }
    }
}
