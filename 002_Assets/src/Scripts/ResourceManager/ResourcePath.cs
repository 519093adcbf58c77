/*
 * Holds folder paths, relative to a Resources root, that callers combine with a file name for
 * loading, plus two disk locations resolved at call time from Application paths.
 */
using UnityEngine;

public class ResourcePath
{
    #region 리소스 패스 .
    public const string GameDataPath = "Data";
    public const string BulletPath = "Prefabs/Bullet";
    public const string RiflePath = "Prefabs/Rifle";
    public const string ArmPath = "Prefabs/Arm";
    public const string BulletHolePath = "Prefabs/BulletHole";
    public const string EffectPrefabsPath = "Prefabs/Effect";
    public const string UIPrefabsPath     = "Prefabs/UI";
    public const string TargetPrefabsPath = "Prefabs/TargetObjects";        
    public const string StageLevelDataPath = "Prefabs/StageLevelData";    
    public const string StageBackgroundPath = "Graphics/MapLobbyBackground";
    public const string TexturePath = "Graphics/Texture";

    public const string TargetPrefab = "Prefabs/Target";
    public const string ObjectPrefabsPath = "Prefabs/Objects";        
    public const string EffectUIPrefabsPath = "Prefabs/EffectUI";
    public const string UnitPrefabsPath = "Prefabs/Units";
    public const string MaterialPath = "Graphics/Materials";
    public const string ArmorFBXPath = "Prefabs/FBX/Armor";
    public const string UserWeaponPath = "Prefabs/Weapons";
    public const string BGMDataPath = "Sound/BGM";
    public const string SFXDataPath = "Sound/SFX";
    #endregion
    #region Path.

    public static string PatchFileFullPathFromDisk
    {
        get
        {
            // persistentDataPath is a writable per-platform folder; ObjectPoolManager looks here
            // for downloaded bundle files at the same relative paths.
            return Application.persistentDataPath;
        }
    }

    public static string PatchAttachmentsFullPath 
    {
        get
        {
            // This is relative to the data folder, which in the Editor is the project's Assets
            // folder, so it names Attachments/android beside it; unlike the path above, it ends
            // with a slash.
            return Application.dataPath + "/../Attachments/android/";
        }
    }

    #endregion
}
