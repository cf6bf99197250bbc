/*
 * Lists the value kinds grid information can hold; it is internal to its assembly.
 */
using System;
using UnityEngine;

namespace UnityEngine.Tilemaps
{
    [Serializable]
    internal enum GridInformationType
    {
        Integer,
        String,
        Float,
        Double,
        UnityObject,
        Color
    }
}
