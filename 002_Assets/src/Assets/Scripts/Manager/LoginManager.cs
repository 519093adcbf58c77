/// <summary>
///     게임 서비스(구글 플레이 게임) 로그인.
/// </summary>
public class LoginManager
{
    public static readonly LoginManager Instance = new LoginManager();

    /// <summary>
    ///     앱 시작 시 게임 서비스에 연결한다. 연결되지 않아도 게임은 계속된다.
    /// </summary>
    public void Initialize()
    {
        // Connect is skipped when already connected, so repeated calls do not start a second
        // connection.
        if (UM_GameServiceManager.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
            UM_GameServiceManager.Instance.Connect();
    }
}
