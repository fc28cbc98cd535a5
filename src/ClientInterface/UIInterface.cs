namespace ClientInterface
{
    /// <summary>
    /// 캐릭터 스탯을 보여주는 UI
    /// </summary>
    public interface UIInterface
    {
        void UpdateInfo(ClientStructure.StatBase _stat);
    }
}
