/*
 * Shows a message dialog under the scene's UIRoot and reports the pressed button by SendMessage.
 * Create instantiates the prefab, chooses which of the confirm, cancel and more-game buttons are
 * visible, sets the texts, and stores the listener and method names. OnConfirm and OnCancel
 * forward the choice and destroy the dialog; OnMoreGame destroys it only when a lobby controller
 * exists. AndroidBackKey maps the back key onto one of these handlers according to the popup type.
 */
using UnityEngine;

public class PopupDialogController : MonoBehaviour 
{
	public GameObject eventListnerObject;
	public string confirmEventFuncName = "OnConfirm";
	public string cancelEventFuncName = "OnCancel";

	public UIGrid dialogButtons;
	public UILabel titleLabel;
	public UILabel contextLabel;
	
	PopupType popupType = PopupType.MB_OKCancle;

	void OnEnable()
	{
		// The panel starts fully transparent on every enable; nothing in this class raises its
		// alpha again.
		this.gameObject.GetComponent<UIPanel>().alpha = 0.0F;
	}

	/// <summary>
	/// With eventListnerObject null, the buttons only close the dialog. exitGame shows the
	/// more-game button. An empty confirmButtonName keeps the localized confirm label.
	/// </summary>
	public static GameObject Create(string title, string context, PopupType popupType, GameObject eventListnerObject = null, string confirmFunction = "OnConfirm", string cancelFunction = "OnCancel", string confirmButtonName = "", bool exitGame = false)
	{
		// The dialog is parented to the UIRoot found and reset to unit scale, the origin and no
		// rotation, so it sits at the root's centre.
		Transform rootTransform = GameObject.FindObjectOfType<UIRoot>().transform;
		GameObject instance = GameObject.Instantiate(Common.ResourceLoad("Prefabs/UI/PopupDialogController", FileType.prefab, true), rootTransform) as GameObject;
		instance.GetComponent<PopupDialogController>().popupType = popupType;
		instance.transform.localScale = Vector3.one;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localRotation = Quaternion.identity;

		// Cancel starts hidden and is shown only for MB_OKCancle, so any other type gets only the
		// confirm button, plus more-game when exitGame is set.
		instance.GetComponent<PopupDialogController>().dialogButtons.transform.FindChild("ConfirmButton").gameObject.SetActive(true);
		instance.GetComponent<PopupDialogController>().dialogButtons.transform.FindChild("CancelButton").gameObject.SetActive(false);
		
		if(exitGame)
		{
			instance.GetComponent<PopupDialogController>().dialogButtons.transform.FindChild("MoreGameButton").gameObject.SetActive(true);
		}
		else
		{
			instance.GetComponent<PopupDialogController>().dialogButtons.transform.FindChild("MoreGameButton").gameObject.SetActive(false);
		}
		
		if(confirmButtonName != "")
		{
			instance.GetComponent<PopupDialogController>().dialogButtons.transform.FindChild("ConfirmButton").GetComponentInChildren<UILabel>().text = confirmButtonName;
		}
		else
		{
			instance.GetComponent<PopupDialogController>().dialogButtons.transform.FindChild("ConfirmButton").GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_DialogBox_Confirm");
		}
		
		instance.GetComponent<PopupDialogController>().dialogButtons.transform.FindChild("CancelButton").GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_DialogBox_Cancel");
		
		if(popupType == PopupType.MB_OKCancle)
		{
			instance.GetComponent<PopupDialogController>().dialogButtons.transform.FindChild("CancelButton").gameObject.SetActive(true);
		}

		// The grid is re-laid after the buttons are toggled, so the visible buttons are spaced
		// without gaps.
		instance.GetComponent<PopupDialogController>().dialogButtons.repositionNow = true;
		instance.GetComponent<PopupDialogController>().titleLabel.text = title;
		instance.GetComponent<PopupDialogController>().contextLabel.text = context;	
		instance.GetComponent<PopupDialogController>().eventListnerObject = eventListnerObject;
		instance.GetComponent<PopupDialogController>().confirmEventFuncName = confirmFunction;
		instance.GetComponent<PopupDialogController>().cancelEventFuncName = cancelFunction;

		return instance;
	}

	public void OnConfirm()
	{
		// Without a listener or with an empty method name, the button only closes the dialog.
		if(null != eventListnerObject && this.confirmEventFuncName != string.Empty)
		{
			eventListnerObject.SendMessage(this.confirmEventFuncName);
		}
		
		Destroy(this.gameObject);
	}
	
	public void OnCancel()
	{
		if(null != eventListnerObject && this.cancelEventFuncName != string.Empty)
		{
			eventListnerObject.SendMessage(this.cancelEventFuncName);
		}
		
		Destroy(this.gameObject);
	}

	public void OnMoreGame()
	{
		// Without a lobby controller the dialog stays open, unlike with confirm and cancel.
		if(MainLobbyController._instance != null)
		{
			MainLobbyController._instance.OnClickMoreGame();
		}
		else
		{
			return;
		}

		Destroy(this.gameObject);
	}
	
	public void AndroidBackKey()
	{
		// MB_OKCancle treats back as cancel. MB_OK acts as its OK button when a listener and
		// confirm name are set, so that callback still runs, and otherwise closes through
		// OnCancel. Any other type also uses OnCancel.
		if(popupType == PopupType.MB_OKCancle)
		{
			SoundManager.Instance.PlaySFX("sys_back_button");
			OnCancel();
		}
		else if(popupType == PopupType.MB_OK)
		{
			if(null != eventListnerObject && confirmEventFuncName != string.Empty)
			{
				SoundManager.Instance.PlaySFX("sys_button");
				OnConfirm();
			}
			else
			{
				SoundManager.Instance.PlaySFX("sys_back_button");
				OnCancel();
			}
		}
		else
		{
			SoundManager.Instance.PlaySFX("sys_back_button");
			OnCancel();
		}
	}
}
