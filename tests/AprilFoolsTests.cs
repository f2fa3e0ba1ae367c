using System;
using System.Linq;
using MoreSlugcats;
using UnityEngine;
using Xunit;

namespace Valrovio.AprilFools.Tests
{
    /// <summary>Each test loads the plug-in afresh, as a new process would, and plays in a room of its own.</summary>
    public class AprilFoolsTests
    {
        static readonly System.Reflection.FieldInfo[] Hooks = typeof(On.RainWorld).Assembly.GetTypes().Where(t => t.Namespace == "On").SelectMany(t => t.GetFields()).ToArray();
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets a fresh world whose first room,
        /// index 0, is this one.
        /// </summary>
        readonly Room room = new Room(new AbstractRoom(new World(new RainWorldGame())));

        public AprilFoolsTests() => Load(false);

        static void Load(bool msc)
        {
            // Cleared first: a subscription left from an earlier load would stay in the multicast
            // delegate and run twice.
            foreach (var hook in Hooks) hook.SetValue(null, null);
            // Reruns the static constructor to reset the plug-in's static state; AprilFools must
            // keep one, or TypeInitializer is null and every test fails here.
            typeof(AprilFools).TypeInitializer.Invoke(null, null);
            ModManager.MSC = msc;
            new AprilFools().OnEnable();
            new RainWorld().OnModsInit();
        }

        static Creature Spawn(Room room, CreatureTemplate.Type type)
        {
            // The room index makes pos resolve back to this room, so RealizeInRoom adds the
            // creature there and not to room 0.
            var creature = new AbstractCreature(room.world, StaticWorld.GetCreatureTemplate(type), null, new WorldCoordinate(room.abstractRoom.index, 1, 1), default);
            room.abstractRoom.AddEntity(creature);
            creature.RealizeInRoom();
            return creature.realizedCreature;
        }

        T Place<T>(Func<AbstractPhysicalObject, T> realize) where T : PhysicalObject
        {
            // The type is named after T's class, Rock or Spear; room 0 is this test's room, first
            // in its world.
            var obj = realize(new AbstractPhysicalObject(room.world, new AbstractPhysicalObject.AbstractObjectType(typeof(T).Name), null, new WorldCoordinate(0, 3, 4), default));
            room.AddObject(obj);
            return obj;
        }

        static void Hold(Creature holder, PhysicalObject obj) => holder.Grab(obj, 0, 0, Creature.Grasp.Shareability.CanOnlyShareWithNonExclusive, 1, false, false);
        static JokeRifle RifleOf(Creature creature) => (JokeRifle)creature.grasps[0].grabbed;
        static void Disable(params string[] ids) => new RainWorld().OnModsDisabled(ids.Select(id => new ModManager.Mod { id = id }).ToArray());

        [Fact]
        public void InitRegistersTheRifleTypeAndSubscribesEveryHook()
        {
            Assert.NotNull(MoreSlugcatsEnums.AbstractObjectType.JokeRifle);
            Assert.All(Hooks, hook => Assert.NotNull(hook.GetValue(null)));
        }

        [Fact]
        public void MoreSlugcatsKeepsItsValueAndOnlyThisModDisabledWithoutItUnregisters()
        {
            var registered = MoreSlugcatsEnums.AbstractObjectType.JokeRifle;
            // With MSC on, neither the reload nor any of the three disables may replace or clear
            // the type; Assert.Same catches a re-registration as well as a clear.
            Load(msc: true);
            Disable(AprilFools.MOD_ID);
            Disable(AprilFools.MOD_ID, MoreSlugcats.MoreSlugcats.MOD_ID);
            Disable("another");
            Assert.Same(registered, MoreSlugcatsEnums.AbstractObjectType.JokeRifle);
            Load(msc: false);
            Disable(AprilFools.MOD_ID);
            Assert.Null(MoreSlugcatsEnums.AbstractObjectType.JokeRifle);
        }

        [Fact]
        public void UpdatesTurnTheHueOfEverySlugcatAndItsSprites()
        {
            float hue = 0;
            // Three updates from the reset hue of 0 give 0.03, summed in the same float steps; % 1
            // wraps it after 100 updates.
            for (int i = 0; i < 3; i++, hue += 0.01f) new RainWorld().Update();
            var expected = Color.HSVToRGB(hue % 1, 1, 1);
            foreach (SlugcatStats.Name name in Enum.GetValues(typeof(SlugcatStats.Name))) Assert.Equal(expected, PlayerGraphics.SlugcatColor(name));
            var sLeaser = new RoomCamera.SpriteLeaser { sprites = new[] { new FSprite() } };
            // DrawSprites has an empty own body, so the sprite colour comes from the hook alone.
            new PlayerGraphics().DrawSprites(sLeaser, new RoomCamera(), 0, default);
            Assert.Equal(expected, sLeaser.sprites[0].color);
        }

        static bool Behind(RoomCamera camera) => camera.levelGraphic.shader == FShader.defaultShader
            && !camera.ReturnFContainer("Foreground").children.Any() && camera.ReturnFContainer("Background").children.SequenceEqual(new[] { camera.levelGraphic });

        [Fact]
        public void AMoveSendsTheLevelGraphicBehindOnTheNextRippleUpdateOnlyAndAWarpAtOnce()
        {
            var camera = new RoomCamera();
            camera.MoveCamera(room, 1);
            Assert.False(Behind(camera));
            camera.UpdateRippleData(room, 1);
            Assert.True(Behind(camera));
            // Put back by hand: the second ripple update must leave it, as only the first after a
            // move acts.
            camera.ReturnFContainer("Foreground").AddChild(camera.levelGraphic);
            camera.UpdateRippleData(room, 1);
            Assert.Contains(camera.levelGraphic, camera.ReturnFContainer("Foreground").children);

            camera = new RoomCamera();
            camera.WarpMoveCameraActual(room, 2);
            // A warp acts at once and still runs its own body, which sets room.
            Assert.True(Behind(camera) && camera.room == room);
        }

        [Fact]
        public void WormsGrowThreeTimesAsLong()
        {
            var worm = new WormGrass.Worm();
            // The own body gives 10 × 0.5 = 5; tripled, 15, compared to 4 decimal places.
            worm.Reset(new WormGrassPatch(), default, 0, 10, 0.5f);
            Assert.Equal(15, worm.length, 4);
        }

        [Theory, InlineData(CreatureTemplate.Type.Snail), InlineData(CreatureTemplate.Type.RedLizard)]
        public void ALodgedSpearTurnsIntoASnailAndARockThatHitsIntoARedLizard(CreatureTemplate.Type becomes)
        {
            var holder = Spawn(room, CreatureTemplate.Type.Slugcat);
            PhysicalObject thrown = becomes == CreatureTemplate.Type.Snail ? Place(o => new Spear(o)) : Place(o => new Rock(o));
            Hold(holder, thrown);
            // The holder is also the one hit, and its grasp on the thrown object must be gone
            // afterwards.
            var hit = new SharedPhysics.CollisionResult { obj = holder };
            if (thrown is Rock rock) Assert.True(rock.HitSomething(hit, false));
            else ((Spear)thrown).LodgeInCreature(hit, false);
            Assert.True(thrown.slatedForDeletetion);
            Assert.Null(holder.grasps[0]);
            var spawned = room.abstractRoom.entities.OfType<AbstractCreature>().Last();
            Assert.Equal((becomes, thrown.abstractPhysicalObject.pos), (spawned.creatureTemplate.type, spawned.pos));
            Assert.Contains(spawned.realizedCreature, room.physicalObjects);
        }

        [Fact]
        public void ARockHitsNoNothingAndNoOtherLayerUnlessOneSideIsOnBoth()
        {
            var target = new SharedPhysics.CollisionResult { obj = Spawn(room, CreatureTemplate.Type.Slugcat) };
            var rock = Place(o => new Rock(o));
            Assert.False(rock.HitSomething(default, false));
            target.obj.abstractPhysicalObject.rippleLayer = 1;
            // The target on layer 1 against the rock's 0: no hit, and the rock is not destroyed.
            Assert.False(rock.HitSomething(target, false) || rock.slatedForDeletetion);
            target.obj.abstractPhysicalObject.rippleBothSides = true;
            Assert.True(rock.HitSomething(target, false));
        }

        [Fact]
        public void AScavengerArrivesHoldingABeeRifleAndOthersGetNone()
        {
            var scavenger = Spawn(room, CreatureTemplate.Type.Scavenger);
            var rifle = RifleOf(scavenger);
            Assert.Equal(JokeRifle.AbstractRifle.AmmoType.Bees, rifle.abstractRifle.ammoType);
            Assert.Contains(rifle.abstractPhysicalObject, room.abstractRoom.entities);
            Assert.Same(scavenger, rifle.grabbedBy[0].grabber);
            Assert.Equal(Limb.Mode.Dangle, ((ScavengerGraphics)scavenger.graphicsModule).hands[0].mode);
            Assert.All(Spawn(room, CreatureTemplate.Type.Snail).grasps, Assert.Null);
        }

        [Fact]
        public void ScavengersNeverLetGoAndOthersDo()
        {
            var scavenger = Spawn(room, CreatureTemplate.Type.Scavenger);
            scavenger.ReleaseGrasp(0);
            Assert.IsType<JokeRifle>(scavenger.grasps[0].grabbed);
            var snail = Spawn(room, CreatureTemplate.Type.Snail);
            var rock = Place(o => new Rock(o));
            Hold(snail, rock);
            snail.ReleaseGrasp(0);
            Assert.Empty(rock.grabbedBy);
        }

        [Fact]
        public void EachScavengerUpdateRefillsAndAimsAtThePlayersInItsRoomOnly()
        {
            var scavenger = (Scavenger)Spawn(room, CreatureTemplate.Type.Scavenger);
            // The player at (30, 10) in this room gives aimDir (70, 30), the scavenger's position
            // minus the player's; the other room's player at (70, 10) would give (30, 30).
            scavenger.mainBodyChunk.pos = new Vector2(100, 40);
            foreach (var where in new[] { room, new Room(new AbstractRoom(room.world)) })
            {
                var player = Spawn(where, CreatureTemplate.Type.Slugcat);
                player.mainBodyChunk.pos = new Vector2(where == room ? 30 : 70, 10);
                room.game.Players.Add(player.abstractCreature);
            }
            scavenger.Update(false);
            Assert.Equal((1000, new Vector2(70, 30)), (RifleOf(scavenger).abstractRifle.rounds, RifleOf(scavenger).aimDir));
        }

        [Fact]
        public void TheRiflesUpdateKeepsItsRoundsDropsAStaleGraspAndCorrectsItsPlace()
        {
            var rifle = RifleOf(Spawn(room, CreatureTemplate.Type.Scavenger));
            rifle.abstractRifle.setCurrentAmmo(5);
            // In 20-pixel tiles (45, 65) is tile (2, 3), and room 7 is corrected to 0; rounds stay
            // 5 though the own body would spend one.
            rifle.FirstChunk().pos = new Vector2(45, 65);
            rifle.abstractPhysicalObject.pos.room = 7;
            rifle.grabbedBy[0].discontinued = true;
            rifle.Update(true);
            Assert.Equal((5, new WorldCoordinate(0, 2, 3)), (rifle.abstractRifle.rounds, rifle.abstractPhysicalObject.pos));
            Assert.Empty(rifle.grabbedBy);
        }

        [Fact]
        public void AnEmptyRifleIsStillUsedInAScavengersHandOnly()
        {
            var rifle = RifleOf(Spawn(room, CreatureTemplate.Type.Scavenger));
            Assert.True(rifle.ShouldUse());
            // Only grabbedBy is cleared; the scavenger's grasp still points at the rifle, so
            // grabbedBy alone decides.
            rifle.grabbedBy.Clear();
            Hold(Spawn(room, CreatureTemplate.Type.Snail), rifle);
            Assert.False(rifle.ShouldUse());
        }
    }
}
