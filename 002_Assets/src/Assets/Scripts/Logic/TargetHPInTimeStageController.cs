/*
 * Stage where CheckNextTarget never asks for a change, so LogicUpdate never starts GoNextTarget.
 * When GoNextTarget runs, it hides the current board and redraws currentStep at random until it
 * differs. It then spawns that board after nextTargetWaitSec unless CheckEndGame reports the stage
 * over.
 */
using UnityEngine;
using System.Collections;

public class TargetHPInTimeStageController : StageControllerBase
{
    public override bool CheckNextTarget()
    {
        return false;
    }

    public override IEnumerator GoNextTarget()
    {
        StartCoroutine(stageTarget_Group[currentStep].DisappearTargetBoard());

        while (true)
        {
            int nextStep = Random.Range(0, stageTarget_Group.Length);
            if (currentStep != nextStep)
            {
                currentStep = nextStep;
                break;
            }
        }


        if (CheckEndGame() == false)
        {
            yield return new WaitForSeconds(nextTargetWaitSec);
            StartCoroutine(stageTarget_Group[currentStep].SpawnTarget());
        }
    }


}
