using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>Scenes of the tutorial, briefing and simulation settings screens, with their tuning.</summary>
    public static partial class Scenes
    {
        /// <summary>The hint balloon sits in the tutorial's UI root, which opens 0.1 s after the screen.</summary>
        static void TutorialUICoordinatorScene(SceneBuilder scene)
        {
            TutorialUICoordinator tutorial = scene.Root<TutorialUICoordinator>();
            Transform uiRoot = tutorial.transform.Find("tutorialUIRoot");
            uiRoot.gameObject.SetActive(false);
            SceneBuilder.Screens.Add(uiRoot.gameObject);
            scene.Shared<GenericTutorialHintController>().transform.SetParent(uiRoot, false);
            scene.Tune(new Dictionary<string, object>
            {
                ["GenericTutorialHintController.stepKeys"] = new List<string> { "TutorialHint1", "TutorialHint2", "TutorialHint3" },
                // One for opening, then one per forward press.
                ["TutorialUICoordinator.analyticsTutorialEventSets"] = new List<AnalyticsMinorTutorialEventSet>
                {
                    AnalyticsMinorTutorialEventSet.Step1, AnalyticsMinorTutorialEventSet.Step2,
                    AnalyticsMinorTutorialEventSet.Step3, AnalyticsMinorTutorialEventSet.Step4,
                },
            });
        }

        /// <summary>
        /// The briefing opens while the gameplay loads the selected mission: here the tutorial's
        /// LicenseE training mission, selected as the tutorial screen selects it.
        /// </summary>
        static void BriefingControllerScene(SceneBuilder scene)
        {
            MissionBuildingController builder = MissionBuildingController.MainController;
            builder.MissionPackSet = MissionPackSet.Afghanistan;
            builder.MissionSelected = builder.ConfigureLicenseMission(MissionPackSet.Afghanistan, LicenseSet.LicenseE);
            builder.MissionSelected.Status = MissionStatusSet.Mayday;

            BriefingController briefing = scene.Root<BriefingController>();
            List<UISprite> airplanes = new List<UISprite>();
            foreach (string name in new[] { "AircraftE", "AircraftD" })
            {
                GameObject airplane = new GameObject(name);
                airplane.transform.SetParent(briefing.transform, false);
                airplanes.Add(airplane.AddComponent<UISprite>());
                airplanes[airplanes.Count - 1].spriteName = name;
            }
            scene.Tune(new Dictionary<string, object>
            {
                ["BriefingController.airplaneSprites"] = airplanes,
            });
            scene.Tune(BriefingLabelKeys);
        }

        // The briefing's texts by mission kind, in the Gameplay scene and on the screen alone.
        static readonly Dictionary<string, object> BriefingLabelKeys = new Dictionary<string, object>
        {
            ["BriefingController.topMissionLabelKey"] = "BriefingMissionTop",
            ["BriefingController.bottomMissionLabelKey"] = "BriefingMission",
            ["BriefingController.bottomTutorialLabelKey"] = "BriefingTutorial",
            ["BriefingController.bottomLicenseLabelKey"] = "BriefingLicense",
            ["BriefingController.topTutorialLabelKey"] = "BriefingTutorialTop",
            ["BriefingController.topLicenseLabelKey"] = "BriefingLicenseTop",
        };

        static void SelectionUIControllerScene(SceneBuilder scene)
        {
            scene.Root<SelectionUIController>();
            scene.Tune(new Dictionary<string, object>
            {
                ["SelectionUIController.mode1ConfigurationName"] = "Default",
                ["SelectionUIController.mode2ConfigurationName"] = "FlightSchool",
            });
        }
    }
}
