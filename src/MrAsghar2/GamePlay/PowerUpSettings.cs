/*
 * Shared static power-up costs and values; Init adds energyDrinkValue to both walk and run speed.
 */
using UnityEngine;

namespace MrAsghar2.GamePlay
{
	public class PowerUpSettings
	{
		public static int extraLiveCost = 400;
		public static int energyDrinkCost = 250;
		public static int extraChanceCost = 150;
		public static float extraChanceValue = 1f;
		public static float energyDrinkValue = 2.2f;

		public static float extraLiveValue = 1f;
	}
}
