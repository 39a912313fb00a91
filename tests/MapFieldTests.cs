/*
 * Checks MapField in two ways: each cell code should set exactly one of the seven flags, and two
 * cells should count as equal when X and Y match, even if Type differs.
 */
using System.Collections.Generic;
using LovciPokladu;
using Xunit;

public class MapFieldTests
{
    [Theory]
    [InlineData("..", "IsEmpty", 0)]
    [InlineData("XX", "IsWall", 0)]
    [InlineData("++", "IsFriendlyBase", 0)]
    [InlineData("--", "IsEnemyBase", 0)]
    [InlineData("05", "IsTreasure", 5)]
    [InlineData("PLAYER", "IsPlayer", 0)]
    [InlineData("ENEMY", "IsEnemy", 0)]
    public void EachCellCodeSetsItsOneFlag(string type, string flag, int treasureValue)
    {
        var field = new MapField { Type = type };
        var flags = new Dictionary<string, bool>
        {
            ["IsEmpty"] = field.IsEmpty,
            ["IsWall"] = field.IsWall,
            ["IsFriendlyBase"] = field.IsFriendlyBase,
            ["IsEnemyBase"] = field.IsEnemyBase,
            ["IsTreasure"] = field.IsTreasure,
            ["IsPlayer"] = field.IsPlayer,
            ["IsEnemy"] = field.IsEnemy,
        };

        // Every flag except the named one must be false, so a code that sets two flags fails, and
        // the message names the wrong flag.
        foreach (var f in flags)
            Assert.True(f.Value == (f.Key == flag), $"{type}: {f.Key} is {f.Value}");
        Assert.Equal(treasureValue, field.TreasureValue);
    }

    [Fact]
    public void CellOfAnEarlierMapMatchesTheSameCellOfTheNextOne()
    {
        // The AI keeps cells of earlier responses in its history and dead-end list.
        var history = new Stack<MapField>();
        var banlist = new HashSet<MapField>();
        history.Push(new MapField { X = 3, Y = 4, Type = "05" });
        banlist.Add(new MapField { X = 3, Y = 4, Type = "05" });

        var taken = new MapField { X = 3, Y = 4, Type = ".." };
        Assert.Contains(taken, history);
        // A HashSet lookup goes through GetHashCode before Equals, so the hash must also ignore
        // Type.
        Assert.Contains(taken, banlist);
        // Swapping X and Y must not match, so equality has to compare each coordinate on its own.
        Assert.DoesNotContain(new MapField { X = 4, Y = 3, Type = "05" }, history);
    }
}
