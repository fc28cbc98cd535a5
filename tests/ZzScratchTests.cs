using System;
using System.Linq;
using Parse;
using Xunit;
public class ZzScratchTests
{
    [Fact]
    public void Sets()
    {
        using (var game = new Game())
        {
            UnityEngine.Engine.LoadScene("CreateDummy");
            UnityEngine.Engine.Frame();
            Game.Get<CreateDummyScene>().OnClickStart();
            game.Run(1);
            var all = new ParseQuery<DbStructure.DbPvpUserInfo>().FindAsync().Result;
            System.IO.File.WriteAllText("/tmp/h14/sets.txt", string.Join("\n", all.Select(i => i.Name + ": " + string.Join(",", JsonFx.Json.JsonReader.Deserialize<JsonStructure.JEquipment[]>(i.ItemData).Select(e => e.SetId)))));
        }
    }
}
