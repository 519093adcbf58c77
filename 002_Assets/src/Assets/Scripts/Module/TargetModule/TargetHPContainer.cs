/*
 * Shows a target's HP as a label and a gauge. Initialize fills both and moves the widget under
 * Common.AttachTargetObject. Damage redraws them from the remaining HP, and Update copies the
 * followed transform's position every frame.
 */
using UnityEngine;

public class TargetHPContainer : MonoBehaviour
{
	private int maxHP;

	public UILabel hpLabel;

	public UIProgressBar hpGage;

	public Transform attachObject;

	public void Initialize(int maxHP, Transform attachObject)
	{
		this.maxHP = maxHP;
		hpLabel.text = maxHP.ToString();
		this.attachObject = attachObject;
		hpGage.value = 1f;
		base.transform.parent = Common.AttachTargetObject.transform;
		// The widget is re-parented away from the target, so it does not move with the target on
		// its own; Update has to copy the position each frame.
		base.transform.localScale = Vector3.one * 4.5f;
	}

	public void Damage(int damageValue, int remainHP)
	{
		hpLabel.text = remainHP.ToString();
		// The gauge is the remaining share of the HP set in Initialize: 30 remaining of 120 gives
		// 0.25.
		hpGage.value = (float)remainHP / (float)maxHP;
		UIHelper.ResetForwardTweener(base.gameObject);
	}

	private void Update()
	{
		if (null != attachObject)
		{
			base.gameObject.transform.position = attachObject.transform.position;
		}
	}
}
