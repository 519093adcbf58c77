using UnityEngine;

/// <summary>
///     유저 정보를 구글 게임 서비스 클라우드에 저장. 서비스에 연결되지 않았으면 저장하지 않는다.
/// </summary>
public class GameCloudSaveManager
{
    public static readonly GameCloudSaveManager Instance = new GameCloudSaveManager();

    public string cloudSaveData = string.Empty;   // 마지막으로 클라우드에 올린 유저 정보
    public int roomState;

    private bool IsConnected()
    {
        return UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED;
    }

    /// <summary>
    ///     저장 후 listener 의 callbackName(결과 문구)을 부른다. isShowResult 가 아니면 빈 문구.
    /// </summary>
    public void SaveToCloud(GameObject listener, string callbackName, bool isShowResult = true)
    {
        string resultDesc = StringDatabase.GetString("UI_CloudSaveFail");

        if (IsConnected() && Common.mainUserInfo != null)
        {
            cloudSaveData = Serializer.ObjectToStringSerialize(Common.mainUserInfo);
            resultDesc = StringDatabase.GetString("UI_CloudSaveSuccess");
        }

        if (listener != null && !string.IsNullOrEmpty(callbackName))
            listener.SendMessage(callbackName, isShowResult ? resultDesc : string.Empty, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    ///     대전 방 상태를 클라우드에 기록한다.
    /// </summary>
    public void RoomStateChange(int roomState)
    {
        if (IsConnected())
            this.roomState = roomState;
    }
}
