/// <summary>
/// Serializable multiplayer messages. Each one derives from JsonPacketBase, so every message
/// carries a header string. Weapons are sent as integer indices. Wind, aim rotation and hit point
/// are sent as three per-axis strings, so sender and receiver must agree on the number format.
/// Classes without fields carry only the header.
/// </summary>
[System.Serializable]
public class JsonPacketBase
{
	public string header;
}

[System.Serializable]
public class Packet_PlayerInfo : JsonPacketBase
{
	public int rifleIndex;
	public int bulletIndex;
	public int armIndex;
	public string countryCode;
}

[System.Serializable]
public class FirstStartCheck_Packet : JsonPacketBase
{
	public int checkNo;
	public string countryCode;
}

[System.Serializable]
public class Packet_LoadingCompelte : JsonPacketBase
{
}

[System.Serializable]
public class Packet_StartWait : JsonPacketBase
{
	public string windX;
	public string windY;
	public string windZ;
}

[System.Serializable]
public class Packet_EquipWeapon : JsonPacketBase
{
}

[System.Serializable]
public class Packet_EquipWeaponCancel : JsonPacketBase
{
}

[System.Serializable]
public class Packet_MoveAim : JsonPacketBase
{
	public string rotX;
	public string rotY;
	public string rotZ;
}

[System.Serializable]
public class Packet_ShootBullet : JsonPacketBase
{
	/// <summary>
	/// The aim rotation travels together with the hit point, so the receiver needs no second packet
	/// to show the shot.
	/// </summary>
	public string rotX;
	public string rotY;
	public string rotZ;
	public string hitX;
	public string hitY;
	public string hitZ;
}

[System.Serializable]
public class Packet_ChangeWeapon : JsonPacketBase
{
	public int rifleIndex;
	public int bulletIndex;
	public int armIndex;
}

[System.Serializable]
public class Packet_TurnTimeOut : JsonPacketBase
{
}

[System.Serializable]
public class Packet_EmoticonChat : JsonPacketBase
{
	public int emoticonIndex;
}
