/*
 * Tests the data layer with no gameplay scene: the host starts with scene "none", and the tests
 * call the game's data classes directly. They cover table lookups, level-bar math, localized
 * strings, typed prefs and what Prefs.Reset keeps, the resource pool's caching, file encryption
 * round trips, enum parsing and JSON battle packets.
 */
using System.IO;
using System.Security.Cryptography;
using Assets.Scripts.Util;
using UnityEngine;
using Xunit;

// The data layer: tables, strings, prefs, the resource pool, enums and battle packets.
public class DataTests
{
    /// <summary>
    /// Starts a new empty device and loads every table into the GameDataBase singleton.
    /// </summary>
    static GameDataBase LoadTables()
    {
        Play.Start("none");
        GameDataBase data = GameDataBase.GetInstance();
        data.LoadData();
        return data;
    }

    [Fact]
    public void TablesLoadAndRowsAreFound()
    {
        GameDataBase data = LoadTables();
        Assert.Equal("rifle_0", data.GetRifleData(0).prefName);
        Assert.NotNull(data.GetBulletData(0));
        Assert.NotNull(data.GetArmData(0));
        Assert.NotNull(data.GetHelpItemData(0));
        // A rifle index beyond the table gives null rather than an error.
        Assert.Null(data.GetRifleData(99));
        Assert.Equal(1, (int)data.GetMenuLimitedData(GamePlayMode.Multi_1).level);
        Assert.False(string.IsNullOrEmpty(data.crossPromotionURL));
    }

    [Fact]
    public void LevelBarMath()
    {
        GameDataBase data = LoadTables();
        // Level 10 is the top level. The expected values pin the exp-bar numbers at levels 2 and
        // 10.
        Assert.False(data.IsMaxLevel(9));
        Assert.True(data.IsMaxLevel(10));
        Assert.Equal(50f, data.DisplayExp(2, 150));
        Assert.Equal(200f, data.DisplayNextExp(2));
        Assert.Equal(900f, data.DisplayNextExp(10));
    }

    [Fact]
    public void StringsInTwoLanguagesAndAMissingKey()
    {
        LoadTables();
        Assert.Equal("Notice", StringDatabase.GetString("UI_DialogTitleMessage"));
        // For a missing key, GetStringOrOrgString returns the key itself, while GetString on
        // LocalStringDatabase returns something else.
        Assert.Equal("no_such_key", StringDatabase.GetStringOrOrgString("no_such_key"));
        // Each Initialize switches the language, so the same key reads in Korean and then in
        // English.
        LocalStringDatabase.Initialize(LanguageType.Korean);
        Assert.Equal("로딩 중", LocalStringDatabase.GetString("Intro_Loading1"));
        LocalStringDatabase.Initialize(LanguageType.English);
        Assert.Equal("Loading", LocalStringDatabase.GetString("Intro_Loading1"));
        Assert.NotEqual("no_such_key", LocalStringDatabase.GetString("no_such_key"));
        Assert.Equal("no_such_key", LocalStringDatabase.GetStringOrOrgString("no_such_key"));
    }

    [Fact]
    public void PrefsKeepTypedValuesFlagsAndWhatResetKeeps()
    {
        Play.Start("none");
        Prefs.Initialize();
        Prefs.SetInt(PrefsKeys.VoiceDataDownload, 7);
        Prefs.SetString(PrefsKeys.Language, "Korean");
        Prefs.SetString(PrefsKeys.ClientBundleVersion, "2.0");
        Prefs.SetFloat(PrefsKeys.FirstRunApp, 1.5f);
        Assert.Equal(7, Prefs.GetInt(PrefsKeys.VoiceDataDownload));
        Assert.Equal(1.5f, Prefs.GetFloat(PrefsKeys.FirstRunApp));
        // With nothing stored, the default passed in is returned.
        Assert.True(Prefs.GetBoolean(PrefsKeys.ApplyPrivate, true));
        Prefs.SetBoolean(PrefsKeys.ApplyPrivate, false);
        Assert.False(Prefs.GetBoolean(PrefsKeys.ApplyPrivate, true));

        // Each unit and skill id counts as new until it is marked as shown. Marking one id leaves
        // the others new.
        Assert.True(Prefs.IsNewUnit(33));
        Prefs.SetShowedUnit(33);
        Assert.False(Prefs.IsNewUnit(33));
        Assert.True(Prefs.IsNewUnit(34));
        Prefs.SetShowedSkill(32);
        Assert.False(Prefs.IsNewSkill(32));

        Prefs.AddNoticeBanerStopShowToday(3);
        Prefs.AddNoticeBanerStopShowToday(4);
        // Banner ids are appended with commas, and today's entries survive the check that deletes
        // old ones.
        Assert.EndsWith(",3,4", Prefs.GetString(PrefsKeys.NoticeBannerStopShowToday));
        Prefs.NoticeBanerStopShowTodayCheckDel();
        Assert.EndsWith(",3,4", Prefs.GetString(PrefsKeys.NoticeBannerStopShowToday));

        // Reset keeps the language, bundle version and voice download pref. It clears the
        // private-info flag and the shown-unit marks.
        Prefs.Reset();
        Assert.Equal("Korean", Prefs.GetString(PrefsKeys.Language));
        Assert.Equal("2.0", Prefs.GetString(PrefsKeys.ClientBundleVersion));
        Assert.Equal(7, Prefs.GetInt(PrefsKeys.VoiceDataDownload));
        Assert.False(Prefs.GetBoolean(PrefsKeys.ApplyPrivate, false));
        Assert.True(Prefs.IsNewUnit(33));
    }

    /// <summary>
    /// The pool returns the same object for the same resource until Release, and then a new one.
    /// </summary>
    [Fact]
    public void PoolServesAResourceOnceUntilReleased()
    {
        Play.Start("none");
        Object first = ObjectPoolManager.GetResource("Data", "data", FileType.json);
        Assert.IsType<TextAsset>(first);
        Assert.Same(first, ObjectPoolManager.GetResource("Data", "data", FileType.json));
        ObjectPoolManager.Release();
        Assert.NotSame(first, ObjectPoolManager.GetResource("Data", "data", FileType.json));
    }

    /// <summary>
    /// Encrypting changes the bytes, and decrypting with the same provider gives them back. Byte
    /// 250 checks values above 127.
    /// </summary>
    [Fact]
    public void EncryptedFileDecryptsToTheSameBytes()
    {
        string dir = Play.Start("none");
        string plain = Path.Combine(dir, "plain.bin"), crypt = Path.Combine(dir, "crypt.bin");
        File.WriteAllBytes(plain, new byte[] { 1, 2, 3, 250 });
        ObjectPoolManager.InitializeCryptoProvider();
        ObjectPoolManager.EncryptFile(plain, crypt, ObjectPoolManager.cryptoProvider);
        Assert.NotEqual(File.ReadAllBytes(plain), File.ReadAllBytes(crypt));
        Assert.Equal(File.ReadAllBytes(plain), ObjectPoolManager.DecryptFile(crypt, ObjectPoolManager.cryptoProvider));
    }

    [Fact]
    public void EnumParseAndAnUnknownName()
    {
        Assert.Equal(PacketHeader.FirstStartCheckNo, EnumUtil<PacketHeader>.Parse("FirstStartCheckNo"));
        // An unknown name throws ArgumentException.
        Assert.Throws<System.ArgumentException>(() => EnumUtil<PacketHeader>.Parse("NoSuchHeader"));
    }

    /// <summary>
    /// Packets keep their header as a string field. Shot coordinates are strings too, so they
    /// survive the trip unchanged.
    /// </summary>
    [Fact]
    public void BattlePacketsRoundTripAsJson()
    {
        var sent = new Packet_PlayerInfo { header = PacketHeader.SendPlayerInfo.ToString(), rifleIndex = 2, bulletIndex = 1, armIndex = 1, countryCode = "kr" };
        string json = LitJson.JsonMapper.ToJson(sent);
        Packet_PlayerInfo read = LitJson.JsonMapper.ToObject<Packet_PlayerInfo>(json);
        Assert.Equal("SendPlayerInfo", (string)LitJson.JsonMapper.ToObject(json)["header"]);
        Assert.Equal(2, read.rifleIndex);
        Assert.Equal("kr", read.countryCode);
        var shot = LitJson.JsonMapper.ToObject<Packet_ShootBullet>(LitJson.JsonMapper.ToJson(new Packet_ShootBullet { rotX = "1.5", hitX = "-2" }));
        Assert.Equal("1.5", shot.rotX);
        Assert.Equal("-2", shot.hitX);
    }
}
