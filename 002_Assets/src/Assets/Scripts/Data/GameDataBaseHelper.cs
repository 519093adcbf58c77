/// <summary>
///     게임 데이터 도움: 이모티콘 목록 (스프라이트 이름 "Emoticon_" + 번호, PlayerInfoContainer.SetEmoticon 과 같다).
/// </summary>
public static class GameDataBaseHelper
{
    public const int emoticonCount = 40;

    public static readonly string[] emoticonDataBase = new string[emoticonCount];

    static GameDataBaseHelper()
    {
        // Index i holds "Emoticon_" + i, so the names run from "Emoticon_0" to "Emoticon_39".
        for (int i = 0; i < emoticonCount; i++)
            emoticonDataBase[i] = "Emoticon_" + i;
    }
}
