/*
 * Static values shared between scripts; they keep their value across scene loads.
 */
using UnityEngine;

public static class GlobalVariables{
	public static int amount_replayed = 0;
	public static bool app_just_loaded = true;
	public static int LEVELMANAGER_load_level = -1;
}
