/*
 * Shows the hint for the next swipe by firing a named trigger on the Animator of the same object,
 * one per direction, or an idle trigger. The Animator is fetched once in Awake, so these calls
 * need it to be present there.
 */
using UnityEngine;

public class SolutionManager : MonoBehaviour {

    private Animator _animator;

    private void Awake() {
        this._animator = this.GetComponent<Animator>();
    }

    public void set_idle() {
        this._animator.SetTrigger("idle");
    }

    /// <summary>
    /// A value outside the four listed directions fires no trigger, so the current hint animation
    /// keeps playing.
    /// </summary>
    public void set_move_direction(MoveDirection dir) {
        switch (dir) {
            case MoveDirection.Down:
                this._animator.SetTrigger("down");
                break;
            case MoveDirection.Left:
                this._animator.SetTrigger("left");
                break;
            case MoveDirection.Right:
                this._animator.SetTrigger("right");
                break;
            case MoveDirection.Up:
                this._animator.SetTrigger("up");
                break;
        }
    }

}
