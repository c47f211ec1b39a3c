/*
 * Opens a fixed store details URL whenever rate_app_on_store is called.
 */
using UnityEngine;

public class Rate : MonoBehaviour {
	
	public void rate_app_on_store()
	{
		Application.OpenURL("market://details?id=com.tordedor.mirro");
	}
	
}
