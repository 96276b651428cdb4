/*
 * Checks that the config tables refer to each other consistently, that the formula evaluator gives
 * the same numbers under a culture that writes a comma for the decimal point, and that a language
 * key with no entry is returned unchanged.
 */
using System.Globalization;
using System.Linq;
using Xunit;

// PlayerData, PlayerPrefs and the engine are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DataTests
{
    [Fact]
    public void StageTableFindsItsBlocksAndEnemies()
    {
        // 菜单读 Account.StageLv (新玩家为0), 战斗读 CurrStageLv (关卡项序号+1)
        for (int stage = 0; stage <= 15; stage++)
        {
            ConfigData.关卡Data data = ConfigTables.关卡.Items[stage];
            // Each stage's 配置 is a comma-separated list of ids, and every id must be a key of
            // 关卡模块.
            Assert.All(data.配置.Split(','), id => Assert.True(ConfigTables.关卡模块.Items.ContainsKey(int.Parse(id))));
            Assert.All(data.敌人兵种.Split(';'), id => Assert.True(ConfigTables.角色.Items.ContainsKey(int.Parse(id))));
            // Each ';' entry starts with a 角色 id before its first comma.
            Assert.All(data.可招募兵种修改.Split(';'), s => Assert.True(ConfigTables.角色.Items.ContainsKey(int.Parse(s.Split(',')[0]))));
        }
        // The last block listed for stage entry 15 must be the stage's end block.
        Assert.EndsWith("GroundBlocklevel15-6end", ConfigTables.关卡模块.Items[int.Parse(ConfigTables.关卡.Items[15].配置.Split(',').Last())].模块路径);
    }

    [Theory]
    [InlineData("lv*0.005+0.05", 10, 0.1)]
    [InlineData("(lv+1)*2", 10, 22)]
    [InlineData("lv-1-1", 10, 8)]
    [InlineData("lv*2/4", 10, 5)]
    public void FormulasEvaluate(string formula, double lv, double expected)
    {
        // Nine decimal places absorb double rounding: lv*0.005+0.05 at lv 10 gives 0.05+0.05,
        // which is 0.1 only within that precision.
        Assert.Equal(expected, FormulaExcuter.ExcuteFormula(formula, lv), 9);
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a comma for the decimal point
        // The finally block restores the culture even when the assertion fails, so later tests,
        // which run one at a time, do not inherit de-DE.
        try { Assert.Equal(expected, FormulaExcuter.ExcuteFormula(formula, lv), 9); }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void LanguageResolvesKeys()
    {
        // A key with no entry comes back as the key itself.
        Assert.Equal("No_Such_Key", Language.GetValue("No_Such_Key"));
    }
}
