using System.Linq;
using Example;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Tests that fly a mission of the gameplay scene.
    /// </summary>
    public abstract class FlightTest : GameTest
    {
        // The device held at the neutral pitch angle, level.
        protected static readonly Vector3 Level = new Vector3(0f, -0.707f, -0.707f);

        protected static AirplaneController Airplane
        {
            get { return Find<AirplaneController>(); }
        }

        // Selects the pack's mission from that city, loads the gameplay scene for it and taps Play.
        protected static void Fly(string city)
        {
            MissionBuildingController.MainController.MissionSelected = GameConstants.MainConstants
                .GetMissionPackConfigsSet(MissionPackSet.Afghanistan).missions.First(m => m.DepartureCityName == city).Copy();
            Load("Gameplay");
            Program.Tap("BriefingController.OnPlayButtonClicked", null);
        }

        // The text of the active label object of that name; null when none shows.
        protected static string Label(string name)
        {
            GameObject label = EngineHost.SceneObjects().FirstOrDefault(o => o.name == name && o.activeInHierarchy);
            return label == null ? null : label.GetComponent<UILabel>().text;
        }
    }
}
