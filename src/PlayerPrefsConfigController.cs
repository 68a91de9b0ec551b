/*
 * Holds the in-game simulation settings (mode, aircraft, weather, failure toggles, start pose and
 * rain) as plain read-write properties on one persistent component. The shared instance is created
 * on first access to MainController by instantiating a prefab from Resources. Awake keeps its
 * GameObject alive across scene loads, so settings chosen in one scene are still there in the
 * next.
 */
using UnityEngine;
public class PlayerPrefsConfigController : MonoBehaviour
{

    #region Settings

    #region Simulation

    // default one for standard simulation, flight school for training mode
    [SerializeField]
    string simulationMode;
    public string SimulationMode
    {
        get { return simulationMode; }
        set { simulationMode = value; }
    }
    [SerializeField]
    string aircraftModel;
    public string AircraftModel
    {
        get { return aircraftModel; }
        set { aircraftModel = value; }
    }

    [SerializeField]
    WeatherConfiguration weaterCondition;
    public WeatherConfiguration WeaterCondition
    {
        get { return weaterCondition; }
        set { weaterCondition = value; }
    }

    [SerializeField]
    bool engineFailure;
    public bool EngineFailure
    {
        get { return engineFailure; }
        set { engineFailure = value; }
    }

    [SerializeField]
    bool gearFailure;
    public bool GearFailure
    {
        get { return gearFailure; }
        set { gearFailure = value; }
    }

    [SerializeField]
    Vector3 aircraftStartPosition;
    public Vector3 AircraftStartPosition
    {
        get { return aircraftStartPosition; }
        set { aircraftStartPosition = value; }
    }

    [SerializeField]
    Vector3 aircraftStartRotations;
    public Vector3 AircraftStartRotations
    {
        get { return aircraftStartRotations; }
        set { aircraftStartRotations = value; }
    }

    #endregion

    #region environment

    [SerializeField]
    bool rain;
    public bool Rain
    {
        get { return rain; }
        set { rain = value; }
    }

    #endregion

    #endregion

    #region Singleton

    /// <summary>
    /// Unity's overloaded null check also treats a destroyed instance as null, so a destroyed
    /// controller is replaced by a fresh prefab copy holding the prefab's default values.
    /// </summary>
    static PlayerPrefsConfigController mainController = null;
    public static PlayerPrefsConfigController MainController
    {
        get
        {
            if (mainController == null)
            {
                GameObject prefab = Resources.Load("Prefabs/Configs/InGameConfigs") as GameObject;
                GameObject instance = Instantiate(prefab, Vector3.zero, Quaternion.identity);
                mainController = instance.GetComponent<PlayerPrefsConfigController>();
            }
            return mainController;
        }
    }

    /// <summary>
    /// For an active prefab this runs inside Instantiate, before MainController stores the
    /// component, so the new object is already marked to survive scene changes.
    /// </summary>
    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    #endregion
}
