/*
 * Fills an item's ability popup. The current menu tab decides which data type itemData is cast to
 * and which stats it offers. Each stat row is shown with its value, or hidden when the value is 0,
 * and afterwards the grid is told to lay out again.
 */
using UnityEngine;

public class AbilityInfoPopup : MonoBehaviour {

	public UIGrid abilityGroupsGrid;
	public GameObject power;
	public GameObject reloadSpeed;
	public GameObject subWind;
	public GameObject zoomIn;
	public GameObject winBonus;
	public GameObject loseBonus;

	/// <summary>
	/// itemData must be of the type that matches the tab, or the cast throws. HelpItem hides every
	/// row, and a tab not listed leaves the rows as they were.
	/// </summary>
	public void SetAbilityInfoPopup(MainMenuTab currentMainTab, ItemIconContainer itemContainer)
	{
		switch(currentMainTab)
		{
		case MainMenuTab.Rifle:
			{
				RifleData dataRifle = (RifleData)itemContainer.itemData;
				SetPower(dataRifle.power);
				SetReloadSpeed(dataRifle.reloadSpeed);
				SetSubWind(0f);
				SetZoomIn(0f);
				SetWinBonus(0f);
				SetLoseBonus(0f);
				break;
			}
		case MainMenuTab.Bullet:
			{
				BulletData dataBullet = (BulletData)itemContainer.itemData;
				SetPower(dataBullet.power);
				SetReloadSpeed(0f);
				SetSubWind(dataBullet.decreaseWind);
				SetZoomIn(0f);
				SetWinBonus(0f);
				SetLoseBonus(0f);
				break;
			}
		case MainMenuTab.Gear:
			{
				ArmData dataArm = (ArmData)itemContainer.itemData;
				SetPower(0f);
				SetReloadSpeed(0f);
				SetSubWind(0f);
				SetZoomIn(0f);
				SetWinBonus(dataArm.winBonus);
				SetLoseBonus(dataArm.loseBonus);
				break;
			}
		case MainMenuTab.HelpItem:
			{
				SetPower(0f);
				SetReloadSpeed(0f);
				SetSubWind(0f);
				SetZoomIn(0f);
				SetWinBonus(0f);
				SetLoseBonus(0f);
				break;
			}
		}

		// Rows that were just shown or hidden need a fresh layout.
		abilityGroupsGrid.repositionNow = true;
	}

	/// <summary>
	/// A value of exactly 0 hides the row. Otherwise the child named Value gets the number as a
	/// signed percent: "+#%" multiplies by 100, so 0.15 shows as +15%. The other setters follow the
	/// same pattern for their own rows.
	/// </summary>
	private void SetPower(float value)
	{
		if(0f == value)
			power.SetActive(false);
		else
		{
			power.SetActive(true);
			power.transform.FindChild("Value").GetComponent<UILabel>().text = value.ToString("+#%");
		}
	}

	private void SetReloadSpeed(float value)
	{
		if(0f == value)
			reloadSpeed.SetActive(false);
		else
		{
			reloadSpeed.SetActive(true);
			reloadSpeed.transform.FindChild("Value").GetComponent<UILabel>().text = value.ToString("+#%");
		}
	}

	private void SetSubWind(float value)
	{
		if(0f == value)
			subWind.SetActive(false);
		else
		{
			subWind.SetActive(true);
			subWind.transform.FindChild("Value").GetComponent<UILabel>().text = value.ToString("+#%");
		}
	}

	private void SetZoomIn(float value)
	{
		if(0f == value)
			zoomIn.SetActive(false);
		else
		{
			zoomIn.SetActive(true);
			zoomIn.transform.FindChild("Value").GetComponent<UILabel>().text = value.ToString("+#%");
		}
	}

	private void SetWinBonus(float value)
	{
		if(0f == value)
			winBonus.SetActive(false);
		else
		{
			winBonus.SetActive(true);
			winBonus.transform.FindChild("Value").GetComponent<UILabel>().text = value.ToString("+#%");
		}
	}

	private void SetLoseBonus(float value)
	{
		if(0f == value)
			loseBonus.SetActive(false);
		else
		{
			loseBonus.SetActive(true);
			loseBonus.transform.FindChild("Value").GetComponent<UILabel>().text = value.ToString("+#%");
		}
	}
}
