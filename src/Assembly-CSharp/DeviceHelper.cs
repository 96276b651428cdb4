/*
 * Declares a class with no members.
 */
using UnityEngine;

public class DeviceHelper
{
	
}
