/// <summary>
///     스테이지마다 새로 열리는 콘텐츠(콤보, 점수 보너스, 속도 보너스).
/// </summary>
public static class GameContentDatabase
{
    /// <summary>
    ///     지금 스테이지가 이 콘텐츠를 처음 여는 스테이지인가.
    /// </summary>
    public static bool IsOpendContent(ContentType contentType)
    {
        return Common.nowStageData != null && Common.nowStageData.newContentType == contentType;
    }
}
