/*
 * Exposes a read-write list of prefabs; implementers decide how the list is stored and filled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OpenFramework
{
    /// <summary>
    /// This interface force a service to have a list of prefabs that can be accessed from services and static classes , like ES2 wrapper
    /// This was made to store entity prefabs
    /// </summary>
	public interface IPrefabContainer
	{
		List<GameObject> prefabs
		{
			get;
			set;
		}
	}
}
