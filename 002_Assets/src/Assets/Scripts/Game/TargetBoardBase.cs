/*
 * Scales a target board up briefly when it is hit and, for most hits, flashes a per-part texture
 * on its second material. Awake records the original scales. DamagedTarget enlarges the hit
 * object, schedules ResetScale and calls OnDamagedTarget, then hands the hit to the parent
 * TargetBoardContatiner. Modes Multi_1 through Multi_5 and OfflineBattle use separate head and
 * body objects, and every other mode uses one object. Each method repeats the same mode test, so
 * all of them act on the same set of objects.
 */
using UnityEngine;
using System.Collections;

using Assets.Scripts.Util;

public class TargetBoardBase : MonoBehaviour {

	public GameObject targetResourceBase;						// 타겟보드 오브젝트
	public GameObject multiTargetResourceBaseHead;			// 멀티기지 정면타겟보드 오브젝트
	public GameObject multiTargetResourceBaseBody;			// 멀티기지 전체타겟보드 오브젝트
	public Texture[] alertTextures;					// 플레쉬 텍스쳐

	private Vector3 oriLocalScale;				// 원래의 타겟 스케일
	private Vector3 multiOriLocalScaleHead;		// 원래의 멀티기지 정면 타겟 스케일
	private Vector3 multiOriLocalScaleBody;		// 원래의 멀티기지 전체 타겟 스케일

	public float damagedTargetRescale = 1.1f;	// 타겟에게 데미지를 입힐시 증가 스케일 값
	public float bulletHoleScale = 1f;			// 총알 구멍의 실제 스케일 값

	/// <summary>
	/// Default coroutine that ends after one frame; subclasses override it and the disappear and
	/// damage hooks below.
	/// </summary>
	public virtual IEnumerator AppearTargetBoard()
	{
		yield return null;
	}

	public virtual IEnumerator DisappearTargetBoard()
	{
		yield return null;
	}

	public virtual void OnDamagedTarget()
	{ 
	}
	
	protected void Awake()
	{
		// The range test depends on the GamePlayMode order placing Multi_1 through Multi_5
		// together. An unassigned object falls back to this GameObject, so the later scale code
		// always has something to act on.
		if((GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GamePlayMode.Multi_5 >= GameManager.Instance.gamePlayMode) || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
		{
			if(null != multiTargetResourceBaseHead)
				multiOriLocalScaleHead = multiTargetResourceBaseHead.transform.localScale;
			else
			{
				multiTargetResourceBaseHead = this.gameObject;
				multiOriLocalScaleHead = this.gameObject.transform.localScale;
			}
			if(null != multiTargetResourceBaseBody)
				multiOriLocalScaleBody = multiTargetResourceBaseBody.transform.localScale;
			else
			{
				multiTargetResourceBaseBody = this.gameObject;
				multiOriLocalScaleBody = this.gameObject.transform.localScale;
			}
		}
		else if(null != targetResourceBase)
			oriLocalScale = targetResourceBase.transform.localScale;
		else
		{
			targetResourceBase = this.gameObject;
			oriLocalScale = this.gameObject.transform.localScale;
		}
	}

	protected void Start()
	{
	}

	protected void OnDestroy()
	{
	}

	// 타겟 스폰
	public IEnumerator SpawnTarget(bool isViewHPCont = false)
	{
		yield return null;
	}

	/// <summary>
	/// point is a PartType value: HEAD, BODY and PERFECT enlarge the head object, and any other
	/// value enlarges the body object. With the default 1.1, a scale of 1.0 becomes 1.1, and a
	/// second hit within 0.1 s makes it 1.21. The pending ResetScale calls then write back the
	/// stored original instead of dividing, so the size does not drift.
	/// </summary>
	public void DamagedTarget(int point)
	{
		if((GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GamePlayMode.Multi_5 >= GameManager.Instance.gamePlayMode) || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
		{
			switch(point)
			{
			case (int)PartType.HEAD:
			case (int)PartType.BODY:
			case (int)PartType.PERFECT:
				multiTargetResourceBaseHead.transform.localScale *= damagedTargetRescale;
				break;
			default:
				multiTargetResourceBaseBody.transform.localScale *= damagedTargetRescale;
				break;
			}
		}
		else
			targetResourceBase.transform.localScale *= damagedTargetRescale;

		Invoke("ResetScale", 0.1f);
		OnDamagedTarget();

		// The container is looked up through the parents. Without one, there is no post-processing
		// and no flash.
		TargetBoardContatiner targetBoardContainer = ClientUtil.FindParentsByType<TargetBoardContatiner>(transform);
		if(null != targetBoardContainer)
			targetBoardContainer.DamagedPostProcess();

		// Weak targets and rebuild targets skip the flash.
		if(null != targetBoardContainer && false == targetBoardContainer.isWeakTarget && 
			false == targetBoardContainer.isReBuildTarget && false == targetBoardContainer.isReBuildTargetGroup)
			StartCoroutine(AlertPointTarget(point));
	}

	/// <summary>
	/// In multi modes both head and body are restored, because either of them may have been
	/// enlarged.
	/// </summary>
	private void ResetScale()
	{
		if((GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GamePlayMode.Multi_5 >= GameManager.Instance.gamePlayMode) || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
		{
			multiTargetResourceBaseHead.transform.localScale = multiOriLocalScaleHead;
			multiTargetResourceBaseBody.transform.localScale = multiOriLocalScaleBody;
		}
		else
			targetResourceBase.transform.localScale = oriLocalScale;
	}

	// 맞았을 경우의 플레쉬 효과(point:PartType)
	private IEnumerator AlertPointTarget(int point)
	{
		// The flash stops early unless every object that could be chosen has a MeshRenderer with
		// at least two materials, since the flash always uses material index 1.
		if(GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GamePlayMode.Multi_5 >= GameManager.Instance.gamePlayMode || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
		{
			if(null == multiTargetResourceBaseHead || null == multiTargetResourceBaseHead.GetComponent<MeshRenderer>() || multiTargetResourceBaseHead.GetComponent<MeshRenderer>().materials.Length < 2
					|| null == multiTargetResourceBaseBody || null == multiTargetResourceBaseBody.GetComponent<MeshRenderer>() || multiTargetResourceBaseBody.GetComponent<MeshRenderer>().materials.Length < 2)
				yield break;
		}
		else if(null == targetResourceBase || null == targetResourceBase.GetComponent<MeshRenderer>() || targetResourceBase.GetComponent<MeshRenderer>().materials.Length < 2)
			yield break;

		float fCnt = 0f;
		Material material = null;
		if((GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GamePlayMode.Multi_5 >= GameManager.Instance.gamePlayMode) || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
		{
			switch(point)
			{
			case (int)PartType.HEAD:
			case (int)PartType.BODY:
			case (int)PartType.PERFECT:
				material = multiTargetResourceBaseHead.GetComponent<MeshRenderer>().materials[1];
				break;
			default:
				material = multiTargetResourceBaseBody.GetComponent<MeshRenderer>().materials[1];
				break;
			}
		}
		else
			material = targetResourceBase.GetComponent<MeshRenderer>().materials[1];

		// point also indexes alertTextures, so a part value at or past its length gives no flash.
		if(null != material && null != alertTextures && alertTextures.Length > point)
			material.SetTexture("_MainTex", alertTextures[point]);
		else
			yield break;

		// Five cycles of 0.2 s red and 0.2 s clear, about 2 s in all, then the tint is cleared for
		// good.
		while(fCnt < 5f)
		{
			material.SetColor("_TintColor", UIHelper.ColorPercentFromBinary(255f, 0f, 0f, 255f));
			yield return new WaitForSeconds(0.2f);
			material.SetColor("_TintColor", UIHelper.ColorPercentFromBinary(0f, 0f, 0f, 0f));
			yield return new WaitForSeconds(0.2f);
			fCnt++;
		}
		material.SetColor("_TintColor", UIHelper.ColorPercentFromBinary(0f, 0f, 0f, 0f));
	}
}
