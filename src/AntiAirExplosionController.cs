/*
 * Plays an anti-air explosion on the serialized airplane when it warns of structural damage.
 * OnEnable subscribes and OnDisable unsubscribes. Each warning cancels any pending explosion and
 * reschedules it, so only the latest warning plays.
 */
using UnityEngine;

public class AntiAirExplosionController : MonoBehaviour 
{	
	[SerializeField]
	private AirplaneController airplaneController;
	public AirplaneController AirplaneController
	{
		get { return airplaneController; }
	}
	#region Members
	private InGameUICoordinator inGameUICoordinator;
	#endregion

	#region Unity Methods
	public void OnEnable()
	{
		// Subscribed while enabled; OnDisable removes it.
		this.AirplaneController.WillTakeStructuralDamage += AirplaneWillTakeStructuralDamage;
	}

	public void OnDisable()
	{
		this.AirplaneController.WillTakeStructuralDamage -= AirplaneWillTakeStructuralDamage;
	}


	private void AirplaneWillTakeStructuralDamage(AirplaneController airplane, float delay)
	{
		numberOfExplosions = 1;
		numberOfExplosionsPlayed = 0;

		// The explosion fires at 80% of the warning delay: a 2 s warning fires it after 1.6 s.
		explosionDelay = delay * 0.8f;
		CancelInvoke("PlayExplosion");
		Invoke("PlayExplosion", explosionDelay);
	}

	private float explosionDelay;
	private int numberOfExplosions;
	private int numberOfExplosionsPlayed;


	private void PlayExplosion()
	{
		if(AirplaneController == null) return;

		AirplaneController.PlayExplosion(AudioSampleSet.AntiAirExplosion, 10);

		numberOfExplosionsPlayed ++;
		// It repeats at the same delay until the count set by the warning is reached; with a count
		// of 1 it plays once.
		if(numberOfExplosionsPlayed < numberOfExplosions)
		{
			Invoke("PlayExplosion", explosionDelay);
		}
	}

	#endregion
}
