/*
 * A base for components that expose an editable list of prefab GameObjects, with storage left to
 * subclasses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;



namespace OpenFramework
{
    public abstract class PrefabContainer : MonoBehaviour, IPrefabContainer
    {
        public abstract List<GameObject> prefabs { get; set; }
    }
}
