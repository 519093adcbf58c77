/*
 * Runs one stage. LogicUpdate is a per-frame coroutine: while the stage is NotYet, it asks
 * subclasses through CheckNextTarget and GoNextTarget to advance targets, counts down remainTime,
 * and in random stages spawns or opens targets. CheckEndGame decides Success or Fail from
 * currentScore against the stage's score0 and score2, bullets left and timeout. Initialize resets
 * score, step and timer and should run before LogicUpdate, since the countdown starts from the
 * remainTime it sets. The base target hooks never advance anything; subclasses override them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Util;

public class StageControllerBase : MonoBehaviour {
    public StageData stageData;

    public StageEndState stageEndState;
    public int currentScore;
    public int currentStep;
    public float nextTargetWaitSec;
    public TargetBoardBase[] stageTarget_Group;
    public float remainTime;
    public bool isTimeOut;
    public bool isCheckNoTarget;
    public bool isRemainTimeStop;
    public float waringRemainTime = 10;

    public bool isRandomStage;
    public float apearDelayTime = 1.0f;
    public int randomMaxCount = 5;
    

    public float minDist;
    public float maxDist;
    public float randomWidth = 1.0f;
    public GameObject randomTargetResource;
    /// <summary>
    /// Earliest Time.time at which the next random target may appear, set to now plus
    /// apearDelayTime after each spawn or open. Outside the Wait and Start flow states it is pushed
    /// forward by each frame's deltaTime, so it does not lapse during those states.
    /// </summary>
    private float lastAppearTime;
    public GameObject[] randomFixTargetResources;
    private int nowRandomIndex;

    public virtual bool CheckNextTarget()
    {
        return false;
    }

    public virtual IEnumerator GoNextTarget()
    {
        yield return null;
    }

    void Awake()
    {
    }

    // 제한 시간 안에 끝난 판은 통과할 수 있는 판
    public bool IsPassableGround()
    {
        return !isTimeOut;
    }

    /// <summary>
    /// With the default isForceCheck a timed-out stage never ends here, and Single_Mode never ends
    /// here at all. Example with score0 100 and score2 300: score 120 with no bullets gives
    /// Success, score 80 gives Fail, and score 300 with bullets left ends at once with Success.
    /// </summary>
    public virtual bool CheckEndGame(bool isForceCheck = false)
    {
        if( ( isTimeOut && !isForceCheck ) || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode )
        {
            return false;
        }
        if ( Common.InGameManager.mainPlayer.equipGunController.remainBulletCount <= 0 || isTimeOut)
        {
            if( Common.nowStageData.score0 > currentScore)
            {
                stageEndState = StageEndState.Fail;
            }
            else
            {
                stageEndState = StageEndState.Success;
            }
            return true;
        }
        else
        {
            if( currentScore >= Common.nowStageData.score2)
            {
                stageEndState = StageEndState.Success;
                return true;
            }
            //스테이지 프리팹 전체 타겟 유효성 검사
            if (isRandomStage == false && null == gameObject.GetComponentInChildren<TargetBoardContatiner>() )
            {
                if (Common.nowStageData.score0 > currentScore)
                {
                    stageEndState = StageEndState.Fail;
                }
                else
                {
                    stageEndState = StageEndState.Success;
                }
                return true;
            }
        }
        return false;
    }

    public void Initialize()
    {
        stageEndState = StageEndState.NotYet;
        currentScore = 0;
        currentStep = 0;
        remainTime = Common.nowStageData.limitTime;
    }

    public IEnumerator ReadyGame()
    {
        currentStep = 0;

        yield return null;

    }
    /// <summary>
    /// TargetBoardContatiner 들의 이동 위치 초기화.
    /// </summary>
    public void ResetTargetBoardMovePosition()
    {
        ResetTargetBoardMovePosition(transform);
    }
    /// <summary>
    /// Walks the whole hierarchy depth-first, so containers nested under other containers are reset
    /// too.
    /// </summary>
    private void ResetTargetBoardMovePosition(Transform rootTrans)
    {
        foreach( Transform child in rootTrans)
        {
            TargetBoardContatiner retContain = child.GetComponent<TargetBoardContatiner>();
            if( retContain != null)
            {
                retContain.ResetMovePosition();
            }
            ResetTargetBoardMovePosition(child);
        }
    }

    public IEnumerator LogicUpdate()
    {
        // Stops on the first frame where the current stage is Stage1 in Single_Stage mode; if that
        // holds at start, no stage logic runs.
        while (!(Common.mainUserInfo.currentStageIndex == StageType.Stage1 && GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage))
        {
            if (stageEndState == StageEndState.NotYet)
            {
                if (CheckNextTarget()) StartCoroutine(GoNextTarget());
                // A limitTime of 0 means no countdown. isTimeOut is recomputed each frame, so
                // raising remainTime above zero clears it again.
                if (Common.nowStageData.limitTime != 0 && !isRemainTimeStop)
                {
                    remainTime -= Time.deltaTime;
                    if (remainTime <= 0)
                    {
                        isTimeOut = true;
                    }
                    else
                    {
                        isTimeOut = false;
                    }
                }
                //타겟 랜덤 생성 
                if (Common.InGameManager.gameFlowState != InGameFlowState.Wait
                    && Common.InGameManager.gameFlowState != InGameFlowState.Start)
                {
                    lastAppearTime += Time.deltaTime;
                }
                else 
                {
                    // Free random spawning is used only when no fixed resources are listed, and
                    // the live child count caps it at randomMaxCount. x is spread around 0 and z
                    // lies between minDist and maxDist; randomWidth 1 gives x in [-0.5, 0.5].
                    if (isRandomStage && randomFixTargetResources.Length == 0 && gameObject.GetComponentsInChildren<TargetBoardBase>().Length < randomMaxCount && lastAppearTime < Time.time)
                    {
                        Vector3 randomPos = new Vector3(Random.Range(randomWidth / 2 * -1, randomWidth / 2), 0, Random.Range(minDist, maxDist));
                        Instantiate(randomTargetResource, randomPos, Quaternion.identity, transform);
                        lastAppearTime = Time.time + apearDelayTime;
                    }
                }
                if (isRandomStage && randomFixTargetResources != null && lastAppearTime< Time.time)
                {
                    List<GameObject> ReadyTargetList = new List<GameObject>();
                    for (int i = 0; i < randomFixTargetResources.Length; i++)
                    {
                        if (randomFixTargetResources[i].GetComponent<TargetBoardContatiner>().IsReadyTarget())
                        {
                            ReadyTargetList.Add(randomFixTargetResources[i]);
                        }
                    }
                    // Length minus the ready count is the number not ready. With 8 fixed targets
                    // of which 4 are ready, 4 are not ready; that is under randomMaxCount 5, so
                    // one ready target is picked at random and opened.
                    if (ReadyTargetList.Count > 0 && randomFixTargetResources.Length - ReadyTargetList.Count < randomMaxCount)//최대 갯수가 아직 안넘어가면..
                    {
                        ReadyTargetList[Random.Range(0, ReadyTargetList.Count)].GetComponent<TargetBoardContatiner>().OpenTarget();
                        lastAppearTime = Time.time + apearDelayTime;
                    }
                }
            }
            yield return null;
        }
    }

    public void AllStopMoveTarget(bool isStop)
    {
        List<GameObject> allTargetObjs = new List<GameObject>();
        // Every gathered object must carry a TargetBoardContatiner, as its component is used
        // without a null check.
        FMUtil.GetAllChilds(ref allTargetObjs , gameObject , typeof(TargetBoardContatiner) );
        foreach (GameObject target in allTargetObjs.ToArray())
        {
            target.GetComponent<TargetBoardContatiner>().StopMoveTarget(isStop);
        }
    }
}
