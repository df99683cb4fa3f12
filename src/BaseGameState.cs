using UnityEngine;

/// <summary>
/// Base of the game-state Animator's states: forwards enter, update and exit, and raises the
/// state flags and triggers that the Animator's transitions test.
/// </summary>
public abstract class BaseGameState : StateMachineBehaviour
{
    private Animator animator;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        this.animator = animator;
        OnEnter();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        this.animator = animator;
        OnUpdate();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        this.animator = animator;
        OnExit();
    }

    protected virtual void OnEnter() {}

    protected virtual void OnUpdate() {}

    protected virtual void OnExit() {}

    protected void SetStateFlag(string name, bool value)
    {
        animator.SetBool(name, value);
    }

    protected void Trigger(string name)
    {
        animator.SetTrigger(name);
    }
}
