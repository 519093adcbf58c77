/*
 * Holds the sound on/off settings and the names of looping effects, and caches effect clips loaded
 * from Resources by name. No audio source is touched here, so the play and stop calls only update
 * flags and the loop list. The singleton makes its own object on first access. A delayed effect
 * re-enters PlaySFX after waiting, so the on/off check runs again when the delay ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     배경음(BGM)과 효과음(SFX) 관리. 설정의 On/Off 를 따른다.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager _instance;

    public bool isEnableBGM = true;
    public bool isEnableSFX = true;

    public bool isPlayBGM = false;
    public List<string> loopSFX = new List<string>();   // 반복 재생 중인 효과음

    /// <summary>
    /// Clips by effect name; a name is loaded once and kept, even when Resources.Load found nothing
    /// and stored null.
    /// </summary>
    private Dictionary<string, AudioClip> sfxClips = new Dictionary<string, AudioClip>();

    public static SoundManager Instance
    {
        get
        {
            // Made on first access rather than found in the scene; DontDestroyOnLoad keeps it
            // across scene loads.
            if (_instance == null)
            {
                GameObject container = new GameObject("SoundManager");
                _instance = container.AddComponent<SoundManager>();

                DontDestroyOnLoad(container);
            }

            return _instance;
        }
    }

    /// <summary>
    ///     설정값(Prefs)으로 BGM/SFX On/Off 를 맞춘다.
    /// </summary>
    public void InitializeBGM()
    {
        SetEnableBGM(Prefs.GetBoolean(PrefsKeys.SettingBGM, true));
        SetEnableSFX(Prefs.GetBoolean(PrefsKeys.SettingSFX, true));
    }

    public bool IsPlayBGM()
    {
        return isPlayBGM;
    }

    public void PlayBGM(BGMSound bgmSound)
    {
        isPlayBGM = true;
    }

    public void StopBGM()
    {
        isPlayBGM = false;
    }

    // BGM 은 멈추지 않고 음소거만 한다.
    public void SetEnableBGM(bool isEnable)
    {
        isEnableBGM = isEnable;
    }

    public void SetEnableSFX(bool isEnable)
    {
        isEnableSFX = isEnable;

        // Turning effects off forgets every looping effect, so turning them back on does not bring
        // those loops back.
        if (!isEnable)
            loopSFX.Clear();
    }

    public void PreloadSFX(string sfxName)
    {
        if (!sfxClips.ContainsKey(sfxName))
            sfxClips.Add(sfxName, Resources.Load<AudioClip>(ResourcePath.SFXDataPath + "/" + sfxName));
    }

    public void PlaySFX(string sfxName, float delay = 0f, bool isLoop = false)
    {
        if (!isEnableSFX || string.IsNullOrEmpty(sfxName))
            return;

        PreloadSFX(sfxName);

        // With a delay, the coroutine calls back here with delay 0, so the enabled check repeats
        // then; a looping name is added at most once.
        if (delay > 0f)
            StartCoroutine(DelayPlaySFX(sfxName, delay, isLoop));
        else if (isLoop && !loopSFX.Contains(sfxName))
            loopSFX.Add(sfxName);
    }

    // 위치(3D 사운드)는 쓰지 않는다.
    public void PlaySFX(SOUND_RESOURCES sfx, Vector3 position = default(Vector3))
    {
        PlaySFX(sfx.ToString());
    }

    private IEnumerator DelayPlaySFX(string sfxName, float delay, bool isLoop)
    {
        yield return new WaitForSeconds(delay);

        PlaySFX(sfxName, 0f, isLoop);
    }

    public void StopSFX(string sfxName)
    {
        // Removing a name that is not in the list does nothing.
        loopSFX.Remove(sfxName);
    }
}
