/*
 * Stage that cycles its target boards in order, advancing one step each time the player starts
 * reloading.
 */
using UnityEngine;
using System.Collections;

public class TargetPointInTimeStageController : StageControllerBase {

    private bool isChangeNextStep = false;

    /// <summary>
    /// The flag latches on the first Reload frame and clears once the player leaves Reload, so one
    /// reload, however long, advances exactly once.
    /// </summary>
    public override bool CheckNextTarget()
    {
        if (Common.InGameManager.mainPlayer.playerState == PlayerActionState.Reload)
        {
            if (!isChangeNextStep)
            {
                isChangeNextStep = true;
                return true;
            }
        }
        else
        {
            isChangeNextStep = false;
        }
        return false;
    }

    public override IEnumerator GoNextTarget()
    {
        StartCoroutine(stageTarget_Group[currentStep].DisappearTargetBoard());
        // Wraps around: with 3 boards, step 2 goes back to 0.
        currentStep = (currentStep + 1) % stageTarget_Group.Length;
        if (CheckEndGame() == false)
        {
            yield return new WaitForSeconds(nextTargetWaitSec);
            StartCoroutine(stageTarget_Group[currentStep].SpawnTarget());
        }
    }

}
