/*
 * Shows a localized language name on a button and, once the player confirms a popup, sends the
 * chosen language type to a listener object by SendMessage. SetData must run first: it stores the
 * listener and marks the button for the current system language as selected, restyling and
 * disabling it. OnChangelanguage opens an OK/Cancel dialog that calls Changelanguage back on this
 * object.
 */
using UnityEngine;
using Assets.Scripts.Util;

public class LanguageTypeSelectButton : MonoBehaviour
{
	public UILabel language;

	GameObject eventListenerObject;
	string listenerFuncName;
	string languageType;

	bool selectedLanguage;
	
	void Start()
	{
	
	}
	
	void Update()
	{
	
	}
	
	public void SetData(string languageType, GameObject eventListenerObject, string listenerFuncName)
	{
		this.languageType = languageType;
		this.eventListenerObject = eventListenerObject;
		this.listenerFuncName = listenerFuncName;
		
		language.text = StringDatabase.GetString("UI_LanguageType_" + languageType);
		
		// The match works on the enum name of the system language, so languageType must be spelled
		// as that name.
		if (languageType == Common.GetSystemLanguage().ToString())
		{
			selectedLanguage = true;
			GetComponent<UIButton>().normalSprite = "lobbyButtonWhite";
			GetComponent<UIButton>().disabledSprite = "lobbyButtonWhite";
			GetComponent<UIButton>().hoverSprite = "lobbyButtonWhite";
			GetComponent<UIButton>().pressedSprite = "lobbyButtonWhite_down";
			
			GetComponentInChildren<UISprite>().color = FMUtil.ColorPercentFromBinary(249, 161, 50, 255);

			GetComponent<UIButton>().enabled = false;
		}
	}
	
	public void OnChangelanguage()
	{
		if (selectedLanguage)
			return;
		
		PopupDialogController.Create
		(
			StringDatabase.GetString("UI_DialogTitleMessage"),
			StringDatabase.GetString("UI_LanguageChangeMsg"),
			PopupType.MB_OKCancle,
			gameObject,
			"Changelanguage",
			string.Empty,
			string.Empty,
			false
		);
	}
	
	public void Changelanguage()
	{
		// DontRequireReceiver means a listener without the named method fails silently instead of
		// logging an error.
		if (eventListenerObject != null && listenerFuncName != string.Empty)
		{
			eventListenerObject.SendMessage(listenerFuncName, languageType, SendMessageOptions.DontRequireReceiver);
		}
	}
}
