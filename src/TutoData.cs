/// <summary>
/// 튜토리얼 시작 조건 (레벨)
/// </summary>
[System.Serializable]
public class TutoData
{
    /// <summary>
    /// Tutorial has no member 0, so a Type left unset holds a value with no name.
    /// </summary>
    public ClientEnum.Tutorial Type;
    public int Level;
}
