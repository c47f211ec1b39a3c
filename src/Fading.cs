using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen fade on the object named "Fading": a newly loaded scene fades in from black, and
/// BeginFade(1) fades the screen out to black, through the alpha of the Image on this object.
/// </summary>
public class Fading : MonoBehaviour {

	public float fadeSpeed = 2f;
	private int fadeDir = -1;
	private Image image;

	void Awake(){
		image = GetComponent<Image>();
		Color c = image.color;
		c.a = 1f;
		image.color = c;
	}

	void Update(){
		Color c = image.color;
		c.a = Mathf.Clamp01(c.a + fadeDir * fadeSpeed * Time.deltaTime);
		image.color = c;
	}

	public float BeginFade(int direction){
		fadeDir = direction;
		return 1f / fadeSpeed;
	}
}
