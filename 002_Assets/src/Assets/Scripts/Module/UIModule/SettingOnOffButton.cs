/*
 * Toggles one boolean preference picked by settingOnOffType and shows its state. The click handler
 * flips the stored value, saves it, redraws the button and applies BGM or SFX changes to
 * SoundManager. UpdateButton, which also runs on every enable, redraws the label text and sprite
 * color from Prefs.
 */
using Assets.Scripts.Util;
using UnityEngine;

public class SettingOnOffButton : MonoBehaviour
{
	public PrefsKeys settingOnOffType;

	/// <summary>
	/// Only a cache; it is always re-read from Prefs before use.
	/// </summary>
	private bool isOn;

	public void OnSettingOnOffButton()
	{
		// The default is true, so an unset preference counts as on and the first click turns it
		// off.
		isOn = !Prefs.GetBoolean(settingOnOffType, true);
		Prefs.SetBoolean(settingOnOffType, isOn);
		UpdateButton();
		switch (settingOnOffType)
		{
		case PrefsKeys.SettingBGM:
			SoundManager.Instance.SetEnableBGM(isOn);
			break;
		case PrefsKeys.SettingSFX:
			SoundManager.Instance.SetEnableSFX(isOn);
			break;
		// Vibrate is only stored; nothing else is applied here.
		case PrefsKeys.Vibrate:
			break;
		}
	}

	private void OnEnable()
	{
		UpdateButton();
	}

	public void UpdateButton()
	{
		// The label is the setting's name plus on or off. Keys other than these three get empty
		// text but still recolor the sprite.
		isOn = Prefs.GetBoolean(settingOnOffType, true);
		string text;
		if (isOn)
		{
			if (settingOnOffType == PrefsKeys.SettingBGM)
			{
				text = StringDatabase.GetString("UI_BGM") + " " + StringDatabase.GetString("UI_SettingOn");
			}
			else if (settingOnOffType == PrefsKeys.SettingSFX)
			{
				text = StringDatabase.GetString("UI_SFX") + " " + StringDatabase.GetString("UI_SettingOn");
			}
			else if (settingOnOffType == PrefsKeys.Vibrate)
			{
				text = StringDatabase.GetString("UI_Vibrate") + " " + StringDatabase.GetString("UI_SettingOn");
			}
			else
			{
				text = string.Empty;
			}
			base.GetComponentInChildren<UISprite>().color = FMUtil.ColorPercentFromBinary(255f, 176f, 24f, 219f);
		}
		else
		{
			if (settingOnOffType == PrefsKeys.SettingBGM)
			{
				text = StringDatabase.GetString("UI_BGM") + " " + StringDatabase.GetString("UI_SettingOff");
			}
			else if (settingOnOffType == PrefsKeys.SettingSFX)
			{
				text = StringDatabase.GetString("UI_SFX") + " " + StringDatabase.GetString("UI_SettingOff");
			}
			else if (settingOnOffType == PrefsKeys.Vibrate)
			{
				text = StringDatabase.GetString("UI_Vibrate") + " " + StringDatabase.GetString("UI_SettingOff");
			}
			else
			{
				text = string.Empty;
			}
			base.GetComponentInChildren<UISprite>().color = FMUtil.ColorPercentFromBinary(69f, 53f, 35f, 255f);
		}
		base.GetComponentInChildren<UILabel>().text = text;
	}
}
