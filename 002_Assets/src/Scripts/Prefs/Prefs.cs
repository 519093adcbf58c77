/*
 * Wraps EncryptedPlayerPrefs with typed accessors keyed by PrefsKeys names. It also records which
 * units and skills have been seen as 32-bit flag words, saved under keys such as NewUnit0 and
 * NewUnit1. Initialize must run first: it sets the encryption key list and creates the two flag
 * caches, which the flag methods read without null checks. Each flag word is cached on its first
 * read. Reset clears these caches along with all PlayerPrefs, while carrying a few values across
 * the wipe.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Prefs {	
    /// <summary>
    /// Flag-word cache keyed by word index; it mirrors what is saved, so repeated checks don't hit
    /// storage.
    /// </summary>
    static Dictionary<int, int> unitShowed;
    static Dictionary<int, int> skillShowed;

    static bool init;
    public static void Initialize() {
        if (!init)
        {
            EncryptedPlayerPrefs.keys = new string[] {"KEY_PLACEHOLDER_1","KEY_PLACEHOLDER_2","KEY_PLACEHOLDER_3","KEY_PLACEHOLDER_4","KEY_PLACEHOLDER_5"};

            unitShowed = new Dictionary<int, int>();
            skillShowed = new Dictionary<int, int>();

            init = true;
        }
	}

    public static int GetInt(PrefsKeys key, int defaultValue = 0) {
        return EncryptedPlayerPrefs.GetInt(key.ToString(), defaultValue);
    }

    public static string GetString(PrefsKeys key, string defaultValue = "") {
        return EncryptedPlayerPrefs.GetString(key.ToString(), defaultValue);
    }

    public static float GetFloat(PrefsKeys key, float defaultValue = 0) {
		return EncryptedPlayerPrefs.GetFloat(key.ToString(), defaultValue);
    }

    public static bool GetBoolean(PrefsKeys key, bool defaultValue = false) {
		// value가 없으면 String에서 bool isnt를 못하기 때문에 예외처리.
		string value = EncryptedPlayerPrefs.GetString(key.ToString()) ; 
		// An empty stored string can't be parsed, so the default is written back and returned;
		// stored values are bool.ToString text such as True.
		if ( value.Length > 0 ) {
			return bool.Parse(value);

		} else {
			EncryptedPlayerPrefs.SetString(key.ToString(), defaultValue.ToString()) ;
			return defaultValue ;
		}
    }

    public static void SetInt(PrefsKeys key, int value) {
        EncryptedPlayerPrefs.SetInt(key.ToString(), value);
    }

    public static void SetString(PrefsKeys key, string value) {
        EncryptedPlayerPrefs.SetString(key.ToString(), value);
    }

    public static void SetFloat(PrefsKeys key, float value) {
		EncryptedPlayerPrefs.SetFloat(key.ToString(), value);
    }

	public static void SetBoolean(PrefsKeys key, bool value) {
		EncryptedPlayerPrefs.SetString(key.ToString(), value.ToString()) ;
	}

    public static void Delete(PrefsKeys key) {
        EncryptedPlayerPrefs.DeleteKey(key.ToString());
	}

    public static int GetClientDataVersion(PrefsKeys key)
    {
        return EncryptedPlayerPrefs.GetInt(key.ToString(), 0);
    }

    public static void SetClientDataVersion(PrefsKeys key, int version)
    {
        EncryptedPlayerPrefs.SetInt(key.ToString(), version);
    }

    public static bool IsNewUnit(int unitIndex)
    {
        int bitSize = 32;
        // Index 33 gives word 1, bit 1, mask 1; multiples of 32 take bit 32, so index 32 uses the
        // sign bit of word 1 and index 0 the sign bit of word 0.
        int arrayIdx = Mathf.FloorToInt(unitIndex / bitSize);
        int bitIdx = Mathf.FloorToInt(unitIndex % bitSize);
        if (0 == bitIdx)
            bitIdx = bitSize;
        int unitArray = 0;
        if (unitShowed.ContainsKey(arrayIdx))
            unitArray = unitShowed[arrayIdx];
        else
        {
            // A word that was never saved defaults to -1, with all bits set, so every unit counts
            // as new until it is shown.
            unitArray = EncryptedPlayerPrefs.GetInt(string.Format("{0}{1}", PrefsKeys.NewUnit.ToString(), arrayIdx), -1);
            unitShowed.Add(arrayIdx, unitArray);
        }

        return 0 != (unitArray & (1 << (bitIdx - 1)));        
    }

    public static void SetShowedUnit(int unitIndex)
    {
        // This guard means the bit is set when the XOR below runs, so the XOR clears it rather
        // than setting it.
        if(!IsNewUnit(unitIndex))
        {
            return;
        }

        int bitSize = 32;

        int arrayIdx = Mathf.FloorToInt(unitIndex / bitSize);
        int bitIdx = Mathf.FloorToInt(unitIndex % bitSize);
        if (0 == bitIdx)//0이나오면 모자르다.
            bitIdx = bitSize;
        int unitArray = 0;
        if (unitShowed.ContainsKey(arrayIdx))
            unitArray = unitShowed[arrayIdx];
        else
        {
            unitArray = EncryptedPlayerPrefs.GetInt(string.Format("{0}{1}", PrefsKeys.NewUnit.ToString(), arrayIdx), 0);
            unitShowed.Add(arrayIdx, unitArray);
        }
        
        unitArray ^= (1 << ((bitIdx - 1) & 31));
        // The cache and storage are updated together, so later IsNewUnit calls agree.
        unitShowed[arrayIdx] = unitArray;
        EncryptedPlayerPrefs.SetInt(string.Format("{0}{1}", PrefsKeys.NewUnit.ToString(), arrayIdx), unitArray);
    }

    /// <summary>
    /// Same layout and -1 default as for units, under NewSkill keys.
    /// </summary>
    public static bool IsNewSkill(int skillIndex)
    {
        int bitSize = 32;
        int arrayIdx = Mathf.FloorToInt(skillIndex / bitSize);
        int bitIdx = Mathf.FloorToInt(skillIndex % bitSize);
        if (0 == bitIdx)
            bitIdx = bitSize;
        int skillArray = 0;
        if (skillShowed.ContainsKey(arrayIdx))
            skillArray = skillShowed[arrayIdx];
        else
        {
            skillArray = EncryptedPlayerPrefs.GetInt(string.Format("{0}{1}", PrefsKeys.NewSkill.ToString(), arrayIdx), -1);
            skillShowed.Add(arrayIdx, skillArray);
        }

        return 0 != (skillArray & (1 << (bitIdx - 1)));
    }

    public static void SetShowedSkill(int skillIndex)
    {
        if (!IsNewSkill(skillIndex))
        {
            return;
        }

        int bitSize = 32;

        int arrayIdx = Mathf.FloorToInt(skillIndex / bitSize);
        int bitIdx = Mathf.FloorToInt(skillIndex % bitSize);
        if (0 == bitIdx)
            bitIdx = bitSize;
        int skillArray = 0;
        if (skillShowed.ContainsKey(arrayIdx))
            skillArray = skillShowed[arrayIdx];
        else
        {
            skillArray = EncryptedPlayerPrefs.GetInt(string.Format("{0}{1}", PrefsKeys.NewSkill.ToString(), arrayIdx), 0);
            skillShowed.Add(arrayIdx, skillArray);
        }


        skillArray ^= (1 << ((bitIdx - 1 )& 31));
        skillShowed[arrayIdx] = skillArray;
        EncryptedPlayerPrefs.SetInt(string.Format("{0}{1}", PrefsKeys.NewSkill.ToString(), arrayIdx), skillArray);
    }
    
    public static void AddNoticeBanerStopShowToday(int noticeBannerId)
    {
        // The stored text is today's yyyyMMdd date followed by comma-separated banner ids. A value
        // that doesn't contain today's date restarts from the date, so ids from earlier days drop
        // out. Adding 7 to a stored D,5 gives D,5,7.
        string dateNow = DateTime.Now.ToString("yyyyMMdd");
        string data = GetString(PrefsKeys.NoticeBannerStopShowToday, dateNow);
        if (data.IndexOf(dateNow) == -1)
            data = dateNow;

        data = data + string.Format(",{0}", noticeBannerId);
        SetString(PrefsKeys.NoticeBannerStopShowToday, data);
    }
    
    public static void NoticeBanerStopShowTodayCheckDel()
    {
        string data = GetString(PrefsKeys.NoticeBannerStopShowToday, string.Empty);
        string [] sList = data.Split(',');
        string nowTime = DateTime.Now.ToString("yyyyMMdd");
        // The first field is the saved date; an empty or stale value is deleted, so the list
        // restarts each day.
        if (sList[0] != nowTime)
            Delete(PrefsKeys.NoticeBannerStopShowToday);
    }

    public static  void Reset() {        
        // The caches are recreated so flag words from before the wipe aren't reused.
        unitShowed = new Dictionary<int, int>();
        skillShowed = new Dictionary<int, int>();


        // These three values are read before the wipe and written back after it, so the download
        // state, bundle version and language survive a reset.
        int voiceDataDownload = GetInt(PrefsKeys.VoiceDataDownload) ;
        string bundleVersion = GetString(PrefsKeys.ClientBundleVersion) ;
        string language = GetString(PrefsKeys.Language) ;

        // Clears every PlayerPrefs entry, not only the keys this class names.
        PlayerPrefs.DeleteAll() ;

        SetBoolean(PrefsKeys.FirstRunApp, false);
        SetBoolean(PrefsKeys.IntroMove, true) ;

        SetInt(PrefsKeys.VoiceDataDownload, voiceDataDownload) ;
        SetString(PrefsKeys.ClientBundleVersion, bundleVersion) ;
        SetString(PrefsKeys.Language, language) ;
    }		
}
