/*
 * Tests the model layer without a scene. Pack statistics are saved as JSON in PlayerPrefs and read
 * back by a newly created controller. Missions are built from pack data by rating, difficulty and
 * surface filter, then selected by index. Store product info is found through a product id
 * registered with the store coordinator.
 */
using System.Collections.Generic;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ModelTests : GameTest
    {
        [Fact]
        public void PackStatisticsOfEndedMissionsAreStoredAsJsonAndReadBackByANewController()
        {
            MissionPackStatisticsController controller = MissionPackStatisticsController.MainController;
            controller.Initialize();
            MissionPackStatistics pack = controller.GetMissionPackStatisticsOrNewFromSet(MissionPackSet.Afghanistan);
            Assert.Equal(5, pack.LandingsUnlocked);

            // A completed mission with 2 stars and 3100 points, then a failed one.
            RemoteConfiguration.MainController.CurrentConfig.UpdatePackStatistics(pack);
            pack.MissionsCompleted += 1;
            pack.TotalStars += 2;
            pack.TotalScorePoints += 3100;
            controller.UpdateStatisticsForMissionPack(pack, MissionPackSet.Afghanistan);
            for (int landing = 0; landing < 4; landing++)
            {
                RemoteConfiguration.MainController.CurrentConfig.UpdatePackStatistics(pack);
            }
            pack.MissionsFailed += 1;
            controller.UpdateStatisticsForMissionPack(pack, MissionPackSet.Afghanistan);
            // The counters are stored as JSON under the MissionPackStatistics key.
            Assert.Contains("\"MissionsCompleted\":1", PlayerPrefs.GetString("MissionPackStatistics"));

            Object.Destroy(controller.gameObject);
            MissionPackStatistics stored = MissionPackStatisticsController.MainController.GetMissionPackStatisticsFromSet(MissionPackSet.Afghanistan);

            // After the destroy, MainController yields a different controller, so the values below
            // can only come from PlayerPrefs.
            Assert.NotSame(controller, MissionPackStatisticsController.MainController);
            Assert.Equal(1, stored.MissionsCompleted);
            Assert.Equal(1, stored.MissionsFailed);
            Assert.Equal(2, stored.TotalStars);
            Assert.Equal(3100, stored.TotalScorePoints);
            // The fifth landing used the last one and started the recharge countdown.
            Assert.Equal(0, stored.LandingsUnlocked);
            Assert.Equal(pack.CountdownStartTime, stored.CountdownStartTime);
            // A pack with no landings left still reports IsPlayable.
            Assert.True(stored.IsPlayable);

            // Until the app's start time is set, the countdown is not valid; then it starts anew.
            Assert.False(stored.CountdownStartTimeValid);
            MissionPackStatisticsController.MainController.Initialize();
            Frames(1);
            Assert.True(MissionPackStatisticsController.MainController.GetMissionPackStatisticsFromSet(MissionPackSet.Afghanistan).CountdownStartTimeValid);
        }

        [Fact]
        public void MissionsAreBuiltFromThePackDataForADifficultyAndALicence()
        {
            MissionBuildingController builder = MissionBuildingController.MainController;
            MissionPackConfigsSet pack = GameConstants.MainConstants.GetMissionPackConfigsSet(MissionPackSet.Afghanistan);

            // Rating 0 with no filter gives Jalalabad, rating 5000 with an Asphalt filter gives
            // Kunduz, and rating 0 with Asphalt matches nothing and returns null.
            MissionConfigs hard = builder.ConfigureMissionByRating(pack, 0, DifficultyLevelSet.Hard, null);
            Assert.Equal("CityJalalabad", hard.DepartureCityName);
            Assert.Equal(MissionPackSet.Afghanistan, hard.MissionPackSet);
            Assert.False(hard.IsLicenseMission);
            MissionConfigs onAsphalt = builder.ConfigureMissionByRating(pack, 5000, DifficultyLevelSet.Hard, new List<string> { "Asphalt" });
            Assert.Equal("CityKunduz", onAsphalt.DepartureCityName);
            Assert.Null(builder.ConfigureMissionByRating(pack, 0, DifficultyLevelSet.Hard, new List<string> { "Asphalt" }));

            MissionConfigs license = builder.ConfigureLicenseMission(MissionPackSet.Afghanistan, LicenseSet.LicenseE);
            Assert.True(license.IsLicenseMission);
            Assert.Equal(LicenseSet.LicenseE, license.LicenseSet);

            builder.Missions = null;
            // Calling Add right after assigning null shows that the property then yields a usable
            // empty list.
            builder.Missions.Add(hard);
            builder.Missions.Add(onAsphalt);
            // SelectMission takes an index into Missions, records and returns that mission, and
            // returns null past the end, as with index 2 of two.
            Assert.Same(onAsphalt, builder.SelectMission(1));
            Assert.Same(onAsphalt, builder.MissionSelected);
            Assert.Null(builder.SelectMission(2));
        }

        [Fact]
        public void StoreProductInfoStaysEmptyUnpaidAndFollowsItsRulesWithAProduct()
        {
            ContentProductEntry entry = new ContentProductEntry();
            // productId is private, so reflection sets it; until the coordinator knows that id,
            // Info stays null.
            typeof(ContentProductEntry).GetField("productId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(entry, "pack.bundle");
            Assert.Null(entry.Info);

            ContentProductInfo info = new GameObject("Product").AddComponent<ContentProductInfo>();
            // Without SkuInfo the price is 0.
            Assert.Equal(0f, info.PriceValue);
            info.SkuInfo = new GoogleSkuInfo { title = "Bundle", price = "EUR 2,99", priceCurrencyCode = "EUR", priceAmountMicros = 2990000 };
            ContentStoreCoordinator.SharedCoordinator.SetProductForTest("pack.bundle", info);

            Assert.Same(info, entry.Info);
            Assert.Equal("Bundle", info.Description);
            Assert.Equal("EUR", info.PriceCurrencyCode);
            // The symbol comes from the code EUR plus a trailing space, so joining it with the
            // number part of price gives two spaces; 2.99 equals 2990000 micros divided by one
            // million.
            Assert.Equal("€ ", info.PriceCurrencySymbol);
            Assert.Equal("€  2,99", info.FormattedPrice);
            Assert.Equal(2.99f, info.PriceValue, 3);
        }
    }
}
