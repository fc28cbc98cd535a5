using Parse;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartReachesStageBattleWithALoggedInPlayer()
    {
        using (var game = Game.Started())
        {
            Assert.Equal(Scene.StageBattle, SceneLoadManager.Instance.curScene);
            Assert.NotNull(ParseUser.CurrentUser);
            Assert.True(DBManager.Instance.IsLogin());
            Assert.NotNull(Game.Get<BattleStageManager>());
        }
    }
}
