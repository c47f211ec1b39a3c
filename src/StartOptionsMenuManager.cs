/*
 * Keeps one Menu open at a time: showing another closes the current one first, and showing the
 * current one again does nothing.
 */
using UnityEngine;

public class StartOptionsMenuManager : MonoBehaviour {
	
	private Menu currentMenu;
	
	void Start()
	{
		showMenu(start_menu);
	}
	
	public void showMenu(Menu menu)
	{
		if (menu != currentMenu)
		{
			if (currentMenu != null) {
				
				currentMenu.close();
			}
			currentMenu = menu;
			
			currentMenu.open();
		}
	}
	
	public Menu start_menu;
}
