/*
 * Plays a press animation on each Button click: it first invokes its own onClick event, then sets
 * the Animator's Pressed trigger and sets Normal 0.3 seconds later through Invoke.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent (typeof (Animator))]
[RequireComponent (typeof (Button))]
public class StandardButton : MonoBehaviour {
	
	private Button _button;
	private Animator _animator;
	
	public UnityEvent onClick;
	
	void Start()
	{
		_button = GetComponent<Button>();
		_animator = GetComponent<Animator>();
		
		_button.onClick.AddListener(enable_animator_trigger);
	}
	
	private void enable_animator_trigger()
	{
		
		onClick.Invoke();
	
		
		_animator.SetTrigger("Pressed");
		
		Invoke("reset_animator", 0.3f);
	}
	
	private void reset_animator()
	{
		_animator.SetTrigger("Normal");
	}
}
