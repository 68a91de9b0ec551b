/*
 * Shows anti-air tracer fire at the serialized airplane while the airplane reports taking damage.
 * When damage starts, one listed particle system is picked at random, aimed and started, and the
 * machine-gun sample plays on the airplane's anti-air audio source. When damage stops, that
 * system's emission drops to zero and the sound stops. Each frame, Update re-aims the active
 * system and scales its emission rate by the airplane's InterpolationFactor.
 */
using UnityEngine;
using System.Collections.Generic;

public class AntiAirTracerController : MonoBehaviour 
{	
	#region Members

	[SerializeField]
	private AirplaneController airplaneController;
	public AirplaneController AirplaneController
	{
		get { return airplaneController; }
	}

	[SerializeField]
	private List<ParticleSystem> particleSystems;

	private ParticleSystem emittingParticleSystem;

	private Vector3 maxAccuracyPos;
	private Vector3 minAccuracyPos;
	private float minEmissionRate = 3;
	private float maxEmissionRate = 10;

	#endregion

	#region Unity Methods
	public void OnEnable()
	{
		this.AirplaneController.TakingDamageChanged += AirplaneTakingDamageChanged;;
	}

	private void AirplaneTakingDamageChanged(AirplaneController airplane)
	{
		// Stop previously emitting particle system
		if(DidStopParticleEmission(airplane.TakingDamage))
		{
			return;
		}

		StartParticleEmission();
	}

	/// <summary>
	/// Returns true whenever damage has stopped, even if no system was emitting, so the caller
	/// never starts emission in that case.
	/// </summary>
	private bool DidStopParticleEmission(bool airplaneTakingDamage)
	{
		bool didStop = !airplaneTakingDamage;


		if(didStop && emittingParticleSystem != null)
		{
			ParticleSystem.EmissionModule emission = emittingParticleSystem.emission;
			emission.rate = 0;

			emittingParticleSystem = null;

			AudioController.MainController.StopAudioSource(AirplaneController.AntiAirAudioSource);
			AirplaneController.AntiAirAudioSource.clip = null;
		}

		return didStop;
	}

	private void StartParticleEmission()
	{
		// Random.Range with integer bounds excludes the maximum, so every element of the list can
		// be picked.
		int randomIndex = Random.Range(0, particleSystems.Count);
		emittingParticleSystem = particleSystems[randomIndex];
		UpdateEmittingParticleSystem();
		emittingParticleSystem.Play();

		AudioController.MainController.PlayAudioSample(AudioSampleSet.AntiAirMachineGun, AirplaneController.AntiAirAudioSource, true);
	}

	private void UpdateEmittingParticleSystem()
	{
		if(AirplaneController == null || emittingParticleSystem == null)
		{
			return;
		}

		float interpolationFactor = AirplaneController.InterpolationFactor;

		// At a factor of 0 or below nothing is updated, so the system keeps its previous aim and
		// rate.
		if(interpolationFactor > 0)
		{
			maxAccuracyPos = airplaneController.transform.position + airplaneController.transform.forward * 5;
			minAccuracyPos = airplaneController.transform.position + airplaneController.transform.forward * 20 + airplaneController.transform.up * 5;

			// A factor of 1 aims 5 units ahead of the plane and a factor of 0 aims 20 ahead and 5
			// up. At 0.5 the aim point lies midway and the emission rate is 6.5, halfway between 3
			// and 10.
			Vector3 pos = Vector3.Lerp(minAccuracyPos, maxAccuracyPos, interpolationFactor);

			emittingParticleSystem.transform.LookAt(pos);

			float emissionRate = Mathf.Lerp(minEmissionRate, maxEmissionRate, interpolationFactor);
			ParticleSystem.EmissionModule emission = emittingParticleSystem.emission;
			emission.rate = emissionRate;
		}
	}

	public void OnDisable()
	{
		if(AirplaneController != null)
		{
			this.AirplaneController.TakingDamageChanged -= AirplaneTakingDamageChanged;
		}
	}

	public void Update()
	{
		UpdateEmittingParticleSystem();
	}

	#endregion
}
