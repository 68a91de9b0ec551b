/*
 * Loads single screens by name and drives their controllers through the methods their buttons
 * call. It covers the tutorial's timed hint and the last step that starts a licence mission, and
 * the briefing screen's loading and play states for tutorial and board missions. It also covers
 * the simulation settings screen's defaults, panel toggle, no-wind-zone limits and the events it
 * raises.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ScreenTests : GameTest
    {
        static T Child<T>(Component parent, string name) where T : Component
        {
            return parent.transform.Find(name).GetComponent<T>();
        }

        [Fact]
        public void TutorialShowsItsHintAfterATenthOfASecondAndItsLastStepLoadsTheTrainingMaydayOnce()
        {
            Load("TutorialUICoordinator");
            GenericTutorialHintController hint = Find<GenericTutorialHintController>();
            // Loading the tutorial already sets releaseNotesEnabled in PlayerPrefs.
            Assert.Equal("1.0", PlayerPrefs.GetString("releaseNotesEnabled"));
            // The hint appears between 0.06 and 0.10 seconds, and the first analytics step is
            // logged only when it shows.
            Seconds(0.06f);
            Assert.False(hint.gameObject.activeInHierarchy);
            Assert.Equal(0, Logged("Analytics: Tutorial"));

            Seconds(0.04f);
            Assert.True(hint.gameObject.activeInHierarchy);
            Assert.Equal(Localization.Get("TutorialHint1"), hint.BalloonText.text);
            Assert.Equal(1, Logged("Analytics: Tutorial Step1 "));

            // Two clicks reach hint 3 with no mission loaded yet; two more start the licence-E
            // Mayday mission, logging four step lines with Step4 only once.
            hint.OnForwardButtonClicked();
            hint.OnForwardButtonClicked();
            Assert.Equal(Localization.Get("TutorialHint3"), hint.BalloonText.text);
            Assert.Null(GameplayLoader.MainLoader.Mission);

            hint.OnForwardButtonClicked();
            hint.OnForwardButtonClicked();
            MissionConfigs mission = GameplayLoader.MainLoader.Mission;
            Assert.Same(mission, MissionBuildingController.MainController.MissionSelected);
            Assert.True(mission.IsLicenseMission);
            Assert.Equal(LicenseSet.LicenseE, mission.LicenseSet);
            Assert.Equal(MissionPackSet.Afghanistan, mission.MissionPackSet);
            Assert.Equal(MissionStatusSet.Mayday, mission.Status);
            Assert.Equal("Gameplay", EngineHost.ActiveSceneName);
            Assert.Equal(4, Logged("Analytics: Tutorial Step"));
            Assert.Equal(1, Logged("Analytics: Tutorial Step4 "));
        }

        [Fact]
        public void BriefingShowsTheMissionWhileLoadingAndTakesPlayOnceAfterLoading()
        {
            Load("BriefingController");
            BriefingController briefing = Find<BriefingController>();
            GameObject startButton = briefing.transform.Find("startButton").gameObject;
            GameObject loadingIcon = briefing.transform.Find("loadingIcon").gameObject;
            // While loading only the icon shows, and the tutorial mission shows aircraft E and the
            // tutorial texts.
            Assert.True(loadingIcon.activeSelf && !startButton.activeSelf);
            Assert.Equal(1f, Child<UISprite>(briefing, "AircraftE").alpha);
            Assert.Equal(0f, Child<UISprite>(briefing, "AircraftD").alpha);
            Assert.Equal(Localization.Get("BriefingTutorialTop"), Child<UILabel>(briefing, "topLabel").text);
            Assert.Equal(Localization.Get("BriefingTutorial"), Child<UILabel>(briefing, "bottomLabel").text);

            // Play before MissionLoaded logs nothing; after loading, two clicks log StartFlight
            // only once.
            briefing.OnPlayButtonClicked();
            Assert.Equal(0, Logged("StartFlight"));
            briefing.MissionLoaded();
            Assert.True(startButton.activeSelf && !loadingIcon.activeSelf);
            briefing.OnPlayButtonClicked();
            briefing.OnPlayButtonClicked();
            Assert.Equal(1, Logged("Analytics: Tutorial StartFlight"));

            // Opened again for a board mission: loading again, with the mission's text.
            MissionPackConfigsSet pack = GameConstants.MainConstants.GetMissionPackConfigsSet(MissionPackSet.Afghanistan);
            MissionBuildingController.MainController.MissionSelected = MissionBuildingController.MainController.ConfigureMissionByRating(pack, 0, DifficultyLevelSet.Easy, null);
            // Turning the object off and on lets the controller refresh when enabled, which puts
            // it back into loading and switches to the mission texts.
            briefing.gameObject.SetActive(false);
            briefing.gameObject.SetActive(true);
            Assert.True(loadingIcon.activeSelf && !startButton.activeSelf);
            Assert.Equal(Localization.Get("BriefingMissionTop"), Child<UILabel>(briefing, "topLabel").text);
            Assert.Equal(Localization.Get("BriefingMission"), Child<UILabel>(briefing, "bottomLabel").text);
        }

        [Fact]
        public void SimulationSettingsStartFilledTogglePanelsKeepTheWindZoneBottomUnderTheTopAndRaiseTheirChoices()
        {
            Load("SelectionUIController");
            SelectionUIController selection = Find<SelectionUIController>();
            Assert.Equal(new[] { "200", "100", "0", "0", "3", "4" }, new[] { selection.NoWindZoneTop, selection.NoWindZoneBottom,
                selection.WindIntensity, selection.TurbulanceIntensity, selection.TurbulanceDelay, selection.TurbulanceDuration });
            GameObject standard = selection.transform.Find("standardMissionsPanel").gameObject;
            GameObject adHoc = selection.transform.Find("adHocMissionPanel").gameObject;
            Assert.True(standard.activeSelf && !adHoc.activeSelf);
            selection.OnToggleMissionPanelClicked();
            Assert.True(adHoc.activeSelf && !standard.activeSelf);

            UIInput top = Child<UIInput>(selection, "noWindZoneTopInput");
            UIInput bottom = Child<UIInput>(selection, "noWindZoneBottomInput");
            top.value = "150";
            bottom.value = "180";
            // Top 150 with bottom 180 pulls the bottom to 149, one below the top. A bottom of 300
            // is clamped to 149 too, while 120 is kept because it is under the top, and the top
            // does not change.
            selection.OnSubmitNoWindZoneTop(top.value);
            Assert.Equal("149", bottom.value);
            bottom.value = "300";
            selection.OnSubmitNoWindZoneBottom(bottom.value);
            Assert.Equal("149", bottom.value);
            bottom.value = "120";
            selection.OnSubmitNoWindZoneBottom(bottom.value);
            Assert.Equal("120", bottom.value);
            Assert.Equal("150", top.value);

            List<string> raised = new List<string>();
            selection.ProfileDidSelect += (sender, index) => raised.Add("profile " + index);
            selection.SimulationModeDidCheck += (sender, state, mode) => raised.Add(mode + " " + state);
            // Profile handlers pass a zero-based index, so Profile01 gives 0 and Profile06 gives
            // 5; mode checkboxes pass the mode name and the checked state.
            selection.OnProfile01Selected();
            selection.OnProfile06Selected();
            selection.OnSimulationMode1CheckboxChecked(true);
            selection.OnSimulationMode2CheckboxChecked(false);
            Assert.Equal(new[] { "profile 0", "profile 5", "Default True", "FlightSchool False" }, raised);
        }
    }
}
