using System;

/// <summary>
/// 휴식 보상 (접속하지 않은 시간만큼 골드)
/// </summary>
[Serializable]
public class RestReward
{
    public bool IsEnable;
    public int Reward;
    public DateTime SaveDate;
}
