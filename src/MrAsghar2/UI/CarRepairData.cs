/*
 * Pairs a car type with its integer repair cost, serializable for the Inspector.
 */
using System;
using UnityEngine;

namespace MrAsghar2.UI
{
    [Serializable]
    public struct CarRepairData
    {
        public CarType type;
        public int cost;
    }
}
