/*
 * Holds public default values for four produced items. Each item has a name key, a production
 * interval, an amount per production and a cap. The mission item takes its interval from a min and
 * max pair instead of one fixed time.
 */
namespace MrAsghar2
{
	public class TBProductsSettings
	{
        public string fuelProductName = "fuel";
        public int fuelProduceTime = 10;
        public int fuelProduceCount = 300;
        public float fuelMaxCount = 1500;

        public string energyProductName = "energy";
        public int energyProduceTime = 10;
        public int energyProduceCount = 1;
        public int energyMaxCount = 20;

        public string chipProductName = "pChip";
        public int chipProductTime = 720;
        public int chipProduceCount = 1;
        public int chipMaxCount = 3;

        public string rMissionName = "radioMission";
        /// <summary>
        /// The two bounds replace a single interval for the mission. Nothing in this class keeps
        /// min at or below max.
        /// </summary>
        public int rMissionProduceTime_min = 6;
        public int rMissionProduceTime_max = 20;
        public int rMissionProduceCount = 1;
        public int rMissionMaxCount = 1;
    }
}
