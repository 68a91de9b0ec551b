/*
 * Each fixed step of a running flight measures how far along the glidepath the airplane is and
 * fires the flaps and gear prompts once each. When the navigator has no current path point, the
 * pre-landing phase starts once and is then updated on every step. Damage changes arrive through
 * the airplane's event, which is subscribed at gameplay start and removed at gameplay end.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Leads the approach: orders to follow the flight path (and to return to it while under fire),
/// the flaps and then the gear made ready at their shares of the path, and past the path's last
/// point the pre-landing phase that settles the airplane onto the runway.
/// </summary>
public class LandingCoordinator : GameplayComponent
{
    [SerializeField]
    private List<UIScaleEventConfigs> uiScaleEventConfigs = new List<UIScaleEventConfigs>();
    [SerializeField]
    private float flapsReadyDistance = 0.4f;
    [SerializeField]
    private float gearReadyDistance = 0.6f;

    /// <summary>
    /// Latches that make each prompt fire only once per flight; they are cleared at gameplay start
    /// so the next flight shows the prompts again.
    /// </summary>
    private bool flapsReady;
    private bool gearReady;

    public UIScaleEventConfigs GetConfigFromUIScaleEventSet(UIScaleEventSet eventSet)
    {
        // Find returns the first config whose event set matches, or null when none does.
        return this.uiScaleEventConfigs.Find(configs => configs.eventSet == eventSet);
    }

    public override void OnGameplayStarted()
    {
        base.OnGameplayStarted();

        this.flapsReady = false;
        this.gearReady = false;
        // This is paired with the removal in OnGameplayEnded. Without that removal, handlers would
        // pile up over repeated flights and each order would be shown several times.
        this.Controller.AirplaneController.TakingDamageChanged += AirplaneTakingDamageChanged;
        this.Controller.InGameUIController.ShowOrder(this.Controller.InGameMessageAudioSource, InGameMessageSet.OrderFollowFlightPath);
    }

    public override void OnGameplayEnded()
    {
        base.OnGameplayEnded();

        this.Controller.AirplaneController.TakingDamageChanged -= AirplaneTakingDamageChanged;
    }

    public void FixedUpdate()
    {
        if (!IsGameplayStarted || IsGameplayPaused || IsEndGamePhase)
        {
            return;
        }

        AirplaneController airplane = this.Controller.AirplaneController;
        GameObject pathPoint = airplane.GlidepathNavigator.CurrentPathPoint;
        if (pathPoint == null)
        {
            if (!airplane.PreLandingPhaseStarted)
            {
                airplane.ApplyPreLandingBehaviour();
            }
        }
        else
        {
            // A factor of the path travelled. With the defaults 0.4 and 0.6, a factor of 0.5 makes
            // the flaps ready but not yet the gear.
            float traveled = this.Controller.GlidepathController.GetLinearTraveledDistanceFactor(airplane.CameraParentInternal.position, pathPoint);
            if (!this.flapsReady && traveled >= this.flapsReadyDistance)
            {
                this.flapsReady = true;
                this.Controller.InGameUICoordinator.ActivateFlapsReady();
            }
            if (!this.gearReady && traveled >= this.gearReadyDistance)
            {
                this.gearReady = true;
                this.Controller.InGameUICoordinator.ActivateGearReady();
            }
        }

        // Runs on every step that passes the guard above, whether or not a path point remains.
        airplane.UpdatePreLandingBehaviour();
    }

    private void AirplaneTakingDamageChanged(AirplaneController airplane)
    {
        if (airplane.TakingDamage)
        {
            this.Controller.InGameUIController.ShowOrder(this.Controller.InGameMessageAudioSource, InGameMessageSet.OrderReturnToFlightPath);
        }
        else
        {
            this.Controller.InGameUIController.DespawnSpecificOrder(InGameMessageSet.OrderReturnToFlightPath);
        }
    }
}
