/*
 * Switches the sibling Image between two assigned sprites so the button can look enabled or
 * disabled; the RequireComponent attributes make sure the Image exists.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(Image))]
public class SpriteSwitchButton : MonoBehaviour {

    public Sprite enabledSprite;
    public Sprite disabledSprite;

    public void set_sprite(bool enable) {
        if(enable) {
            GetComponent<Image>().sprite = this.enabledSprite;
        } else {
            GetComponent<Image>().sprite = this.disabledSprite;
        }
    }
}
