/*
 * Inspector-set shop data for one car: the car type it matches, its display name, whether it costs
 * real money, buy and repair prices, and per-level upgrade costs.
 */
using Minigame;
using OpenFramework;
using Sky.Audio;
using UnityEngine;

namespace MrAsghar2.CarShop
{
    public class CarShopEntity : MonoBehaviour
    {


        public CarType type;

        [Space(8)]
        public string carName;

        [Space(8)]
        public bool buyRealMoney;
        public int buyPrice;
        public int repairPrice;

        [Space(8)]
        public int upgradeCost_lvl2;
        public int upgradeCost_lvl3;
        public int upgradeCost_lvl4;
        public int upgradeCost_lvl5;
        public int upgradeCost_lvl6;

    }
}
