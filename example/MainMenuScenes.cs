/*
 * Builds the main menu and the rating prompt scenes from code. It fills the mission board's grid
 * with copies of one configured slot, hands the board's tutorial hints and balloons to their
 * coordinators, wires pop-up labels and buttons, and applies a table of tuned values. Reflection
 * by field name (Field, SetField) replaces objects the coordinators hold with the ones built here.
 * Text here adds a UILocalize label and returns the object it was given.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The main menu: the pack board, each pack's mission board with its slots, balloons and hints,
    /// and the prompts over it (rating, licences, rank, recharge, extra mission, no internet).
    /// </summary>
    public static partial class Scenes
    {
        // The runways each slot of the pack's grid offers missions on: one entry per slot.
        static readonly string[][] SlotRunways =
        {
            new[] { "Asphalt" }, new[] { "Dirt" }, new[] { "Asphalt", "Water" }, new[] { "Dirt", "Water" }, new[] { "Asphalt" },
        };

        static void MainMenuScene(SceneBuilder scene)
        {
            // The main menu controller is created on the same root object as the coordinator.
            MissionCoordinator coordinator = scene.Root<MissionCoordinator>(typeof(MainMenuController));
            MissionBoardUIController board = scene.Shared<MissionBoardUIController>();

            // The coordinator's hints are the ones on the board; their balloons' texts are localized.
            foreach (string hint in new[] { "Missions", "Rank", "License" })
            {
                // For each hint name, e.g. "Rank", the coordinator's own tutorialRankController
                // object is destroyed and the field is pointed at the board's tutorialRank. Its
                // balloon text gets a UILocalize, and the hint starts inactive.
                Object.Destroy(Field<GenericTutorialHintController>(coordinator, "tutorial" + hint + "Controller").gameObject);
                GenericTutorialHintController onBoard = Field<GenericTutorialHintController>(board, "tutorial" + hint);
                SetField(coordinator, "tutorial" + hint + "Controller", onBoard);
                onBoard.BalloonText.gameObject.AddComponent<UILocalize>();
                onBoard.gameObject.SetActive(false);
            }
            SetField(board.TutorialMissions, "stepKeys", new List<string> { "TutorialMissions1", "TutorialMissions2" });
            // The board and its back button start fully transparent.
            board.MissionBoard.alpha = 0;
            board.Back.alpha = 0;

            MissionGridUIController grid = scene.Root<MissionGridUIController>();
            MissionSlotUIController first = MissionSlot(scene);
            List<MissionSlotUIController> slots = Field<List<MissionSlotUIController>>(grid, "missionSlots");
            for (int i = 0; i < SlotRunways.Length; i++)
            {
                // Slot 0 is the configured slot itself; the others are copies of it, so each copy
                // carries its play action, index and alert sprites.
                MissionSlotUIController slot = i == 0 ? first : Object.Instantiate(first, grid.transform);
                slot.transform.SetParent(grid.transform, false);
                slot.name = "Slot" + i;
                // Each slot gets its own list copy of its runways, named Slot0 to Slot4 in grid
                // order.
                SetField(slot, "slotRunways", new List<string>(SlotRunways[i]));
                slots.Add(slot);
            }
            grid.gameObject.SetActive(false);
            // The coordinator's missionsTable holds only this one grid.
            SetField(coordinator, "missionsTable", new List<MissionGridUIController> { grid });

            // The balloons ride on the mover inside the balloons' panel.
            BalloonSpawner spawner = scene.Shared<BalloonSpawner>();
            GameObject balloonsPanel = Field<UIPanel>(spawner, "balloonsPanel").gameObject;
            spawner.BalloonsMover.transform.SetParent(balloonsPanel.transform, false);
            for (int i = 0; i < 3; i++)
            {
                // Each balloon is created as a root and then removed from SceneBuilder.Screens
                // before being moved under the mover.
                BalloonController balloon = scene.Root<BalloonController>();
                SceneBuilder.Screens.Remove(balloon.gameObject);
                balloon.name = "Balloon" + i;
                balloon.transform.SetParent(spawner.BalloonsMover.transform, false);
                // Every balloon is added to genericBalloons, with its label width set to 300.
                balloon.TextLabel.width = 300;
                Field<List<BalloonController>>(spawner, "genericBalloons").Add(balloon);
            }
            balloonsPanel.SetActive(false);

            Text(Field<GameObject>(scene.Shared<MainMenuUIController>(), "missionPackBoard"), "PackAfghanistan");
            // Text returns the hint object, not the new label, so SetActive(false) hides the whole
            // hint.
            Text(coordinator.InternetUnreachableHint.gameObject, "InternetUnreachable").SetActive(false);
            // Moves each owner's label into its pop-up and hides the pop-up.
            PopUp(scene.Shared<ReloadMissionCoordinator>(), "popUp", "packNameLabel");
            PopUp(scene.Shared<ExtraMissionController>(), "popUp", "packNameLabel");
            PopUp(scene.Shared<LicenseCoordinator>(), "unlockedLicensePopUp", "unlockedLicenseLabel");
            PopUp(scene.Shared<LicenseCoordinator>(), "lockedLicensePopUp", "lockedLicenseLabel");
            PopUp(scene.Shared<PilotRankUICoordinator>(), "rankPopUp", "rankLabel");
            PopUpButton(scene.Shared<ReloadMissionCoordinator>(), "popUp", "OnCloseButtonClicked");
            PopUpButton(scene.Shared<ExtraMissionController>(), "popUp", "OnCloseButtonClicked");
            // License and rank buttons call their owner's handler first and then the mission
            // coordinator's; reload and extra-mission buttons call only their owner.
            PopUpButton(scene.Shared<LicenseCoordinator>(), "unlockedLicensePopUp", "OnUnlockedOkButtonClicked", coordinator, "OnLicenseUnlockedOkButtonClicked");
            PopUpButton(scene.Shared<LicenseCoordinator>(), "lockedLicensePopUp", "OnLockedLaterButtonClicked", coordinator, "OnLicenseLockedLaterButtonClicked");
            PopUpButton(scene.Shared<PilotRankUICoordinator>(), "rankPopUp", "OnOkButtonClicked", coordinator, "OnRankUnlockedOkButtonClicked");
            RatingPrompt(scene);

            // Each delay setting is a min/max pair, e.g. a mayday delay between 4 and 8. The
            // mover's speed of -100 points along -x.
            scene.Tune(new Dictionary<string, object>
            {
                ["MissionCoordinator.postMissionStatuses"] = new List<MissionStatusSet> { MissionStatusSet.Landed, MissionStatusSet.Completed, MissionStatusSet.Failed },
                ["MissionCoordinator.missionMaydayDelayRangeMin"] = 4f,
                ["MissionCoordinator.missionMaydayDelayRangeMax"] = 8f,
                ["MissionCoordinator.emptySlotDelayRangeMin"] = 1f,
                ["MissionCoordinator.emptySlotDelayRangeMax"] = 2f,
                ["MissionCoordinator.missionDepartedDelayRangeMin"] = 2f,
                ["MissionCoordinator.missionDepartedDelayRangeMax"] = 4f,
                ["MissionCoordinator.missionPlayedDelayRangeMin"] = 2f,
                ["MissionCoordinator.missionPlayedDelayRangeMax"] = 3f,
                ["MissionCoordinator.spawningMaydayMissionsDelayRangeMin"] = 3f,
                ["MissionCoordinator.spawningMaydayMissionsDelayRangeMax"] = 5f,
                ["MissionCoordinator.spawningEmptySlotsDelayRangeMin"] = 2f,
                ["MissionCoordinator.spawningEmptySlotsDelayRangeMax"] = 3f,
                ["MissionCoordinator.spawnBalloonDelayRangeMin"] = 3f,
                ["MissionCoordinator.spawnBalloonDelayRangeMax"] = 6f,
                ["MissionCoordinator.resetBalloonMissionStatusDelayRangeMin"] = 20f,
                ["MissionCoordinator.resetBalloonMissionStatusDelayRangeMax"] = 30f,
                ["MissionCoordinator.tutorialMissionsKey"] = "TutorialMissions1",
                ["MissionCoordinator.tutorialRankKey"] = "TutorialRank",
                ["MissionCoordinator.tutorialLicenseKey"] = "TutorialLicense",
                ["MissionGridUIController.missionPackSet"] = MissionPackSet.Afghanistan,
                ["MissionGridUIController.maxActivableSlots"] = SlotRunways.Length,
                ["MissionGridUIController.missionMonitorBackgroundSpriteName"] = "MonitorAfghanistan",
                ["MissionGridUIController.weatherIconPrefix"] = "WeatherIcon",
                ["MissionBoardUIController.landingsToExtraMission"] = 10,
                ["TransformMover.speed"] = new Vector3(-100f, 0f, 0f),
                ["BalloonSpawner.casualCategories"] = new List<BalloonCasualCategorySet> { BalloonCasualCategorySet.Generic, BalloonCasualCategorySet.Angry, BalloonCasualCategorySet.Unhappy },
                ["BalloonSpawner.genericLocalizationKeys"] = new List<string> { "BalloonGeneric1", "BalloonGeneric2" },
                ["BalloonSpawner.angryLocalizationKeys"] = new List<string> { "BalloonAngry1" },
                ["BalloonSpawner.unhappyLocalizationKeys"] = new List<string> { "BalloonUnhappy1" },
                ["BalloonSpawner.savedLocalizationKeys"] = new List<string> { "BalloonSaved1", "BalloonSaved2" },
                ["BalloonSpawner.disasterLocalizationKeys"] = new List<string> { "BalloonDisaster1", "BalloonDisaster2" },
            });
        }

        static void RatingUICoordinatorScene(SceneBuilder scene)
        {
            // The rating scene reuses the same prompt setup as the main menu.
            scene.Root<RatingUICoordinator>();
            RatingPrompt(scene);
        }

        // The rating prompt: its buttons, tweens and balloon sit in its widget, hidden until asked.
        static void RatingPrompt(SceneBuilder scene)
        {
            RatingUIController rating = scene.Shared<RatingUIController>();
            GameObject prompt = Field<UIWidget>(rating, "ratingUI").gameObject;
            // Every child other than the prompt widget is moved under that widget, so hiding the
            // prompt hides them as well.
            foreach (Transform child in rating.transform)
            {
                if (child != prompt.transform) child.SetParent(prompt.transform, false);
            }
            prompt.SetActive(false);
            // The prompt's texts are given as localization keys, not as text.
            SetField(rating, "ratingLocalization", "RatingText");
            SetField(rating, "laterLocalization", "RatingLaterText");
        }

        // One slot of a grid: its play button holds the slot's index and sends it to the board.
        static MissionSlotUIController MissionSlot(SceneBuilder scene)
        {
            MissionSlotUIController slot = scene.Root<MissionSlotUIController>();
            GameObject button = slot.PlayMission.gameObject;
            // The play button's action sets only a method name and Click; no target is given here.
            UIAction action = button.AddComponent<UIAction>();
            action.ActionConfigs.Add(new UIActionConfigs { methodName = "OnPlayMissionClicked", eventCategory = UIAction.UIEventCategory.Click });
            // The slot's old index object is destroyed and a new MissionUIIndex is put on the play
            // button.
            Object.Destroy(Field<MissionUIIndex>(slot, "missionUIIndex").gameObject);
            SetField(slot, "missionUIIndex", button.AddComponent<MissionUIIndex>());
            foreach (DifficultyLevelSet level in new[] { DifficultyLevelSet.Easy, DifficultyLevelSet.Normal, DifficultyLevelSet.Hard })
            {
                GameObject alert = new GameObject("alert" + level);
                alert.transform.SetParent(slot.transform, false);
                // Enum names build the names, e.g. Easy gives the object alertEasy with the sprite
                // AlertEasy. Three sprites are added in Easy, Normal, Hard order.
                alert.AddComponent<UISprite>().spriteName = "Alert" + level;
                Field<List<UISprite>>(slot, "alertSprites").Add(alert.GetComponent<UISprite>());
            }
            return slot;
        }

        // A pop-up holding its label, hidden until opened.
        static void PopUp(Component owner, string popUpField, string labelField)
        {
            GameObject popUp = Field<GameObject>(owner, popUpField);
            // The label keeps its local pose under the pop-up, which starts inactive.
            Field<UILabel>(owner, labelField).transform.SetParent(popUp.transform, false);
            popUp.SetActive(false);
        }

        // The pop-up's button: a click calls the pop-up owner's handler, then the coordinator's when given.
        static void PopUpButton(Component owner, string popUpField, string ownerMethod, Component coordinator = null, string coordinatorMethod = null)
        {
            GameObject button = new GameObject("button");
            // A new button object goes inside the pop-up; its configs set no event category.
            button.transform.SetParent(Field<GameObject>(owner, popUpField).transform, false);
            button.AddComponent<UIButton>();
            UIAction action = button.AddComponent<UIAction>();
            action.ActionConfigs.Add(new UIActionConfigs { target = owner.gameObject, methodName = ownerMethod });
            if (coordinator != null)
            {
                action.ActionConfigs.Add(new UIActionConfigs { target = coordinator.gameObject, methodName = coordinatorMethod });
            }
        }

        // A label of a localized text on the object; returns the object.
        static GameObject Text(GameObject gameObject, string key)
        {
            GameObject text = new GameObject("text");
            text.transform.SetParent(gameObject.transform, false);
            text.AddComponent<UILabel>();
            // The label's text comes through UILocalize from the key, unlike the other Text
            // overload, which writes the string once.
            text.AddComponent<UILocalize>().key = key;
            return gameObject;
        }

        static T Field<T>(object owner, string name)
        {
            // The same reflection lookup as Get, kept under another name.
            return (T)SceneBuilder.FindField(owner.GetType(), name).GetValue(owner);
        }

        static void SetField(object owner, string name, object value)
        {
            SceneBuilder.FindField(owner.GetType(), name).SetValue(owner, value);
        }
    }
}
