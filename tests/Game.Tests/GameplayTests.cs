/*
 * Drives the gameplay scene through its inputs and checks how the airplane and the HUD respond. It
 * covers tilt steering read from Input.acceleration, gamepad flaps and brakes, wind, anti-air
 * damage, scripted failures, the end of the flight, the back key and the pause menu. Inputs go in
 * through EngineHost.SetAcceleration, EngineHost.SetButton and Program.Tap, and time then advances
 * with Frames or Seconds. Seconds rounds each span to a whole number of frames of
 * EngineHost.FrameTime, so every wait ends on a frame boundary. Results are read from the texts of
 * active labels, from components and from the log.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameplayTests : FlightTest
    {
        [Fact]
        public void FromTheStartTheBriefingShowsAndPlayStartsAFlightThatTiltSteers()
        {
            // Loading Gameplay without Fly keeps the mission selected at start, which is Kabul's.
            Load("Gameplay");
            Assert.Equal("CityKabul", MissionBuildingController.MainController.MissionSelected.DepartureCityName);
            // No speed shows while the briefing is up; Label returns null for a label that is not
            // active.
            Assert.Null(Label("speedLabel"));
            Program.Tap("BriefingController.OnPlayButtonClicked", null);
            Assert.False(Find<BriefingController>().gameObject.activeSelf);

            EngineHost.SetAcceleration(Level);
            Seconds(2f);
            // After two level seconds the HUD reads 170 km/h, 5° of pitch and no roll.
            Assert.Equal("170 km/h", Label("speedLabel"));
            Assert.Equal("5°", Label("pitchLabel"));
            Assert.Equal("0°", Label("rollLabel"));
            Assert.Equal(Localization.Get("OrderFollowFlightPath"), Label("orderLabel"));

            // Tilted right it banks and turns right; tilted back it lifts the nose.
            EngineHost.SetAcceleration(new Vector3(0.3f, -0.707f, -0.707f));
            Seconds(3f);
            // A right tilt shows as a negative roll, and the airplane has moved more than 10 units
            // to the right along x.
            Assert.Equal("-18°", Label("rollLabel"));
            Assert.True(Airplane.transform.position.x > 10f);
            // The first word of the height label is its number, kept here to compare after the
            // climb.
            int height = int.Parse(Label("heightLabel").Split(' ')[0]);
            EngineHost.SetAcceleration(new Vector3(0f, -1f, 0f));
            Seconds(3f);
            Assert.Equal("0°", Label("rollLabel"));
            // Tilted back, the roll levels to 0°, the pitch reads -2° and the height grows.
            Assert.Equal("-2°", Label("pitchLabel"));
            Assert.True(int.Parse(Label("heightLabel").Split(' ')[0]) > height);
        }

        [Fact]
        public void GamepadPutsTheFlapsOutAndAfterTouchdownHoldsTheBrakes()
        {
            Fly("CityKabul");
            EngineHost.SetAcceleration(Level);
            // The button is held from the start, before the flaps are ready, and after 18 s no
            // ActivateFlaps is scheduled.
            EngineHost.SetButton("Flaps", true);
            Seconds(18f);
            Assert.False(Find<InGameUICoordinator>().IsInvoking("ActivateFlaps"));

            // Pressed once the flaps are ready, they are out after the flaps delay.
            EngineHost.SetButton("Flaps", false);
            Assert.Equal(Localization.Get("OrderFlapsOut"), Label("orderLabel"));
            // Input.SetButton marks a press only when the button goes from released to held, hence
            // the release and the second press. The press flag lasts until Input.EndFrame clears
            // it, so a frame is run to let the game see it.
            EngineHost.SetButton("Flaps", true);
            Frames(1);
            // 2.5 s cover the flaps delay before FlapsEnabled is checked.
            Seconds(2.5f);
            Assert.True(Airplane.FlapsEnabled);
            Assert.Equal(Localization.Get("MsgFlapsReady"), Label("messageLabel"));

            // The gear needs more throttle to keep the approach speed.
            Seconds(8f);
            Assert.Equal(Localization.Get("OrderGearDown"), Label("orderLabel"));
            Program.Tap("InGameUIController.OnGearDownButtonClicked", null);
            // The slider value is passed to the tap as text.
            Program.Tap("InGameUIController.OnThrottleSliderChanged", "0.6");
            Seconds(20f);
            Assert.True(Airplane.IsGrounded && Airplane.IsGearDown);
            Assert.Equal(Localization.Get("OrderUseReverseToStop"), Label("orderLabel"));

            // The brakes follow the held state: on two frames after the press, off two frames
            // after the release.
            EngineHost.SetButton("Brakes", true);
            Frames(2);
            Assert.True(Airplane.BrakesEnabled);
            EngineHost.SetButton("Brakes", false);
            Frames(2);
            Assert.False(Airplane.BrakesEnabled);
        }

        [Fact]
        public void TheMissionsWindDriftsTheAirplaneAndItsTurbulenceTurnsIt()
        {
            Fly("CityHerat");
            EngineHost.SetAcceleration(Level);
            Seconds(8f);
            Assert.Equal("22 km/h", Label("windLabel"));
            // The 22 km/h wind pushes the airplane 40 to 50 units sideways in 8 s.
            Assert.InRange(Airplane.transform.position.x, 40f, 50f);
            // The heading, passed through GetAngleIn180 and rounded to hundredths of a degree, is
            // not zero, so the turbulence has turned the airplane.
            Assert.NotEqual(0, Mathf.RoundToInt(FunctionUtilities.GetAngleIn180(Airplane.transform.eulerAngles.y) * 100f));
        }

        [Fact]
        public void OffTheGlidepathAntiAirFireHitsTheAirplaneAndTheHudShowsTheDamage()
        {
            Fly("CityKabul");
            // No tilt is set here; four seconds in, the airplane is not yet hit.
            Seconds(4f);
            Assert.False(Airplane.TakingDamage);

            // Held flat, the nose drops below the path into the fire.
            Seconds(8f);
            Assert.True(Airplane.TakingDamage);
            Assert.Contains(Find<AntiAirTracerController>().GetComponentsInChildren<ParticleSystem>(), p => p.isPlaying);
            Assert.Equal(Localization.Get("OrderReturnToFlightPath"), Label("orderLabel"));
            // The HUD shows damage as 100 minus the life percentage, so 85 life shows 15%.
            Assert.Equal((100 - Airplane.LifePercentage) + "%", Label("damagePercentageLabel"));
            Assert.True(Airplane.LifePercentage < 100);
            Transform camera = Find<GameplayController>().InGameCameraController.Camera3D.transform;
            // Assert.Contains runs the predicate element by element, and each run steps one frame.
            // It therefore waits up to 150 frames for the 3D camera to turn off zero.
            Assert.Contains(Enumerable.Range(0, 150), frame => { Frames(1); return camera.localEulerAngles != Vector3.zero; });

            // A hit beyond the health left reports none left.
            int reported = -1;
            Airplane.AirplaneHit += (before, after) => reported = after;
            // A hit 50 above the current HP makes AirplaneHit report 0 left, not a negative value.
            Airplane.TakeDamage(Airplane.CurrentHP + 50f);
            Assert.Equal(0, reported);
        }

        [Fact]
        public void MissionsWithAnEngineGearOrFlapsFailureShowItsAlert()
        {
            Fly("CityJalalabad");
            EngineHost.SetAcceleration(Level);
            // Waits up to 1500 frames for the engine failure component to switch on; one more
            // frame lets the alert label show.
            for (int frame = 0; frame < 1500 && !Airplane.EngineFailure.enabled; frame++)
            {
                Frames(1);
            }
            Frames(1);
            Assert.Equal(Localization.Get("AlertEngineFailure"), Label("alertLabel"));

            // Its replay flies on the same components, and the engine fails again.
            Assert.Contains(Enumerable.Range(0, 5000), frame => { Frames(1); return Find<GameplayController>().IsEndGamePhase; });
            // The replay starts with the failure component off, and it switches on again within
            // 1500 frames.
            Program.Tap("UIAction.OnClick", null);
            Assert.False(Airplane.EngineFailure.enabled);
            Assert.Contains(Enumerable.Range(0, 1500), frame => { Frames(1); return Airplane.EngineFailure.enabled; });

            Fly("CityKandahar");
            EngineHost.SetAcceleration(Level);
            Seconds(27f);
            // After 27 level seconds the gear is lowered, and 2.5 s later the gear failure alert
            // shows.
            Program.Tap("InGameUIController.OnGearDownButtonClicked", null);
            Seconds(2.5f);
            Assert.Equal(Localization.Get("AlertGearFailure"), Label("alertLabel"));

            Fly("CityMazar");
            EngineHost.SetAcceleration(Level);
            Seconds(18f);
            // Flaps pressed after 18 s, as in the gamepad test, bring the flaps failure alert
            // after the same delay.
            EngineHost.SetButton("Flaps", true);
            Frames(1);
            Seconds(2.5f);
            Assert.Equal(Localization.Get("AlertFlapsFailure"), Label("alertLabel"));
        }

        [Fact]
        public void LeftAloneTheFlightLandsOrCrashesAndTheEndGamePhaseFollows()
        {
            bool? completed = null;
            Fly("CityKabul");
            Find<GameplayController>().EndGamePhaseDidBegin += (controller, isCompleted, replay, data) => completed = isCompleted;
            EngineHost.SetAcceleration(Level);
            // Left level for 70 s, the flight lands: completed, 2800 points and one success view
            // logged.
            Seconds(70f);
            Assert.True(completed);
            Assert.True(Find<GameOverCoordinator>().IsMissionCompleted);
            Assert.Equal("2800", Label("scorePointsLabel"));
            Assert.Equal(1, Logged("ResultsSuccessView"));

            completed = null;
            // This acceleration is set before Fly, and the flight ends failed within 20 s with
            // ErrorCause10.
            EngineHost.SetAcceleration(new Vector3(0f, 0f, -1f));
            Fly("CityKabul");
            Find<GameplayController>().EndGamePhaseDidBegin += (controller, isCompleted, replay, data) => completed = isCompleted;
            Seconds(20f);
            Assert.False(completed);
            Assert.Equal(MissionFailedCauseSet.ErrorCause10, GameplayStatusController.MainController.FailedCause);
            Assert.Equal(1, Logged("ResultsFailedView"));
        }

        [Fact]
        public void TheBackKeyPausesAndAsksOnceWhetherToQuit()
        {
            Fly("CityKabul");
            EngineHost.SetAcceleration(Level);
            Seconds(1f);
            // Pressed twice, the back key shows the quit alert only once.
            NativeToolkitManager.SharedManager.PressBack();
            NativeToolkitManager.SharedManager.PressBack();
            Assert.Equal(1, Logged("Alert: Flight - Do you want to quit the game? [Yes / Back]"));
            // With timeScale near zero, Time.BeginFrame gives a deltaTime near zero, which keeps
            // the airplane still.
            Assert.True(Time.timeScale < 0.001f);

            // Button 0 neither resumes nor quits: the position holds for a second and no quit is
            // requested.
            NativeToolkitManager.SharedManager.PressAlertButton(0);
            Vector3 position = Airplane.transform.position;
            Seconds(1f);
            Assert.Equal(position, Airplane.transform.position);
            Assert.False(EngineHost.QuitRequested);

            NativeToolkitManager.SharedManager.PressBack();
            // A second back press brings the alert again, and button 1 requests the quit.
            NativeToolkitManager.SharedManager.PressAlertButton(1);
            Assert.Equal(2, Logged("Alert: Flight"));
            Assert.True(EngineHost.QuitRequested);
        }

        [Fact]
        public void ThePauseMenuPausesSwitchesViewsFliesTheAutopilotCalibratesRestartsAndExits()
        {
            Fly("CityKabul");
            EngineHost.SetAcceleration(Level);
            Seconds(1f);
            GameplayController controller = Find<GameplayController>();
            Program.Tap("InGameUIController.OnPauseButtonClicked", null);
            Assert.True(Time.timeScale < 0.001f);
            // Pausing swaps the in-game ambient audio for the pause audio.
            Assert.False(controller.InGameAmbientAudioSource.isPlaying);
            Assert.True(controller.PauseAmbientAudioSource.isPlaying);
            Vector3 position = Airplane.transform.position;
            Seconds(1f);
            Assert.Equal(position, Airplane.transform.position);

            // The camera button works while paused; it switches to the external view and logs it.
            Program.Tap("InGameUIController.OnCameraButtonClicked", null);
            Assert.Equal(InGameViewSet.External, controller.InGameUIController.CurrentInGameView);
            Assert.False(controller.InGameCameraController.IsInternalCamera);
            Assert.Equal(1, Logged("FlyCamera External"));

            // Tapping ButtonToggle in the pause menu turns the autopilot on.
            Program.Tap("ButtonToggle.OnClick", null);
            Assert.True(Airplane.AutopilotActive);
            Assert.Equal(1, Logged("FlyPauseAutopilotOn"));

            Program.Tap("InGameUIController.OnCalibrationButtonClicked", null);
            // This acceleration reads 150° on the calibration screen. Calibrate stores it as
            // NeutralPitchAngle, compared to one decimal place.
            EngineHost.SetAcceleration(new Vector3(0f, -0.5f, -0.866f));
            Frames(1);
            Assert.Equal("150°", Label("angleLabel"));
            Program.Tap("InputCalibrationUIController.OnCalibrateButtonClicked", null);
            Assert.Equal(150f, PlayerPrefs.GetFloat("NeutralPitchAngle"), 1);
            Assert.False(controller.InGameUIController.InputCalibrationRoot.activeSelf);
            // Opened again and left with Back, the calibration screen closes just the same.
            Program.Tap("InGameUIController.OnCalibrationButtonClicked", null);
            Program.Tap("InputCalibrationUIController.OnBackButtonClicked", null);
            Assert.False(controller.InGameUIController.InputCalibrationRoot.activeSelf);

            // Resumed, the autopilot holds the airplane on the glidepath however it is tilted.
            Program.Tap("InGameUIController.OnPauseButtonClicked", null);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(controller.InGameAmbientAudioSource.isPlaying);
            // Resumed with the autopilot on, even a hard tilt keeps the airplane within one unit
            // of x = 0 and out of the fire.
            EngineHost.SetAcceleration(new Vector3(0.5f, 0f, -1f));
            Seconds(10f);
            Assert.False(Airplane.TakingDamage);
            Assert.InRange(Airplane.transform.position.x, -1f, 1f);

            Program.Tap("InGameUIController.OnPauseButtonClicked", null);
            Program.Tap("ButtonToggle.OnClick", null);
            Assert.False(Airplane.AutopilotActive);
            // Retry from the pause menu counts one retry, returns to the briefing and restores
            // timeScale to 1.
            Program.Tap("InGameUIController.OnRetryButtonClicked", null);
            Frames(1);
            Assert.Equal(1, GameplayStatusController.MainController.RetryCount);
            Assert.True(Find<BriefingController>().gameObject.activeSelf);
            Assert.Equal(1f, Time.timeScale);

            Program.Tap("BriefingController.OnPlayButtonClicked", null);
            Program.Tap("InGameUIController.OnPauseButtonClicked", null);
            // Exit from the pause menu loads MainMenu, resets the selected mission's status to
            // None and restores timeScale.
            Program.Tap("InGameUIController.OnExitButtonClicked", null);
            Assert.Equal("MainMenu", EngineHost.ActiveSceneName);
            Assert.Equal(MissionStatusSet.None, MissionBuildingController.MainController.MissionSelected.Status);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
