/*
 * Tests the game's rules one at a time without playing a level: polygon triangulation, chapter
 * arithmetic, level screenshots, star bounds, dash ordering, ad callbacks, obstacle activation and
 * mass, and editor-time rebuilding of obstacles and levels. Most tests first call Play.Start to
 * reset shared state and load a scene that provides singletons such as GameDataManager.instance
 * and AdsManager.instance. Objects are built in code, and Host.Frame or Host.Wait lets their
 * update code run before the checks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the scenes rest on, tested without a scene.</summary>
public class RuleTests
{
    /// <summary>
    /// Signed area of triangle a, b, c: half the cross product of its edges, positive when the
    /// points run counter-clockwise. For (0,0), (2,0), (2,2) it gives (2·2 − 2·0) / 2 = 2.
    /// </summary>
    static float area(Vector2[] p, int a, int b, int c)
    {
        return ((p[b].x - p[a].x) * (p[c].y - p[a].y) - (p[c].x - p[a].x) * (p[b].y - p[a].y)) / 2;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void colliderToMeshFillsConvexAndConcaveOutlinesOfEitherWinding(bool reversed)
    {
        Play.Start();
        var square = new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 2), new Vector2(0, 2) };
        // The arrow is concave at (2,1). By the shoelace formula its area is (0 + 16 − 4 + 8 + 0)
        // / 2 = 10, while the square's is 4.
        var arrow = new[] { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 4), new Vector2(2, 1), new Vector2(0, 4) };
        foreach (var outline in new[] { square, arrow })
        {
            var points = reversed ? outline.Reverse().ToArray() : outline;
            var go = new GameObject("Mesh");
            // Adding ColliderToMesh also gives the object a PolygonCollider2D. The path set next
            // is turned into the mesh on the following frame.
            var mesh = go.AddComponent<ColliderToMesh>();
            go.GetComponent<PolygonCollider2D>().SetPath(0, points);
            Host.Frame();
            var t = go.GetComponent<MeshFilter>().mesh.triangles;
            // A simple polygon with n corners splits into n − 2 triangles, for example 9 indices
            // for the arrow's 5 points.
            Assert.Equal(3 * (points.Length - 2), t.Length);
            float total = 0;
            for (int i = 0; i < points.Length; i++)
            {
                total += (points[i].x * points[(i + 1) % points.Length].y - points[(i + 1) % points.Length].x * points[i].y) / 2;
            }
            float sum = 0;
            for (int i = 0; i < t.Length; i += 3)
            {
                float a = area(points, t[i], t[i + 1], t[i + 2]);
                // Each triangle's signed area must share the sign of the first one. A flipped
                // triangle gives a negative product, and a flat one gives 0; either fails.
                Assert.True(a * area(points, t[0], t[1], t[2]) > 0, "no triangle is flipped or flat");
                sum += System.Math.Abs(a);
            }
            // The absolute shoelace total is used because reversing the winding flips its sign.
            Assert.Equal(System.Math.Abs(total), sum, 3);
        }
    }

    [Fact]
    public void chapterArithmeticAndFirstUnpassedLevel()
    {
        Play.Start();
        var data = GameDataManager.instance;
        Assert.Equal(3, data.getChapterByLevelIndex(23));
        Assert.Equal(10, data.getChapterByLevelIndex(100));
        Assert.Equal(-1, data.getChapterByLevelIndex(101));
        // The values fit ten levels per chapter, for example (3 − 1) · 10 + 4 = 24.
        Assert.Equal(24, data.getLevelIndexByChapterAndLevel(3, 4));
        Assert.Equal(1, data.getFirstUnpassChapter());
        for (int i = 1; i <= 13; i++)
        {
            data.finishLevel(i, 0.5f);
        }
        // After levels 1 to 13, level 14 is the first unpassed one, which is level 4 of chapter 2.
        // Chapter 1 is fully passed and gives 0.
        Assert.Equal(4, data.getFirstUnpassLevel(2));
        Assert.Equal(0, data.getFirstUnpassLevel(1));
        Assert.Equal(2, data.getFirstUnpassChapter());
        Assert.False(data.isAllLevelFinish());
        // A used ink of 0 does not mark the level finished.
        data.finishLevel(14, 0);
        Assert.False(data.isLevelFinish(14));
    }

    [Fact]
    public void levelSpriteIsTheSavedScreenshotOnlyWhenTheLevelHasStars()
    {
        Play.Start();
        var shot = new Texture2D(8, 6, TextureFormat.RGB24, false);
        // Saving a screenshot for level 3 stores it where getLevelSprite looks, so the sprite's
        // width is the saved texture's 8.
        new GameObject().AddComponent<EasyScreenShot>().zipAndSave(3, shot);
        Assert.Equal(8, GameDataManager.instance.getLevelSprite(3, 2).texture.width);
        // With no stars, the bundled resource is returned even though a screenshot was saved.
        // Level 99 has none saved, so it falls back to the resource.
        Assert.Same(Resources.Load<Sprite>("LevelScreenShots/3"), GameDataManager.instance.getLevelSprite(3, 0));
        Assert.Same(Resources.Load<Sprite>("LevelScreenShots/99"), GameDataManager.instance.getLevelSprite(99, 3));
    }

    [Theory]
    [InlineData(0.33f, 3)]
    [InlineData(0.34f, 2)]
    [InlineData(0.67f, 1)]
    [InlineData(-1f, -1)]
    public void starBounds(float usedInk, int stars)
    {
        Assert.Equal(stars, InkHelper.usedInkToStars(usedInk));
    }

    [Fact]
    public void dashesAreOrderedByNearnessAndHeading()
    {
        Play.Start();
        // Each centre becomes a small square physics shape of the sprite. The dashes come out in
        // world space, shifted by the object's x of 10.
        var centres = new[] { new Vector2(0, 0), new Vector2(3, 0), new Vector2(1, 0), new Vector2(2, 0.9f), new Vector2(2, 0) };
        var sprite = Sprite.Create(new Texture2D(4, 4, TextureFormat.RGB24, false), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        sprite.OverridePhysicsShape(centres.Select(c => new[] { c + new Vector2(-0.1f, -0.1f), c + new Vector2(0.1f, -0.1f), c + new Vector2(0.1f, 0.1f), c + new Vector2(-0.1f, 0.1f) }).ToList());
        var go = new GameObject("Dashed");
        // This offset shows that the dash positions are transformed by the object's position.
        go.transform.position = new Vector3(10, 0, 0);
        go.AddComponent<SpriteRenderer>().sprite = sprite;
        var order = DashedHandler.getDashedPositionFromSprite(go.GetComponent<SpriteRenderer>());
        // From (2,0) the heading goes on to (3,0) although (2,0.9) is nearer.
        var expected = new[] { new Vector2(10, 0), new Vector2(11, 0), new Vector2(12, 0), new Vector2(13, 0), new Vector2(12, 0.9f) };
        Assert.Equal(expected.Length, order.Length);
        for (int i = 0; i < expected.Length; i++)
        {
            Assert.True(Vector2.Distance(expected[i], order[i]) < 0.001f, "dash " + i);
        }
        // The lookup leaves no PolygonCollider2D on the object.
        Assert.Null(go.GetComponent<PolygonCollider2D>());
    }

    [Fact]
    public void rewardedVideoCallsBackOnceAfterRewardAndClose()
    {
        Play.Start();
        // The extra frame lets the rewarded video load before it is checked.
        Host.Frame();
        int calls = 0;
        Assert.True(AdsManager.instance.isRewardedVideoValid(AdsHelper.ADMOB_REWARDVIDEO_ID));
        AdsManager.instance.rewardedVideo(AdsHelper.ADMOB_REWARDVIDEO_ID, () => calls++);
        // Closing the ad through onAdsFinish triggers the callback exactly once.
        AdsManager.instance.onAdsFinish();
        Assert.Equal(1, calls);
        // Not loaded again until the next frame: the show plays nothing, so nothing is rewarded.
        AdsManager.instance.rewardedVideo(AdsHelper.ADMOB_REWARDVIDEO_ID, () => calls++);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void interstitialIsShownByIdOnly()
    {
        Play.Start();
        Host.Frame();
        int calls = 0;
        Assert.False(AdsManager.instance.isInterstitialValid("unknown"));
        // An unknown id is not valid, and asking to show it never runs the callback.
        AdsManager.instance.interstitialAds("unknown", () => calls++);
        Assert.Equal(0, calls);
        Assert.True(AdsManager.instance.isInterstitialValid(AdsHelper.ADMOB_INTERSTITIAL_ID));
        AdsManager.instance.interstitialAds(AdsHelper.ADMOB_INTERSTITIAL_ID, () => calls++);
        // The interstitial's callback runs at once, and the ad is invalid afterwards until it
        // loads again.
        Assert.Equal(1, calls);
        Assert.False(AdsManager.instance.isInterstitialValid(AdsHelper.ADMOB_INTERSTITIAL_ID));
    }

    [Fact]
    public void obstaclesStayStaticUntilTheirTypeIsActivated()
    {
        Play.Start("game", 1);
        var green = Play.Get<Rigidbody2D>("GreenBall");
        var yellow = Play.Get<Rigidbody2D>("YellowTriangle");
        Assert.Equal(RigidbodyType2D.Static, green.bodyType);
        // Activating a type makes only obstacles of that type dynamic.
        ObstacleManager.instance.activeObstacle(ObstacleType.Green);
        Assert.Equal(RigidbodyType2D.Dynamic, green.bodyType);
        Assert.Equal(RigidbodyType2D.Static, yellow.bodyType);
    }

    [Fact]
    public void yellowMassIsItsAreaTimesTheSettingEveryFrame()
    {
        Play.Start("game", 1);
        var body = Play.Get<Rigidbody2D>("YellowTriangle");
        // This is sin(π/3) / 2 = √3/4 ≈ 0.433.
        float area = 2 * (float)System.Math.Sin(System.Math.PI / 3) * 0.5f * 0.5f;
        // Waiting 0.1 seconds runs frames, so the per-frame mass and drag update has happened
        // before the check.
        Host.Wait(0.1f);
        Assert.Equal(area * Adjustment.instance.yellowObstacleMass, body.mass, 3);
        Assert.Equal(Adjustment.instance.yellowAngularDrag, body.angularDrag);
    }

    [Fact]
    public void changingTheShapeInTheEditorSwapsRendererAndCollider()
    {
        Play.Start("game", 1);
        // With isEditor set and isPlaying cleared, the obstacle runs its edit-time code and
        // rebuilds its components whenever the shape changes.
        Application.isEditor = true;
        Application.isPlaying = false;
        var go = new GameObject("Obstacle");
        var obstacle = go.AddComponent<Obstacle>();
        obstacle.obstacleType = ObstacleType.Black;
        obstacle.physicsMaterial2D = new PhysicsMaterial2D();
        Host.Frame();
        obstacle.shape = ObstacleShape.Square;
        Host.Frame();
        Assert.NotNull(go.GetComponent<BoxCollider2D>());
        // A Black square obstacle gets the same colour that GameSceneTests expects on the Wall
        // sprite.
        Assert.Equal(new Color(0.043137256f, 0.6f, 0.78039217f, 1), go.GetComponent<SpriteRenderer>().color);
        obstacle.shape = ObstacleShape.Polygon;
        Host.Frame();
        // Two frames pass before checking that the sprite renderer and box collider are gone and a
        // 3-vertex mesh is present.
        Host.Frame();
        Assert.Null(go.GetComponent<SpriteRenderer>());
        Assert.Null(go.GetComponent<BoxCollider2D>());
        Assert.Equal(3, go.GetComponent<MeshFilter>().mesh.vertices.Length);
        var outline = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1) };
        var sprite = Sprite.Create(new Texture2D(4, 4, TextureFormat.RGB24, false), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        sprite.OverridePhysicsShape(new List<Vector2[]> { outline });
        obstacle.shape = ObstacleShape.Custom;
        Host.Frame();
        // Switching to Custom removes the mesh before any image is set.
        Assert.Null(go.GetComponent<MeshFilter>());
        obstacle.customObstacleImg = sprite;
        Host.Frame();
        // The collider's points come from the sprite's physics shape. Assert.Equal compares the
        // Vector2 elements with the exact Equals.
        Assert.Equal(outline, go.GetComponent<PolygonCollider2D>().points);
        Assert.Same(obstacle.physicsMaterial2D, go.GetComponent<PolygonCollider2D>().sharedMaterial);
    }

    [Fact]
    public void levelInEditorPutsCharacterAndTargetUnderTheMarkersAtAdjustmentsScale()
    {
        Play.Start("game", 1);
        Application.isEditor = true;
        Application.isPlaying = false;
        // Instantiating the prefab in edit mode places the character and target as children of
        // their marker transforms.
        var level = Object.Instantiate(Resources.Load<GameObject>("Levels/Level_1")).GetComponent<Level>();
        Assert.Same(level.characterPosition, level.character.transform.parent);
        Assert.Same(level.targetPosition, level.target.transform.parent);
        Adjustment.instance.characterScale = 0.5f;
        // Two frames let the level apply the changed characterScale. The target keeps the scale
        // given by targetScale.
        Host.Frame();
        Host.Frame();
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), level.character.transform.localScale);
        Assert.Equal(Vector3.one * Adjustment.instance.targetScale, level.target.transform.localScale);
    }
}
