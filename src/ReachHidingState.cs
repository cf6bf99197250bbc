/*
 * Entering this animator state sets the player to hiding, returns it to its hiding position and
 * resets its variables.
 */
using MrAsghar2.GamePlay;
using UnityEngine;

public class ReachHidingState : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        PlayerController.instance.SetHiding();
        PlayerController.instance.BackToHidingPos();
        PlayerController.instance.ResetVariables();
    }
}
