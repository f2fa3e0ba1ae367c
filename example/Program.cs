// The start: does the loader's and the game's part for the plug-in on the stand-in host in stubs/, runs each
// hooked path once and prints what came out.
using System;
using System.Linq;
using System.Reflection;
using BepInEx;
using MoreSlugcats;
using UnityEngine;
using Valrovio.AprilFools;

// Throws a NullReferenceException on the next line if AprilFools loses its BepInPlugin attribute.
var info = typeof(AprilFools).GetCustomAttribute<BepInPlugin>();
Console.WriteLine($"loading {info.GUID}, {info.Name} {info.Version}");
new AprilFools().OnEnable();
// With MSC off, disabling only this mod unregisters JokeRifle, so the last line prints False; with
// MSC on the value stays.
ModManager.MSC = false;
var rainWorld = new RainWorld();
rainWorld.OnModsInit();
Console.WriteLine($"JokeRifle registered: {MoreSlugcatsEnums.AbstractObjectType.JokeRifle != null}");

var game = new RainWorldGame();
var room = new Room(new AbstractRoom(new World(game)));
var camera = new RoomCamera();
AbstractCreature Add(CreatureTemplate.Type type)
{
    // Room index 0 is the first abstract room of this world, so pos resolves to room, and
    // RealizeInRoom adds the creature there.
    var creature = new AbstractCreature(room.world, StaticWorld.GetCreatureTemplate(type), null, new WorldCoordinate(0, 2, 1), game.GetNewID());
    room.abstractRoom.AddEntity(creature);
    creature.RealizeInRoom();
    return creature;
}
var player = Add(CreatureTemplate.Type.Slugcat);
game.Players.Add(player);

// The test counts 0.01 of hue per update from zero, so five updates give hue 0.05.
for (int i = 0; i < 5; i++) rainWorld.Update();
var sLeaser = new RoomCamera.SpriteLeaser { sprites = new[] { new FSprite() } };
new PlayerGraphics().DrawSprites(sLeaser, camera, 0, default);
Console.WriteLine($"slugcat colour after 5 updates: {PlayerGraphics.SlugcatColor(SlugcatStats.Name.White)}, sprite: {sLeaser.sprites[0].color}");

string Where() => $"in Background {camera.ReturnFContainer("Background").children.Contains(camera.levelGraphic)}, default shader {camera.levelGraphic.shader == FShader.defaultShader}";
// A move alone leaves the level graphic in Foreground; only the ripple update after it sends the
// graphic behind.
camera.MoveCamera(room, 0);
Console.WriteLine($"level graphic after a move: {Where()}");
camera.UpdateRippleData(room, 0);
Console.WriteLine($"level graphic after the next ripple update: {Where()}");

var worm = new WormGrass.Worm();
// The own body gives 50 × 0.5 = 25; the test expects the hook to triple that, here to 75.
worm.Reset(new WormGrassPatch(), default, 0, 50, 0.5f);
Console.WriteLine($"worm length after Reset(reachHeight 50, lengthFac 0.5): {worm.length}");

var hit = new SharedPhysics.CollisionResult { obj = player.realizedCreature };
foreach (var thrown in new PhysicalObject[] { new Spear(Thrown("Spear")), new Rock(Thrown("Rock")) })
{
    room.AddObject(thrown);
    if (thrown is Rock rock) rock.HitSomething(hit, false);
    else ((Spear)thrown).LodgeInCreature(hit, false);
    // What the hit spawned is appended after the player, so Last picks it.
    var left = room.abstractRoom.entities.OfType<AbstractCreature>().Last();
    Console.WriteLine($"{thrown.abstractPhysicalObject.type} hit: left a {left.creatureTemplate.name} at {left.pos}, destroyed {thrown.slatedForDeletetion}");
}
AbstractPhysicalObject Thrown(string type) => new(room.world, new(type), null, new WorldCoordinate(0, 4, 1), game.GetNewID());

var scavenger = (Scavenger)Add(CreatureTemplate.Type.Scavenger).realizedCreature;
var rifle = (JokeRifle)scavenger.grasps[0].grabbed;
Console.WriteLine($"scavenger realized holding a {rifle.abstractPhysicalObject.type} with {rifle.abstractRifle.ammoType} ammo");
scavenger.mainBodyChunk.pos = new Vector2(130, 50);
player.realizedCreature.mainBodyChunk.pos = new Vector2(30, 50);
scavenger.Update(false);
Console.WriteLine($"after Scavenger.Update: {rifle.abstractRifle.rounds} rounds, aimed {rifle.aimDir}");
scavenger.ReleaseGrasp(0);
Console.WriteLine($"holds the rifle after ReleaseGrasp: {scavenger.grasps[0]?.grabbed == rifle}");
rifle.Update(false);
Console.WriteLine($"after JokeRifle.Update: tile {rifle.abstractPhysicalObject.pos.Tile}, {rifle.abstractRifle.rounds} rounds");

rainWorld.OnModsDisabled(new[] { new ModManager.Mod { id = AprilFools.MOD_ID } });
Console.WriteLine($"JokeRifle registered after disabling this mod: {MoreSlugcatsEnums.AbstractObjectType.JokeRifle != null}");
