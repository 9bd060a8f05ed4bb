/*
 * Runs the main scene through timed stretches at sea and in port and checks environment behaviour
 * from outside: ghost and tornado events against their elapsed-time counters, the three weather
 * zones, environment data lookup, fishing icons and orientation events. SailOut, Dock, Data and
 * Ship come from the static import of WorldTests.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static WorldTests;

public class EnvironmentTests : SceneTest
{
    static GameObject Find(string name) => GameObject.Find(name);

    static void SailOutCalm()
    {
        SailOut();
        // Pausing spawns keeps tornadoes away until a test lifts the pause itself.
        EnemySpawnManager.Instance.isSpawnPause = true;
    }

    [Fact]
    public void GhostComesAfterItsTimeAtSeaAndDockingClearsIt()
    {
        Data.ghostEventTotalTime = 1599.5f;
        Data.tornadoEventTotalTime = 419.5f;
        Run(5f);
        Assert.Equal(1599.5f, Data.ghostEventTotalTime);
        SailOut();
        // Smoke comes first: at 6.5 seconds it is there without the hand, which follows within two
        // more seconds.
        Run(6.5f);
        Assert.NotNull(Find("GhostSmoke(Clone)"));
        Assert.Null(Find("GhostHand(Clone)"));
        Run(2f);
        Assert.NotNull(Find("GhostHand(Clone)"));
        // Once the hand shows, the ghost counter has restarted near zero, while the tornado
        // counter has not moved at the fresh profile's ship level.
        Assert.InRange(Data.ghostEventTotalTime, 0f, 5f);
        Assert.Equal(419.5f, Data.tornadoEventTotalTime);
        Dock(0);
        Run(0.1f);
        Assert.Null(Find("GhostSmoke(Clone)"));
        Assert.Null(Find("GhostHand(Clone)"));
    }

    [Fact]
    public void TornadoesComeAheadOfTheShipFromLevel30UnlessSpawningIsPaused()
    {
        Data.mainShipLevel = 30;
        Data.tornadoEventTotalTime = 419.5f;
        SailOutCalm();
        Run(2f);
        // Over two paused seconds the counter moves only from 419.5 to about 419.7.
        Assert.Equal(419.7f, Data.tornadoEventTotalTime, 0.05f);
        EnemySpawnManager.Instance.isSpawnPause = false;
        Run(5.5f);
        Transform ship = Ship.transform;
        // GameObject.Find returns one object at most, so all Transforms are scanned to count every
        // tornado.
        List<Transform> tornadoes = new List<Transform>(Object.FindObjectsOfType<Transform>()).FindAll(t => t.name == "Tornado(Clone)");
        Assert.InRange(tornadoes.Count, 3, 7);
        foreach (Transform t in tornadoes)
        {
            Vector3 off = t.position - ship.position;
            Assert.InRange(off.magnitude, 15f, 85f);
            // An angle within 55 degrees of the ship's forward direction puts each tornado ahead
            // of it.
            Assert.InRange(Vector3.Angle(ship.forward, off), 0f, 55f);
        }
        Assert.InRange(Data.tornadoEventTotalTime, 0f, 1f);
    }

    [Fact]
    public void WeatherZonesComeOnTheirTimersAimedAtTheManagerAndReturn()
    {
        Transform manager = EnvironmentManager.Instance.transform;
        GameObject green = manager.Find("BushZone").gameObject, red = manager.Find("SunkenZone").gameObject, blue = manager.Find("FogZone").gameObject;
        SailOutCalm();
        // Neither 60-second calm stretch, with a dock between them, may bring the bush zone; ten
        // seconds more must.
        Run(60f);
        Dock(0);
        Run(1f);
        SailOutCalm();
        Run(60f);
        Assert.False(green.activeSelf);
        Run(10f);
        Assert.True(green.activeSelf);
        Assert.False(red.activeSelf);
        // While active, the zone leaves the manager, stands 185 to 198 units away and faces back
        // toward it within 2 to 16 degrees.
        Assert.Null(green.transform.parent);
        Vector3 off = green.transform.position - manager.position;
        Assert.InRange(off.magnitude, 185f, 198f);
        Assert.InRange(Vector3.Angle(green.transform.forward, -off), 2f, 16f);
        Run(20f);
        Assert.True(red.activeSelf);
        Assert.False(blue.activeSelf);
        Run(80f);
        Assert.False(green.activeSelf);
        // Within 80 more seconds it is off and parented to the manager again.
        Assert.Same(manager, green.transform.parent);
        Run(30f);
        Assert.True(blue.activeSelf);
        Assert.False(green.activeSelf);
        Run(40f);
        Assert.True(green.activeSelf);
    }

    [Fact]
    public void EnvironmentDataIsLookedUpByIdAndTheFirstDuplicateWins()
    {
        EnvironmentDataManager manager = EnvironmentDataManager.Instance;
        Assert.Equal("Bush", manager.GetEnvironmentData(EEnvironment.Bush).environmentSrc.name);
        Assert.Null(manager.GetEnvironmentData((EEnvironment)9));
        // The duplicate has no source, so had it replaced the first entry in the rebuilt
        // dictionary, reading environmentSrc.name would fail.
        manager.environmentList.Add(new EnvironmentData { id = EEnvironment.Bush });
        manager.AddDictionaryList();
        Assert.Equal("Bush", manager.GetEnvironmentData(EEnvironment.Bush).environmentSrc.name);
    }

    [Fact]
    public void FishingIconStartsHiddenFadesInAndFollowsAWorldPoint()
    {
        FishingIcon icon = FishingIconManager.Instance.Generate();
        Assert.Same(FishingIconManager.Instance.transform.Find("Pivot"), icon.transform.parent);
        Vector3 point = Ship.transform.position + new Vector3(10, 0, 20);
        // The icon stays hidden until SetActive(true), then is fully faded in half a second later.
        Run(0.5f);
        Assert.False(icon.gameObject.activeSelf);
        icon.SetActive(true);
        Run(0.5f);
        Assert.True(icon.gameObject.activeSelf);
        Assert.Equal(1f, icon.GetComponent<CanvasGroup>().alpha);
        icon.SetPosition(point);
        // The expected values take a view 90 world units tall on a 1080 by 1920 screen centred on
        // the ship: x is 540 + 10 / 50.625 × 1080 ≈ 753.3 and y is 960 + 20 / 90 × 1920 ≈ 1386.7.
        Assert.Equal(540f + 10f / (2f * 45f * 1080f / 1920f) * 1080f, icon.rectTransform.anchoredPosition.x, 0.1f);
        Assert.Equal(960f + 20f / 90f * 1920f, icon.rectTransform.anchoredPosition.y, 0.1f);
    }

    [Fact]
    public void OrientationEventsFireOncePerChangeAndZoomTheCamera()
    {
        int landscape = 0, portrait = 0;
        OrientationCheck.Instance.AddLandscapeEvent(() => landscape++);
        OrientationCheck.Instance.AddPortraitEvent(() => portrait++);
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Run(0.1f);
        Assert.Equal(1, landscape);
        Assert.Equal(30f, Camera.main.orthographicSize);
        // Switching landscape sides is no change of orientation, so the count stays at 1.
        Screen.orientation = ScreenOrientation.LandscapeRight;
        Run(0.1f);
        Assert.Equal(1, landscape);
        Screen.orientation = ScreenOrientation.Portrait;
        Run(0.1f);
        Assert.Equal(1, portrait);
        Assert.Equal(45f, Camera.main.orthographicSize);
    }
}
