/*
 * Shows a level button as a bottom panel and a top panel, with the bottom panel's height showing
 * the stars out of 3. Update waits until the RectTransform has a non-zero width before the first
 * layout. load_stars empties the fill and saves the count, and the next Update starts the fill
 * animation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {

	private int stars = -1;

	public GameObject TopHalfPanel;
	public GameObject BottomHalfPanel;

	public Text topText;
	public Text bottomText;

	private bool rect_initialized = false;

	void Update () {
		if(rect_initialized == false){
			if(GetComponent<RectTransform>().sizeDelta.x != 0){
				rect_initialized = true;
				set_child_transforms(3,0);
			}
		}
		// -1 means no animation is pending. Resetting it starts each fill only once.
		if(stars != -1){
			StartCoroutine(animate_transforms(3,stars));
			stars = -1;
		}
	}

	public void load_stars(int s){
		set_child_transforms(3,0);
		stars = s;
	}

	public void init_with_number(int n){
		topText.text = string.Empty + n;
		bottomText.text = string.Empty + n;
	}

	public void animate_last_button(){
		GetComponent<Animator>().SetTrigger("focus");
	}


	/// <summary>
	/// Raises the fill by 0.05 every 0.01 s while it is below the star count. Two stars take about
	/// 40 steps, and 0 stars draws nothing.
	/// </summary>
	IEnumerator animate_transforms(float total,float completed){

		float current = 0;

		while(current < completed){

			set_child_transforms(total,current);
			yield return new WaitForSeconds(0.01f);
	
			current += 0.05f;
			current = Mathf.Clamp(current,0,total);
		}
	}

	/// <summary>
	/// The bottom panel gets completed/total of the button height, and the top panel gets the rest.
	/// Each is moved toward its own edge. For a 90-unit-high button with 1 of 3, the bottom panel
	/// is 30 high at y = -30 and the top panel is 60 high at y = 15. Each text is sized to the
	/// whole button and placed at minus its panel's y.
	/// </summary>
	void set_child_transforms(float total,float completed){
		
		Rect rect = GetComponent<RectTransform>().rect;
		
		BottomHalfPanel.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(rect.width,rect.height * completed / total);
		BottomHalfPanel.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,(-rect.height + BottomHalfPanel.gameObject.GetComponent<RectTransform>().rect.height) / 2.0f);

		TopHalfPanel.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(rect.width,rect.height * (total - completed) / total);
		TopHalfPanel.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,(rect.height - TopHalfPanel.gameObject.GetComponent<RectTransform>().rect.height) / 2.0f);

		bottomText.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-BottomHalfPanel.gameObject.GetComponent<RectTransform>().anchoredPosition.y);
		bottomText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(rect.width,rect.height);
		
		topText.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-TopHalfPanel.gameObject.GetComponent<RectTransform>().anchoredPosition.y);
		topText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(rect.width,rect.height);

	}

}
