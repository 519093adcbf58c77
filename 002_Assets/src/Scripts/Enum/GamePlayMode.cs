// Several names of one mode share its value. The order of the names below makes ToString()
// give the name the game sets (Single_Stage, Multi_1 .. Multi_5, OfflineBattle): "Stage_" + mode
// names the multi stage prefab.
public enum GamePlayMode
{
    SinglePlay = 0,
    Normal = 0,
    None = 0,
    Single_Stage = 0,
    StageBattle = 0,
    Single_Mode = 1,
    Single_Mini = 2,

    // multi battles: Multi_1 = 3 .. Multi_5 = 7 (multiPrize[mode - 3]), Multi_1 .. Multi_10 in a row
    Networking_versus = 3,
    Multi_1 = 3,
    Multi_2 = 4,
    Multi_3 = 5,
    Multi_4 = 6,
    Multi_5 = 7,
    Networking_DeathMatch = 7,
    TwoWay_Offline_Mode = 8,
    Neighbor = 8,
    DeathMatch = 8,
    OfflineBattle = 8,
    Multi_10 = 12,

    Size,

    // never set by this game
    Single_World_Cup,
    Single_Story,
    Multi_Normal,
    Multi_Hard,
    Multi_Speed,
    Multi_Bubble,
    Multi_Orbit,
    Multi_Ball,
    Multi_Start_Infinity,
    Multi_Start_Time,
    Multi_Start_Round,
    Multi_PVP,
    Multi_Clan_Infinity,
    MODE_MULTIPLAY_RANDOM,
    MODE_ONLINEtime_US,
}
