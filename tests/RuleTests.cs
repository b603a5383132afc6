using Xunit;

public class ClothRuleTests
{
    [Fact]
    public void PointInPolygonCountsEdgeCrossings()
    {
        float[] xs = { 0, 4, 4, 0 }, ys = { 0, 0, 4, 4 };
        Assert.True(ClothManager.PointInPolygon(4, xs, ys, 2, 2));
        Assert.False(ClothManager.PointInPolygon(4, xs, ys, 5, 2));
        // a concave polygon: the ray from the notch crosses two edges
        float[] cx = { 0, 4, 4, 2, 0 }, cy = { 0, 0, 4, 2, 4 };
        Assert.False(ClothManager.PointInPolygon(5, cx, cy, 2, 3));
        Assert.True(ClothManager.PointInPolygon(5, cx, cy, 1, 2));
    }
}
