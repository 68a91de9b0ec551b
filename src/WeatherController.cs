using UnityEngine;

/// <summary>
/// The mission's weather in flight: wind that drifts the airplane, strongest inside the weather's
/// wind zone; bouts of turbulence that shake it; and, as the weather gets bad, rain around the
/// camera, lightning flashes and no sun shadow.
/// </summary>
public class WeatherController : MonoBehaviour
{
    [SerializeField]
    private SkydomeController skydomeController;
    [SerializeField]
    private UIFlashReminder lightingUIEffect;
    [SerializeField]
    private AudioSource windAudioSource;
    [SerializeField]
    private ParticleSystem rain;
    [SerializeField]
    private Projector shadowProjector;
    /// <summary>The heading the wind blows towards, in degrees.</summary>
    [SerializeField]
    private float windHeading = 90f;
    /// <summary>The wind, in m/s, from which the weather counts as fully bad.</summary>
    [SerializeField]
    private float stormWindMagnitude = 12f;
    [SerializeField]
    private float outOfZoneWindFactor = 0.5f;
    [SerializeField]
    private float rainEmissionRate = 50f;
    [SerializeField]
    private float lightningChancePerSecond = 0.1f;
    [SerializeField]
    private float lightningDuration = 0.3f;

    private WeatherConfiguration weather;
    private float turbulenceElapsed;
    private float lightningElapsed = -1f;
    private bool isTurbulent;

    public SkydomeController SkydomeController
    {
        get { return this.skydomeController; }
    }

    public UIFlashReminder LightingUIEffect
    {
        get { return this.lightingUIEffect; }
    }

    public AudioSource WindAudioSource
    {
        get { return this.windAudioSource; }
    }

    /// <summary>The wind blowing on the airplane now, in m/s.</summary>
    public float WindActualIntensity { get; private set; }

    public Vector3 WindDirection
    {
        get { return Quaternion.Euler(0f, this.windHeading, 0f) * Vector3.forward; }
    }

    /// <summary>0 in calm weather, 1 in a storm.</summary>
    public float BadWeatherFactor
    {
        get { return this.weather == null ? 0f : Mathf.Clamp01(this.weather.windMagnitude / this.stormWindMagnitude); }
    }

    public void StartWeatherBehaviour()
    {
        this.weather = MissionBuildingController.MainController.MissionSelected.Weather;
        this.WindActualIntensity = 0f;
        this.isTurbulent = false;
        this.turbulenceElapsed = 0f;
        this.lightningElapsed = -1f;

        if (this.BadWeatherFactor >= 0.5f)
        {
            this.rain.Play();
        }
    }

    public void StopWeatherBehaviour()
    {
        this.rain.Stop();
        this.lightingUIEffect.StopBehaviour();
        this.WindActualIntensity = 0f;
        this.isTurbulent = false;
    }

    /// <summary>
    /// Drifts and shakes the flying airplane. Turbulence comes after each turbulenceDelay seconds
    /// for turbulenceDuration seconds, turning the heading and lifting or dropping the airplane
    /// by up to turbulenceMagnitude.
    /// </summary>
    public void UpdateWeather(AirplaneController airplane, float aircraftHeight, bool isAircraftGrounded)
    {
        if (this.weather == null)
        {
            return;
        }

        float deltaTime = Time.fixedDeltaTime;
        bool inZone = aircraftHeight >= this.weather.windZoneBottom && aircraftHeight <= this.weather.windZoneTop;
        this.WindActualIntensity = this.weather.windMagnitude * (inZone ? 1f : this.outOfZoneWindFactor);

        this.turbulenceElapsed += deltaTime;
        float cycle = this.weather.turbulenceDelay + this.weather.turbulenceDuration;
        this.isTurbulent = cycle > 0f && this.weather.turbulenceMagnitude > 0f
            && this.turbulenceElapsed % cycle >= this.weather.turbulenceDelay;

        if (isAircraftGrounded || airplane.AircraftBody.isKinematic)
        {
            return;
        }

        Vector3 drift = this.WindDirection * (this.WindActualIntensity * airplane.WindAdjustFactor);
        if (this.isTurbulent)
        {
            float bump = Mathf.Sin(this.turbulenceElapsed * 2f * Mathf.PI) * this.weather.turbulenceMagnitude;
            drift += Vector3.up * bump;
            airplane.LastRotationLocalY += Random.Range(-1f, 1f) * this.weather.turbulenceMagnitude * deltaTime;
        }
        airplane.transform.position += drift * deltaTime;
    }

    /// <summary>The rain falls around the camera, denser the faster the airplane flies.</summary>
    public void UpdateRain(Transform cameraTransform, float speedInKmH)
    {
        if (!this.rain.isPlaying)
        {
            return;
        }

        this.rain.transform.position = cameraTransform.position;
        ParticleSystem.EmissionModule emission = this.rain.emission;
        emission.rate = this.rainEmissionRate * (1f + speedInKmH / 100f);
    }

    /// <summary>In a storm, lightning now and then flashes the screen.</summary>
    public void UpdateLighting(Transform cameraTransform)
    {
        if (this.lightningElapsed >= 0f)
        {
            this.lightningElapsed += Time.deltaTime;
            if (this.lightningElapsed >= this.lightningDuration)
            {
                this.lightningElapsed = -1f;
                this.lightingUIEffect.StopBehaviour();
            }
            return;
        }

        if (this.BadWeatherFactor >= 1f && Random.value < this.lightningChancePerSecond * Time.deltaTime)
        {
            this.lightningElapsed = 0f;
            this.lightingUIEffect.StartBehaviour();
        }
    }

    /// <summary>The sun shadow stays under the airplane; in bad weather there is none.</summary>
    public void UpdateShadow(AirplaneController airplane)
    {
        this.shadowProjector.enabled = this.BadWeatherFactor < 0.5f;
        this.shadowProjector.transform.position = airplane.transform.position + Vector3.up * 10f;
    }
}
