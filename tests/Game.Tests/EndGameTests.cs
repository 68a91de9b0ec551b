using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EndGameTests : GameTest
    {
        static readonly Vector3 Level = new Vector3(0f, -0.707f, -0.707f);

        static AirplaneController Airplane
        {
            get { return Find<AirplaneController>(); }
        }

        static void Fly(string city)
        {
            MissionBuildingController.MainController.MissionSelected = GameConstants.MainConstants
                .GetMissionPackConfigsSet(MissionPackSet.Afghanistan).missions.First(m => m.DepartureCityName == city).Copy();
            Load("Gameplay");
            Program.Tap("BriefingController.OnPlayButtonClicked", null);
        }

        // The UIAction of the button object of that name.
        static UIAction Button(string name)
        {
            return EngineHost.SceneObjects().First(o => o.name == name && o.GetComponent<UIAction>() != null).GetComponent<UIAction>();
        }

        static string Label(string name)
        {
            GameObject label = EngineHost.SceneObjects().FirstOrDefault(o => o.name == name && o.activeInHierarchy);
            return label == null ? null : label.GetComponent<UILabel>().text;
        }

        [Fact]
        public void TheReplayButtonFliesTheRecordedFlightAgainAndItsViewSharesTheVideo()
        {
            // Some tilts, the flaps button and the gear button, recorded as the flight goes.
            Fly("CityKabul");
            Vector3 start = Airplane.transform.position;
            EngineHost.SetAcceleration(new Vector3(0.1f, -0.707f, -0.707f));
            Seconds(2f);
            EngineHost.SetAcceleration(new Vector3(-0.1f, -0.68f, -0.73f));
            Seconds(2f);
            Vector3 turned = Airplane.transform.position;
            EngineHost.SetAcceleration(Level);
            Seconds(14f);
            Button("flapsButton").OnClick();
            Seconds(10f);
            Button("gearButton").OnClick();
            Seconds(50f);
            Vector3 landed = Airplane.transform.position;
            Assert.NotNull(Label("scorePointsLabel"));

            // The player's tilt is not the recorded one.
            EngineHost.SetAcceleration(new Vector3(-0.5f, 0f, -1f));
            Button("replayButtonComplete").OnClick();
            Assert.Equal(start, Airplane.transform.position);
            Assert.Null(Label("scorePointsLabel"));
            Seconds(4f);
            Assert.Equal(turned, Airplane.transform.position);
            Seconds(74f);
            Assert.True(Airplane.FlapsEnabled && Airplane.IsGearDown);
            Assert.True(Vector3.Distance(landed, Airplane.transform.position) < 1f);
            Assert.NotNull(Label("scorePointsLabel"));

            Assert.Equal(1, Logged("Video sharing: view shown"));
            KamcordAdaptor.SharedAdaptor.ReportShare("video1", "Facebook", true);
            Assert.Equal(1, Logged("ResultsSuccessReplayShareFacebook"));
        }
    }
}
