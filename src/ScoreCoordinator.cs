/*
 * Scores a landing when the airplane reaches the ground. OnGameplayStarted resets every score
 * field and subscribes to GroundDidReach; the handler turns the airplane's roll, pitch and speed
 * into error points and either fails the landing with a cause or computes ScorePoints, then raises
 * ScoreCalculated. Stars grades ScorePoints against the maximum attainable score for the selected
 * difficulty.
 */
using System;

using UnityEngine;

public class ScoreCoordinator : GameplayComponent {
    public event Action<ScoreCoordinator, MissionFailedCauseSet> LandingDidFail;
    public event Action<ScoreCoordinator, MissionFailedCauseSet> FlightDidFail;
    public event Action<ScoreCoordinator, bool> ScoreCalculated;

    public int RollTotalPoints {
      get { return 1000; }
    }

    public int PitchTotalPoints {
      get { return 1000; }
    }

    public int SpeedTotalPoints {
      get { return 500; }
    }

    public int ScoreTotalBasePoints {
      get { return RollTotalPoints + PitchTotalPoints + SpeedTotalPoints; }
    }

    /// <summary>
    /// Percentage of life lost, e.g. 70 life left gives 30.
    /// </summary>
    public int Damage {
      get { return (100 - Controller.AirplaneController.LifePercentage); }
    }

    /// <summary>
    /// Extra points awarded at full life, by difficulty; any other difficulty gives 0.
    /// </summary>
    public int DamageTotalPoints {
      get {
        MissionConfigs missionConfigs = MissionBuildingController.MainController.MissionSelected;
        if (missionConfigs.DifficultyLevelSet.Equals(DifficultyLevelSet.Easy)) {
          return 1000;
        } else if (missionConfigs.DifficultyLevelSet.Equals(DifficultyLevelSet.Normal)) {
          return 1500;
        } else if (missionConfigs.DifficultyLevelSet.Equals(DifficultyLevelSet.Hard)) {
          return 2000;
        } else {
          return 0;
        }
      }
    }

    public int SpeedErrorPoints { get; set; }

    public int SpeedBasePoints { get { return 50; } }

    public int RollErrorPoints { get; set; }

    public int RollBasePoints { get { return 100; } }

    public int PitchErrorPoints { get; set; }

    public int PitchBasePoints { get { return 100; } }

    public int ScorePoints { get; set; }

    /// <summary>
    /// Thresholds are fractions of the 2500 base points plus difficulty points; on Normal the limit
    /// is 4000, so 3800 or more gives 3 stars, 3200 gives 2 and 2400 gives 1.
    /// </summary>
    public int Stars {
      get {
        int scoreStarLimit = ScoreTotalBasePoints + DamageTotalPoints;
        if (ScorePoints >= scoreStarLimit * 0.95f) {
          return 3;
        } else if (ScorePoints >= scoreStarLimit * 0.8f) {
          return 2;
        } else if (ScorePoints >= scoreStarLimit * 0.6f) {
          return 1;
        } else {
          return 0;
        }
      }
    }

    public int RollDelta { get; set; }

    public int RollAngleImpact { get; set; }

    public int PitchDelta { get; set; }

    public int PitchAngleImpact { get; set; }

    public int SpeedDelta { get; set; }

    public int SpeedValueImpact { get; set; }

    public override void OnGameplayStarted() {
      base.OnGameplayStarted();

      BeginListeningToGameplayEvents();

      ResetScore();
    }

    public override void OnGameplayEnded() {
      base.OnGameplayEnded();

      EndListeningToGameplayEvents();
    }

    void ResetScore() {
      ScorePoints = 0;
      SpeedErrorPoints = 0;
      RollErrorPoints = 0;
      PitchErrorPoints = 0;
      RollAngleImpact = 0;
      PitchAngleImpact = 0;
      SpeedValueImpact = 0;
      SpeedDelta = 0;
      RollDelta = 0;
      PitchDelta = 0;
    }

    void CalculateScorePoints() {
      // Each unit of roll or pitch costs 100 points, so a magnitude of 11 gives 1100, exceeds the
      // 1000 limit and fails the landing.
      RollDelta = Controller.AirplaneController.RollValue;
      RollAngleImpact = Mathf.Abs(Controller.AirplaneController.RollValue);
      RollErrorPoints = RollAngleImpact * RollBasePoints;

      PitchDelta = Controller.AirplaneController.PitchValue;
      PitchAngleImpact = Mathf.Abs(Controller.AirplaneController.PitchValue);
      PitchErrorPoints = PitchAngleImpact * PitchBasePoints;

      SpeedDelta = Mathf.RoundToInt(Controller.AirplaneController.LandingSpeed - Controller.AirplaneController.SpeedInKmH);
      SpeedValueImpact = Mathf.Abs(SpeedDelta);
      // Integer division: every full 5 km/h of deviation costs 50 points, e.g. a delta of -12
      // gives 2 steps and 100 points.
      int speedMultiplier = SpeedValueImpact / 5;
      SpeedErrorPoints = speedMultiplier * SpeedBasePoints;

      // Speed fails only when the airplane is faster than LandingSpeed (negative delta) and above
      // 500 points, i.e. at least 55 km/h too fast; landing too slow only lowers the score.
      if (RollErrorPoints > RollTotalPoints || PitchErrorPoints > PitchTotalPoints
          || (SpeedDelta < 0 && SpeedErrorPoints > SpeedTotalPoints)) {
        bool cause_roll = RollErrorPoints > RollTotalPoints;
        bool cause_pitch = PitchErrorPoints > PitchTotalPoints;
        bool cause_speed = SpeedErrorPoints > SpeedTotalPoints && SpeedDelta < 0;
        // Roll takes priority over pitch, and pitch over speed, when choosing the cause.
        MissionFailedCauseSet failCauseSet = cause_roll ?
          MissionFailedCauseSet.ErrorCause7 : (cause_pitch ? MissionFailedCauseSet.ErrorCause6
                                               : (cause_speed ? MissionFailedCauseSet.ErrorCause4 : MissionFailedCauseSet.ErrorCause10));
        ScorePoints = 0;
        EventUtilities.NotifyAction<ScoreCoordinator, MissionFailedCauseSet>(LandingDidFail, this, failCauseSet);
      } else {
        // E.g. Easy, 80 life, roll 2, pitch 1, speed delta 7: 2500 + 800 - (200 + 100 + 50) =
        // 2950.
        ScorePoints = ScoreTotalBasePoints + (int)((Controller.AirplaneController.LifePercentage / 100f) * DamageTotalPoints) 
                       - ((RollErrorPoints + PitchErrorPoints + SpeedErrorPoints));
      }
    }

    void BeginListeningToGameplayEvents() {
      Controller.AirplaneController.GroundDidReach += OnAirplaneGrounded;
    }

    public void OnAirplaneGrounded(AirplaneController airplane) {
      CalculateScorePoints();

      // flightError considers only roll and pitch, so a speed-only failure reports false here
      // while LandingDidFail has already fired.
      bool flightError = RollErrorPoints > RollTotalPoints || PitchErrorPoints > PitchTotalPoints;
      EventUtilities.NotifyAction<ScoreCoordinator, bool>(ScoreCalculated, this, flightError);
    }

    void EndListeningToGameplayEvents() {
      Controller.AirplaneController.GroundDidReach -= OnAirplaneGrounded;
    }
  }
