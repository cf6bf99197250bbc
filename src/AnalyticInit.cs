/*
 * Component whose Start is empty, so attaching it changes nothing.
 */
using UnityEngine;

public class AnalyticInit : MonoBehaviour 
{
	void Start () 
	{
	}
}
