using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests
{
    [Fact]
    public void StageTableFindsItsBlocksAndEnemies()
    {
        // 菜单读 Account.StageLv (新玩家为0), 战斗读 CurrStageLv (关卡项序号+1)
        for (int stage = 0; stage <= 15; stage++)
        {
            ConfigData.关卡Data data = ConfigTables.关卡.Items[stage];
            Assert.All(data.配置.Split(','), id => Assert.True(ConfigTables.关卡模块.Items.ContainsKey(int.Parse(id))));
            Assert.All(data.敌人兵种.Split(';'), id => Assert.True(ConfigTables.角色.Items.ContainsKey(int.Parse(id))));
            Assert.All(data.可招募兵种修改.Split(';'), s => Assert.True(ConfigTables.角色.Items.ContainsKey(int.Parse(s.Split(',')[0]))));
        }
        Assert.EndsWith("GroundBlocklevel15-6end", ConfigTables.关卡模块.Items[int.Parse(ConfigTables.关卡.Items[15].配置.Split(',').Last())].模块路径);
        Assert.All(new int[] { ConfigTables.飞机.Items.Count, ConfigTables.飞机武器.Items.Count, ConfigTables.训练营消耗.Items.Count, ConfigTables.训练营.Items.Count,
            ConfigTables.基础训练.Items.Count, ConfigTables.对象组路径.Items.Count, ConfigTables.对象组生成.Items.Count, ConfigTables.掉落组.Items.Count,
            ConfigTables.道具资源.Items.Count, ConfigTables.道具使用.Items.Count, ConfigTables.特效.Items.Count }, n => Assert.True(n > 0));
    }

    [Theory]
    [InlineData("lv*0.005+0.05", 10, 0.1)]
    [InlineData("(lv+1)*2", 10, 22)]
    [InlineData("lv-1-1", 10, 8)]
    [InlineData("lv*2/4", 10, 5)]
    public void FormulasEvaluate(string formula, double lv, double expected)
    {
        Assert.Equal(expected, FormulaExcuter.ExcuteFormula(formula, lv), 9);
    }

    [Fact]
    public void PlayerDataSavesAndLoadsBack()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        PlayerData.Init(true);
        PlayerData.Account.Gold = 1234;
        PlayerData.Account.StageLv = 3;
        PlayerData.Battle.Group3.Add(10103, 2);
        PlayerData.SaveAll();

        PlayerData.Loaded = false;
        PlayerData.Init();
        Assert.Equal(1234, PlayerData.Account.Gold);
        Assert.Equal(3, PlayerData.Account.StageLv);
        Assert.Equal(3, PlayerData.Battle.Group1[10101]);
        Assert.Equal(2, PlayerData.Battle.Group3[10103]);
        Assert.True(PlayerData.Planes.Items.ContainsKey(1));
        File.Delete(PlayerPrefs.FilePath);
    }

    [Fact]
    public void LanguageResolvesKeys()
    {
        Assert.Equal("Goblin Warrior", Language.GetValue(ConfigTables.角色.Items[10101].角色));
        Assert.Equal("Stage 1", Language.GetValue(ConfigTables.关卡.Items[1].关卡名));
        Assert.Equal("No_Such_Key", Language.GetValue("No_Such_Key"));
    }
}
