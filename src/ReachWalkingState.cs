/*
 * Entering this animator state lets the player move again, or logs an error when there is no
 * PlayerController instance.
 */
using MrAsghar2.GamePlay;
using UnityEngine;

public class ReachWalkingState : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (PlayerController.instance != null)
        {
            PlayerController.instance.SetCanMove();
        }
        else
        {
            Debug.LogError("PlayerController not found!!");
        }
    }
}
