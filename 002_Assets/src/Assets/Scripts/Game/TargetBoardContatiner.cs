/*
 * Drives one target: it moves a pivot along a path of child transforms with iTween, pauses or
 * resumes every tween and Animator under it, and decides what happens after a hit.
 * ResetMovePosition pauses everything, rebuilds the path, restarts the move and then resumes.
 * DamagedPostProcess, called from TargetBoardBase, removes, hides or schedules removal of the
 * target and plays its Close animation. The hit time kept in lastDisappearTime, together with the
 * Animator state, decides IsReadyTarget. IsReadyTarget, OpenTarget and CloseTarget let other code
 * show and hide the target.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Util;

public class TargetBoardContatiner : MonoBehaviour {

	public GameObject objectPivot;
	public GameObject pathContainer;

	public iTween.EaseType easeType;
	public iTween.LoopType loopType;
	public bool isLocalMove;
	public bool isOrienttopath;

	public float moveSpeed = 1f;			// 타겟 이동 속도
	public float moveStartDelayTime;		// 이동 시작 전 대기 시간
	public float damagedDestroyTime = -1f;	// 타격시 사라지는 시간(-1f/즉시파괴하지 않음)

	public bool isWeakTarget;							// 약점타겟으로 애니메이션 예외처리 유무
	public bool isReBuildTarget;						// 타겟이 파괴되었을 시 다시만들지 유무
	public bool isReBuildTargetGroup;					// 타겟이 파괴되었을 시 그룹을 다시만들지 유무
	public GameObject targetHitEffect;					// 타겟에 개별적으로 지정해줄 타격시 이펙트
	public string targetHitSoundName;					// 타겟에 개별적으로 지정해줄 타격시 사운드
	public float aliveDelayTimeForRandomStage = 10f;	// 타겟에 데미지를 주었을 때, 그 타겟이 다시 뜨기까지 최소의 시간을 가짐. Random Mode특화코드.
	public bool isCompleteAutoDestory;					// 타겟이 noneloop로 모두 끝났을 시 파괴 유무

	public Animator animator;							// 게임 시작전 GameMenu화면에서 default타겟의 paly stop등 조정하기 위해 삼
	public int targetDestoryScore;						// 타겟이 파괴되었을 시, 위너 판정 점수

	private float lastDisappearTime;		// damage를 입혔을 때, 이 타겟이 다시 뜰 수 있는 가장 가까운 시간

	/// <summary>
	/// Path points are filled in at run time by ResetMovePosition; the list stays empty without a
	/// pathContainer.
	/// </summary>
	private List<Transform> pathTrans = new List<Transform>();

	private void Awake()
	{
		animator = GetComponent<Animator>();
	}

	private void Start()
	{
		ResetMovePosition();
		if(null != animator)
			animator.Play("Ready");
	}

	/// <summary>
	/// GetComponentsInChildren also returns the container itself, which is why the container is
	/// skipped. Any old iTween on the pivot is destroyed so that the new MoveTo replaces it, and
	/// the pivot starts at the first point. objectPivot must be assigned whenever the path has
	/// points.
	/// </summary>
	public void ResetMovePosition()
	{
		StopMoveTarget(true);

		if(null != pathContainer)
		{
			pathTrans.Clear();
			Transform[] arrPath = pathContainer.transform.GetComponentsInChildren<Transform>();
			foreach(Transform transform in arrPath)
			{
				if(pathContainer.transform != transform)
					pathTrans.Add(transform);
			}
			
			if(0 < pathTrans.Count)
			{
				if(null != objectPivot.GetComponent<iTween>())
					Destroy(objectPivot.GetComponent<iTween>());

				objectPivot.transform.position = pathTrans[0].position;
				// ITween Start
				iTween.MoveTo(objectPivot, iTween.Hash("path", pathTrans.ToArray(), "speed", moveSpeed, "loopType", loopType, "easetype", easeType, "islocal", isLocalMove, "delay", moveStartDelayTime,
					"orienttopath", isOrienttopath, "oncomplete", "OnCompletePath", "oncompletetarget", gameObject));
			}
		}

		// Resumes everything the first call paused, including the new iTween move.
		StopMoveTarget(false);
	}

	void OnDrawGizmos()
	{
		if(pathTrans.ToArray() != null)
		{
			iTween.DrawPath(pathTrans.ToArray());
		}
	}
	
	/// <summary>
	/// When a rebuild target resumes, it is activated, or switched off and on if already active, so
	/// its components are re-enabled. Each pass gathers this object plus the objects
	/// FMUtil.GetAllChilds adds for one component type. UITweeners are then enabled or disabled,
	/// iTweens resumed or paused, and Animator speed set to 1 or 0.
	/// </summary>
	public void StopMoveTarget(bool isStop)
	{
		if(false == isStop && isReBuildTarget)
		{
			if(false == gameObject.activeInHierarchy)
				gameObject.SetActive(true);
			else
			{
				gameObject.SetActive(false);
				gameObject.SetActive(true);
			}
		}

		List<GameObject> childObjects = new List<GameObject>();
		if(gameObject.GetComponents<UITweener>().Length > 0)
		{
			foreach(UITweener tweenPosition in gameObject.GetComponents<UITweener>())
			{
				childObjects.Add(tweenPosition.gameObject);
			}
		}

		FMUtil.GetAllChilds(ref childObjects, this.gameObject, typeof(UITweener));
		foreach(GameObject obj in childObjects.ToArray())
		{
			foreach(UITweener tweener in obj.GetComponents<UITweener>())
				tweener.enabled = (!isStop);
		}

		childObjects.Clear();
		if(gameObject.GetComponents<TweenPosition>().Length > 0)
		{
			foreach(UITweener tweenPosition in gameObject.GetComponents<TweenPosition>())
			{
				childObjects.Add(tweenPosition.gameObject);
			}
		}

		FMUtil.GetAllChilds(ref childObjects, this.gameObject, typeof(TweenPosition));
		foreach(GameObject obj in childObjects.ToArray())
		{
			foreach(TweenPosition tweener in obj.GetComponents<TweenPosition>())
				tweener.enabled = (!isStop);
		}

		childObjects.Clear();
		if(gameObject.GetComponents<iTween>().Length > 0)
		{
			foreach(iTween tweenPosition in gameObject.GetComponents<iTween>())
			{
				childObjects.Add(tweenPosition.gameObject);
			}
		}

		FMUtil.GetAllChilds(ref childObjects, this.gameObject, typeof(iTween));
		foreach(GameObject obj in childObjects.ToArray())
		{
			if(false == isStop)
				iTween.Resume(obj);
			else
				iTween.Pause(obj);

		}

		childObjects.Clear();
		if(null != gameObject.GetComponent<Animator>())
		{
			childObjects.Add(this.gameObject);
		}

		FMUtil.GetAllChilds(ref childObjects, this.gameObject, typeof(Animator));
		foreach(GameObject obj in childObjects.ToArray())
		{
			obj.GetComponent<Animator>().speed = (false == isStop) ? 1f : 0f;
		}
	}

	public void DamagedPostProcess()
	{
		// A value of 0 removes the target at once, hiding it instead when it is rebuilt later. Any
		// other value above -1, such as 1.5, destroys it 1.5 s later, but only when
		// targetDestoryScore is 0 or less. A value of -1 keeps the target.
		if(0f == damagedDestroyTime)
		{
			if(isReBuildTarget || isReBuildTargetGroup)
				this.gameObject.SetActive(false);
			else
				Destroy(this.gameObject);
		}
		else if(-1f < damagedDestroyTime && 0 >= targetDestoryScore)
			Destroy(this.gameObject, damagedDestroyTime);

		if(null != animator)
		{
			// If hit at Time.time 30 with the default 10, the target cannot count as ready before
			// 40. Speed goes back to 1 in case StopMoveTarget left the Animator at 0.
			lastDisappearTime = Time.time + aliveDelayTimeForRandomStage;
			animator.Play("Close");
			if(animator.GetCurrentAnimatorStateInfo(0).IsName("Close"))
				animator.speed = 1f;
		}
	}

	/// <summary>
	/// iTween calls this through the oncomplete entry set in ResetMovePosition.
	/// </summary>
	public void OnCompletePath()
	{
		if(isCompleteAutoDestory)
			Destroy(this.gameObject);
	}

	/// <summary>
	/// Always returns true.
	/// </summary>
	public bool OpenTarget()
	{
		if(null != animator)
		{
			animator.Play("Open");
		}
		return true;
	}

	public void CloseTarget()
	{
		if(null != animator)
			animator.Play("Close");
	}

	/// <summary>
	/// Without an Animator, the target always counts as ready.
	/// </summary>
	public bool IsReadyTarget()
	{
		if(null != animator)
		{
			if(animator.GetCurrentAnimatorStateInfo(0).IsName("Open") || (Time.time < lastDisappearTime))
				return false;
		}
		return true;
	}
}
