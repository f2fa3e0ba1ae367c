// Stand-in for the game, its RWCustom helpers and its MoreSlugcats part: only what the plug-in calls, with plain
// bodies. Not the real game. A hooked method hands its own body to what On.cs holds subscribed, or runs it alone.
using System;
using System.Collections.Generic;
using MoreSlugcats;
using RWCustom;
using UnityEngine;

namespace RWCustom
{
    public static class Custom { public static void LogWarning(params string[] values) => Console.WriteLine(string.Join(" ", values)); }

    public record struct IntVector2(int x, int y);
}

namespace MoreSlugcats
{
    public class MoreSlugcats { public const string MOD_ID = "moreslugcats"; }

    public static class MoreSlugcatsEnums
    {
        public static class AbstractObjectType
        {
            public static AbstractPhysicalObject.AbstractObjectType JokeRifle;
            public static void RegisterValues() => JokeRifle = new("JokeRifle");
            public static void UnregisterValues() => JokeRifle = null;
        }
    }

    public class JokeRifle : PhysicalObject
    {
        public Vector2 aimDir;
        public JokeRifle(AbstractPhysicalObject abstractPhysicalObject, World world) : base(abstractPhysicalObject) { }
        public AbstractRifle abstractRifle => (AbstractRifle)abstractPhysicalObject;
        // Own body: the rifle fires, which spends a round.
        public void Update(bool eu) => (On.JokeRifle.Update ?? ((o, s, e) => o(s, e)))((s, e) => { if (s.abstractRifle.rounds > 0) s.abstractRifle.rounds--; }, this, eu);
        public bool ShouldUse() => (On.JokeRifle.ShouldUse ?? ((o, s) => o(s)))(s => s.abstractRifle.rounds > 0, this);

        public class AbstractRifle : AbstractPhysicalObject
        {
            public AmmoType ammoType; public int rounds;
            public AbstractRifle(World world, JokeRifle realizedObject, WorldCoordinate pos, EntityID ID, AmmoType ammoType)
                : base(world, MoreSlugcatsEnums.AbstractObjectType.JokeRifle, realizedObject, pos, ID) => this.ammoType = ammoType;
            public void setCurrentAmmo(int amount) => rounds = amount;
            public enum AmmoType { Rock, Bees }
        }
    }
}

public class RainWorld
{
    public void OnModsInit() => On.RainWorld.OnModsInit?.Invoke(s => { }, this);
    public void OnModsDisabled(ModManager.Mod[] newlyDisabledMods) => On.RainWorld.OnModsDisabled?.Invoke((s, m) => { }, this, newlyDisabledMods);
    public void Update() => On.RainWorld.Update?.Invoke(s => { }, this);
}

public static class ModManager { public static bool MSC; public class Mod { public string id; } }

public enum SoundID { Slugcat_Pick_Up_Spear }

public record struct EntityID(int number);

public class RainWorldGame
{
    int lastID;
    public List<AbstractCreature> Players = new();
    public EntityID GetNewID() => new(++lastID);
}

public class World
{
    public RainWorldGame game; public List<AbstractRoom> abstractRooms = new();
    public World(RainWorldGame game) => this.game = game;
}

public class AbstractRoom
{
    public int index; public World world; public Room realizedRoom;
    public List<AbstractPhysicalObject> entities = new();
    public AbstractRoom(World world) { this.world = world; index = world.abstractRooms.Count; world.abstractRooms.Add(this); }
    public void AddEntity(AbstractPhysicalObject ent) => entities.Add(ent);
}

public class Room
{
    public AbstractRoom abstractRoom; public List<PhysicalObject> physicalObjects = new();
    public Room(AbstractRoom abstractRoom) { this.abstractRoom = abstractRoom; abstractRoom.realizedRoom = this; }
    public World world => abstractRoom.world;
    public RainWorldGame game => world.game;
    public void AddObject(PhysicalObject obj) { obj.room = this; physicalObjects.Add(obj); }
    public void PlaySound(SoundID soundId, BodyChunk chunk) => Console.WriteLine($"sound {soundId}");
    public IntVector2 GetTilePosition(Vector2 pos) => new((int)Math.Floor(pos.x / 20), (int)Math.Floor(pos.y / 20));
}

public record struct WorldCoordinate(int room, int x, int y)
{
    public IntVector2 Tile { get => new(x, y); set { x = value.x; y = value.y; } }
}

public class CreatureTemplate
{
    public Type type; public string name;
    public CreatureTemplate TopAncestor() => this; // no template here descends from another
    public enum Type { Slugcat, Scavenger, RedLizard, Snail }
}

/// <summary>
/// A new template on every call here; the game hands out one shared template per type, so templates
/// compared by reference differ only in this stub.
/// </summary>
public static class StaticWorld { public static CreatureTemplate GetCreatureTemplate(CreatureTemplate.Type type) => new() { type = type, name = type.ToString() }; }

public class AbstractPhysicalObject
{
    public World world; public AbstractObjectType type; public PhysicalObject realizedObject; public WorldCoordinate pos; public EntityID ID;
    public int rippleLayer; public bool rippleBothSides;

    public AbstractPhysicalObject(World world, AbstractObjectType type, PhysicalObject realizedObject, WorldCoordinate pos, EntityID ID)
    {
        this.world = world; this.type = type; this.realizedObject = realizedObject; this.pos = pos; this.ID = ID;
    }

    public AbstractRoom Room => world.abstractRooms[pos.room];
    // Own body: this stand-in knows no object type, so the object stays unrealized.
    public void Realize() => On.AbstractPhysicalObject.Realize?.Invoke(s => { }, this);
    public virtual void RealizeInRoom() { Realize(); Room.realizedRoom.AddObject(realizedObject); }

    public class AbstractObjectType
    {
        public static readonly AbstractObjectType Creature = new("Creature");
        public readonly string value;
        public AbstractObjectType(string value) => this.value = value;
        public override string ToString() => value;
    }
}

public class AbstractCreatureAI { }

public class ScavengerAbstractAI : AbstractCreatureAI { public void UpdateMissionAppropriateGear() { } }

public class AbstractCreature : AbstractPhysicalObject
{
    public CreatureTemplate creatureTemplate; public AbstractCreatureAI abstractAI;
    public AbstractCreature(World world, CreatureTemplate creatureTemplate, Creature realizedCreature, WorldCoordinate pos, EntityID ID)
        : base(world, AbstractObjectType.Creature, realizedCreature, pos, ID) => this.creatureTemplate = creatureTemplate;
    public Creature realizedCreature => (Creature)realizedObject;

    public override void RealizeInRoom() => (On.AbstractCreature.RealizeInRoom ?? ((o, s) => o(s)))(s =>
        s.Room.realizedRoom.AddObject(s.creatureTemplate.TopAncestor().type == CreatureTemplate.Type.Scavenger ? new Scavenger(s) : new Creature(s)), this);
}

public class BodyChunk { public Vector2 pos; public void Update() { } }

public class GraphicsModule { }

public class PhysicalObject
{
    public AbstractPhysicalObject abstractPhysicalObject; public Room room; public GraphicsModule graphicsModule;
    public BodyChunk[] bodyChunks = { new() }; public BodyChunkConnection[] bodyChunkConnections = { }; public List<Appendage> appendages;
    public List<Creature.Grasp> grabbedBy = new();
    public bool slatedForDeletetion, sticksRespawned, evenUpdate;

    public PhysicalObject(AbstractPhysicalObject abstractPhysicalObject) => (this.abstractPhysicalObject = abstractPhysicalObject).realizedObject = this;
    public BodyChunk FirstChunk() => bodyChunks[0];
    /// <summary>
    /// Removes the object from the room at once; in the game Destroy only slates it, and the room
    /// drops it on its next update.
    /// </summary>
    public void Destroy() { slatedForDeletetion = true; room.physicalObjects.Remove(this); }
    public void WeatherInertia() { }
    public void RecreateSticksFromAbstract() { }
    public void MoreSlugcatsUpdate(bool eu) { }

    public class BodyChunkConnection { public void Update() { } }
    public class Appendage { public void Update() { } }
}

public class Creature : PhysicalObject
{
    public Grasp[] grasps = new Grasp[2];
    public Creature(AbstractCreature abstractCreature) : base(abstractCreature) { }
    public AbstractCreature abstractCreature => (AbstractCreature)abstractPhysicalObject;
    public BodyChunk mainBodyChunk => bodyChunks[0];
    public bool CanBeGrabbed(Creature grabber) => !slatedForDeletetion;

    /// <summary>
    /// Always returns true and ignores chunk, shareability, dominance and pacifying, which the
    /// game's Grab weighs.
    /// </summary>
    public bool Grab(PhysicalObject obj, int graspUsed, int chunkGrabbed, Grasp.Shareability shareability, float dominance, bool overrideEquallyDominant, bool pacifying)
    {
        obj.grabbedBy.Add(grasps[graspUsed] = new Grasp { grabber = this, grabbed = obj, graspUsed = graspUsed });
        return true;
    }

    public virtual void ReleaseGrasp(int grasp) => (On.Creature.ReleaseGrasp ?? ((o, s, g) => o(s, g)))((s, g) =>
    {
        s.grasps[g]?.grabbed.grabbedBy.Remove(s.grasps[g]);
        s.grasps[g] = null;
    }, this, grasp);

    public class Grasp
    {
        public Creature grabber; public PhysicalObject grabbed; public int graspUsed; public bool discontinued;
        public enum Shareability { CanOnlyShareWithNonExclusive }
    }
}

public class Limb { public Vector2 pos; public Mode mode; public enum Mode { Retracted, Dangle } }

public class ScavengerGraphics : GraphicsModule { public Limb[] hands = { new(), new() }; }

public class Scavenger : Creature
{
    public Scavenger(AbstractCreature abstractCreature) : base(abstractCreature)
    {
        graphicsModule = new ScavengerGraphics();
        abstractCreature.abstractAI = new ScavengerAbstractAI();
    }

    // Own body: Creature's.
    public override void ReleaseGrasp(int grasp) => (On.Scavenger.ReleaseGrasp ?? ((o, s, g) => o(s, g)))((s, g) => base.ReleaseGrasp(g), this, grasp);
    /// <summary>
    /// Unhooked, nothing runs, and the own body is empty; the game's update moves the scavenger and
    /// runs its AI.
    /// </summary>
    public void Update(bool eu) => On.Scavenger.Update?.Invoke((s, e) => { }, this, eu);
}

public static class SharedPhysics { public struct CollisionResult { public PhysicalObject obj; } }

public class Rock : PhysicalObject
{
    public Rock(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject) { }
    public bool HitSomething(SharedPhysics.CollisionResult result, bool eu) => (On.Rock.HitSomething ?? ((o, s, r, e) => o(s, r, e)))((s, r, e) => r.obj != null, this, result, eu);
}

public class Spear : PhysicalObject
{
    public Spear(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject) { }
    public AbstractPhysicalObject abstractSpear => abstractPhysicalObject;
    public void LodgeInCreature(SharedPhysics.CollisionResult result, bool eu) => On.Spear.LodgeInCreature_CollisionResult_bool?.Invoke((s, r, e) => { }, this, result, eu);
}

public class WormGrassPatch { }

public class WormGrass
{
    public class Worm
    {
        public float length; public Vector2 basePos;
        public void Reset(WormGrassPatch patch, Vector2 newBasePos, float iFac, float reachHeight, float lengthFac) =>
            (On.WormGrass.Worm.Reset ?? ((o, s, p, b, i, r, l) => o(s, p, b, i, r, l)))((s, p, b, i, r, l) => { s.basePos = b; s.length = r * l; }, this, patch, newBasePos, iFac, reachHeight, lengthFac);
    }
}

public class SlugcatStats { public enum Name { White, Yellow, Red } }

public struct RoomPalette { }

public class RoomCamera
{
    readonly Dictionary<string, FContainer> containers = new() { ["Foreground"] = new(), ["Background"] = new() };
    public FSprite levelGraphic = new() { shader = new() };
    public RoomPalette currentPalette; public Room room; public int currentCameraPosition;

    public RoomCamera() => ReturnFContainer("Foreground").AddChild(levelGraphic);
    public FContainer ReturnFContainer(string layerName) => containers[layerName];
    public void MoveCamera(Room newRoom, int camPos) => (On.RoomCamera.MoveCamera_Room_int ?? ((o, s, r, c) => o(s, r, c)))(Move, this, newRoom, camPos);
    public void WarpMoveCameraActual(Room newRoom, int camPos) => (On.RoomCamera.WarpMoveCameraActual ?? ((o, s, r, c) => o(s, r, c)))(Move, this, newRoom, camPos);
    public void UpdateRippleData(Room updateRoom, int camPos) => On.RoomCamera.UpdateRippleData?.Invoke((s, r, c) => { }, this, updateRoom, camPos);
    static void Move(RoomCamera self, Room newRoom, int camPos) { self.room = newRoom; self.currentCameraPosition = camPos; }

    public class SpriteLeaser { public FSprite[] sprites; }
}

public class PlayerGraphics
{
    public SlugcatStats.Name slugcat;
    public static Color SlugcatColor(SlugcatStats.Name i) => (On.PlayerGraphics.SlugcatColor ?? ((o, n) => o(n)))(n => new Color(1, 1, 1), i);
    public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) =>
        On.PlayerGraphics.DrawSprites?.Invoke((s, l, c, t, p) => { }, this, sLeaser, rCam, timeStacker, camPos);
    public void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
    {
        foreach (var sprite in sLeaser.sprites) sprite.color = SlugcatColor(slugcat);
    }
}
