/*
 * Plays the end-of-match result screen for two players as coroutines that the caller can wait on.
 * ShowResult fills in names, photos or fallback icons, flags and the prize, then reveals the
 * trophy for each set one second apart, plus death-match distances. It then lights the winner
 * effect and coin and counts the prize down. ShowResultOfflineBattle runs the same reveal without
 * any prize, flags or coins.
 */
using UnityEngine;
using System.Collections;

public class MultiResultController : MonoBehaviour {
	public UILabel	prizeLabel;

	public GameObject p1_winnerEffect;
	public GameObject p2_winnerEffect;

	public GameObject p1_coin;
	public GameObject p2_coin;

	public UILabel p1_name;
	public UILabel p2_name;
	public UITexture p1_icon;
	public UITexture p2_icon;
	public UISprite p1_flag;
	public UISprite p2_flag;

	public GameObject[] p1_trophys;
	public GameObject[] p2_trophys;

	public GameObject winConfetti;
	public GameObject CloseButton;
	public GameObject prizeGroup;

	private void Awake()
	{
		// Stays hidden throughout both result sequences.
		CloseButton.SetActive(false);
	}

	public IEnumerator ShowResult(bool isMainPlayerWin, int[] winSetTrophy, bool isRivalDisconnected = false) {
		SoundManager.Instance.PlaySFX("std_ingame_pvpresult", 0);
		prizeGroup.SetActive(true);
		// A rival disconnect always counts as a win for the local player.
		if(isRivalDisconnected)
		{
			isMainPlayerWin = true;
		}
		// The prize table is indexed by offset from Multi_1, so Multi_1 reads entry 0.
		int prize = Common.multiPrize[(int)GameManager.Instance.gamePlayMode - (int)GamePlayMode.Multi_1];

		// Without a local network player, names, icons and flags keep whatever they already show,
		// and only the rival fields are read after this check.
		if(null != NetworkManager.Instance.myPlayer) {
			p1_name.text = NetworkManager.Instance.myPlayer.DisplayName;
			p2_name.text = NetworkManager.Instance.rivalPlayer.DisplayName;
			if(null == NetworkManager.Instance.myPlayer.BigPhoto) {
				p1_icon.mainTexture = Common.ResourceLoad("Graphics/Texture/man_icon_blue", FileType.prefab) as UnityEngine.Texture;
			} else {
				p1_icon.mainTexture = NetworkManager.Instance.myPlayer.BigPhoto;
			}
			if(null == NetworkManager.Instance.rivalPlayer.BigPhoto) {
				p2_icon.mainTexture = Common.ResourceLoad("Graphics/Texture/man_icon_red", FileType.prefab) as UnityEngine.Texture;
			} else {
				p2_icon.mainTexture = NetworkManager.Instance.rivalPlayer.BigPhoto;
			}
			p1_flag.spriteName = CountryCodeDatabase.GetNationalFlagName((string)Common.mainUserInfo.countryCode);
			p2_flag.spriteName = CountryCodeDatabase.GetNationalFlagName(NetworkManager.Instance.rivalCountryCode);
		}

		prizeLabel.text = prize.ToString("#,###");

		// Up to three sets are revealed one second apart, and -1 marks an unplayed set and ends
		// the reveal. A value of 0 lights only player 1's trophy, 1 lights only player 2's, and
		// any other value lights both.
		for(int i=0; i<3; i++ ) {
			if(winSetTrophy[i] == -1)
				break;

			p1_trophys[i].SetActive(winSetTrophy[i] != 1);
			p2_trophys[i].SetActive(winSetTrophy[i] != 0);
			SoundManager.Instance.PlaySFX("std_ingame_ui_impact", 0.2f);
			yield return new WaitForSeconds(1.0f);
		}

		if(NetworkManager.Instance.isDeathMatch) {
			// Slot 3 holds a label with each player's distance. float.MaxValue means no distance
			// and shows MISS; otherwise 12.5, for example, shows as 12.5CM.
			p1_trophys[3].GetComponent<UILabel>().text = (NetworkManager.Instance.mainPlayerDMDist != float.MaxValue) ? NetworkManager.Instance.mainPlayerDMDist.ToString("0.##CM") : "MISS";
			p2_trophys[3].GetComponent<UILabel>().text = (NetworkManager.Instance.rivalPlayerDMDist != float.MaxValue) ? NetworkManager.Instance.rivalPlayerDMDist.ToString("0.##CM") : "MISS";
			p1_trophys[3].SetActive(true);
			p2_trophys[3].SetActive(true);
			SoundManager.Instance.PlaySFX("std_ingame_ui_impact", 0.2f);
			yield return new WaitForSeconds(1.0f);
		}

		yield return new WaitForSeconds(0.5f);

		// Exactly one side gets the winner effect, picked by isMainPlayerWin.
		p1_winnerEffect.SetActive(isMainPlayerWin);
		p2_winnerEffect.SetActive(!isMainPlayerWin);
		SoundManager.Instance.PlaySFX("std_ingame_ui_impact", 0.3f);
		yield return new WaitForSeconds(0.3f);

		p1_coin.SetActive(isMainPlayerWin);
		p2_coin.SetActive(!isMainPlayerWin);

		// The counter runs for 1.5 seconds alongside this coroutine, and the wait below lets it
		// finish before the caller resumes.
		StartCoroutine(prizeLabel.GetComponent<DecreaseCountLabel>().StartCounter(prize, 1.5f));
		SoundManager.Instance.PlaySFX("sys_coin", 0);
		yield return new WaitForSeconds(1.5f);
	}

	/// <summary>
	/// Reads the rival directly, so both network players must exist. Flags, prize label and coins
	/// are hidden, the blue and red default icons are used, and the sequence ends after the winner
	/// effect.
	/// </summary>
	public IEnumerator ShowResultOfflineBattle(bool isMainPlayerWin, int[] winSetTrophy) {
		SoundManager.Instance.PlaySFX("std_ingame_pvpresult", 0);
		p1_name.text = NetworkManager.Instance.myPlayer.DisplayName;
		p2_name.text = NetworkManager.Instance.rivalPlayer.DisplayName;
		p1_icon.mainTexture = Common.ResourceLoad("Graphics/Texture/man_icon_blue", FileType.prefab) as UnityEngine.Texture;
		p2_icon.mainTexture = Common.ResourceLoad("Graphics/Texture/man_icon_red", FileType.prefab) as UnityEngine.Texture;
		
		prizeGroup.SetActive(false);
		p1_flag.gameObject.SetActive(false);
		p2_flag.gameObject.SetActive(false);
		prizeLabel.gameObject.SetActive(false);

		p1_coin.SetActive(false);
		p2_coin.SetActive(false);

		for(int i=0; i<3; i++ ) {
			if(winSetTrophy[i] == -1)
				break;
			
			p1_trophys[i].SetActive(winSetTrophy[i] != 1);
			p2_trophys[i].SetActive(winSetTrophy[i] != 0);
			SoundManager.Instance.PlaySFX("std_ingame_ui_impact", 0.2f);
			yield return new WaitForSeconds(1.0f);
		}
		
		if(NetworkManager.Instance.isDeathMatch) {
			p1_trophys[3].GetComponent<UILabel>().text = (NetworkManager.Instance.mainPlayerDMDist != float.MaxValue) ? NetworkManager.Instance.mainPlayerDMDist.ToString("0.##CM") : "MISS";
			p2_trophys[3].GetComponent<UILabel>().text = (NetworkManager.Instance.rivalPlayerDMDist != float.MaxValue) ? NetworkManager.Instance.rivalPlayerDMDist.ToString("0.##CM") : "MISS";
			p1_trophys[3].SetActive(true);
			p2_trophys[3].SetActive(true);
			SoundManager.Instance.PlaySFX("std_ingame_ui_impact", 0.2f);
			yield return new WaitForSeconds(1.0f);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		p1_winnerEffect.SetActive(isMainPlayerWin);
		p2_winnerEffect.SetActive(!isMainPlayerWin);
		SoundManager.Instance.PlaySFX("std_ingame_ui_impact", 0.3f);
		yield return new WaitForSeconds(0.3f);
	}
}
