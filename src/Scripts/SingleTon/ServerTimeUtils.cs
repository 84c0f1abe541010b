using System;

/// <summary>
/// 서버 시간. 게임 서버 시간 자리에 이 기기의 UTC 시각을 쓴다.
/// </summary>
public class ServerTimeUtils : Singleton<ServerTimeUtils>
{
    public DateTime GetTime()
    {
        return DateTime.UtcNow;
    }
}
