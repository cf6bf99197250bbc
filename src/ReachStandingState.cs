/*
 * Entering this animator state lets the player move again, or logs an error when no
 * PlayerController instance exists.
 */
using UnityEngine;
using MrAsghar2.GamePlay;

public class ReachStandingState : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(PlayerController.instance != null)
        {
            PlayerController.instance.SetCanMove();
        }
        else
        {
            Debug.LogError("PlayerController not found!!");
        }
    }
}
