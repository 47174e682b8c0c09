/*
 * Checks the Math helpers against fixed expectations: random points on a circle or sector, whether
 * a target is in a camera's view, unclamped linear remapping, and evenly spaced circle points
 * around a centre.
 */
using UnityEngine;
using UsefulScripts;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MathTests
{
    [Fact]
    public void RandomCircleLiesOnTheCircleWithinTheSector()
    {
        for (int i = 0; i < 20; i++)
        {
            // The result is random, so the loop repeats the check; a radius-only call must give
            // points flat at y 0.
            var p = Math.RandomCircle(2);
            Assert.Equal(2, p.magnitude, 3);
            Assert.Equal(0, p.y);
            var q = Math.RandomCircle(3, new Vector2(0, 90));
            Assert.Equal(3, q.magnitude, 3);
            // A 0 to 90 sector keeps x and z non-negative, with a small tolerance for rounding.
            Assert.True(q.x >= -1e-4f && q.z >= -1e-4f);
        }
    }

    [Fact]
    public void InOnCameraViewTellsPointsInViewFromPointsOutside()
    {
        // A new camera sits at the origin looking along +z, so z 10 is ahead and z -10 behind.
        var cam = new GameObject("Camera").AddComponent<Camera>();
        var obj = new GameObject("Target").transform;
        obj.position = new Vector3(1, 1, 10);
        Assert.True(Math.InOnCameraView(cam, obj));
        obj.position = new Vector3(20, 0, 10);
        Assert.False(Math.InOnCameraView(cam, obj));
        obj.position = new Vector3(1, 1, -10);
        Assert.False(Math.InOnCameraView(cam, obj));
    }

    [Fact]
    public void RemapMapsLinearlyWithoutClamping()
    {
        Assert.Equal(0.5f, Math.Remap(0, 10, 0, 1, 5));
        // 15 lies outside 0 to 10, and 1.5 shows the result is not clamped.
        Assert.Equal(1.5f, Math.Remap(0, 10, 0, 1, 15));
    }

    [Fact]
    public void CreateCircleSpacesPointsEvenlyAroundTheCentre()
    {
        var centre = new GameObject("Centre").transform;
        centre.position = new Vector3(1, 2, 3);
        var points = Math.CreateCircle(2, 4, centre);
        Assert.Equal(new[] { 0f, 90f, 180f, 270f }, System.Array.ConvertAll(points, p => p.angle));
        // Four points step by 360 / 4 = 90 degrees; angle 0 sits 2 above the centre in y, and
        // angle 90 sits 2 along z.
        Assert.Equal(0, (new Vector3(1, 4, 3) - points[0].pos).magnitude, 4);
        Assert.Equal(0, (new Vector3(1, 2, 5) - points[1].pos).magnitude, 4);
    }
}
