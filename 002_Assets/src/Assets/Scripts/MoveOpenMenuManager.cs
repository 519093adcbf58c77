/*
 * Keeps one lazily created instance that records which lobby menu to open once a result screen is
 * confirmed. CheckOpenItem scans four item tables for an entry that unlocks at exactly the user's
 * current level and, on a match, stores ItemShop as the pending item-open target. OnMoveMenu or
 * OnMoveItemOpenMenu then copies the matching pending value into moveMainLobbyMenu before calling
 * OnResultConfirm. CheckOpenMenu only logs and returns false.
 */
using UnityEngine;


public class MoveOpenMenuManager : MonoBehaviour {
	
	private static MoveOpenMenuManager _instance;
	
	public MainLobbyMenu 	moveMainLobbyMenu;
	
	private MainLobbyMenu mainLobbyMenu;
	private MainLobbyMenu itemOpenMainLobbyMenu;

	public MenuLimitedData rushModeLimitedData;
	public MenuLimitedData crazyModeLimitedData;
	public MenuLimitedData multi_1_LimitedData;
	public MenuLimitedData multi_2_LimitedData;
	public MenuLimitedData multi_3_LimitedData;
	
	/// <summary>
	/// Returns the cached instance, else one found in the scene, else a new GameObject with this
	/// component marked DontDestroyOnLoad. Only the created object is marked; a found one is not.
	/// </summary>
	public static MoveOpenMenuManager Instance {
		get
		{
			if (null == _instance){
				
				_instance = (MoveOpenMenuManager)FindObjectOfType(typeof(MoveOpenMenuManager));
				
				if (!_instance){
					
					GameObject newObj = new GameObject ();
					newObj.name = "MoveOpenMenuManager";
					_instance = newObj.AddComponent (typeof (MoveOpenMenuManager)) as MoveOpenMenuManager;
					
					DontDestroyOnLoad (newObj);
				}
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// All three menu fields go back to MainLobbyMenu.Size. Only the three multi-mode limits are
	/// loaded here; the rush and crazy fields keep their Inspector values.
	/// </summary>
	public void Initialize () {
		moveMainLobbyMenu = MainLobbyMenu.Size;

		mainLobbyMenu = MainLobbyMenu.Size;
		itemOpenMainLobbyMenu = MainLobbyMenu.Size;
		multi_1_LimitedData = GameDataBase.GetInstance().GetMenuLimitedData(GamePlayMode.Multi_1);
		multi_2_LimitedData = GameDataBase.GetInstance().GetMenuLimitedData(GamePlayMode.Multi_2);
		multi_3_LimitedData = GameDataBase.GetInstance().GetMenuLimitedData(GamePlayMode.Multi_3);
	}
	
	public bool CheckOpenMenu()
	{
		Evledex4Unity.Instance.plusLog("MoveOpenMenuManager.CheckOpenMenu");
		return false;		
	}
	
	public bool CheckOpenItem()
	{
		// Both targets are reset first, so a false result leaves itemOpenMainLobbyMenu at Size.
		moveMainLobbyMenu = MainLobbyMenu.Size;
		itemOpenMainLobbyMenu = MainLobbyMenu.Size;
		
		// Tables are checked in the order rifle, bullet, arm, help item, and the first hit
		// returns. The test is exact equality: at level 5, a bullet with limitLevel 5 gives true,
		// but one with limitLevel 3 does not.
		for(int i=0; i<GameDataBase.GetInstance().rifleDatase.Count; i++)
		{
			if(GameDataBase.GetInstance().rifleDatase [i].limitLevel == Common.mainUserInfo.level)
			{
				itemOpenMainLobbyMenu = MainLobbyMenu.ItemShop;
				return true;
			}
		}
		
		for(int i=0; i<GameDataBase.GetInstance().bulletDatase.Count; i++)
		{
			if(GameDataBase.GetInstance().bulletDatase [i].limitLevel == Common.mainUserInfo.level)
			{
				itemOpenMainLobbyMenu = MainLobbyMenu.ItemShop;
				return true;
			}
		}
		
		for(int i=0; i<GameDataBase.GetInstance().armDatase.Count; i++)
		{
			if(GameDataBase.GetInstance().armDatase [i].limitLevel == Common.mainUserInfo.level)
			{
				itemOpenMainLobbyMenu = MainLobbyMenu.ItemShop;
				return true;
			}
		}
		
		for(int i=0; i<GameDataBase.GetInstance().helpItemDatase.Count; i++)
		{
			if(GameDataBase.GetInstance().helpItemDatase [i].limitLevel == Common.mainUserInfo.level)
			{
				itemOpenMainLobbyMenu = MainLobbyMenu.ItemShop;
				return true;
			}
		}
		return false;
	}
	
	public void OnMoveMenu()
	{
		// The target is set before OnResultConfirm so it is already in place while that call runs.
		moveMainLobbyMenu = mainLobbyMenu;
		Common.InGameManager.OnResultConfirm();
	}
	
	public void OnMoveItemOpenMenu()
	{
		moveMainLobbyMenu = itemOpenMainLobbyMenu;
		Common.InGameManager.OnResultConfirm();
	}
}
