/*
 * Drives the in-flight HUD for a landing mission and turns player input, airplane events and
 * mission damage settings into UI, audio and airplane state changes. When gameplay starts it
 * subscribes to UI, calibration, airplane and Android back-key events, then resets its state from
 * the selected mission; when gameplay ends it unsubscribes and cancels pending timed effects. Each
 * unpaused frame outside the end-game phase, Update refreshes the speed, height, wind, pitch,
 * roll, sight, damage and throttle readouts and checks whether any mission-configured instrument
 * or engine failure should be scheduled. Timed effects such as failures, flaps and gear run
 * through Unity's string-based Invoke, so the method names passed to Invoke and CancelInvoke must
 * match the public methods exactly. Landing controls (brakes and reverse) share one slowing factor
 * on the airplane and decide together which on-screen order is shown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InGameUICoordinator : GameplayComponent{
	#region Editor
	/// <summary>
	/// Seconds passed to Invoke between scheduling the altitude failure and showing it; the same
	/// value is sent to the airplane as the damage warning lead time.
	/// </summary>
	[SerializeField] private float altitudeDamageDelay=0;
	[SerializeField] private float windDamageDelay=0;
	[SerializeField] private float engineDamageDelay=0;	
	/// <summary>
	/// Flaps and gear delays are whole seconds; the toggle handlers warn the airplane at 30% of
	/// this value and apply the effect after the full value.
	/// </summary>
	[SerializeField] private int flapsDamageDelay=0;
	[SerializeField] private int gearDamageDelay=0;
	/// <summary>
	/// Life percentage at or below which a hit starts the flashing damage indicator, e.g. with 25 a
	/// hit leaving 20% life starts it.
	/// </summary>
	[SerializeField] private int lifePercentageToStartDamageFlash=0;
	#endregion
	
	#region State
	/// <summary>
	/// These flags become true when a failure is scheduled, not when it fires, so the matching
	/// readout stops being refreshed for the whole delay and UpdateFailures never schedules it
	/// twice.
	/// </summary>
	private bool pitchFailureEnabled=false;
	private bool rollFailureEnabled=false;
	private bool windFailureEnabled=false;
	private bool altitudeFailureEnabled=false;
	private bool engineFailureEnabled=false;
	
	/// <summary>
	/// Delays and distance thresholds copied from the selected mission in ResetInGameUI; the
	/// distances are compared with the traveled-distance factor from the glidepath controller.
	/// </summary>
	private float rollFailureDelay=0;
	private float pitchFailureDelay=0;
	private float windFailureDistance=0;
	private float altitudeFailureDistance=0;
	private float engineFailureDistance=0;
	
	/// <summary>
	/// Starts at 1 rather than 0 so the first grounded frame still reads the real speed instead of
	/// being pinned to zero.
	/// </summary>
	private int airplaneSpeed=1;
	
	/// <summary>
	/// One-shot guards: each button is handled only once per gameplay session until ResetInGameUI
	/// clears them.
	/// </summary>
	private bool flapsButtonToggled=false;
	private bool gearButtonToggled=false;
	
	/// <summary>
	/// Velocity of the previous frame, used to derive the acceleration fed to the sight.
	/// </summary>
	private Vector3 velocityLast=Vector3.zero;
	
	/// <summary>
	/// Set when the application is sent to the background during gameplay and consumed by
	/// FixFocusProblem on the next Update.
	/// </summary>
	private bool wasBackground=false;
	/// <summary>
	/// True while the Android quit dialog is open, so further back-key presses are ignored until a
	/// button is clicked.
	/// </summary>
	private bool isShowingAlert=false;
	
	/// <summary>
	/// Keeps the damage flash from being restarted on every later hit once it has begun.
	/// </summary>
	private bool damageFlashAlreadyStarted=false;
	#endregion
	
	#region GameplayComponentProtocol
	/// <summary>
	/// Listeners are attached before the reset so the UI reset below and any events it raises
	/// already reach this coordinator.
	/// </summary>
	public override void OnGameplayStarted(){
		base.OnGameplayStarted();
		
		BeginListeningToInGameUIEvents();		
		BeginListeningToAndroidNativeEvents();
		ResetInGameUI();
	}
	
	public void Update(){
		// Fix I don't know why, focus problem when it comes back from touching out of the game
		FixFocusProblem();
		
		// Nothing below runs before gameplay starts or while paused, which also freezes
		// scheduled-failure checks and readouts during the pause menu.
		if(!IsGameplayStarted || IsGameplayPaused){
			return;
		}
		
		// During the end-game phase this runs every frame, cancelling the pending flaps, gear,
		// pitch and roll calls and silencing the failure alert source, and skips all readout
		// updates.
		if(IsEndGamePhase){
			CancelInvoke("ActivateFlaps");	
			CancelInvoke("ActivateGear");
			CancelInvoke("ActivatePitchFailure");
			CancelInvoke("ActivateRollFailure");	
			
			AudioController.MainController.StopAudioSource(Controller.InGameFailureAudioSource);
			return;
		}
		
		UpdateRuntimeUI();	
	}
	
	/// <summary>
	/// Mirrors OnGameplayStarted: listeners are removed and pending flaps, gear, pitch and roll
	/// calls are cancelled so they cannot fire after the session ends.
	/// </summary>
	public override void OnGameplayEnded(){
		base.OnGameplayEnded();
		
		EndListeningToInGameUIEvents();
		EndListeningToAndroidNativeEvents();
		
		wasBackground=false;
		CancelInvoke("ActivateFlaps");	
		CancelInvoke("ActivateGear");
		CancelInvoke("ActivatePitchFailure");
		CancelInvoke("ActivateRollFailure");	
	}
	
	/// <summary>
	/// Detaches the back-key listener when the object is destroyed, since the native manager
	/// outlives this component; removing a handler that is not attached is a no-op.
	/// </summary>
	public void OnDestroy(){
		EndListeningToAndroidNativeEvents();
	}
	#endregion
	
	#region Native Code
	/// <summary>
	/// Ignored until both gameplay and the airplane have started; only the pause transition is
	/// handled, resuming leaves the game in the pause menu.
	/// </summary>
	public void OnApplicationPause(bool pause){
		if(!IsGameplayStarted || !Controller.AirplaneController.Started){
			return;
		}
		
		DebugLog.Log("M2 [InGameUICoordinator]: OnApplicationPause "+pause);
		
		if(pause){
			wasBackground=true;
			
			if(!Controller.Pause){
				// Pauses through the normal path only if the player had not already paused, so an
				// existing pause state is left untouched.
				PauseGame(true);	
			}
		}
	}
		
	/// <summary>
	/// Runs every frame before the gameplay checks; if the app came back from the background while
	/// paused, all in-game samples are paused once more and the flag is cleared so this happens
	/// only once per return.
	/// </summary>
	private void FixFocusProblem(){
		if(!IsGameplayStarted){
			return;	
		}
		
		if(Controller.Pause && wasBackground){
			wasBackground=false;
			Controller.PauseAllInGameSamples();
		}
	}

	#endregion
		
	#region Runtime UI
	/// <summary>
	/// Failures are evaluated first so a failure scheduled this frame already stops its readout
	/// from being refreshed below.
	/// </summary>
	private void UpdateRuntimeUI(){
		InGameUIController ui=Controller.InGameUIController;
		
		UpdateFailures();
		UpdateDamageBar();
		
		// Once grounded with a speed of zero or less the label stays at 0 until the airplane
		// leaves the ground, e.g. a grounded reading that rounded to 0 keeps showing 0 even if the
		// physics speed drifts to 1.
		if(Controller.AirplaneController.IsGrounded && airplaneSpeed<=0){
			airplaneSpeed=0;	
		}
		else{
			airplaneSpeed=Mathf.RoundToInt(Controller.AirplaneController.SpeedInKmH);	
		}
		ui.UpdateSpeedLabel(airplaneSpeed);
		
		if(!altitudeFailureEnabled){
			// Height is the camera parent's height above the airstrip transform, rounded, e.g.
			// 102.6 minus 100 gives 3; negative values clamp to 0 and any grounded state forces 0.
			int currentHeightInMeters=Mathf.RoundToInt(Controller.AirplaneController.CameraParentInternal.position.y-Controller.AirstripController.transform.position.y);
			currentHeightInMeters=Mathf.Clamp(currentHeightInMeters,0,int.MaxValue);
			currentHeightInMeters=Controller.AirplaneController.IsGrounded ? 0 : currentHeightInMeters;
			ui.UpdateHeightLabel(currentHeightInMeters);
		}
		
		// Wind, pitch and roll readouts are refreshed only while their failure is not scheduled,
		// which leaves a failed instrument frozen at its last value.
		if(!windFailureEnabled){
			ui.UpdateWindIndicator(Controller.WeatherController,Controller.AirplaneController);
		}
		
		if(!pitchFailureEnabled){
			ui.UpdatePitchDisplay(Controller.AirplaneController);		
		}
		
		if(!rollFailureEnabled){
			ui.UpdateRollDisplay(Controller.AirplaneController);
		}
		
		ui.ActivateOnScreenMessage();
		ui.ActivateOnScreenAlert();
		
		// Velocity change since last frame divided by the frame's time gives acceleration per
		// second, e.g. a change of 0.2 in velocity over a 0.02 s frame is 10 per second.
		Vector3 acceleration=(Controller.AirplaneController.AircraftBody.velocity-velocityLast);
		// Divides by Time.deltaTime, so this depends on Update running with a non-zero frame time.
		Vector3 accelerationPerSecond=acceleration/Time.deltaTime;
		// On the ground the throttle display is forced to 0 and the sight receives zero
		// acceleration.
		if(Controller.AirplaneController.IsGrounded){
			ui.ThrottleSlider.enabled=true; // Update just UI value
			ui.ThrottleSlider.value=0;
			ui.ThrottleSlider.enabled=false; // Update just UI value
			
			accelerationPerSecond=Vector3.zero;
		}
		ui.UpdateSight(Controller.AirplaneController,accelerationPerSecond);
		
		// Setting the velocity is important because, it prevents continuos plane shaking even on ground
		velocityLast=Controller.AirplaneController.AircraftBody.velocity;
		
		// The scale effect is driven by the rounded speed and whether the full camera view is
		// active.
		bool isCameraInFullView=ui.CurrentInGameView.Equals(InGameViewSet.Full);
		Controller.UITransformationController.UpdateScaleEffect(isCameraInFullView,airplaneSpeed);
		
		// Throttle percentage is the clamped slider value times 100 rounded, e.g. 0.456 gives 46.
		float throttleValue=Mathf.Clamp01(ui.ThrottleSlider.value);
		ui.UpdateThrottleUI(Mathf.RoundToInt(throttleValue*100));
	}
	
	/// <summary>
	/// Damage is the inverse of life clamped to 0..100, e.g. life 70 gives 30%, and the bar width
	/// is that share of the background width, e.g. 30% of 200 gives 60; life above 100 gives 0%.
	/// </summary>
	private void UpdateDamageBar(){
		int damagePercentage=Mathf.Clamp(100-Controller.AirplaneController.LifePercentage,0,100);
		Controller.InGameUIController.Damage.width=(int)(Controller.InGameUIController.DamageBackground.width*(damagePercentage/100f));
		
		Controller.InGameUIController.UpdateDamageBar(damagePercentage);
		Controller.InGameUIController.DamagePercentageLabel.text=damagePercentage.ToString()+"%";
	}
	
	/// <summary>
	/// Does nothing until the airplane has a current glidepath point, so no failure can be
	/// scheduled before the path is being followed.
	/// </summary>
	private void UpdateFailures(){
		if(Controller.AirplaneController==null || Controller.AirplaneController.GlidepathNavigator.CurrentPathPoint==null){
			return;	
		}
		
		GameObject currentPathPoint=Controller.AirplaneController.GlidepathNavigator.CurrentPathPoint;
		
		DamageConfigs damage=MissionBuildingController.MainController.MissionSelected.Damage;
		
		float engineTorqueAngleRangeMax=damage.EngineTorqueAngleRangeMax;
		// A mission supports engine failure whenever its maximum engine torque angle range is not
		// approximately zero.
		bool supportEngineFailure=!Mathf.Approximately(engineTorqueAngleRangeMax,0);
		
		bool supportDamageFeature=damage.AltitudeIndicator || damage.WindIndicator 
			|| damage.PitchDisplay || damage.RollDisplay || supportEngineFailure;
		
		if(!supportDamageFeature){
			return;	
		}
		
		// Progress factor along the path from the camera parent position to the current path
		// point; altitude, wind and engine failures trigger once it exceeds the mission's
		// threshold, e.g. a threshold of 0.4 fires at the first frame reading 0.41.
		float distanceRatioPassed=Controller.GlidepathController.GetLinearTraveledDistanceFactor(Controller.AirplaneController.CameraParentInternal.position,currentPathPoint);
		
		if(!altitudeFailureEnabled && damage.AltitudeIndicator && distanceRatioPassed>altitudeFailureDistance){
			// Each block warns the airplane with the same delay it then uses, sets its flag and
			// replaces any pending call of the same name so only one activation is queued.
			Controller.AirplaneController.NotifyWillTakeStructuralDamage(altitudeDamageDelay);
			
			altitudeFailureEnabled=true;
			CancelInvoke("ActivateAltitudeFailure");
			Invoke("ActivateAltitudeFailure",altitudeDamageDelay);
		}
		
		if(!windFailureEnabled && damage.WindIndicator && distanceRatioPassed>windFailureDistance){
			Controller.AirplaneController.NotifyWillTakeStructuralDamage(windDamageDelay);
			
			windFailureEnabled=true;
			CancelInvoke("ActivateWindFailure");
			Invoke("ActivateWindFailure",windDamageDelay);
		}
		
		// Pitch and roll failures ignore path progress and trigger as soon as the pitch-and-roll
		// HUD is enabled, using the mission's own delays.
		if(!pitchFailureEnabled && damage.PitchDisplay && Controller.InGameUIController.RollNPitchEnabled){
			Controller.AirplaneController.NotifyWillTakeStructuralDamage(pitchFailureDelay);
			
			pitchFailureEnabled=true;
			CancelInvoke("ActivatePitchFailure");
			Invoke("ActivatePitchFailure",pitchFailureDelay);
		}
		
		if(!rollFailureEnabled && damage.RollDisplay && Controller.InGameUIController.RollNPitchEnabled){
			Controller.AirplaneController.NotifyWillTakeStructuralDamage(rollFailureDelay);
			
			rollFailureEnabled=true;
			CancelInvoke("ActivateRollFailure");
			Invoke("ActivateRollFailure",rollFailureDelay);
		}
		
		if(!engineFailureEnabled && supportEngineFailure && distanceRatioPassed>engineFailureDistance){
			Controller.AirplaneController.NotifyWillTakeStructuralDamage(engineDamageDelay);
			
			engineFailureEnabled=true;
			CancelInvoke("ActivateEngineFailure");
			Invoke("ActivateEngineFailure",engineDamageDelay);
		}
	}
	#endregion
	
	#region State Actions
	/// <summary>
	/// Called at gameplay start; pending flaps, gear, pitch and roll calls are cleared before the
	/// state they would act on is rebuilt.
	/// </summary>
	private void ResetInGameUI(){
		// Methods envolved with, invokes cancelling
		CancelInvoke("ActivateFlaps");	
		CancelInvoke("ActivateGear");
		CancelInvoke("ActivatePitchFailure");
		CancelInvoke("ActivateRollFailure");	
		
		airplaneSpeed=1;
		wasBackground=false;
	
		pitchFailureEnabled=false;
		rollFailureEnabled=false;
		altitudeFailureEnabled=false;
		windFailureEnabled=false;
		engineFailureEnabled=false;
		
		// Per-mission failure delays and distances are read here, so a mission change takes effect
		// at the next gameplay start.
		MissionConfigs missionSelected=MissionBuildingController.MainController.MissionSelected;
		
		pitchFailureDelay=missionSelected.PitchFailureDelay;
		rollFailureDelay=missionSelected.RollFailureDelay;
		altitudeFailureDistance=missionSelected.AltitudeFailureDistance;
		windFailureDistance=missionSelected.WindFailureDistance;
		engineFailureDistance=missionSelected.EngineFailureDistance;

		Controller.InGameUIController.ResetUI();
		
		flapsButtonToggled=false;
		gearButtonToggled=false;
		
		// Seeding the last velocity with the current one keeps the first frame's acceleration from
		// being measured against zero.
		velocityLast=Controller.AirplaneController.AircraftBody.velocity;
		
		// The calibration overlay is hidden and its behaviour stopped in case a previous session
		// left it open.
		Controller.InGameUIController.InputCalibrationRoot.SetActive(false);	
		Controller.InputCalibrationController.StopBehaviour();
		
		isShowingAlert=false;
	}
	#endregion
	
	#region Effects
	/// <summary>
	/// Invoked by name from UpdateFailures after the configured delay; each failure switches its
	/// HUD element, shows its alert and plays the shared alert sound.
	/// </summary>
	public void ActivatePitchFailure(){
		Controller.InGameUIController.ActivatePitchFailureHUD();
			
		Controller.InGameUIController.ShowAlert(InGameMessageSet.AlertPitchFailure);
		PlayShowAlertSample();	
	}
	
	public void ActivateRollFailure(){
		Controller.InGameUIController.ActivateRollFailureHUD();
		
		Controller.InGameUIController.ShowAlert(InGameMessageSet.AlertRollFailure);
		PlayShowAlertSample();
	}
	
	public void ActivateWindFailure(){
		Controller.InGameUIController.ActivateWindFailureHUD();
		
		Controller.InGameUIController.ShowAlert(InGameMessageSet.AlertWindFailure);
		PlayShowAlertSample();
	}
	
	public void ActivateAltitudeFailure(){
		Controller.InGameUIController.ActivateAltitudeFailureHUD();
		
		Controller.InGameUIController.ShowAlert(InGameMessageSet.AlertAltitudeFailure);
		PlayShowAlertSample();
	}
	
	/// <summary>
	/// Unlike the other failures this warns the airplane with no lead time and is not scheduled by
	/// UpdateFailures.
	/// </summary>
	public void ActivatePathFailure(){
		Controller.AirplaneController.NotifyWillTakeStructuralDamage(0);
		Controller.InGameUIController.ActivatePathFailureHUD();
		
		Controller.InGameUIController.ShowAlert(InGameMessageSet.AlertPathFailure);
		PlayShowAlertSample();
	}
	
	/// <summary>
	/// Shows and animates the gear button into place, issues the gear-down order and starts its
	/// flashing reminder until GearToggled stops it.
	/// </summary>
	public void ActivateGearReady(){
		Controller.InGameUIController.ToggleGearButton(true,true);
		Controller.InGameUIController.ToggleGearTweenPosition(true);
		
		Controller.InGameUIController.ShowOrder(Controller.InGameMessageAudioSource,InGameMessageSet.OrderGearDown);
		Controller.InGameUIController.GearFlash.StartBehaviour();
	}
	
	public void ActivateFlapsReady(){
		Controller.InGameUIController.ToggleFlapsButton(true,true);
		Controller.InGameUIController.ToggleFlapsTweenPosition(true);		
		
		Controller.InGameUIController.ShowOrder(Controller.InGameMessageAudioSource,InGameMessageSet.OrderFlapsOut);
		Controller.InGameUIController.FlapsFlash.StartBehaviour();
	}
	
	/// <summary>
	/// Besides the HUD alert, this plays the engine failure sound on the airplane's own source and
	/// enables its engine failure component.
	/// </summary>
	public void ActivateEngineFailure(){
		AudioController.MainController.PlayAudioSample(AudioSampleSet.EngineFailure,Controller.AirplaneController.EngineFailureAudioSource);
		Controller.AirplaneController.EngineFailure.enabled=true;
	
		Controller.InGameUIController.ActivateEngineFailureHUD();
		
		Controller.InGameUIController.ShowAlert(InGameMessageSet.AlertEngineFailure);
		PlayShowAlertSample();
	}
	
	/// <summary>
	/// Returns without changing anything if any required controller or the audio main controller is
	/// missing.
	/// </summary>
	public void PauseGame(bool paused){
		// It avoids that, user try to pause the game when showing the calibration screen, but the game is already paused
		if(Controller==null || Controller.AirplaneController==null || Controller.InGameUIController==null || !AudioController.IsMainControllerCreated){
			return;
		}
		
		// The pause flag is written to the gameplay controller, the airplane and the pause UI
		// together so they stay in step.
		Controller.Pause=paused;
		Controller.AirplaneController.IsPaused=paused;
		Controller.InGameUIController.EnablePauseUI(paused);
		
		if(paused){
			Controller.PauseAllInGameSamples();
			// While paused, in-game samples are paused and a looping ambient theme plays on its
			// own source; resuming reverses both.
			AudioController.MainController.PlayAudioSample(AudioSampleSet.MainThemeLoop2,Controller.PauseAmbientAudioSource,true);
		}
		else{
			AudioController.MainController.StopAudioSource(Controller.PauseAmbientAudioSource);
			Controller.ResumeAllInGameSamples();
		}
	}
	
	/// <summary>
	/// Invoked by name after the flaps delay; the early return makes repeated activations do
	/// nothing once flaps are enabled.
	/// </summary>
	public void ActivateFlaps(){
		if(Controller.AirplaneController.FlapsEnabled){
			return;
		}
		
		Controller.AirplaneController.FlapsEnabled=true;
		
		// A healthy flaps system lowers the flaps and starts the flaps-out scale effect, while an
		// enabled flaps failure shows the failure HUD and alert and applies the failure effect
		// instead.
		if(!Controller.AirplaneController.FlapsFailure.enabled){
			Controller.InGameUIController.ShowMessage(InGameMessageSet.MsgFlapsReady);
			Controller.AirplaneController.AnimateFlapsDown();	
			
			Controller.UITransformationController.StartScaleEffectBehaviour(Controller.LandingCoordinator.GetConfigFromUIScaleEventSet(UIScaleEventSet.FlapsOut));
		}
		else{
			Controller.InGameUIController.ActivateFlapsFailureHUD();
			Controller.InGameUIController.ShowAlert(InGameMessageSet.AlertFlapsFailure);
			PlayShowAlertSample();
			Controller.AirplaneController.FlapsFailure.ApplyEffect();
		}
	}
	
	/// <summary>
	/// Same pattern as ActivateFlaps for the gear, but a gear failure only changes the HUD and
	/// alert here without applying a separate effect.
	/// </summary>
	public void ActivateGear(){
		if(Controller.AirplaneController.GearEnabled){
			return;
		}
		Controller.AirplaneController.GearEnabled=true;
	
		if(Controller.AirplaneController.GearFailure.enabled){
			Controller.InGameUIController.ActivateGearFailureHUD();
			Controller.InGameUIController.ShowAlert(InGameMessageSet.AlertGearFailure);
			PlayShowAlertSample();
		}
		else{
			Controller.InGameUIController.ShowMessage(InGameMessageSet.MsgGearReady);
			Controller.AirplaneController.AnimateGearDown();
		}
		
		// Re-enable P&R GUI (if disabled by accident)
		Controller.InGameUIController.TogglePitchNRollGUI(true,true);
	}
	
	private void PlayShowAlertSample(){
		AudioController.MainController.PlayAudioSample(AudioSampleSet.ShowFailureAlert,Controller.InGameFailureAudioSource,true);
	}
	
	/// <summary>
	/// Each supported terrain plays a one-shot touchdown sample and a looping roll-out sample on
	/// separate sources; water always uses the without-gear samples, and terrain types other than
	/// asphalt, water and dirt play nothing.
	/// </summary>
	private void PlayLandingSample(AirplaneController airplane){
		TerrainTypeSet terrainType=Controller.AirstripController.TerrainType;
		
		if(terrainType.Equals(TerrainTypeSet.Asphalt)){
			AudioSampleSet landingSampleOnAsphalt=airplane.IsGearDown ? AudioSampleSet.LandingWithGearOnAsphalt : AudioSampleSet.LandingWithoutGearOnAsphalt;
			AudioController.MainController.PlayAudioSample(landingSampleOnAsphalt,Controller.InGameLandingAudioSource);
			
			AudioSampleSet landingSampleOnAsphaltLoop=airplane.IsGearDown ? AudioSampleSet.LandingWithGearOnAsphaltLoop : AudioSampleSet.LandingWithoutGearOnAsphaltLoop;
			AudioController.MainController.PlayAudioSample(landingSampleOnAsphaltLoop,Controller.InGameLandingLoopAudioSource,true);
		}
		
		if(terrainType.Equals(TerrainTypeSet.Water)){
			AudioSampleSet landingSampleOnWater=AudioSampleSet.LandingWithoutGearOnWater;
			AudioController.MainController.PlayAudioSample(landingSampleOnWater,Controller.InGameLandingAudioSource);
			
			AudioSampleSet landingSampleOnWaterLoop=AudioSampleSet.LandingWithoutGearOnWaterLoop;
			AudioController.MainController.PlayAudioSample(landingSampleOnWaterLoop,Controller.InGameLandingLoopAudioSource,true);
		}
		
		if(terrainType.Equals(TerrainTypeSet.Dirt)){
			AudioSampleSet landingSampleOnDirt=airplane.IsGearDown ? AudioSampleSet.LandingWithGearOnDirt : AudioSampleSet.LandingWithoutGearOnDirt;
			AudioController.MainController.PlayAudioSample(landingSampleOnDirt,Controller.InGameLandingAudioSource);
			
			AudioSampleSet landingSampleOnDirtLoop=airplane.IsGearDown ? AudioSampleSet.LandingWithGearOnDirtLoop : AudioSampleSet.LandingWithoutGearOnDirtLoop;
			AudioController.MainController.PlayAudioSample(landingSampleOnDirtLoop,Controller.InGameLandingLoopAudioSource,true);
		}
	}
	#endregion
	
	#region Events
	/// <summary>
	/// Every subscription here has a matching removal in EndListeningToInGameUIEvents; adding one
	/// without the other would leave duplicate or stale handlers across sessions.
	/// </summary>
	private void BeginListeningToInGameUIEvents(){
		Controller.InGameUIController.ThrottleSliderDidUpdate+=ThrottleValueChanged;
		Controller.InGameUIController.FlapsButtonDidToggle+=FlapsToggled;
		Controller.InGameUIController.GearButtonDidToggle+=GearToggled;
		Controller.InGameUIController.BrakesButtonDidPress+=BrakesPressed;
		Controller.InGameUIController.ReverseThrottleButtonDidPress+=ReverseThrottlePressed;
		Controller.InGameUIController.PauseButtonDidToggle+=PauseButtonToggled;
		Controller.InGameUIController.CameraButtonDidPress+=CameraButtonPressed;
		Controller.InGameUIController.RetryButtonDidPress+=OnRetryButtonPressed;
		Controller.InGameUIController.ExitButtonDidPress+=ExitButtonPressed;
		Controller.InGameUIController.CalibrationButtonDidPress+=CalibrationButtonPressed;
		
		Controller.InputCalibrationController.InputCalibrationButtonDidClick+=InputCalibrationUIButtonPressed;
		Controller.InputCalibrationController.BackButtonPressed+=CalibrationBackButtonPressed;
		
		Controller.AirplaneController.GroundDidReach+=GroundReached;
		Controller.AirplaneController.AirplaneHit+=AirplaneHit;
		Controller.AirplaneController.PreLandingBehaviourStarted+=PreLandingBehaviourStarted;
	}
	
	/// <summary>
	/// A hit adds glass cracks, restarts the damage label tween and may start the damage flash; the
	/// tween and flash are skipped if their components are not present.
	/// </summary>
	private void AirplaneHit(int preDamageHpPercentage, int currentHpPercentage){
		ManageGlassDamage(preDamageHpPercentage,currentHpPercentage);
		
		UITweener damagePercentageLabelTween=Controller.InGameUIController.DamagePercentageLabel.GetComponent<UITweener>();
		
		if(damagePercentageLabelTween!=null){
			damagePercentageLabelTween.ResetToBeginning();
			damagePercentageLabelTween.PlayForward();
		}
		
		if(!damageFlashAlreadyStarted && currentHpPercentage<=lifePercentageToStartDamageFlash){
			UIFlashReminder damageFlash=Controller.InGameUIController.Damage.GetComponentInChildren<UIFlashReminder>();
			if(damageFlash!=null){
				damageFlash.StartBehaviour();
			}
			
			damageFlashAlreadyStarted=true;
		}
	}
	
	/// <summary>
	/// A crack appears for each threshold crossed or reached by this hit, e.g. going from 80 to 55
	/// crosses 75 and 60 and reaches 55; each used crack object is removed from GlassDamages so
	/// it is never picked again.
	/// </summary>
	private void ManageGlassDamage(int preDamageHpPercentage, int currentHpPercentage){
		foreach(int damagePercentageActivation in Controller.InGameUIController.GlassDamagesPercentageActivation){
			if(preDamageHpPercentage>damagePercentageActivation && currentHpPercentage<=damagePercentageActivation){
				// Each crack gets a random sprite, a random scale between 1.2 and 2 and a random
				// whole-degree rotation from 0 to 359.
				float scaleFactor=Random.Range(1.2f,2f);
				int randomName=Random.Range(0,Controller.InGameUIController.GlassSpritesNames.Count);
				int randomElement=Random.Range(0,Controller.InGameUIController.GlassDamages.Count);
				int randomAngle=Random.Range(0,360);
				
				// Includes inactive children, since unused crack objects stay inactive until
				// picked.
				UISprite[] drawer=Controller.InGameUIController.GlassDamages[randomElement].GetComponentsInChildren<UISprite>(true); // Inactives
				if(drawer==null){
					return;
				}
				
				drawer[0].spriteName=Controller.InGameUIController.GlassSpritesNames[randomName];
				// The sprite is first sized to its atlas sprite's native size before the random
				// scale is applied.
				drawer[0].width=drawer[0].GetAtlasSprite().width;
				drawer[0].height=drawer[0].GetAtlasSprite().height;
				drawer[0].transform.localScale=new Vector3(scaleFactor,scaleFactor,0);
				drawer[0].transform.localEulerAngles=new Vector3(0f,0f,randomAngle);
				
				Controller.InGameUIController.GlassDamages[randomElement].gameObject.SetActive(true);
				
				Controller.InGameUIController.GlassDamages.RemoveAt(randomElement);
			}
		}
	}
	
	/// <summary>
	/// The slider value is clamped to 0..1 before reaching the airplane, and engine audio pitch
	/// follows it linearly from 0.2 to 1, e.g. 0.5 gives 0.6.
	/// </summary>
	public void ThrottleValueChanged(InGameUIController sender, float sliderValue){
		float sliderValueClamped=Mathf.Clamp01(sliderValue);
		Controller.AirplaneController.ThrottleValue=sliderValueClamped;
		
		float pitch=Mathf.Lerp(0.2f,1,sliderValueClamped);
		AudioController.MainController.SetAudioSourcePitch(Controller.AirplaneController.EngineAudioSource,pitch);
	}
	
	/// <summary>
	/// Handled only once per session; stops the flaps reminder, plays the flaps sound (a failure
	/// variant when flaps failure is enabled) and schedules ActivateFlaps.
	/// </summary>
	public void FlapsToggled(InGameUIController sender){
		if(flapsButtonToggled){
			return;		
		}
		flapsButtonToggled=true;
		
		Controller.InGameUIController.FlapsFlash.StopBehaviour();
		Controller.InGameUIController.BlinkingFlapsSprite();
		
		bool flapsFailureEnabled=Controller.AirplaneController.FlapsFailure.enabled;
		AudioSampleSet audioSampleToPlay=flapsFailureEnabled ? AudioSampleSet.FlapsInFailure : AudioSampleSet.FlapsOut;
		AudioController.MainController.PlayAudioSample(audioSampleToPlay,Controller.AirplaneController.GenericAudioSource);
		
		if(Controller.AirplaneController.FlapsFailure.enabled){
			// With a failure the airplane is warned at 30% of the delay, e.g. a delay of 10 gives
			// 3 seconds, ahead of the failure applied when ActivateFlaps runs.
			Controller.AirplaneController.NotifyWillTakeStructuralDamage(flapsDamageDelay*0.3f); 
		}
		
		CancelInvoke("ActivateFlaps");
		Invoke("ActivateFlaps",flapsDamageDelay);
	}
	
	/// <summary>
	/// Same flow as FlapsToggled for the landing gear.
	/// </summary>
	public void GearToggled(InGameUIController sender){
		if(gearButtonToggled){
			return;		
		}
		gearButtonToggled=true;
		
		Controller.InGameUIController.GearFlash.StopBehaviour();
		Controller.InGameUIController.BlinkingGearSprite();
		
		bool gearFailureEnabled=Controller.AirplaneController.GearFailure.enabled; 
		AudioSampleSet audioSampleToPlay=gearFailureEnabled ? AudioSampleSet.GearDownFailure : AudioSampleSet.GearDown;
		AudioController.MainController.PlayAudioSample(audioSampleToPlay,Controller.AirplaneController.GenericAudioSource);
		
		if(Controller.AirplaneController.GearFailure.enabled){
			Controller.AirplaneController.NotifyWillTakeStructuralDamage(gearDamageDelay*0.3f); // Notify by preview
		}
		
		CancelInvoke("ActivateGear");
		Invoke("ActivateGear",gearDamageDelay);
	}
	
	/// <summary>
	/// The pressed state passed in is not used; the UI's enabled flag decides whether the brakes
	/// toggle runs.
	/// </summary>
	public void BrakesPressed(InGameUIController sender, bool isPressed){
		// Prevents double press
		if(Controller.InGameUIController.BrakesPressedEnabled){
			ToggleBrakes();
		}
	}
	
	public void ReverseThrottlePressed(InGameUIController sender, bool isPressed){
		// Prevents double press
		if(Controller.InGameUIController.ReversePressedEnabled){
			ToggleReverse();
		}
	}
	
	/// <summary>
	/// Runs on touchdown: starts the ground scale effect, enables brakes and reverse controls only
	/// with the gear down, hides unused flaps and gear buttons, and freezes the pitch and roll
	/// displays.
	/// </summary>
	public void GroundReached(AirplaneController airplane){
		InGameUIController ui=Controller.InGameUIController;
		
		Controller.UITransformationController.StartScaleEffectBehaviour(Controller.LandingCoordinator.GetConfigFromUIScaleEventSet(UIScaleEventSet.GroundReached));
		
		if(Controller.AirplaneController.IsGearDown){		
			// Brakes and reverse are shown with the gear down but made usable only when the gear
			// has not failed and the terrain is not water.
			bool brakesNReverseEnabled=(!Controller.AirplaneController.GearFailure.enabled 
				&& !Controller.AirstripController.TerrainType.Equals(TerrainTypeSet.Water));
				
			ui.ToggleBrakesNReverseUI(true,brakesNReverseEnabled);
		}
		
		// Hide flaps button if not activated by player
		if(!Controller.AirplaneController.FlapsEnabled){			
			ui.ToggleFlapsButton(false,true);
			ui.ToggleFlapsTweenPosition(false);
		}
		
		// Hide gear button in case of not being activated by player
		if(!Controller.AirplaneController.GearEnabled){			
			ui.ToggleGearButton(false,true);
			ui.ToggleGearTweenPosition(false);
		}
		
		// Prevents Pitch GUI movement. Realocate it to NEUTRAL position
		if(!pitchFailureEnabled){
			ui.UpdatePitchDisplay(Controller.AirplaneController);
		}
		if(!rollFailureEnabled){
			ui.UpdateRollDisplay(Controller.AirplaneController);
		}
		// Marking both failures as enabled stops Update from refreshing the pitch and roll
		// displays after this last neutral update, and keeps UpdateFailures from scheduling them
		// later.
		rollFailureEnabled=true;
		pitchFailureEnabled=true;
		ui.TogglePitchNRollGUI(false,false);
		
		// Disable throttle slider based on current state. Water terrain is exception
		ui.DisableThrottleSlider(Controller.AirplaneController);
		
		// In case which gear is broken or terrain type is water
		bool isGearBrokenOrWater=(Controller.AirplaneController.GearFailure.enabled || Controller.AirstripController.TerrainType.Equals(TerrainTypeSet.Water));
		// With broken gear or water the emergency take-off order appears unless reverse is already
		// held; otherwise the use-reverse order appears only if neither reverse nor brakes is
		// held.
		if((isGearBrokenOrWater && !ui.IsReverseButtonPressed) || (!isGearBrokenOrWater && !ui.IsReverseButtonPressed && !ui.IsBrakesButtonPressed)){
			InGameMessageSet orderToDraw=isGearBrokenOrWater ? InGameMessageSet.OrderEmergencyTakeOff : InGameMessageSet.OrderUseReverseToStop;
			
			ui.ShowOrder(Controller.InGameMessageAudioSource,orderToDraw);
		}
		
		// Back Pressure activated
		if(!isGearBrokenOrWater && ui.IsBrakesButtonPressed && ui.BrakesPressedEnabled){
			ToggleBrakes(); // Indeed brakes state gets off
		}
		
		// Reverse Thrust activated
		if(ui.IsReverseButtonPressed && ui.ReversePressedEnabled){
			ToggleReverse();
		}
		
		PlayLandingSample(airplane);
	}
	
	/// <summary>
	/// Path-following orders are removed once the pre-landing behaviour starts.
	/// </summary>
	private void PreLandingBehaviourStarted(AirplaneController airplaneController){
		Controller.InGameUIController.DespawnSpecificOrder(InGameMessageSet.OrderFollowFlightPath);
		Controller.InGameUIController.DespawnSpecificOrder(InGameMessageSet.OrderReturnToFlightPath);
	}
	
	/// <summary>
	/// Flips the brake state; currentState is the state before the flip, so true means the brakes
	/// are being released.
	/// </summary>
	private void ToggleBrakes(){
		Controller.InGameUIController.ToggleBrakesSprite();
		bool currentState=Controller.AirplaneController.BrakesEnabled;
		Controller.AirplaneController.BrakesEnabled=!currentState;
				
		bool isGearBrokenOrWater=(Controller.AirplaneController.GearFailure.enabled || Controller.AirstripController.TerrainType.Equals(TerrainTypeSet.Water));
		InGameMessageSet orderToDraw=isGearBrokenOrWater ? InGameMessageSet.OrderEmergencyTakeOff : InGameMessageSet.OrderUseReverseToStop;
	
		float slowingFactor=1;
		if(currentState){ 
			// Releasing the brakes on normal ground with no reverse and an unfinished mission puts
			// the stop order back and restarts the brakes reminder flash.
			if(!isGearBrokenOrWater && !Controller.AirplaneController.ReverseThrottleEnabled && !Controller.GameOverCoordinator.IsMissionCompleted){ 
				Controller.InGameUIController.ShowOrder(Controller.InGameMessageAudioSource,orderToDraw);
			}
			
			Controller.InGameUIController.BrakesFlash.StartBehaviour();
		}
		else{
			// Engaging brakes while reverse is already on removes the stop order and lowers the
			// landing slowing factor to 0.8; in every other case the factor is reset to 1.
			if(!isGearBrokenOrWater && Controller.AirplaneController.ReverseThrottleEnabled){
				// Brakes orders were already shown, hide them
				Controller.InGameUIController.DespawnSpecificOrder(orderToDraw);
				slowingFactor=0.8f;
			}
			
			Controller.InGameUIController.BrakesFlash.StopBehaviour();
		}
		
		Controller.AirplaneController.LandingSlowFactorBrakesNReverse=slowingFactor;	
	}
	
	/// <summary>
	/// Flips the reverse state with the same before-flip convention as ToggleBrakes; both write the
	/// shared slowing factor, so the last call decides its value.
	/// </summary>
	private void ToggleReverse(){
		Controller.InGameUIController.ToggleReverseSprite();
		bool currentState=Controller.AirplaneController.ReverseThrottleEnabled;
		Controller.AirplaneController.ReverseThrottleEnabled=!currentState;
		
		bool isGearBrokenOrWater=(Controller.AirplaneController.GearFailure.enabled || 
			Controller.AirstripController.TerrainType.Equals(TerrainTypeSet.Water));
		InGameMessageSet orderToDraw=isGearBrokenOrWater ? InGameMessageSet.OrderEmergencyTakeOff : InGameMessageSet.OrderUseReverseToStop;
		
		float slowingFactor=1;
		if(currentState){ // Turning it OFF
			// The order returns when reverse is released with broken gear or on water, or on
			// normal ground without brakes, unless the mission is already completed.
			if(isGearBrokenOrWater || (!isGearBrokenOrWater && !Controller.AirplaneController.BrakesEnabled)){ // Hidden
				// If user is landing, or the mission is completed or the user has failed after landing
				if(!Controller.GameOverCoordinator.IsMissionCompleted){
					Controller.InGameUIController.ShowOrder(Controller.InGameMessageAudioSource,orderToDraw);
				}
			}
			Controller.InGameUIController.ReverseFlash.StartBehaviour();
		}
		else{
			// Engaging reverse removes the current order with broken gear or water, or when brakes
			// are already on; the 0.8 slowing factor applies only when both brakes and reverse are
			// on over normal ground.
			bool isOnlyBrakesOrderActivated=(!isGearBrokenOrWater && Controller.AirplaneController.BrakesEnabled);
			
			if(isGearBrokenOrWater || isOnlyBrakesOrderActivated){ // Shown
				Controller.InGameUIController.DespawnSpecificOrder(orderToDraw);
			}
			if(isOnlyBrakesOrderActivated){
				slowingFactor=0.8f;
			}
			
			Controller.InGameUIController.ReverseFlash.StopBehaviour();
		}
		
		Controller.AirplaneController.LandingSlowFactorBrakesNReverse=slowingFactor;
	}
	
	/// <summary>
	/// The autopilot handler is removed before being re-added on pause, so it is attached at most
	/// once from here and detached on resume.
	/// </summary>
	public void PauseButtonToggled(InGameUIController sender){
		bool paused=!Controller.Pause;
		PauseGame(paused);
		Controller.InGameUIController.AutopilotToggle.ButtonToggled-=AutopilotButtonToggled;
		
		if(paused){
			Controller.InGameUIController.AutopilotToggle.ButtonToggled+=AutopilotButtonToggled;
			Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.FlyPauseView);
		}
		
		// The menu select sound plays when pausing and the back sound when resuming.
		AudioSampleSet sampleToPlay=paused ? AudioSampleSet.MainMenuSelect : AudioSampleSet.MainMenuBack;
		AudioController.MainController.PlayAudioSample(sampleToPlay,Controller.UIAudioSource);
	}
	
	private void AutopilotButtonToggled(bool on){
		AnalyticsMinorSceneryEventSet analyticsEvent=on ? AnalyticsMinorSceneryEventSet.FlyPauseAutopilotOn : AnalyticsMinorSceneryEventSet.FlyPauseAutopilotOff;
		Controller.NotifyMissionAnalytics(analyticsEvent);
	}
	
	/// <summary>
	/// Switches the camera UI for the chosen view and reports that view to analytics.
	/// </summary>
	public void CameraButtonPressed(InGameUIController sender, InGameViewSet view){
		Controller.InGameUIController.SwitchCameraUI(Controller.AirplaneController,view,Controller.AirstripController);
		Controller.NotifyViewAnalytics(view);
	}
	
	/// <summary>
	/// Sets the loader's ads-disabled flag before restarting the mission.
	/// </summary>
	public void OnRetryButtonPressed(InGameUIController sender){
		GameplayLoader.MainLoader.AdsDisabled=true;
		Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.FlyPauseRestart);
		Controller.RestartGame();
	}
	
	/// <summary>
	/// Opens the calibration overlay and starts its behaviour; both calibration handlers below
	/// close it the same way, with only the back button playing a sound.
	/// </summary>
	public void CalibrationButtonPressed(InGameUIController sender){
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect,Controller.UIAudioSource);
		Controller.InGameUIController.InputCalibrationRoot.SetActive(true);
		Controller.InputCalibrationController.StartBehaviour();
	}
	
	public void InputCalibrationUIButtonPressed(InputCalibrationUIController sender, float accelerationYZero){
		Controller.InGameUIController.InputCalibrationRoot.SetActive(false);
		Controller.InputCalibrationController.StopBehaviour();
	}
	
	public void CalibrationBackButtonPressed(InputCalibrationUIController sender){
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuBack,Controller.UIAudioSource);
		
		Controller.InGameUIController.InputCalibrationRoot.SetActive(false);
		Controller.InputCalibrationController.StopBehaviour();
	}
	
	/// <summary>
	/// Stops gameplay, clears the pause flag, resets the selected mission's status and stops all
	/// samples before loading the debriefing scene.
	/// </summary>
	public void ExitButtonPressed(InGameUIController sender){
		GameplayLoader.MainLoader.AdsDisabled=true;
		Controller.StopGameplayBehaviour();
		
		Controller.Pause=false;
		MissionBuildingController.MainController.MissionSelected.Status=MissionStatusSet.None;
		Controller.StopAllInGameSamples();
		Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.FlyPauseExit);
		
		// Return to the debriefing
		SceneManager.LoadScene(GameConstants.MainConstants.DebriefingSceneName);
	}
	
	private void EndListeningToInGameUIEvents(){
		Controller.InGameUIController.ThrottleSliderDidUpdate-=ThrottleValueChanged;
		Controller.InGameUIController.FlapsButtonDidToggle-=FlapsToggled;
		Controller.InGameUIController.GearButtonDidToggle-=GearToggled;
		Controller.InGameUIController.BrakesButtonDidPress-=BrakesPressed;
		Controller.InGameUIController.ReverseThrottleButtonDidPress-=ReverseThrottlePressed;
		Controller.InGameUIController.PauseButtonDidToggle-=PauseButtonToggled;
		Controller.InGameUIController.CameraButtonDidPress-=CameraButtonPressed;
		Controller.InGameUIController.RetryButtonDidPress-=OnRetryButtonPressed;
		Controller.InGameUIController.ExitButtonDidPress-=ExitButtonPressed;
		Controller.InGameUIController.CalibrationButtonDidPress-=CalibrationButtonPressed;
		
		Controller.InputCalibrationController.BackButtonPressed-=CalibrationBackButtonPressed;
		Controller.InputCalibrationController.InputCalibrationButtonDidClick-=InputCalibrationUIButtonPressed;
	
		Controller.AirplaneController.GroundDidReach-=GroundReached;
		Controller.AirplaneController.AirplaneHit-=AirplaneHit;
		Controller.AirplaneController.PreLandingBehaviourStarted-=PreLandingBehaviourStarted;
	}
	
	/// <summary>
	/// Public entry points with no use in the shown code besides sending calibration analytics
	/// events.
	/// </summary>
	public void OnInGameCalibrateSaveButtonClicked(){
		Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.FlyPauseCalibrateSave);
	}
	public void OnInGameCalibrateExitButtonClicked(){
		Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.FlyPauseCalibrateExit);
	}
	#endregion
	
	#region Android Events
	/// <summary>
	/// Only the back-key event is attached here; the alert-button handler is attached per dialog in
	/// PromptApplicationExit.
	/// </summary>
	private void BeginListeningToAndroidNativeEvents(){
		NativeToolkitManager.SharedManager.KeyBackPressed+=AndroidKeyBackPressed;
	}
	
	/// <summary>
	/// Pauses the game if needed and opens the quit dialog; the isShowingAlert guard prevents a
	/// second dialog and a second alert subscription while one is open.
	/// </summary>
	public void AndroidKeyBackPressed(){
		if(isShowingAlert){
			return;	
		}
		
		if(!Controller.Pause){
			PauseGame(true);
		}
		
		isShowingAlert=true;
		PromptApplicationExit();
	}
	
	/// <summary>
	/// The alert-button handler is attached just before showing the dialog and removed in
	/// AndroidAlertButtonPressed after any button is clicked.
	/// </summary>
	private void PromptApplicationExit(){
		NativeToolkitManager.SharedManager.AlertButtonClicked+=AndroidAlertButtonPressed;
		
		NativeToolkitManager.SharedManager.ShowQuestionAlertView(LocalizationUtilities.GetLocalizedString("MainMenuTitle1"),
			LocalizationUtilities.GetLocalizedString("AndroidQuitGame"),
			LocalizationUtilities.GetLocalizedString("AndroidYes"),
			LocalizationUtilities.GetLocalizedString("AndroidBack")
		);
	}
	
	private void AndroidAlertButtonPressed(string buttonIndex){
		// Button index "1" quits the application; any other index closes the dialog and leaves the
		// game paused.
		if(buttonIndex=="1"){
			Application.Quit();	
		}
		
		NativeToolkitManager.SharedManager.AlertButtonClicked-=AndroidAlertButtonPressed;
		isShowingAlert=false;
	}
	
	/// <summary>
	/// Skipped when the native manager has not been created, so teardown never creates it just to
	/// unsubscribe.
	/// </summary>
	private void EndListeningToAndroidNativeEvents(){
		if(!NativeToolkitManager.SharedManagerCreated){
			return;
		}
		
		NativeToolkitManager.SharedManager.KeyBackPressed-=AndroidKeyBackPressed;
	}
	#endregion
}
