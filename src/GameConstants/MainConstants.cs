/*
 * Holds the game's fixed data as static read-only lists set by field initializers, so no setup
 * step is needed. Missions come from the Mission helper, which gives every mission the same
 * licence, pack and failure timings, takes one of three weather presets, and lets License flag one
 * mission as the licence mission. Lookups go by enum: GetMissionPackConfigsSet scans the pack
 * list, and DamageConfigs picks among the status keys here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameConstants
{
    /// <summary>
    /// The data the game ships: mission packs and their missions, licences, ranks, board statuses,
    /// leaderboards and the localization keys of mission damage.
    /// </summary>
    public static class MainConstants
    {
        /// <summary>The data is built into the game, so it is there from the start.</summary>
        public static bool AreMainConstantsCreated
        {
            // Always true, because every list here comes from field initializers and there is no
            // creation step to wait for.
            get { return true; }
        }

        /// <summary>The device's pitch, in degrees, at which the airplane flies level: held at 45 degrees.</summary>
        public const float NeutralPitchAngleValue = 135f;

        /// <summary>After a mission the game returns to the mission board of the main menu.</summary>
        public const string DebriefingSceneName = "MainMenu";

        public const string GooglePlayGlobalLeaderboardId = "global_landings";

        /// <summary>
        /// DamageConfigs.GetRandomDamageKey returns the generic key when a mission's damage sets
        /// none of engine torque, gear or flaps. Otherwise it picks at random among whichever of
        /// the engine, gear and flaps keys apply.
        /// </summary>
        public const string StatusGenericKey = "StatusDamageGeneric";
        public const string StatusEngineKey = "StatusDamageEngine";
        public const string StatusGearKey = "StatusDamageGear";
        public const string StatusGearEngineKey = "StatusDamageGearEngine";
        public const string StatusFlapsKey = "StatusDamageFlaps";

        /// <summary>
        /// Mid grey; the three-argument Color constructor sets alpha to 1.
        /// </summary>
        public static readonly Color NoInternetLabelColor = new Color(0.5f, 0.5f, 0.5f);

        public static readonly List<LicenseSet> LicenseSorting = new List<LicenseSet> { LicenseSet.LicenseE };

        /// <summary>
        /// LicenseE's poitsToUnlock is 0, and the Mission helper gives every mission LicenseE.
        /// </summary>
        public static readonly List<LicenseConfigs> LicenseConfigs = new List<LicenseConfigs>
        {
            new LicenseConfigs { licenseSet = LicenseSet.LicenseE, licenseIconName = "LicenseIconE", iconAircraftUnlockedName = "AircraftE", letterKey = "LicenseLetterE", poitsToUnlock = 0 },
        };

        /// <summary>
        /// Entries follow the enum's order, with rankStars rising 0, 6, 15, 30, 50, 80.
        /// </summary>
        public static readonly List<RankConfigs> RankConfigs = new List<RankConfigs>
        {
            new RankConfigs { rankSet = DriverClassSet.Novice, rankStars = 0 },
            new RankConfigs { rankSet = DriverClassSet.RegionalPilot, rankStars = 6 },
            new RankConfigs { rankSet = DriverClassSet.NationalPilot, rankStars = 15 },
            new RankConfigs { rankSet = DriverClassSet.Captain, rankStars = 30 },
            new RankConfigs { rankSet = DriverClassSet.Hero, rankStars = 50 },
            new RankConfigs { rankSet = DriverClassSet.SuperHero, rankStars = 80 },
        };

        /// <summary>
        /// The single pack's name key matches packNameKey below, and its two leaderboard ids are
        /// the same string.
        /// </summary>
        public static readonly List<MissionPackGenericConfigs> MissionPackGenericConfigs = new List<MissionPackGenericConfigs>
        {
            new MissionPackGenericConfigs { missionPackSet = MissionPackSet.Afghanistan, missionPackNameKey = "PackAfghanistan", leaderboardID = "afghanistan_landings", googlePlayLeaderboardID = "afghanistan_landings", combineIntoGlobalLeaderboard = true },
        };

        /// <summary>
        /// Only OnTime, Delayed and Mayday are active. MaydayOver keeps Mayday's key and red and
        /// differs only in being inactive; Landed and Empty share one grey.
        /// </summary>
        public static readonly List<MissionStatusConfigsSet> MissionStatusConfigsSets = new List<MissionStatusConfigsSet>
        {
            Status(MissionStatusSet.OnTime, "StatusOnTime", new Color(0.2f, 0.8f, 0.2f), true),
            Status(MissionStatusSet.Delayed, "StatusDelayed", new Color(1f, 0.8f, 0.1f), true),
            Status(MissionStatusSet.Mayday, "StatusMayday", new Color(1f, 0.1f, 0.1f), true),
            Status(MissionStatusSet.MaydayOver, "StatusMayday", new Color(1f, 0.1f, 0.1f), false),
            Status(MissionStatusSet.Landed, "StatusLanded", new Color(0.6f, 0.6f, 0.6f), false),
            Status(MissionStatusSet.Completed, "StatusCompleted", new Color(0.2f, 0.8f, 0.2f), false),
            Status(MissionStatusSet.Failed, "StatusFailed", new Color(1f, 0.1f, 0.1f), false),
            Status(MissionStatusSet.Empty, "StatusEmpty", new Color(0.6f, 0.6f, 0.6f), false),
        };

        /// <summary>No bundles are sold in this version.</summary>
        public static readonly List<StoreBoundleConfigs> StoreBoundleConfigs = new List<StoreBoundleConfigs>();

        /// <summary>
        /// Empty, as StoreBoundleConfigs is.
        /// </summary>
        public static readonly List<MissionPackSet> ActiveBoundlePacks = new List<MissionPackSet>();

        /// <summary>
        /// One pack of seven missions: two each at Easy, Normal and Hard, then a licence copy of
        /// Kabul. Traced through GetRandomDamageKey, Kandahar always gives the gear key, Mazar the
        /// flaps key and Jalalabad the engine key, since its torque maximum is 10. Kabul, Herat and
        /// Kunduz give the generic key, because display, indicator and altitude failures add no
        /// key.
        /// </summary>
        public static readonly List<MissionPackConfigsSet> MissionPackConfigsSets = new List<MissionPackConfigsSet>
        {
            new MissionPackConfigsSet
            {
                // Must equal the value GetMissionPackConfigsSet is asked for, which is also the
                // pack the Mission helper writes into each mission.
                missionPackSet = MissionPackSet.Afghanistan,
                missionPackConfigs = new MissionPackConfigs { packNameKey = "PackAfghanistan", skylineName = "SkylineAfghanistan", skylineWidth = 1024, flagSpriteName = "FlagAfghanistan" },
                missions = new List<MissionConfigs>
                {
                    Mission("CityKabul", "Asphalt", DifficultyLevelSet.Easy, 0, Calm, new DamageConfigs()),
                    Mission("CityHerat", "Dirt", DifficultyLevelSet.Easy, 0, Windy, new DamageConfigs()),
                    Mission("CityKandahar", "Asphalt", DifficultyLevelSet.Normal, 0, Windy, new DamageConfigs { Gear = true }),
                    Mission("CityMazar", "Water", DifficultyLevelSet.Normal, 0, Calm, new DamageConfigs { Flaps = true, WindIndicator = true }),
                    Mission("CityJalalabad", "Dirt", DifficultyLevelSet.Hard, 0, Storm, new DamageConfigs { AltitudeIndicator = true, EngineTorqueAngleRangeMin = 5f, EngineTorqueAngleRangeMax = 10f, EngineTorqueCooldownRangeMin = 2f, EngineTorqueCooldownRangeMax = 4f }),
                    Mission("CityKunduz", "Asphalt", DifficultyLevelSet.Hard, 5000, Storm, new DamageConfigs { PitchDisplay = true, RollDisplay = true }),
                    License(Mission("CityKabul", "Asphalt", DifficultyLevelSet.Easy, 0, Calm, new DamageConfigs())),
                },
            },
        };

        /// <summary>
        /// Each preset builds a new WeatherConfiguration on every read, so no two missions share
        /// one instance. Calm has neither wind nor turbulence.
        /// </summary>
        static WeatherConfiguration Calm
        {
            get { return Weather("Sunny", 0f, 0f); }
        }

        /// <summary>
        /// Half of Storm's wind and a third of its turbulence.
        /// </summary>
        static WeatherConfiguration Windy
        {
            get { return Weather("Windy", 6f, 1f); }
        }

        static WeatherConfiguration Storm
        {
            get { return Weather("Storm", 12f, 3f); }
        }

        /// <summary>
        /// Only the icon set and the two magnitudes vary; every preset uses wind zone 100 to 200,
        /// turbulence delay 3 and turbulence duration 4.
        /// </summary>
        static WeatherConfiguration Weather(string iconSetName, float windMagnitude, float turbulenceMagnitude)
        {
            return new WeatherConfiguration
            {
                WeatherIconSetName = iconSetName,
                windZoneBottom = 100f,
                windZoneTop = 200f,
                windMagnitude = windMagnitude,
                turbulenceMagnitude = turbulenceMagnitude,
                turbulenceDelay = 3f,
                turbulenceDuration = 4f,
            };
        }

        /// <summary>
        /// GameplayLoader turns Runway into a TerrainTypeSet with Enum.Parse, so the string must
        /// name a member exactly, case included, or loading throws an ArgumentException.
        /// </summary>
        static MissionConfigs Mission(string city, string runway, DifficultyLevelSet difficulty, int minExperience,
                                      WeatherConfiguration weather, DamageConfigs damage)
        {
            return new MissionConfigs
            {
                DepartureCityName = city,
                Runway = runway,
                DifficultyLevelSet = difficulty,
                MinExperience = minExperience,
                LicenseSet = LicenseSet.LicenseE,
                MissionPackSet = MissionPackSet.Afghanistan,
                Weather = weather,
                Damage = damage,
                AltitudeFailureDistance = 0.3f,
                WindFailureDistance = 0.4f,
                EngineFailureDistance = 0.5f,
                PitchFailureDelay = 5f,
                RollFailureDelay = 8f,
            };
        }

        /// <summary>
        /// Sets the flag on the object it is given and returns that same object. Mission builds a
        /// new object on each call, so the earlier Kabul entry stays unflagged.
        /// </summary>
        static MissionConfigs License(MissionConfigs mission)
        {
            mission.IsLicenseMission = true;
            return mission;
        }

        static MissionStatusConfigsSet Status(MissionStatusSet status, string key, Color color, bool active)
        {
            return new MissionStatusConfigsSet { missionStatusSet = status, statusKey = key, statusColor = color, isActiveMission = active };
        }

        /// <summary>
        /// A linear scan returning the first pack whose missionPackSet matches; only Afghanistan is
        /// listed, so every other value returns null.
        /// </summary>
        public static MissionPackConfigsSet GetMissionPackConfigsSet(MissionPackSet missionPackSet)
        {
            foreach (MissionPackConfigsSet pack in MissionPackConfigsSets)
            {
                if (pack.missionPackSet == missionPackSet)
                {
                    return pack;
                }
            }
            return null;
        }
    }
}
