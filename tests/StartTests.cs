/*
 * Starts the game twice: once checking it reaches the battle stage logged in, once checking a
 * table value reads as 0.05 under a comma-decimal culture.
 */
using System.Globalization;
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

    [Fact]
    public void ADeviceWithCommaDecimalsReadsTheTablesDotDecimals()
    {
        var culture = CultureInfo.CurrentCulture;
        // de-DE uses a comma as its decimal separator, so a culture-dependent parse would not read
        // "0.05" as 0.05f.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            using (var game = Game.Started())
                Assert.Equal(0.05f, g_Arg.dftCri);
        }
        finally
        {
            // Restored in finally so a failed assert cannot leave later tests running under de-DE.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
