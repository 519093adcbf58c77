/// <summary>
///     추가 SDK: 네이티브 광고/결제 브리지를 시작하고, 플레이 기록(리텐션, 보상 동영상)을 남긴다.
/// </summary>
public class ExtraSDKManager
{
    public static readonly ExtraSDKManager Instance = new ExtraSDKManager();

    public static bool isInitialize = false;

    /// <summary>
    ///     인트로에서 한 번. 네이티브 SDK 이름을 읽어 광고/결제 콜백(AdVedioCallBack, AdPayCallback)을 만든다.
    /// </summary>
    public void Initialize()
    {
        // Repeat calls do nothing until Release clears the flag, so Load runs once per
        // initialization.
        if (isInitialize)
            return;

        isInitialize = true;
        Evledex4Unity.Instance.Load();
    }

    public void Release()
    {
        isInitialize = false;
    }

    public void Retention(string gamePlayMode, string action)
    {
        // Dropped while not initialized, which includes any call after Release.
        if (isInitialize)
            Evledex4Unity.Instance.plusLog("Retention " + gamePlayMode + " " + action);
    }

    public void VideoRewardLog()
    {
        if (isInitialize)
            Evledex4Unity.Instance.plusLog("VideoReward");
    }
}
