/*
 * Drives weather during gameplay: starts weather and a looping wind sound on gameplay start,
 * updates weather, cockpit light, rain, lighting and wind audio each physics step, and updates the
 * airplane shadow each frame after other updates. Once the end-game phase begins, the physics step
 * stops the wind audio and lighting effect instead, and gameplay end stops the weather behaviour.
 */
using UnityEngine;

public class WeatherCoordinator : GameplayComponent {
    public override void OnGameplayStarted() {
      base.OnGameplayStarted();
      Controller.WeatherController.StartWeatherBehaviour();
      AudioController.MainController.PlayAudioSample(AudioSampleSet.WindLoop, Controller.WeatherController.WindAudioSource, true);
    }

    public void FixedUpdate() {
      if (!IsGameplayStarted || IsGameplayPaused) {
        return;
      }
      // Checked on every physics step during end-game, so the stop calls repeat each step rather
      // than running once.
      if (IsEndGamePhase) {
        AudioController.MainController.StopAudioSource(Controller.WeatherController.WindAudioSource);
        Controller.WeatherController.LightingUIEffect.StopBehaviour();
        return;
      }
      UpdateWeather();
    }

    public void LateUpdate() {
      if (!IsGameplayStarted || IsGameplayPaused || IsEndGamePhase) {
        return;
      }

      Controller.WeatherController.UpdateShadow(Controller.AirplaneController);
    }

    public override void OnGameplayEnded() {
      base.OnGameplayEnded();

      Controller.WeatherController.StopWeatherBehaviour();
    }

    void UpdateWeather() {
      Vector3 aircraftPosition = Controller.AirplaneController.CameraParentInternal.position;
      // Height is taken in the airstrip's local space, so it is relative to the runway rather than
      // the world origin.
      float aircraftHeight = Controller.AirstripController.transform.InverseTransformPoint(aircraftPosition).y;
      bool isAircraftGrounded = Controller.AirplaneController.IsGrounded;
      Controller.WeatherController.UpdateWeather(Controller.AirplaneController, aircraftHeight,
                                                 isAircraftGrounded);
      Controller.InGameUIController.UpdateCockpitLight(Controller.AirplaneController.AircraftCenter,
                                                       Controller.WeatherController.SkydomeController.DirectionalLightPrimary);
      Transform cameraTransform = Controller.InGameCameraController.ControlledCamera.transform;
      Controller.WeatherController.UpdateRain(cameraTransform, Controller.AirplaneController.SpeedInKmH);
      Controller.WeatherController.UpdateLighting(cameraTransform);

      // Multiplies the intensity by 3.6 for km/h, then maps 25 to 75 km/h onto 0 to 1 for pitch;
      // e.g. 50 km/h gives 0.5, anything at or below 25 gives 0 and mutes the loop, above 75
      // clamps to 1.
      float currentWindValue = Controller.WeatherController.WindActualIntensity * 3.6f;
      // Kmh
      float minWindForceValue = 25f; // 25
      float maxWindForceValue = 75f; // 75
      float normalizedWindForce = (currentWindValue - minWindForceValue) / (maxWindForceValue - minWindForceValue);
      normalizedWindForce = Mathf.Clamp01(normalizedWindForce);
      float windPitch = Mathf.Lerp(0f, 1f, normalizedWindForce);
      AudioController.MainController.SetAudioSourcePitch(Controller.WeatherController.WindAudioSource, windPitch);
      float windVolume = normalizedWindForce > 0f ? 1f : 0f;
      AudioController.MainController.SetAudioSourceVolume(Controller.WeatherController.WindAudioSource, windVolume);

      // A non-positive bad-weather factor stops the wind source, overriding the volume just set.
      if (Controller.WeatherController.BadWeatherFactor <= 0f) {
        AudioController.MainController.StopAudioSource(Controller.WeatherController.WindAudioSource);
      }
    }
  }
