/*
 * Simulates the AI opponent in multiplayer matches and gives it a random name, a country code and
 * an icon. GetAiTargetPosition picks which score ring the AI aims at (targetNo) and returns an aim
 * point near a fixed ring centre. The ring is chosen from mybeforScore, and the distance z is
 * chosen from the play mode. Initialize and Reset zero the score state. GetTargetNo then reports
 * the ring that was picked.
 */
using UnityEngine;

public class MultiAIManager : MonoBehaviour {
	
	private static MultiAIManager _instance;
	
	public bool isMultiAIStart;
	public int multiAIWaitingTime = 15;
	/// <summary>
	/// Read only by GetAiTargetPosition to scale the AI's difficulty. Initialize and Reset set it
	/// to 0.
	/// </summary>
	public int mybeforScore = 0;
	
	/// <summary>
	/// The x centres have no initializer, so they default to 0 unless set in the Inspector.
	/// </summary>
	public float ai_10PointTargetCenter_x;
	public float ai_10PointTargetCenter_y = 1.45f;
	public float ai_12PointTargetCenter_x;
	public float ai_12PointTargetCenter_y = 2.62f;
	/// <summary>
	/// Multi_1 uses the Easy distance, Multi_2 uses Normal, and every other mode uses Hard.
	/// </summary>
	public float ai_10PointMulti_Easy_TargetCenter_z = 14.44f;
	public float ai_10PointMulti_Normal_TargetCenter_z = 19.73f;
	public float ai_10PointMulti_Hard_TargetCenter_z = 29.44f;
	
	public float ai_12PointMulti_Easy_TargetCenter_z = 14.65f; //이지모드 타겟거리 난이도
	public float ai_12PointMulti_Normal_TargetCenter_z = 19.94f; //노말모드 타겟거리 난이도
	public float ai_12PointMulti_Hard_TargetCenter_z = 29.65f; //하드모드 타겟거리 난이도
	
	public int targetNo;
	/// <summary>
	/// "Aiden" and "Caden" each appear twice, so each is drawn twice as often as the other names.
	/// </summary>
	private string[] aiPlayerNames = {
		"Sophia", "Aiden", "Emma", "Aiden", "Olivia",
		"Liam", "Ava", "Lucas", "Mia", "Noah",
		"Zoe", "Mason", "Lily", "Ethan", "Emily",
		"Caden", "Chloe", "Caden", "Logan", "Avery",
		"Jack", "Layla", "Luke", "Harper", "James",
		"Ella", "Jayce", "Amelia", "Caleb", "Riley",
		"Aria", "Carter", "Hailey", "Ryan", "Hannah",
		"Oliver", "Evelyn", "Daniel", "Adalyn", "Henry",
		"Ellie", "Owen", "Nora", "Dylan", "Grace",
		"Isaac", "Anna", "Wyatt", "Sarah", "Andrew",
		"Leah", "Josha", "Kylie", "Eli", "Mila",
		"Claire", "David", "Samuel", "Evan", "Gavin",
	};
	
	private string[] aiPlayerCountryCodes = {
		
		"UN", "US",		
	};
	
	// Static singleton property
	public static MultiAIManager Instance
	{
		get
		{
			if (null == _instance){
				
				_instance = (MultiAIManager)FindObjectOfType(typeof(MultiAIManager));
				
				if (!_instance){
					
					GameObject newObj = new GameObject ();
					newObj.name = "MultiAIManager";
					_instance = newObj.AddComponent (typeof (MultiAIManager)) as MultiAIManager;
					DontDestroyOnLoad (newObj);
				}
			}
			
			return _instance;
		}
	}
	public void Initialize()
	{
		isMultiAIStart = false;
		mybeforScore = 0;
		targetNo = 0;
		
	}
	
	public void Reset() {
		isMultiAIStart = false;
		mybeforScore = 0;
	}
	
	public Vector3 GetAiTargetPosition ()
	{
		Vector3 result = Vector3.zero;
		float vNewX = 0f;
		float vNewY = 0f;
		
		int yRemain;
		// Two independent coin flips pick the signs of the x and y offsets. Only the 8 to 10 ring
		// branch uses them.
		if(Random.Range(0,2) == 0) yRemain = 0;
		else yRemain = 1;
		
		bool isTopY = (yRemain == 1) ? true : false;
		
		int xRemain;
		if(Random.Range(0,2) == 0) xRemain = 0;
		else xRemain = 1;
		
		bool isRightX = (xRemain == 1) ? true : false;
		
		int calValue = 0;
		
		// Deathmatch always aims at the 12-point centre, within ±0.06 on each axis.
		if(NetworkManager.Instance.isDeathMatch) {
			vNewX = Random.Range(ai_12PointTargetCenter_x - 0.06f, ai_12PointTargetCenter_x + 0.06f);
			vNewY = Random.Range(ai_12PointTargetCenter_y - 0.06f, ai_12PointTargetCenter_y + 0.06f);
			targetNo = 12;
		}
		else {
			// Integer Random.Range excludes its upper bound. With mybeforScore 9, targetNo is 8 or
			// 9; below 8 it is 8, 9 or 10. In other modes a score of 10 gives 10, 11 or 12, and a
			// score above 10 gives 12.
			if(GameManager.Instance.gamePlayMode == GamePlayMode.Multi_1) {
				//점수에 따른 난이도 조절
				if(mybeforScore >= 8) targetNo = Random.Range(8, mybeforScore+1);
				else targetNo = Random.Range(8,11);
			}
			else if (mybeforScore > 10) targetNo = 12;
			else if(mybeforScore == 10) targetNo = Random.Range(10,13);
			else targetNo = Random.Range(8,11); //내가 10점이하면 내 점수 범위에 따른 난이도 결정
			
			// Any targetNo above 10 aims at the 12-point centre. The spread is ±0.07 in Multi_1
			// and ±0.09 in other modes.
			if(targetNo > 10) {
				if(GameManager.Instance.gamePlayMode == GamePlayMode.Multi_1) {
					vNewX = Random.Range(ai_12PointTargetCenter_x - 0.07f, ai_12PointTargetCenter_x + 0.07f);
					vNewY = Random.Range(ai_12PointTargetCenter_y - 0.07f, ai_12PointTargetCenter_y + 0.07f);
				}
				else {
					vNewX = Random.Range(ai_12PointTargetCenter_x - 0.09f, ai_12PointTargetCenter_x + 0.09f);
					vNewY = Random.Range(ai_12PointTargetCenter_y - 0.09f, ai_12PointTargetCenter_y + 0.09f);
				}
			}
			else
			{
				float fromValue = 0.07f;
				float toValue = 0.09f;
				
				// Offset equals a random value from fromValue to toValue, times calValue. Ring 8
				// lands 0.14 to 0.18 from centre, ring 9 lands 0.07 to 0.09, and ring 10 lands 0
				// to 0.03. x and y are drawn separately.
				if(targetNo == 8) calValue = 2;
				else if(targetNo == 9) calValue = 1;
				else {
					calValue = 1;
					fromValue = 0.0f;
					toValue = 0.03f;
				}

				if(isRightX) vNewX = ai_10PointTargetCenter_x + (Random.Range(fromValue, toValue) * calValue);
				else vNewX = ai_10PointTargetCenter_x - (Random.Range(fromValue, toValue) * calValue);
				
				if(isTopY) vNewY = ai_10PointTargetCenter_y + (Random.Range(fromValue, toValue) * calValue);
				else vNewY = ai_10PointTargetCenter_y - (Random.Range(fromValue, toValue) * calValue);
			}
		}
		// Coordinates are rounded to three decimals.
		result.x = (float)System.Math.Round(vNewX, 3);
		result.y = (float)System.Math.Round(vNewY, 3);
		
		// The z distance is picked even after the deathmatch branch, where targetNo is 12.
		if(GameManager.Instance.gamePlayMode == GamePlayMode.Multi_1) {
			if(targetNo > 10) {
				result.z = ai_12PointMulti_Easy_TargetCenter_z;
			}
			else {
				result.z = ai_10PointMulti_Easy_TargetCenter_z;
			}
		}
		else if(GameManager.Instance.gamePlayMode == GamePlayMode.Multi_2) {
			if(targetNo > 10) {
				result.z = ai_12PointMulti_Normal_TargetCenter_z;
			}
			else {
				result.z = ai_10PointMulti_Normal_TargetCenter_z;
			}
		}
		else {
			if(targetNo > 10) {
				result.z = ai_12PointMulti_Hard_TargetCenter_z;
			}
			else {
				result.z = ai_10PointMulti_Hard_TargetCenter_z;
			}
		}
		
		
		return result;
	}
	
	public int GetTargetNo () {
		// An 11 drawn from Range(10,13) is aimed at the 12-point centre, so it is reported as 12.
		if(targetNo == 11) return 12;
		return targetNo;
	}
	
	public string GetAIPlayerName () {
		string aiName;
		aiName = aiPlayerNames[Random.Range(0, aiPlayerNames.Length)];
		
		return aiName;
	}
	
	public string GetAIPlayerCountryCode () {
		string countryCode;
		// Both codes are equally likely.
		countryCode = aiPlayerCountryCodes[Random.Range(0, aiPlayerCountryCodes.Length)];
		
		return countryCode;
	}
	
	public Texture2D GetAIPlayerIcon () {
		Texture2D icon = Common.ResourceLoad("Graphics/Texture/man_icon_red", FileType.prefab, true) as Texture2D;
		// Picks one of icon_0 to icon_9, because the upper bound 10 is excluded.
		icon = Common.ResourceLoad("Graphics/Texture/GooglePlayerIcon/icon_"+Random.Range(0,10), FileType.prefab, true) as Texture2D;
		
		return icon;
	}
}
