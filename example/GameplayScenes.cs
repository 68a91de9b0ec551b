/*
 * Builds the gameplay scene from code. When the gameplay loader is not loading, it only hands a
 * selected mission to that loader and returns. Otherwise it creates the root controllers, gives
 * them colliders, child objects, reparented UI and button wiring, and ends by applying tables of
 * tuned field values. Private fields are read and written by name through reflection (Get and
 * Set), while Child, Box and Shape make positioned objects and box colliders. Results and
 * Recordables must run after the coordinators are parented under the gameplay controller, because
 * both find the ReplayCoordinator among its children.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The gameplay scene: the airstrip with its runway and the ground around it, the glidepath
    /// to it, the airplane, the anti-air fire, the gameplay controller with its HUD, results,
    /// weather and coordinators, the flight's commands and the briefing.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Runs in two passes. A pass while the loader is not loading only starts a load; the full
        /// build runs only on a pass where GameplayLoader.MainLoader.IsLoading is true.
        /// </summary>
        static void GameplayScene(SceneBuilder scene)
        {
            // Loaded other than by the gameplay loader, it has the loader load the selected
            // mission; with none selected yet, it selects one as the mission board does.
            if (!GameplayLoader.MainLoader.IsLoading)
            {
                // The mission comes from the shared MissionBuildingController, so a mission
                // already chosen elsewhere is used as is.
                MissionBuildingController builder = MissionBuildingController.MainController;
                if (builder.MissionSelected == null)
                {
                    // The fallback mission uses the player experience stored under index 0, Easy
                    // difficulty and an Asphalt runway, then selects the first entry of the
                    // rebuilt list.
                    MissionPackConfigsSet pack = GameConstants.MainConstants.GetMissionPackConfigsSet(MissionPackSet.Afghanistan);
                    int experience = PlayerStatisticsController.MainController.GetPlayerExperience(0);
                    builder.MissionPackSet = MissionPackSet.Afghanistan;
                    builder.Missions = null;
                    builder.Missions.Add(builder.ConfigureMissionByRating(pack, experience, DifficultyLevelSet.Easy, new List<string> { "Asphalt" }));
                    builder.SelectMission(0);
                }
                // The return leaves this pass with nothing built; every object below is made only
                // on the loading pass.
                GameplayLoader.MainLoader.LoadMission(builder.MissionSelected);
                return;
            }

            // The runway runs 1500 m from the airstrip's origin; the ground, 0.5 m lower, follows the airplane.
            AirstripController airstrip = scene.Root<AirstripController>();
            // The box is centred at z 750 and is 1500 long, so it spans z 0 to 1500. Centred at y
            // -0.5 with height 1, its top lies at the airstrip's y 0.
            BoxCollider runway = Box(airstrip.transform, "Runway", new Vector3(0f, -0.5f, 750f), new Vector3(60f, 1f, 1500f), false);
            // The collider sits on the existing ground child rather than on a new object. Its
            // centre is at y -1 with height 1, so its top is at -0.5, and it covers 6000 by 6000 m
            // around that child.
            BoxCollider ground = Shape(Get<Transform>(airstrip, "ground").gameObject.AddComponent<BoxCollider>(), new Vector3(0f, -1f, 0f), new Vector3(6000f, 1f, 6000f), false);

            // A 5 degree approach to the touchdown point, 90 m down the runway.
            GlidepathController glidepath = scene.Root<GlidepathController>();
            foreach (float z in new[] { -1900f, -1200f, -600f, -100f })
            {
                // Height is (90 - z) times 0.0875, so it reaches 0 at z 90. For example, z -1900
                // gives 1990 × 0.0875 = 174.125 m, and z -100 gives 190 × 0.0875 = 16.625 m.
                Child(glidepath.transform, "PathPoint", new Vector3(0f, (90f - z) * 0.0875f, z));
            }

            // The physics, flaps failure and gameplay coordinator components are added to the same
            // airplane root object.
            AirplaneController airplane = scene.Root<AirplaneController>(typeof(AircraftPhysics), typeof(FlapsFailure), typeof(AirplaneGameplayCoordinator));
            // The wheels touch the runway only; the fuselage, 0.5 m higher, crashes on the ground.
            CollidableTrigger wheels = Get<CollidableTrigger>(airplane, "groundTrigger");
            // This thin trigger spans y -1.2 to -1.0 under the ground trigger's origin, 2 m wide
            // and 4 m long.
            Shape(wheels.gameObject.AddComponent<BoxCollider>(), new Vector3(0f, -1.1f, 0f), new Vector3(2f, 0.2f, 4f), true);
            // The runway collider is the only entry in the list, so touching the large ground box
            // does not count as a wheel contact.
            Set(wheels, "collidables", new List<Collider> { runway });
            // The new Fuselage object sits under the crash trigger's transform. Its box and a
            // separate CollidableTrigger share that object, and the trigger's list holds only the
            // ground box.
            CollidableTrigger fuselage = Box(Get<MultipleCollidableTrigger>(airplane, "crashTrigger").transform, "Fuselage", Vector3.zero, new Vector3(2f, 1f, 8f), true)
                .gameObject.AddComponent<CollidableTrigger>();
            Set(fuselage, "collidables", new List<Collider> { ground });
            // The existing friction collider is resized to match the fuselage box, but lowered by
            // 0.5 m.
            Shape(Get<BoxCollider>(airplane, "frictionCollider"), new Vector3(0f, -0.5f, 0f), new Vector3(2f, 1f, 8f), true);
            // The cockpit camera sits 1 m up and 2 m forward, and looks at a point 1 m up and 50 m
            // ahead.
            Get<Transform>(airplane, "cameraParentInternal").localPosition = new Vector3(0f, 1f, 2f);
            Get<Transform>(airplane, "cameraLookAtInternal").localPosition = new Vector3(0f, 1f, 50f);
            // Each explosion placeholder gets one Explosion point 2 m up: 6 m ahead for the
            // third-person view and 12 m ahead for the first-person view.
            Child(Get<GameObject>(airplane, "thirdPersonExplosionsPlaceHolder").transform, "Explosion", new Vector3(0f, 2f, 6f));
            Child(Get<GameObject>(airplane, "firstPersonExplosionsPlaceHolder").transform, "Explosion", new Vector3(0f, 2f, 12f));
            TransformShake shake = Get<TransformShake>(airplane, "airplaneShake");
            // The shake drives the model view root, not the airplane root, so shaking moves what
            // is drawn rather than the object the physics and triggers belong to.
            shake.ControlledTransform = Get<GameObject>(airplane, "aircraftModelViewRoot").transform;

            AntiAirTracerController tracers = scene.Root<AntiAirTracerController>();
            // Both emitters go into the controller's particleSystems list, placed 300 m to either
            // side of the tracer root.
            Get<List<ParticleSystem>>(tracers, "particleSystems").Add(Child(tracers.transform, "Tracers", new Vector3(-300f, 0f, 0f)).AddComponent<ParticleSystem>());
            Get<List<ParticleSystem>>(tracers, "particleSystems").Add(Child(tracers.transform, "Tracers", new Vector3(300f, 0f, 0f)).AddComponent<ParticleSystem>());
            // Only created; nothing else in this method is attached to it.
            scene.Root<AntiAirExplosionController>();

            GameplayController controller = scene.Root<GameplayController>();
            // The camera's own shake moves the 3D camera inside the rig that follows the airplane;
            // the table below tunes it as it tunes the airplane's.
            InGameCameraController camera = controller.InGameCameraController;
            // Passing false keeps the 3D camera's local pose, so it moves with ControlledCamera
            // and its own shake offsets are added on top.
            camera.Camera3D.transform.SetParent(camera.ControlledCamera.transform, false);
            // The shake is a fresh component on the 3D camera itself, stored in the camera
            // controller's cameraShake field.
            Set(camera, "cameraShake", camera.Camera3D.gameObject.AddComponent<TransformShake>());
            BriefingUIController briefingUI = controller.BriefingUIController;
            // The in-game, end-game and calibration UIs go under roots the briefing UI holds, and
            // the calibration UI nests inside the in-game UI.
            controller.InGameUIController.transform.SetParent(briefingUI.IngameUIRoot.transform, false);
            controller.EndGameUIController.transform.SetParent(Get<GameObject>(briefingUI, "endgameUIRoot").transform, false);
            controller.InputCalibrationController.transform.SetParent(controller.InGameUIController.InputCalibrationRoot.transform, false);
            // Called only after the in-game and end-game UIs have been moved under the briefing
            // roots.
            briefingUI.SetupLoadingUI();
            scene.Root<WeatherCoordinator>().transform.SetParent(controller.transform, false);
            scene.Root<EndGameCoordinator>().transform.SetParent(controller.transform, false);
            // Results and Recordables below find the ReplayCoordinator with GetComponentInChildren
            // on the controller, so this parenting has to come first.
            scene.Root<ReplayCoordinator>().transform.SetParent(controller.transform, false);

            Transform commands = controller.InputCoordinator.transform;
            // Each command controller is created as its own root and then moved under the input
            // coordinator's object.
            scene.Root<AirplaneMovementCommandController>(typeof(AccelerationAxisInputHandler)).transform.SetParent(commands, false);
            Component flaps = scene.Root<FlapsOutCommandController>(typeof(GamepadActionInputHandler));
            Component brakes = scene.Root<BrakesCommandController>(typeof(GamepadActionInputHandler));
            // Flaps answer to the handler's buttonClick field and brakes to its buttonPress field,
            // each given the action name as a string.
            Set(flaps.GetComponent<GamepadActionInputHandler>(), "buttonClick", "Flaps");
            Set(brakes.GetComponent<GamepadActionInputHandler>(), "buttonPress", "Brakes");
            flaps.transform.SetParent(commands, false);
            brakes.transform.SetParent(commands, false);

            // Each failure tint is a sprite of its own with its colour tween.
            foreach (FailureUIController failure in FindAll<FailureUIController>())
            {
                // FindAll returns a list built in advance, so adding components inside this loop
                // does not change what is iterated. The old sprite's object is destroyed and a new
                // UISprite is put on the failure object itself.
                Object.Destroy(Get<UISprite>(failure, "sprite").gameObject);
                Set(failure, "sprite", failure.gameObject.AddComponent<UISprite>());
                // The tint tweens to a red at 0.6 alpha over 0.5 s.
                TweenColor tint = failure.gameObject.AddComponent<TweenColor>();
                tint.to = new Color(0.8f, 0.1f, 0.1f, 0.6f);
                tint.duration = 0.5f;
            }
            InGameUIController ui = controller.InGameUIController;
            // Three crack objects are created inactive and added to GlassDamages in the order
            // Glass1, Glass2, Glass3.
            foreach (string glass in new[] { "Glass1", "Glass2", "Glass3" })
            {
                GameObject crack = Child(ui.transform, glass, Vector3.zero);
                crack.AddComponent<UISprite>();
                crack.SetActive(false);
                ui.GlassDamages.Add(crack);
            }
            // Three percentages for the three crack objects above, plus two crack sprite names.
            ui.GlassDamagesPercentageActivation.AddRange(new[] { 75, 50, 25 });
            ui.GlassSpritesNames.AddRange(new[] { "GlassCrack1", "GlassCrack2" });
            // Each star's child sprite object is stored in the StarUIReport's star field; Results
            // later reads that field to set the sprite name, so it must run after this loop.
            List<StarUIReport> stars = Get<List<StarUIReport>>(controller.EndGameUIController, "starUIs");
            for (int i = 0; i < 3; i++)
            {
                stars.Add(Child(controller.EndGameUIController.transform, "Star", Vector3.zero).AddComponent<StarUIReport>());
                GameObject star = Child(stars[i].transform, "StarSprite", Vector3.zero);
                star.AddComponent<UISprite>();
                Set(stars[i], "star", star);
            }
            // Turns the sky's primary directional light 50° about x and 30° about y.
            Get<Transform>(controller.WeatherController.SkydomeController, "directionalLightPrimary").rotation = Quaternion.Euler(50f, 30f, 0f);
            Results(controller, stars);
            Recordables(controller);

            scene.Root<BriefingController>();

            // Each key names a type and one of its fields, with the value given as an object, for
            // example the airplane's takeOffSpeed of 150. The three terrain entries set only the
            // factors they list.
            scene.Tune(new Dictionary<string, object>
            {
                ["AirplaneController.totalHP"] = 100f,
                ["AirplaneController.rudderRangeScale"] = 1f,
                ["AirplaneController.elevatorRangeScale"] = 1f,
                ["AirplaneController.aileronsRangeScale"] = 2f,
                ["AirplaneController.throttleRangeMin"] = -15f,
                ["AirplaneController.throttleRangeMax"] = 15f,
                ["AirplaneController.throttleDampingFactor"] = 2f,
                ["AirplaneController.reverseThrottleValueMax"] = 60f,
                ["AirplaneController.reverseThrottleIncrementScale"] = 100f,
                ["AirplaneController.maxFlapsExtension"] = 1f,
                ["AirplaneController.maxGearExtension"] = 1f,
                ["AirplaneController.maxBrakesValue"] = 5f,
                ["AirplaneController.terrainAircraftConfigs"] = new List<TerrainAircraftConfigs>
                {
                    new TerrainAircraftConfigs { terrainSet = TerrainTypeSet.Asphalt },
                    new TerrainAircraftConfigs { terrainSet = TerrainTypeSet.Dirt, maxBrakesFactor = 0.8f },
                    new TerrainAircraftConfigs { terrainSet = TerrainTypeSet.Water, maxBrakesFactor = 0f, rudderRangeFactor = 0.5f },
                },
                ["AirplaneController.rotationZAngleRange"] = 30f,
                ["AirplaneController.rotationYFactorRange"] = 20f,
                ["AirplaneController.translationXFactorRange"] = 5f,
                ["AirplaneController.aileronsSmoothTime"] = 0.5f,
                ["AirplaneController.rollSmoothTime"] = 0.3f,
                ["AirplaneController.rotationXAngleRange"] = 15f,
                ["AirplaneController.lowPassElevator"] = 0.1f,
                ["AirplaneController.initialMass"] = 1000f,
                ["AirplaneController.takeOffSpeed"] = 150f,
                ["AirplaneController.landingSpeed"] = 150f,
                ["AirplaneController.initialSpeedOffset"] = 20f,
                ["AirplaneController.cameraExternalOffsetY"] = 5f,
                ["AirplaneController.cameraExternalOffsetZ"] = 25f,
                ["AirplaneController.distanceMin"] = 30f,
                ["AirplaneController.distanceMax"] = 300f,
                ["AirplaneController.damageMin"] = 2f,
                ["AirplaneController.damageMax"] = 10f,
                ["AirplaneController.damageFrequencyMin"] = 0.5f,
                ["AirplaneController.damageFrequencyMax"] = 2f,
                ["AirplaneController.shakeIntensityFactor"] = 0.05f,
                ["AirplaneController.cameraShakeIntensityFactor"] = 0.05f,
                ["AircraftPhysics.groundFriction"] = 8f,
                ["TransformShake.intensityXRotationFactor"] = 1f,
                ["TransformShake.intensityZRotationFactor"] = 1f,
                ["TransformShake.shakeDecayDamping"] = 2f,
                ["AccelerationAxisInputHandler.fixedUpdate"] = true,
                ["InGameCameraController.lookAtDamping"] = 5f,
                ["InGameUICoordinator.engineDamageDelay"] = 1f,
                ["InGameUICoordinator.flapsDamageDelay"] = 2,
                ["InGameUICoordinator.gearDamageDelay"] = 2,
                ["InGameUICoordinator.lifePercentageToStartDamageFlash"] = 50,
                ["LandingCoordinator.uiScaleEventConfigs"] = new List<UIScaleEventConfigs>
                {
                    new UIScaleEventConfigs { eventSet = UIScaleEventSet.FlapsOut, scale = 1.05f },
                    new UIScaleEventConfigs { eventSet = UIScaleEventSet.GroundReached, scale = 1.1f },
                },
                ["EndGameCoordinator.missionFailedKeys"] = new List<MissionFailedCauseConfigsSet>
                {
                    new MissionFailedCauseConfigsSet { missionFailedCauseSet = MissionFailedCauseSet.ErrorCause4, titleKey = "FailedSpeed", hintKey = "FailedSpeedHint" },
                    new MissionFailedCauseConfigsSet { missionFailedCauseSet = MissionFailedCauseSet.ErrorCause6, titleKey = "FailedPitch", hintKey = "FailedPitchHint" },
                    new MissionFailedCauseConfigsSet { missionFailedCauseSet = MissionFailedCauseSet.ErrorCause7, titleKey = "FailedRoll", hintKey = "FailedRollHint" },
                    new MissionFailedCauseConfigsSet { missionFailedCauseSet = MissionFailedCauseSet.ErrorCause10, titleKey = "FailedCrash", hintKey = "FailedCrashHint" },
                },
                ["EndGameCoordinator.noPenalityKey"] = "NoPenalty",
            });
            // A second table of briefing label keys is applied after the gameplay table.
            scene.Tune(BriefingLabelKeys);
        }

        // The results' views hold their own labels and buttons; their texts are the table's keys.
        static void Results(GameplayController controller, List<StarUIReport> stars)
        {
            // Regroups the end-game view under its fail root, its complete root and a score report
            // that sits inside the complete root, then fills in texts and actions.
            EndGameUIController endGame = controller.EndGameUIController;
            Transform fail = Get<GameObject>(endGame, "failControlRoot").transform;
            Transform complete = Get<GameObject>(endGame, "completeControlRoot").transform;
            Transform report = Get<GameObject>(endGame, "completeControlScoreReport").transform;
            // Putting the report under the complete root means the score and stars appear only
            // with that root.
            report.SetParent(complete, false);
            foreach (string field in new[] { "replayButtonFail", "replayLabelFail", "retryLabelFail", "watchLabelFail", "failedHintLabel", "failedCauseLabel" })
                Get<Component>(endGame, field).transform.SetParent(fail, false);
            foreach (string field in new[] { "replayButtonComplete", "replayLabelComplete", "retryLabelComplete", "watchLabelComplete", "perfectUIController" })
                Get<Component>(endGame, field).transform.SetParent(complete, false);
            foreach (string field in new[] { "scoreDescriptionLabel", "scorePointsLabel", "scorePointUITable" })
                Get<Component>(endGame, field).transform.SetParent(report, false);
            foreach (StarUIReport star in stars)
            {
                star.transform.SetParent(report, false);
                // This reads the star field set in GameplayScene's star loop.
                Get<GameObject>(star, "star").GetComponent<UISprite>().spriteName = "Star";
            }
            // This Text overload writes Localization.Get's result once, at build time.
            Text(endGame.ScoreDescriptionLabel, "ResultsScore");
            foreach (string suffix in new[] { "Fail", "Complete" })
            {
                // The loop builds field names by suffix, e.g. "Fail" gives replayLabelFail,
                // retryLabelFail and watchLabelFail.
                Text(Get<UILabel>(endGame, "replayLabel" + suffix), "ResultsReplay");
                Text(Get<UILabel>(endGame, "retryLabel" + suffix), "ResultsRetry");
                Text(Get<UILabel>(endGame, "watchLabel" + suffix), "ResultsWatch");
            }
            ScorePointUITable table = endGame.ScorePointUITable;
            // rows and keys are matched by index and must stay the same length. Each row goes into
            // the scroll container 40 units below the previous one: 0, -40, -80, -120.
            ScorePointUIReport[] rows = { table.DamagePercentageUI, table.SpeedUI, table.RollUI, table.PitchUI };
            string[] keys = { "ResultsDamage", "ResultsSpeed", "ResultsRoll", "ResultsPitch" };
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i].transform.SetParent(table.ScrollContainer.transform, false);
                rows[i].transform.localPosition = new Vector3(0f, -40f * i, 0f);
                Text(rows[i].DescriptionLabel, keys[i]);
                Text(rows[i].PointsNameLabel, "ResultsPoints");
            }
            // The perfect root gets both a sprite and a label on the same object.
            GameObject perfect = Get<GameObject>(Get<EndGamePerfectUIController>(endGame, "perfectUIController"), "perfectRoot");
            perfect.AddComponent<UISprite>().spriteName = "PerfectLanding";
            Text(perfect.AddComponent<UILabel>(), "ResultsPerfect");

            // Each replay button plays the flight back and shows the video sharing view.
            Action(Get<UIButton>(endGame, "replayButtonFail").gameObject, UIAction.UIEventCategory.Click,
                controller.GetComponentInChildren<ReplayCoordinator>(), "OnReplayButtonClicked",
                controller.RecorderCoordinator, "OnMissionFailedShowKamcordButtonClicked");
            // As with the fail button, the coordinator's replay handler is listed before the
            // recorder's handler, both on the same click.
            Action(Get<UIButton>(endGame, "replayButtonComplete").gameObject, UIAction.UIEventCategory.Click,
                controller.GetComponentInChildren<ReplayCoordinator>(), "OnReplayButtonClicked",
                controller.RecorderCoordinator, "OnMissionCompletedShowKamcordButtonClicked");
        }

        // The replay coordinator records the input axis and the HUD buttons, whose UIActions tell
        // both the HUD and their recordable attribute.
        static void Recordables(GameplayController controller)
        {
            // Each recordable attribute is a new child of the ReplayCoordinator, named after what
            // it records.
            Transform replay = controller.GetComponentInChildren<ReplayCoordinator>().transform;
            InputAxisRecordableAttribute axis = Child(replay, "InputAxis", Vector3.zero).AddComponent<InputAxisRecordableAttribute>();
            // The same input controller is set as both the attribute's inputController and its
            // component.
            Set(axis, "inputController", controller.InputController);
            Set(axis, "component", controller.InputController);
            Set(axis, "attributeName", "InputAxis");
            // Each row pairs a HUD button field with the HUD handler that button calls.
            string[,] buttons = { { "flapsButton", "OnFlapsOutButtonClicked" }, { "gearButton", "OnGearDownButtonClicked" },
                                  { "brakesButton", "OnBrakesButtonPressed" }, { "reverseButton", "OnReverseButtonPressed" } };
            for (int i = 0; i < buttons.GetLength(0); i++)
            {
                // Rows 0 and 1 (flaps, gear) use Click; rows 2 and 3 (brakes, reverse) use Press.
                // For example, i 2 gives brakesButton with OnBrakesButtonPressed and the
                // recordable's OnButtonPressed.
                UIAction.UIEventCategory category = i < 2 ? UIAction.UIEventCategory.Click : UIAction.UIEventCategory.Press;
                ButtonToggleRecordableAttribute recordable = Child(replay, buttons[i, 0], Vector3.zero).AddComponent<ButtonToggleRecordableAttribute>();
                Set(recordable, "eventCategory", category);
                // The UIAction that Action returns is stored as the recordable's button, and its
                // second config calls the recordable on the same event as the HUD handler.
                Set(recordable, "button", Action(Get<GameObject>(controller.InGameUIController, buttons[i, 0]), category,
                    controller.InGameUIController, buttons[i, 1], recordable, i < 2 ? "OnButtonClicked" : "OnButtonPressed"));
            }
        }

        static UIAction Action(GameObject button, UIAction.UIEventCategory category, Component target, string method, Component other, string otherMethod)
        {
            // Each call adds a new UIAction component. Its two configs run target then other, both
            // on the same event category.
            UIAction action = button.AddComponent<UIAction>();
            action.ActionConfigs.Add(new UIActionConfigs { target = target.gameObject, methodName = method, eventCategory = category });
            action.ActionConfigs.Add(new UIActionConfigs { target = other.gameObject, methodName = otherMethod, eventCategory = category });
            return action;
        }

        static void Text(UILabel label, string key)
        {
            // Text is looked up once here; later changes of language do not update this label.
            label.text = Localization.Get(key);
        }

        static T Get<T>(object owner, string field)
        {
            // Looks up the field on the owner's runtime type and casts its value. Get<Component>
            // works for any component-typed field because the cast goes to a base class.
            return (T)SceneBuilder.FindField(owner.GetType(), field).GetValue(owner);
        }

        static void Set(object owner, string field, object value)
        {
            // Writes the field through the same lookup as Get.
            SceneBuilder.FindField(owner.GetType(), field).SetValue(owner, value);
        }

        static IEnumerable<T> FindAll<T>() where T : Component
        {
            // Copies the matches into a list before returning, so callers may add or destroy
            // components while iterating.
            List<T> found = new List<T>();
            foreach (GameObject gameObject in EngineHost.SceneObjects())
            {
                found.AddRange(gameObject.GetComponents<T>());
            }
            return found;
        }

        static GameObject Child(Transform parent, string name, Vector3 localPosition)
        {
            GameObject child = new GameObject(name);
            // Parenting with false keeps the new object's local values, and then its local
            // position is set.
            child.transform.SetParent(parent, false);
            child.transform.localPosition = localPosition;
            return child;
        }

        static BoxCollider Box(Transform parent, string name, Vector3 center, Vector3 size, bool isTrigger)
        {
            // The child stays at the parent's origin; the collider's centre carries the offset.
            return Shape(Child(parent, name, Vector3.zero).AddComponent<BoxCollider>(), center, size, isTrigger);
        }

        static BoxCollider Shape(BoxCollider box, Vector3 center, Vector3 size, bool isTrigger)
        {
            // Returns the same collider so calls can be chained.
            box.center = center;
            box.size = size;
            box.isTrigger = isTrigger;
            return box;
        }
    }
}
