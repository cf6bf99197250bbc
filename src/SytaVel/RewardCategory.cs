using UnityEngine;
namespace SytaVel{[System.Serializable]
public class RewardCategory{public int categoryIndex;public Sprite icon;public string textFormat;}}
