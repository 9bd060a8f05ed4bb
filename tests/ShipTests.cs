/*
 * Tests for the player fleet: escort spawning, saved HP with offline regen, drag steering,
 * double-tap auto-drive, destination arrow, birds, formation mode, flags, escort teleport, hazard
 * icons and collision camera shake. FleetTest gives each test shortcuts to the live singletons, a
 * way to edit the save and reload, a distance check and a one-call tap. Each test drives the game
 * through TouchPad pointer calls or ShipController methods, advances time with Run or Engine.Step,
 * and then asserts on transforms, UI objects and saved data.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Shared base for fleet tests. The members here are helpers only and keep no state of their own.
/// </summary>
public abstract class FleetTest : SceneTest
{
    /// <summary>
    /// Expression-bodied properties read the singletons on every access, so after Load they return
    /// the new scene's objects rather than stale ones.
    /// </summary>
    protected static ShipController Ctrl => GameManager.Instance.playerShipController;
    protected static ShipBase Ship => GameManager.Instance.playerShip;
    protected static MyData Data => PlayerInfo.Instance.myData;

    /// <summary>
    /// The edit is applied to the live MyData before SaveData and Load, so the reloaded scene
    /// starts from the modified save.
    /// </summary>
    protected void Restart(Action<MyData> edit)
    {
        edit(Data);
        PlayerInfo.Instance.SaveData();
        Load();
    }

    /// <summary>
    /// Uses strict Euclidean distance. With the default 0.01, points 0.005 apart pass and points
    /// exactly 0.01 apart fail.
    /// </summary>
    protected static bool Near(Vector3 a, Vector3 b, float within = 0.01f) => (a - b).magnitude < within;

    /// <summary>
    /// Sends down and up at the same point with no time in between. Tests build a double tap by
    /// calling this twice without a Run in between.
    /// </summary>
    protected static void Tap(Vector2 at)
    {
        TouchPad.Instance.OnPointerDown(Pointer(at));
        TouchPad.Instance.OnPointerUp(Pointer(at));
    }
}

public class ShipTests : FleetTest
{
    /// <summary>
    /// Transform.Find returns null for a missing path, so a wrong name fails the test with a
    /// NullReferenceException.
    /// </summary>
    static GameObject Part(string path) => Ctrl.transform.Find(path).gameObject;
    /// <summary>
    /// The ?. gives null when the Flag has no material. If no Flag component exists at all, the
    /// call throws.
    /// </summary>
    static string FlagOf(Component ship) => ship.GetComponentInChildren<Flag>().flagMaterial?.name;

    [Fact]
    public void FleetSpawnsWithEscortsOnTheirLinesUnderTheSelectedFlag()
    {
        // The Rapid ship is added with the extra true argument and the Cannon ship without it.
        // Only Normal and Rapid are expected in the fleet afterwards, so the Cannon is not brought
        // along.
        MyInventoryDataManager.Instance.AddNewShip(EShipType.Rapid, true);
        MyInventoryDataManager.Instance.AddNewShip(EShipType.Cannon);
        Restart(d => d.selectedFlagId = 2);

        Assert.Equal(new[] { EShipType.Normal, EShipType.Rapid }, Ctrl.subShipList.Select(s => s.myShip.BaseData.type));
        // These are the local escort offsets behind and to each side of the flagship.
        // TransformVector applies the flagship's rotation and scale, and adding its position gives
        // the world spot.
        Vector3[] slots = { new Vector3(-12, 0, -10), new Vector3(12, 0, -10) };
        for (int i = 0; i < 2; i++)
        {
            Assert.True(Near(Ship.transform.TransformVector(slots[i]) + Ship.transform.position, Ctrl.subShipList[i].transform.position));
            // Flag id 2 maps to the material named "FlagMaterial2", on both escorts and on the
            // flagship.
            Assert.Equal("FlagMaterial2", FlagOf(Ctrl.subShipList[i]));
        }
        Assert.Equal("FlagMaterial2", FlagOf(Ship));
        Assert.Equal(PlayerInfo.Instance.PlayerShipHpMax, Ship.myHealth.HP);
    }

    /// <summary>
    /// In the first case, a quit tick of 0 means no offline time, so HP stays at 300. In the second
    /// case, 100 seconds away restores 375 HP, so 300 becomes 675.
    /// </summary>
    [Theory]
    [InlineData(300, 0, 300)]
    [InlineData(300, 100, 675)]
    public void RestartRestoresSavedHpWithOfflineRegen(int hp, int secondsAway, int expected)
    {
        Restart(d =>
        {
            d.lastLeftHp = hp;
            // DateTime.Now ticks are used here, and 0 stands for "no recorded quit".
            d.lastQuitTimeTick = secondsAway == 0 ? 0 : DateTime.Now.AddSeconds(-secondsAway).Ticks;
        });

        // The +1 margin covers the little real time that passes during Load.
        Assert.InRange(Ship.myHealth.HP, expected, expected + 1);
        // Once offline regen has been applied, the stored quit tick is cleared back to 0.
        Assert.True(secondsAway == 0 || Data.lastQuitTimeTick == 0);
    }

    [Fact]
    public void DragTurnsTheShipTenDegreesPastTheDragAndDrivesItWhileHeld()
    {
        // A rightward drag held for three seconds. The test expects a heading within half a degree
        // of 80 and a forward speed above 10.
        Steer(Vector2.right);
        Run(3f);

        Assert.InRange(Ship.transform.eulerAngles.y, 79.5f, 80.5f);
        Assert.True(Vector3.Dot(Ship.rigidbody.velocity, Ship.transform.forward) > 10f);
    }

    [Fact]
    public void DoubleTapOnTheWaterDrivesThereWithARisingFollowingWindUntilATouch()
    {
        // These are screen coordinates. When the auto-drive ends, the ship's heading is expected
        // to be 90 degrees.
        Vector2 east = new Vector2(1000, 960);
        GameObject arrow = Part("AutoDriveArrow");
        Text gauge = Ctrl.GetComponentInChildren<Text>(true);
        // Two taps 0.5 seconds apart are too slow and leave the arrow off. The third tap comes
        // right after the second, so those two count as the double tap.
        Tap(east);
        Run(0.5f);
        Tap(east);
        Assert.False(arrow.activeSelf);

        Tap(east);
        Run(3f);
        Assert.True(arrow.activeSelf);
        Assert.InRange(Ship.followingWindFactor, 1.24f, 1.26f);
        // The cast truncates: a factor of 1.259 shows as "125%".
        Assert.Equal((int)(Ship.followingWindFactor * 100) + "%", gauge.text);
        Run(3.5f);
        // After 6.5 seconds in total, the factor is capped at 1.5 and the gauge switches to the
        // translated "key_max" text.
        Assert.Equal(1.5f, Ship.followingWindFactor);
        Assert.Equal(LanguageManager.Instance.translate("key_max"), gauge.text);
        Assert.InRange(Ship.transform.eulerAngles.y, 89.5f, 90.5f);

        // A pointer press alone cancels auto-drive. It hides both UI objects and resets the wind
        // factor to 1.
        TouchPad.Instance.OnPointerDown(Pointer(east));
        Assert.False(arrow.activeSelf);
        Assert.False(Part("AutoDriveUI").activeSelf);
        Assert.Equal(1f, Ship.followingWindFactor);
    }

    [Fact]
    public void SavedDestinationPointsTheArrowAtTheIslandDockAndNullHidesIt()
    {
        Restart(d => d.destinationIslandId = 1);
        Run(0.1f);

        GameObject arrow = Part("DestinationArrow");
        Assert.True(arrow.activeSelf);
        // With island 1 saved as the destination, the arrow points about 45 degrees to the
        // island's dock.
        Assert.InRange(arrow.transform.eulerAngles.y, 44.5f, 45.5f);
        Ctrl.SetDestination(null);
        Assert.False(arrow.activeSelf);
    }

    /// <summary>
    /// The eagle is always owned. Owning the parrot adds a second bird, and the third reward slot
    /// adds a third. The facings spread the birds evenly: 0 for one bird, 0 and 180 for two, and 0,
    /// 240 and 120 for three.
    /// </summary>
    [Theory]
    [InlineData(false, false, 0f)]
    [InlineData(true, false, 0f, 180f)]
    [InlineData(true, true, 0f, 240f, 120f)]
    public void OwnedBirdsPerchUnderThePivotFacingApart(bool pirrot, bool chest, params float[] facings)
    {
        Restart(d => { d.isHaveEagle = true; d.isHavePirrot = pirrot; d.isHaveThirdRewardBoxSlot = chest; });

        Transform pivot = Part("BirdPivot").transform;
        // The array order is eagle, parrot, chest bird. Only the first facings.Length entries are
        // read, so the null entries for birds that are not owned are never touched.
        Transform[] models = { pivot.GetComponentInChildren<Eagle>()?.modelTrans, pivot.GetComponentInChildren<Pirrot>()?.modelTrans, pivot.GetComponentInChildren<ChestBird>()?.modelTrans };
        Assert.Equal(facings.Length, pivot.childCount);
        for (int i = 0; i < facings.Length; i++)
        {
            // DeltaAngle handles wraparound, so 359.99 compared with 0 gives -0.01. That
            // difference passes at 2-decimal precision.
            Assert.Equal(0f, Mathf.DeltaAngle(facings[i], models[i].localEulerAngles.y), 2);
        }
    }

    [Fact]
    public void BirdChanceOverTakesOnlyTheBirdsNotOwned()
    {
        // The parrot and chest are owned, but the eagle is not. After GenerateEagle and
        // BirdChanceOver, only the temporary eagle is gone.
        Restart(d => { d.isHavePirrot = true; d.isHaveThirdRewardBoxSlot = true; });
        Ctrl.GenerateEagle();
        Ctrl.BirdChanceOver();
        Run(0.1f);

        Transform pivot = Part("BirdPivot").transform;
        Assert.Null(pivot.GetComponentInChildren<Eagle>());
        Assert.NotNull(pivot.GetComponentInChildren<Pirrot>());
    }

    [Fact]
    public void FormationModeHaltsTheFleetAndShowsTheSlotsUntilTurnedOff()
    {
        ShipSubController escort = Ctrl.subShipList[0];
        Vector3 at = escort.transform.position;
        // The flagship is given speed first, so that the zero afterwards shows FormationMode
        // stopped it.
        Ship.rigidbody.velocity = Ship.transform.forward * 5f;
        Ctrl.FormationMode(true);
        Assert.Equal(Vector3.zero, Ship.rigidbody.velocity);
        Assert.True(Part("FormationBack").activeSelf);
        Assert.All(Ctrl.formationList, f => Assert.True(f.gameObject.activeSelf));
        // Moving the flagship 40 units does not pull the escort while formation mode is on.
        Ship.transform.position += new Vector3(40, 0, 0);
        Run(1f);
        Assert.True(Near(at, escort.transform.position));

        Ctrl.FormationMode(false);
        Run(1f);
        Assert.False(Part("FormationBack").activeSelf);
        Assert.All(Ctrl.formationList, f => Assert.False(f.gameObject.activeSelf));
        // Once the mode is off, the escort moves more than a unit away from its held spot within a
        // second.
        Assert.False(Near(at, escort.transform.position, 1f));
    }

    [Fact]
    public void ChangeFlagDressesTheFleetAndSavesEvenAnUnknownId()
    {
        Ctrl.ChangeFlag(3);
        Assert.Equal(("FlagMaterial3", "FlagMaterial3"), (FlagOf(Ship), FlagOf(Ctrl.subShipList[0])));
        // Id 99 does not change any material, since both ships keep FlagMaterial3. The id is still
        // saved, as the value read after Load shows.
        Ctrl.ChangeFlag(99);
        Assert.Equal(("FlagMaterial3", "FlagMaterial3"), (FlagOf(Ship), FlagOf(Ctrl.subShipList[0])));
        Load();
        Assert.Equal(99, (int)Data.selectedFlagId);
    }

    [Fact]
    public void TeleportPutsEscortsAtTheirOffsetsAtRest()
    {
        Steer(Vector2.right);
        Run(4f);
        // The offsets are scaled by the factor: with 2f, an escort whose offset is (-12,0,-10)
        // lands at (-24,0,-20) in flagship space. Its rotation is copied from the flagship and its
        // velocity is cleared.
        Ctrl.SubShipsTeleport(2f);

        ShipSubController escort = Ctrl.subShipList[0];
        Assert.True(Near(Ship.transform.TransformVector(escort.offset * 2f) + Ship.transform.position, escort.transform.position));
        Assert.Equal(0f, Quaternion.Angle(Ship.transform.rotation, escort.transform.rotation), 2);
        Assert.Equal(Vector3.zero, escort.myShip.rigidbody.velocity);
    }

    /// <summary>
    /// Reads whether the named icon under the passive-skill UI is shown.
    /// </summary>
    static bool Icon(string name) => UI_Manager.Instance.ui_passiveSkill.transform.Find(name).gameObject.activeSelf;

    [Fact]
    public void FogZoneOverTheShipBringsSmokeAndIconUntilTheLastFogIsLeft()
    {
        // Single throws unless exactly one EnvironmentObject, inactive ones included, is named
        // FogZone.
        EnvironmentObject fog = UnityEngine.Object.FindObjectsOfType<EnvironmentObject>(true).Single(e => e.name == "FogZone");
        GameObject smoke = UI_Manager.Instance.smokeObj.gameObject;
        fog.gameObject.SetActive(true);
        fog.transform.position = Ship.transform.position;
        Run(0.1f);
        Assert.True(smoke.activeSelf);
        Assert.True(Icon("fogs_normal"));

        // This adds a second fog entry. After the zone itself moves away, the smoke stays on
        // because that entry is still open.
        Ctrl.EnterFog();
        fog.transform.position += new Vector3(100, 0, 0);
        Run(1f);
        Assert.True(smoke.activeSelf);
        Ctrl.ExitFog();
        Run(0.3f);
        // After ExitFog, the smoke fades rather than switching off at once. It is part-way at 0.3
        // seconds, its icon is already hidden, and it is gone by 0.8 seconds.
        Assert.InRange(smoke.GetComponent<CanvasGroup>().alpha, 0.2f, 0.8f);
        Assert.False(Icon("fogs_normal"));
        Run(0.5f);
        Assert.False(smoke.activeSelf);
    }

    [Theory]
    [InlineData(false, 3, "")]
    [InlineData(true, 1, "fogs")]
    [InlineData(true, 2, "fogs rocks")]
    [InlineData(true, 3, "fogs rocks bushs")]
    public void HazardIconShowsAvoidedAtTheSailorLevelEachHazardNeeds(bool have, int level, string avoided)
    {
        // The sailor is looked up by the first avoid-environment skill. Level 1 avoids fogs, level
        // 2 adds rocks and level 3 adds bushes. A sailor that is not owned avoids nothing, even at
        // level 3.
        MySailorInventory sailor = MyInventoryDataManager.Instance.GetMySailorData(SailorDataManager.Instance.skill_avoidEnvironment[0]);
        sailor.isHave = have;
        sailor.level = level;
        Ctrl.EnterFog();
        Ctrl.EnterSunken();
        Ctrl.EnterBush();

        foreach (string kind in new[] { "fogs", "rocks", "bushs" })
        {
            // Each hazard shows exactly one icon, either normal or avoided. The empty avoided
            // string contains none of the kinds.
            Assert.Equal((!avoided.Contains(kind), avoided.Contains(kind)), (Icon(kind + "_normal"), Icon(kind + "_avoid")));
        }
    }

    [Theory]
    [InlineData("Enemy", 5f, true)]
    [InlineData("Enemy", 2f, false)]
    [InlineData("Player", 5f, false)]
    public void CollisionShakesTheCameraOnlyWhenFastAndWithAnotherTag(string tag, float speed, bool shakes)
    {
        Transform cam = Camera.main.transform;
        Quaternion rest = cam.localRotation;
        // SendMessage calls OnCollisionEnter on the ship's components. The vector is the impact
        // velocity whose size is compared against the shake threshold.
        Ship.gameObject.SendMessage("OnCollisionEnter", new Collision(new GameObject("Other") { tag = tag }, new Vector3(0, 0, speed)));

        // This is the largest deviation from the resting rotation over ten frames. A shake is
        // counted once the deviation goes past 0.01 degrees.
        float most = 0f;
        for (int i = 0; i < 10; i++)
        {
            Engine.Step();
            most = Mathf.Max(most, Quaternion.Angle(rest, cam.localRotation));
        }
        Assert.Equal(shakes, most > 0.01f);
    }
}
