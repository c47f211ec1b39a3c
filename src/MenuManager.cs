/*
 * Keeps one menu open at a time and fades gameMaterial with each switch. Awake picks the solution
 * menu once, from the stored premium flag. openMenu closes the current menu and opens the
 * requested one. Switching to the game-over menu closes the current one completely.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuManager : MonoBehaviour {

	public Menu current;
	
	public Menu inGameMenu;
	public Menu pausedMenu;
	public Menu gameOverMenu;
	Menu active_solutionMenu;
	public Menu non_premium_solution_menu;
	public Menu premium_solution_menu;

	public Material gameMaterial;
	IEnumerator material_fade_coroutine;

	public void Awake(){
		// If the key is missing or holds false, the non-premium menu is used.
		if(ES2.Exists("premium_version")){
			if(ES2.Load<bool>("premium_version")){
				active_solutionMenu = premium_solution_menu;
			}else{
				active_solutionMenu = non_premium_solution_menu;
			}
		}else{
			active_solutionMenu = non_premium_solution_menu;
		}
	}

	public void show_ingame_menu(){
		openMenu(inGameMenu);
	}

	public void show_pause_menu(){
		openMenu(pausedMenu);
	}

	public void show_game_over_menu(){
		openMenu(gameOverMenu);
	}

	public void show_solution_menu(){
		openMenu(active_solutionMenu);
	}

	public void openMenu(Menu menu){

		//stop previous coroutine
		if(menu != inGameMenu){
			if(material_fade_coroutine != null){
				StopCoroutine(material_fade_coroutine);
			}
			material_fade_coroutine = fade_material(-1);
			StartCoroutine(material_fade_coroutine);
		}else{
			if(material_fade_coroutine != null){
				StopCoroutine(material_fade_coroutine);
			}
			material_fade_coroutine = fade_material(+1);
			StartCoroutine(material_fade_coroutine);
		}

		// current is null on the first call, so there is nothing to close.
		if(current != null){
			if(menu == gameOverMenu){
				current.close_completely();
			}else{
				current.close();
			}
			
			current = menu;
			menu.open();
		}else{
			current = menu;
			menu.open();
		}
	}

	/// <summary>
	/// Changes alpha by 0.05 every 0.01 s, so a full fade takes 20 steps. The do-while always takes
	/// one step, then stops once alpha reaches 0 or 1.
	/// </summary>
	IEnumerator fade_material(int dir){
		do{
			Color col = gameMaterial.color;
			col.a += dir * 0.05f;
			col.a = Mathf.Clamp01(col.a);
			gameMaterial.color = col;
			yield return new WaitForSeconds(0.01f);
		}while(gameMaterial.color.a > 0 && gameMaterial.color.a < 1);
	}
}
