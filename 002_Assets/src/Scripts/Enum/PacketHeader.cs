/// <summary>
/// Kinds of network packet, numbered in order starting from StartPacket at 0.
/// </summary>
public enum PacketHeader
{
    StartPacket = 0,
    FirstStartCheckNo,
    SendPlayerInfo,
    LoadingComplete,
    StartWait,
    EquipWeapon,
    EquipWeaponCancel,
    MoveAim,
    ShootBullet,
    ChangeWeapon,
    TurnTimeOut,
    EmoticonChat,
}
