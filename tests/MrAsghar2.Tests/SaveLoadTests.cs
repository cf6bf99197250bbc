// Job 2: what one start saves through MrAsgharContext's services, the next start on the same
// folder reads back; and the rules the loads rest on.
using System;
using MrAsghar2.Missions;
using MrAsghar2.WeaponSystem;
using UnityEngine;
using Xunit;

namespace MrAsghar2.Tests
{
    /// <summary>
    /// Each test writes through one set of services and reads through a fresh set of services on
    /// the same save folder.
    /// </summary>
    public class SaveLoadTests : GameTest
    {
        [Fact]
        public void SecondStartReadsBackWhatTheFirstSaved()
        {
            var context = Boot();
            var save = context.saveLoadService;
            var game = context.gameService;
            // The coin property is saved by GameService when it is consumed, not by this test. The
            // second start reads 380, so the first start held 500.
            Assert.True(context.playerPropertyService.TryConsumeItValue("coin", 120)); // saved by GameService
            save.SaveProperty("RepairKit", true);
            save.SaveProperty("changeProductsTicket", 3);
            game.weaponManager.SetWeaponUnlocked(WeaponsItem.Axe);
            game.weaponManager.SelectWeapon(WeaponsItem.Axe);
            // Setting strength does not persist it by itself. SaveWeaponsStatus writes the whole
            // array, and SaveCurrentWeapon writes the selection.
            game.weaponManager.currentWeapon.currentStrenght = 7;
            save.SaveWeaponsStatus(game.weaponManager.weapons);
            save.SaveCurrentWeapon(game.weaponManager.currentWeapon.enName);
            // One upgrade brings the Samand to level 2, and its health is then set to 90 before
            // the status is saved.
            game.carsDatas.UpgradeCar(CarType.Samand);
            Car samand = null;
            Assert.True(game.carsDatas.TryGetCar(CarType.Samand, ref samand));
            samand.currentHealth = 90;
            save.SaveCarStatus(samand);
            save.SaveCarBought(CarType.Samand, true);
            save.SaveSelectedCar(CarType.Samand);
            save.SaveCurrentMissionNum(1);
            save.SaveCurrentMissionCoveredDistance(0.4f);
            save.SaveMissionProgress("sce_mapTwo", "0,1", "2");

            // Reset drops the first start's objects and scenes, but the files in the save folder
            // stay for the second Boot.
            StubHost.Reset();
            context = Boot();
            game = context.gameService;
            var props = context.playerPropertyService;
            Assert.Equal(380, props.GetItValue("coin"));
            Assert.True(props.GetBlValue("RepairKit", false));
            Assert.Equal(3, props.GetItValue("changeProductsTicket"));
            Weapon axe = game.weaponManager.currentWeapon;
            Assert.Equal(WeaponsItem.Axe, axe.weaponModel);
            Assert.True(axe.unlocked);
            Assert.Equal(7, axe.currentStrenght);
            Car car = game.carsDatas.currentSelectedCar;
            Assert.Equal(CarType.Samand, car.myType);
            Assert.True(car.bought);
            // At level 2 the car's current options come from options_lvl2, which its speed shows.
            Assert.Equal((2, 90, car.options_lvl2.speed), (car.level, car.currentHealth, car.currentOptions.speed));
            Assert.Equal(1, game.missionControllerV2.currentMissionNum);
            Assert.Equal(0.4f, game.missionControllerV2.coveredPercentDistanceToCurrentMission);
            Assert.True(game.missionAgent.GetMapMissionData("sce_mapTwo", out MapMissionsData map));
            // The mission trails come back as the same strings that were saved, keyed by the map's
            // scene name.
            Assert.Equal(("0,1", "2"), (map.passedMissionsTrail, map.activeMissionsTrail));
        }

        [Fact]
        public void MissingTagsGiveTheDefaultOrFalse()
        {
            // A fresh service with nothing saved returns the given default from each load. The Try
            // loads return false and leave their ref arguments as they were.
            var save = new SaveLoadService();
            Assert.Equal(7, save.LoadProperty("coin", 7));
            Assert.True(save.LoadProperty("upgradeTutorial", true));
            int health = 5, level = 2;
            Assert.False(save.TryLoadCarStatus(CarType.Benz, ref health, ref level));
            Assert.Equal((5, 2), (health, level));
            var type = CarType.Camaro;
            Assert.False(save.TryLoadSelectedCar(ref type));
            Assert.Equal(CarType.Camaro, type);
            Assert.False(save.LoadCarBought(CarType.Peykan));
            Assert.False(save.LoadDateTime("fuel", out DateTime _));
            Assert.Equal(string.Empty, save.LoadCurrentWeapon());
            Assert.Equal(0, save.LoadCurrentMissionNum());

            // Once the weapons file exists, a weapon without tags falls back to full strength and locked.
            var weapons = new WeaponsManager().weapons;
            // Before the weapons file exists, LoadWeaponsStatus returns false. Saving the current
            // weapon is what creates the file.
            Assert.False(save.LoadWeaponsStatus(ref weapons));
            save.SaveCurrentWeapon("Bat");
            Weapon pipe = weapons[Array.FindIndex(weapons, w => w.weaponModel == WeaponsItem.NormalPipe)];
            // The pipe's strength is lowered to 1 so that the load can be seen resetting it.
            pipe.currentStrenght = 1;
            Assert.True(save.LoadWeaponsStatus(ref weapons));
            // The pipe has no saved tags, so it comes back at its full strenght and locked.
            Assert.Equal((pipe.strenght, false), (pipe.currentStrenght, pipe.unlocked));
        }
    }
}
