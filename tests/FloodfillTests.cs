using System;
using LovciPokladu;
using Xunit;

public class FloodfillTests
{
    /// <summary>Sit[y, x]: -1 a wall, a positive number a treasure of that value, 0 empty.</summary>
    static int[,] GridWithWalledOffNine()
    {
        var sit = new int[10, 10];
        sit[8, 8] = 9;
        sit[7, 8] = sit[9, 8] = sit[8, 7] = sit[8, 9] = -1;
        return sit;
    }

    [Fact]
    public void FirstStepLeadsTheShortestWayToTheMostValuableReachableTreasure()
    {
        var sit = GridWithWalledOffNine();
        sit[1, 4] = 7;
        sit[4, 5] = 2;
        for (var x = 3; x <= 6; x++)
            sit[3, x] = -1; // the wall between the start and the 7: round it by the left is shorter

        var floodfill = new Floodfill(sit, 4, 4);
        floodfill.Calculate();

        Assert.Equal((4, 1), (floodfill.NejlepsiCesta.X, floodfill.NejlepsiCesta.Y));
        Assert.Equal("L", floodfill.Tah);
    }

    [Fact]
    public void NoReachableTreasureHasNoMove()
    {
        var floodfill = new Floodfill(GridWithWalledOffNine(), 4, 4);
        floodfill.Calculate();

        Assert.Empty(floodfill.Cesty);
        Assert.Throws<InvalidOperationException>(() => floodfill.Tah);
    }
}
