/*
 * Persists game progress with Easy Save 2 into encrypted, tagged files under the app's persistent
 * data folder, one file per area: player properties, mission progress, dates, weapons, abilities,
 * cars and shop items. Every save opens a writer on its file, turns on encryption with that file's
 * password, writes each value under a tag and saves. Every load first checks that the tag exists
 * and returns a default or false when it does not; otherwise it reads the value back with the same
 * password. Tags are built from the names passed in, so a save and its load must use the same name
 * and file. The cinematic flag alone lives in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using OpenFramework;
using MrAsghar2.WeaponSystem;
using MrAsghar2.Character;
using MrAsghar2.Missions;
using MrAsghar2.BlackMarket;

namespace MrAsghar2
{
    public class SaveLoadService : ISaveLoadService
    {
        /// <summary>
        /// The path ends with a slash so file names can be appended directly.
        /// Application.persistentDataPath is read when the service is constructed.
        /// </summary>
        string generalSavePath = Application.persistentDataPath + @"/";

        public GameContext context { get; set; }
        public bool ready { get;set;}

        public void StartService()
        {
        }

        public void StopService()
        {
        }

        public IEnumerator Init()
        {
            ready = true;
            yield return null;
        }

        /// <summary>
        /// The three SaveProperty overloads share PlayerProperty.txt and its password and differ
        /// only in value type. Read each tag back with the LoadProperty overload of the same type.
        /// </summary>
        public void SaveProperty(string name, float value)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "PlayerProperty.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<player-property-password>";
                writer.Write(value, name);
                writer.Save();
            }
        }

        public void SaveProperty(string name, int value)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "PlayerProperty.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<player-property-password>";
                writer.Write(value, name);
                writer.Save();
            }
        }

        public void SaveProperty(string name, bool value)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "PlayerProperty.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<player-property-password>";
                writer.Write(value, name);
                writer.Save();
            }
        }

        /// <summary>
        /// The tag is the character's ToString plus "_SelectedAppearanceAddress". For example, a
        /// character printing as "A" uses "A_SelectedAppearanceAddress", the same tag
        /// LoadSelectedAppearanceAddress looks for.
        /// </summary>
        public void SaveSelectedAppearanceAddress(CharacterModel forChar, string address)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "PlayerProperty.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<player-property-password>";
                writer.Write(address, forChar.ToString() + "_SelectedAppearanceAddress");
                writer.Save();
            }
        }

        /// <summary>
        /// Both trails are written together under "passed_missions_" and "active_missions_" plus
        /// the map name, for example "passed_missions_Map1". LoadMissionsProgress checks only the
        /// passed tag and then reads both, so the two are saved as a pair.
        /// </summary>
        public void SaveMissionProgress(string mapName, string passedMissions, string activeMissions)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "MissionProgress.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<mission-progress-password>";
                writer.Write(passedMissions, "passed_missions_" + mapName);
                writer.Write(activeMissions, "active_missions_" + mapName);
                writer.Save();
            }
        }
        /// <summary>
        /// Uses the same tags as the string overload, filled from the map data's trails, so
        /// LoadMissionsProgress can read what either overload wrote.
        /// </summary>
        public void SaveMissionProgress(string mapName, MapMissionsData mapData)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "MissionProgress.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<mission-progress-password>";
                writer.Write(mapData.passedMissionsTrail, "passed_missions_" + mapName);
                writer.Write(mapData.activeMissionsTrail, "active_missions_" + mapName);
                writer.Save();
            }
        }
        /// <summary>
        /// The single-value mission-progress saves each write one fixed tag into
        /// MissionProgress.txt. The matching loads use the same tag names and fall back to 0, false
        /// or an empty string when the tag is absent.
        /// </summary>
        public void SaveCurrentMapSceneName(string mapName)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "MissionProgress.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<mission-progress-password>";
                writer.Write(mapName, "lastMapScene");
                writer.Save();
            }
        }
        public void SaveCurrentMapSpotIndex(int index)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "MissionProgress.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<mission-progress-password>";
                writer.Write(index, "lastSpotIndex");
                writer.Save();
            }
        }

        public void SaveCurrentMissionNum(int num)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "MissionProgress.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<mission-progress-password>";
                writer.Write(num, "currentMissionNum");
                writer.Save();
            }
        }

        /// <summary>
        /// Stored under "currentMissionCoveredDistance". Whatever number is passed here is what
        /// LoadCurrentMissionCoveredDistance returns later, or 0 if nothing was saved.
        /// </summary>
        public void SaveCurrentMissionCoveredDistance(float coveredPercent)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "MissionProgress.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<mission-progress-password>";
                writer.Write(coveredPercent, "currentMissionCoveredDistance");
                writer.Save();
            }
        }

        public void SaveMissionsEnd(bool end)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "MissionProgress.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<mission-progress-password>";
                writer.Write(end, "missionsEnd");
                writer.Save();
            }
        }

        /// <summary>
        /// The dead-spot trail is one string under "deadZombieSpots". LoadDeadZombieSpotsTrail
        /// returns it, or an empty string with false when it is absent.
        /// </summary>
        public void SaveDeadZombieSpotsTrail(string deadSpotTrail)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "MissionProgress.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<mission-progress-password>";
                writer.Write(deadSpotTrail, "deadZombieSpots");
                writer.Save();
            }
        }

        public void SaveCurrentRadioIndex(int currentRadioIndex)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "MissionProgress.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<mission-progress-password>";
                writer.Write(currentRadioIndex, "currentRadioIndex");
                writer.Save();
            }
        }

        /// <summary>
        /// Each date sits under its own name in DateTimes.txt, so several named times can be kept
        /// side by side.
        /// </summary>
        public void SaveDateTime(string dateName, DateTime time)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "DateTimes.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<date-times-password>";
                writer.Write(time, dateName);
                writer.Save();
            }
        }

        /// <summary>
        /// Writes two tags per weapon, keyed by its enName: enName "X" gives "X_strength" and
        /// "X_unlocked". Weapons sharing an enName share tags. An empty array writes no tags, but
        /// Save is still called.
        /// </summary>
        public void SaveWeaponsStatus(Weapon[] weapons)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "Weapons.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<weapons-password>";
                for (int i = 0; i <= weapons.Length - 1; i++)
                {
                    writer.Write(weapons[i].currentStrenght, weapons[i].enName + "_strength");
                    writer.Write(weapons[i].unlocked, weapons[i].enName + "_unlocked");
                }
                writer.Save();
            }
        }

        /// <summary>
        /// Writes only the strength tag and does not touch the weapon's unlocked tag.
        /// </summary>
        public void SaveWeaponStrength(Weapon weapon)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "Weapons.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<weapons-password>";
                writer.Write(weapon.currentStrenght, weapon.enName + "_strength");
                writer.Save();
            }
        }

        public void SaveWeaponUnlocked(Weapon weapon,bool bought)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "Weapons.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<weapons-password>";
                writer.Write(bought, weapon.enName + "_unlocked");
                writer.Save();
            }
        }

        public void SaveCurrentWeapon(string weaponName)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "Weapons.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<weapons-password>";
                writer.Write(weaponName, "currentWeapon");
                writer.Save();
            }
        }

        /// <summary>
        /// Besides the four values, this writes true under the bare character name.
        /// TryLoadCharacterAbility uses that marker tag to decide whether the rest exists.
        /// </summary>
        public void SaveCharacterAbility(CharacterModel character, CharacterAbilities ability)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "Abilities.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<abilities-password>";
                writer.Write(true, character.ToString());
                writer.Write(ability.extraMoveSpeed, character.ToString() + "_extraMoveSpeed");
                writer.Write(ability.extraAttackPower, character.ToString() + "_extraAttackPower");
                writer.Write(ability.extraLuckChance, character.ToString() + "_extraLuckChance");
                writer.Write(ability.level, character.ToString() + "_level");
                writer.Save();
            }
        }

        /// <summary>
        /// Health and level are written together. TryLoadCarStatus checks only the level tag and
        /// then reads both.
        /// </summary>
        public void SaveCarStatus(Car car)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "Car.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<car-password>";
                writer.Write(car.currentHealth, car.myType.ToString() + "_currentHealth");
                writer.Write(car.level, car.myType.ToString() + "_level");
                writer.Save();
            }
        }

        public void SaveCarBought(CarType type, bool bought)                                                                                             
        {
            using (var writer = ES2Writer.Create(generalSavePath + "Car.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<car-password>";
                writer.Write(bought, type.ToString() + "_bought");
                writer.Save();
            }
        }

        /// <summary>
        /// Stores the CarType enum value itself under "SelectedCar", and TryLoadSelectedCar reads
        /// it back as a CarType.
        /// </summary>
        public void SaveSelectedCar(CarType type)
        {
            using (var writer = ES2Writer.Create(generalSavePath + "Car.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<car-password>";
                writer.Write(type, "SelectedCar");
                writer.Save();
            }
        }

        /// <summary>
        /// Kept in PlayerPrefs rather than an encrypted file. The key is the given name and the
        /// value is always 1, the only value LoadCinematicPassed treats as passed.
        /// </summary>
        public void SaveCinematicPassed(string name)
        {
            PlayerPrefs.SetInt(name, 1);
        }

        /// <summary>
        /// Writes three tags per product name in other.txt, such as "P_type", "P_num" and
        /// "P_count". TryLoadBlackMarketData reads them back as ints and checks only the _type tag.
        /// </summary>
        public void SaveBlackMarketData(string pName, BlackMarketData data)
        {
            using(var writer = ES2Writer.Create(generalSavePath+"other.txt"))
            {
                writer.settings.encrypt = true;
                writer.settings.encryptionPassword = "<others-password>";
                writer.Write(data.productType, pName + "_type");
                writer.Write(data.productNum, pName + "_num");
                writer.Write(data.productCount, pName + "_count");
                writer.Save();
            }
        }

        public bool LoadCinematicPassed(string name)
        {
            // Any stored value other than 1, or no key at all, counts as not passed.
            return PlayerPrefs.GetInt(name, 0) == 1 ? true : false;
        }

        public float LoadProperty(string name, float defaultValue)
        {
            // The "?tag=" suffix asks Easy Save whether this tag is present in the file, not just
            // whether the file exists. A missing tag returns defaultValue without opening a
            // reader.
            if (!ES2.Exists(generalSavePath + "PlayerProperty.txt" + "?tag=" + name))
                return defaultValue;
            else
            {
                float value = defaultValue;
                using (var reader = ES2Reader.Create(generalSavePath + "PlayerProperty.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<player-property-password>";
                    value = reader.Read<float>(name);
                    reader.Dispose();
                }
                return value;
            }
        }

        public int LoadProperty(string name, int defaultValue)
        {
            if (!ES2.Exists(generalSavePath + "PlayerProperty.txt" + "?tag=" + name))
                return defaultValue;
            else
            {
                int value = defaultValue;
                using (var reader = ES2Reader.Create(generalSavePath + "PlayerProperty.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<player-property-password>";
                    value = reader.Read<int>(name);
                    reader.Dispose();
                }
                return value;
            }
        }

        /// <summary>
        /// Same pattern with a single exit: value keeps defaultValue unless the tag exists.
        /// </summary>
        public bool LoadProperty(string name, bool defaultValue)
        {
            bool value = defaultValue;
            if (ES2.Exists(generalSavePath + "PlayerProperty.txt" + "?tag=" + name))
            {
                using (var reader = ES2Reader.Create(generalSavePath + "PlayerProperty.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<player-property-password>";
                    value = reader.Read<bool>(name);
                    reader.Dispose();
                }
            }
            return value;
        }

        public string LoadSelectedAppearanceAddress(CharacterModel forChar)
        {
            // Returns an empty string when no address has been saved for this character.
            string adrs = string.Empty;
            //default value
            if(ES2.Exists(generalSavePath + "PlayerProperty.txt" + "?tag=" + forChar.ToString() + "_SelectedAppearanceAddress"))
            {
                using (var reader = ES2Reader.Create(generalSavePath + "PlayerProperty.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<player-property-password>";
                    adrs = reader.Read<string>(forChar.ToString() + "_SelectedAppearanceAddress");
                    reader.Dispose();
                }
                
            }

            return adrs;
        }

        public bool LoadMissionsProgress(string mapName, out MapMissionsData mapData)
        {
            // mapData is always assigned. On a miss it is a freshly constructed MapMissionsData
            // and the method returns false.
            mapData = new MapMissionsData();
            if (ES2.Exists(generalSavePath + "MissionProgress.txt" + "?tag=" + "passed_missions_" + mapName))
            {
                using (var reader = ES2Reader.Create(generalSavePath + "MissionProgress.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<mission-progress-password>";
                    // The active tag is read without its own existence check, because the save
                    // methods write it alongside the passed tag.
                    var passedMissionsTrail = reader.Read<string>("passed_missions_" + mapName);
                    var activeMissionsTrail = reader.Read<string>("active_missions_" + mapName);
                    mapData = new MapMissionsData(passedMissionsTrail, activeMissionsTrail);
                    reader.Dispose();
                }
                return true;
            }
            return false;


        }

        public bool LoadLastMapSceneName(out string mapName)
        {
            // mapName is empty on a miss; only the returned bool says whether a saved scene
            // exists.
            mapName = string.Empty;
            if (ES2.Exists(generalSavePath + "MissionProgress.txt" + "?tag=" + "lastMapScene"))
            {
                using (var reader = ES2Reader.Create(generalSavePath + "MissionProgress.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<mission-progress-password>";
                    mapName = reader.Read<string>("lastMapScene");
                    reader.Dispose();
                }
                return true;
            }
            return false;
        }

        public int LoadCurrentMissionNum()
        {
            // Returns 0 both when nothing is saved and when 0 was saved, so callers cannot tell
            // the two apart.
            int num = 0;
            if (ES2.Exists(generalSavePath + "MissionProgress.txt" + "?tag=" + "currentMissionNum"))
            {
                using (var reader = ES2Reader.Create(generalSavePath + "MissionProgress.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<mission-progress-password>";
                    num = reader.Read<int>("currentMissionNum");
                    reader.Dispose();
                }
            }
            return num;
        }

        public float LoadCurrentMissionCoveredDistance()
        {
            float distanceValue = 0;
            if (ES2.Exists(generalSavePath + "MissionProgress.txt" + "?tag=" + "currentMissionCoveredDistance"))
            {
                using (var reader = ES2Reader.Create(generalSavePath + "MissionProgress.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<mission-progress-password>";
                    distanceValue = reader.Read<float>("currentMissionCoveredDistance");
                    reader.Dispose();
                }
            }
            return distanceValue;
        }

        public bool LoadMissionsEnd()
        {
            bool value = false;
            if (ES2.Exists(generalSavePath + "MissionProgress.txt" + "?tag=" + "missionsEnd"))
            {
                using (var reader = ES2Reader.Create(generalSavePath + "MissionProgress.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<mission-progress-password>";
                    value = reader.Read<bool>("missionsEnd");
                    reader.Dispose();
                }
            }
            return value;
        }

        public bool LoadLastMapSpotIndex(out int index)
        {
            // index is 0 on a miss, and the returned bool separates a saved 0 from no save.
            index = 0;
            if (ES2.Exists(generalSavePath + "MissionProgress.txt" + "?tag=" + "lastSpotIndex"))
            {
                using (var reader = ES2Reader.Create(generalSavePath + "MissionProgress.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<mission-progress-password>";
                    index = reader.Read<int>("lastSpotIndex");
                    reader.Dispose();
                }
                return true;
            }
            return false;

        }

        public bool LoadDeadZombieSpotsTrail(out string trail)
        {
            trail = string.Empty;
            if (ES2.Exists(generalSavePath + "MissionProgress.txt" + "?tag=" + "deadZombieSpots"))
            {
                using (var reader = ES2Reader.Create(generalSavePath + "MissionProgress.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<mission-progress-password>";
                    trail = reader.Read<string>("deadZombieSpots");
                    reader.Dispose();
                }
                return true;
            }
            return false;
        }

        public int LoadCurrentRadioIndex()
        {
            int index = 0;
            if (ES2.Exists(generalSavePath + "MissionProgress.txt" + "?tag=" + "currentRadioIndex"))
            {
                using (var reader = ES2Reader.Create(generalSavePath + "MissionProgress.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<mission-progress-password>";
                    index = reader.Read<int>("currentRadioIndex");
                    reader.Dispose();
                }
            }
            return index;
        }

        public bool LoadDateTime(string dateName, out DateTime date)
        {
            // On a miss, date is set to the current UTC time rather than a marker value, so
            // callers must check the returned bool before using it.
            date = DateTime.UtcNow;
            if (ES2.Exists(generalSavePath + "DateTimes.txt" + "?tag=" + dateName))
            {
                using (var reader = ES2Reader.Create(generalSavePath + "DateTimes.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<date-times-password>";
                    date = reader.Read<DateTime>(dateName);
                    reader.Dispose();
                }
                return true;
            }
            return false;
        }

        public bool LoadWeaponsStatus(ref Weapon[] weapons)
        {
            // Checks for the whole file first. If it does not exist, the array is left untouched
            // and false is returned, so weapons keep whatever values they had.
            if (ES2.Exists(generalSavePath + "Weapons.txt"))
            {
                using (var reader = ES2Reader.Create(generalSavePath + "Weapons.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<weapons-password>";
                    for (int i = 0; i <= weapons.Length - 1; i++)
                    {
                        // Each field falls back separately. A missing strength tag resets
                        // currentStrenght to the weapon's strenght, and a missing unlocked tag
                        // sets unlocked to false, so a weapon never saved starts at base strength
                        // and locked.
                        if (ES2.Exists(generalSavePath + "Weapons.txt" + "?tag=" + weapons[i].enName + "_strength"))
                        {
                            weapons[i].currentStrenght = reader.Read<int>(weapons[i].enName + "_strength");
                        }
                        else
                            weapons[i].currentStrenght = weapons[i].strenght;

                        if (ES2.Exists(generalSavePath + "Weapons.txt" + "?tag=" + weapons[i].enName + "_unlocked"))
                        {
                            weapons[i].unlocked = reader.Read<bool>(weapons[i].enName + "_unlocked");
                        }
                        else
                            weapons[i].unlocked = false;
                    }
                    reader.Dispose();
                }
                return true;
            }
            return false;
        }

        public string LoadCurrentWeapon()
        {
            // Returns an empty string when no current weapon has been saved.
            string currentWeapon = string.Empty;
            if (ES2.Exists(generalSavePath + "Weapons.txt" + "?tag=" + "currentWeapon"))
            {
                using (var reader = ES2Reader.Create(generalSavePath + "Weapons.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<weapons-password>";
                    currentWeapon = reader.Read<string>("currentWeapon");
                    reader.Dispose();
                }
            }
            return currentWeapon;
        }

        public bool TryLoadCharacterAbility(CharacterModel character, out CharacterAbilities abilities)
        {
            // abilities stays null unless the marker tag written by SaveCharacterAbility exists.
            abilities = null;
            if (ES2.Exists(generalSavePath + "Abilities.txt" + "?tag=" + character.ToString()))
            {
                using (var reader = ES2Reader.Create(generalSavePath + "Abilities.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<abilities-password>";
                    var extraMoveSpeed = reader.Read<float>(character.ToString() + "_extraMoveSpeed");
                    var extraAttackPower = reader.Read<float>(character.ToString() + "_extraAttackPower");
                    var extraLuckChance = reader.Read<float>(character.ToString() + "_extraLuckChance");
                    var level = reader.Read<int>(character.ToString() + "_level");

                    // A new CharacterAbilities instance is created on each successful load. Init
                    // takes move speed, luck, attack power and level, an order that differs from
                    // the read order above.
                    abilities = ScriptableObject.CreateInstance<CharacterAbilities>();
                    abilities.Init(character, extraMoveSpeed, extraLuckChance, extraAttackPower, level);

                    // Returning inside the using block still disposes the reader.
                    return true;
                }
            }
            return false;
        }

        public bool TryLoadCarStatus(CarType type, ref int health, ref int level)
        {

            // health and level are ref, so the caller's values survive when nothing is saved; both
            // are overwritten together on a hit.
            if (ES2.Exists(generalSavePath + "Car.txt" + "?tag=" + type.ToString() + "_level"))
            {
                using (var reader = ES2Reader.Create(generalSavePath + "Car.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<car-password>";
                    health = reader.Read<int>(type.ToString() + "_currentHealth");
                    level = reader.Read<int>(type.ToString() + "_level");
                    reader.Dispose();
                }
                return true;
            }
            return false;
        }

        public bool LoadCarBought(CarType type)
        {
            if (ES2.Exists(generalSavePath + "Car.txt" + "?tag=" + type.ToString() + "_bought"))
            {
                using (var reader = ES2Reader.Create(generalSavePath + "Car.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<car-password>";
                    // Returns the stored flag directly, and the using block disposes the reader on
                    // return. A car type never saved returns false.
                    return reader.Read<bool>(type.ToString() + "_bought");
                }
            }
            return false;
        }

        public bool TryLoadSelectedCar(ref CarType type)
        {
            // type changes only when a selection was saved; otherwise it keeps the caller's value
            // and false is returned.
            if (ES2.Exists(generalSavePath + "Car.txt" + "?tag=" + "SelectedCar"))
            {
                using (var reader = ES2Reader.Create(generalSavePath + "Car.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<car-password>";
                    type = reader.Read<CarType>("SelectedCar");
                    reader.Dispose();
                }
                return true;
            }
            return false;
        }
                                    
        public bool TryLoadBlackMarketData(string pName, ref BlackMarketData data)
        {
            // The three tags are read in the order the BlackMarketData constructor takes them:
            // type, num, count. data is replaced with a new instance on a hit and left as passed
            // on a miss.
            if (ES2.Exists(generalSavePath + "other.txt" + "?tag=" + pName + "_type"))
            {
                using (var reader = ES2Reader.Create(generalSavePath + "other.txt"))
                {
                    reader.settings.encrypt = true;
                    reader.settings.encryptionPassword = "<others-password>";
                    data = new BlackMarketData(reader.Read<int>(pName + "_type"),
                        reader.Read<int>(pName + "_num"),
                        reader.Read<int>(pName + "_count"));
                    reader.Dispose();
                }
                return true;
            }
            return false;
        }



    }
}
