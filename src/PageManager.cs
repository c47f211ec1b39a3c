/*
 * Switches a level page between three mutually exclusive views (buttons, an unlockable overlay, or
 * a lock) by toggling three GameObjects. The page counts as unlockable exactly when the overlay is
 * active.
 */
using UnityEngine;

public class PageManager : MonoBehaviour {
	
	public GameObject overLay;
	public GameObject buttons;
	public GameObject lock_object;
	
	public LevelsContent contentManager;
	
	public bool current_page_unlockable()
	{
		if (overLay.activeSelf) {
			return true;
		}
		
		return false;
	}
	 
	public void show_buttons()
	{
		buttons.SetActive(true);
		overLay.SetActive(false);
		lock_object.SetActive(false);
	}
	
	public void show_locked()
	{
		buttons.SetActive(false);
		overLay.SetActive(false);
		lock_object.SetActive(true);
	}
	
	public void show_unlockable()
	{
		buttons.SetActive(false);
		overLay.SetActive(true);
		lock_object.SetActive(false);
	}
}
