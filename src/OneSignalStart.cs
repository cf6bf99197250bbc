/*
 * Empty component with no members, so it adds no behaviour.
 */
using UnityEngine;
using ir.myteam.plugin;

public class OneSignalStart : MonoBehaviour
{
}
