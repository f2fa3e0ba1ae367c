/*
 * Hooks game methods to add joke behaviours: the slugcat colour hook returns a rainbow colour for
 * every slugcat name, rocks that hit something become red lizards, spears that lodge in creatures
 * become snails, worm grass grows three times longer, and scavengers spawn holding a joke rifle
 * whose aim follows the players and are never made to let go. OnEnable hooks only mod init and mod
 * disable, and OnModsInit registers the MoreSlugcats object types when that DLC is off before
 * attaching every other hook. The static time and colour fields are advanced by the RainWorld
 * update hook and read by the slugcat colour hook, while the static apply flag carries a camera
 * move over to the next ripple-data update.
 */
using BepInEx;
using System;
using RWCustom;
using UnityEngine;
using MoreSlugcats;
using static WormGrass;

namespace Valrovio.AprilFools
{
    /// <summary>
    /// BepInEx loads this class as a plugin under the GUID, name and version constants below.
    /// </summary>
    [BepInPlugin(PLUGIN_GUID, PLUGIN_NAME, PLUGIN_VERSION)]
    public class AprilFools : BaseUnityPlugin
    {
        public const string PLUGIN_GUID = "belrera.aprilfools";
        public const string PLUGIN_NAME = "April Fools";
        public const string PLUGIN_VERSION = "1.0.0";

        /// <summary>
        /// Compared against the ids of mods being disabled to tell whether this mod itself is among
        /// them.
        /// </summary>
        public static string MOD_ID = "dalnotra-aprilfools";

        /// <summary>
        /// Only the two mod-lifecycle hooks are attached here; the game hooks are attached later,
        /// in OnModsInit, after the original init has run.
        /// </summary>
        public void OnEnable()
        {
            /// Hooks
            On.RainWorld.OnModsInit += On_RainWorld_OnModsInit;
            On.RainWorld.OnModsDisabled += On_RainWorld_OnModsDisabled;
        }

        private void On_RainWorld_OnModsDisabled(On.RainWorld.orig_OnModsDisabled orig, RainWorld self, ModManager.Mod[] newlyDisabledMods)
        {
            orig(self, newlyDisabledMods);
            bool getRidOfJR = false;
            bool getRidOfMoreSlugs = false;

            // Sets each flag if the matching mod id appears anywhere in the disabled list.
            for (int i = 0; i < newlyDisabledMods.Length; i++)
            {
                if (newlyDisabledMods[i].id == MoreSlugcats.MoreSlugcats.MOD_ID) getRidOfMoreSlugs = true;
                if (newlyDisabledMods[i].id == MOD_ID) getRidOfJR = true;
            }
            // The JokeRifle object type is registered by this mod only when MoreSlugcats is off,
            // so the values are unregistered only when this mod is disabled and MoreSlugcats is
            // neither enabled nor disabled with it.
            if (getRidOfJR && !getRidOfMoreSlugs && !ModManager.MSC) MoreSlugcatsEnums.AbstractObjectType.UnregisterValues();
        }

        private void On_RainWorld_OnModsInit(On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            orig(self);
            // Registering the MoreSlugcats object types when the DLC is off makes the JokeRifle
            // type usable by the realize and spawn hooks below.
            if (!ModManager.MSC)
            {
                MoreSlugcatsEnums.AbstractObjectType.RegisterValues();
            }

            On.RoomCamera.WarpMoveCameraActual += On_RoomCamera_WarpMoveCameraActual;
            On.RoomCamera.MoveCamera_Room_int += On_RoomCamera_MoveCamera;
            On.RoomCamera.UpdateRippleData += On_RoomCamera_UpdateRippleData;

            /// Rainbow Gradient
            On.PlayerGraphics.SlugcatColor += On_PlayerGraphics_SlugcatColor;
            On.RainWorld.Update += On_RainWorld_Update;
            On.PlayerGraphics.DrawSprites += On_PlayerGraphics_DrawSprites;

            On.Spear.LodgeInCreature_CollisionResult_bool += On_Spear_LodgeInCreature;
            On.Rock.HitSomething += On_Rock_HitSomething;

            On.AbstractCreature.RealizeInRoom += On_AbstractCreature_RealizeInRoom;
            On.AbstractPhysicalObject.Realize += On_AbstractPhysicalObject_Realize;

            /// Large DLL worms
            On.WormGrass.Worm.Reset += On_Worm_Reset;

            On.Scavenger.ReleaseGrasp += On_Scavenger_ReleaseGrasp;
            On.Creature.ReleaseGrasp += On_Creature_ReleaseGrasp;

            On.Scavenger.Update += On_Scavenger_Update;

            On.JokeRifle.Update += On_Rifle_Update;
            On.JokeRifle.ShouldUse += On_Rifle_ShouldUse;
        }

        /// <summary>
        /// Widens the rifle's use condition: besides the original answer, it is also true when the
        /// first grasp on the rifle belongs to a scavenger.
        /// </summary>
        private bool On_Rifle_ShouldUse(On.JokeRifle.orig_ShouldUse orig, JokeRifle self)
        {
            return orig(self) || (self.grabbedBy.Count > 0 && self.grabbedBy[0].grabber is Scavenger);
        }

        /// <summary>
        /// The original JokeRifle update is never called; instead this runs a fixed sequence of
        /// steps: DLC update, weather inertia, body chunk and connection updates, tile sync,
        /// pruning of stale grasps, room mismatch repair, stick recreation and appendage updates.
        /// </summary>
        private void On_Rifle_Update(On.JokeRifle.orig_Update orig, JokeRifle self, bool eu)
        {
            self.MoreSlugcatsUpdate(eu);
            self.WeatherInertia();
            for (int i = 0; i < self.bodyChunks.Length; i++)
            {
                self.bodyChunks[i].Update();
            }
            self.abstractPhysicalObject.pos.Tile = self.room.GetTilePosition(self.FirstChunk().pos);
            for (int j = 0; j < self.bodyChunkConnections.Length; j++)
            {
                self.bodyChunkConnections[j].Update();
            }
            if (self.grabbedBy.Count > 0)
            {
                // Walks backwards so RemoveAt does not shift the entries still to be checked; a
                // grasp is dropped when it is discontinued or its grabber no longer holds it in
                // that slot.
                for (int k = self.grabbedBy.Count - 1; k >= 0; k--)
                {
                    if (self.grabbedBy[k].discontinued || self.grabbedBy[k].grabber.grasps[self.grabbedBy[k].graspUsed] != self.grabbedBy[k])
                    {
                        self.grabbedBy.RemoveAt(k);
                    }
                }
            }
            // When the abstract room index disagrees with the room the object is actually in, a
            // warning is logged (only while the object has a world) and the abstract position is
            // corrected to the real room.
            if (self.room.abstractRoom.index != self.abstractPhysicalObject.pos.room)
            {
                if (self.abstractPhysicalObject.world != null)
                {
                    Custom.LogWarning(new string[]
                    {
                "ROOM MISMATCH FOR PHYSICAL OBJECT " + self.abstractPhysicalObject.type
                    });
                    if (self.abstractPhysicalObject is AbstractCreature)
                    {
                        Custom.LogWarning(new string[]
                        {
                    "critter name:",
                    (self.abstractPhysicalObject as AbstractCreature).creatureTemplate.name
                        });
                    }
                }
                self.abstractPhysicalObject.pos.room = self.room.abstractRoom.index;
            }
            if (!self.sticksRespawned)
            {
                self.RecreateSticksFromAbstract();
                self.sticksRespawned = true;
            }
            self.evenUpdate = eu;
            if (self.appendages != null)
            {
                for (int l = 0; l < self.appendages.Count; l++)
                {
                    self.appendages[l].Update();
                }
            }
        }

        /// <summary>
        /// Only a rifle held in grasp 0 is handled; its ammo is reset to 1000 on every scavenger
        /// update.
        /// </summary>
        private void On_Scavenger_Update(On.Scavenger.orig_Update orig, Scavenger self, bool eu)
        {
            JokeRifle rifle = self.grasps[0]?.grabbed as JokeRifle;

            rifle?.abstractRifle.setCurrentAmmo(1000);

            // Each player in the scavenger's room overwrites aimDir in turn, so with several
            // players there the last one in the list decides; this runs before the original update
            // so that update sees the new aim.
            if (rifle != null)
                foreach (var player in self.room.game.Players)
                    if (player.Room != self.room.abstractRoom)
                        continue;
                    else rifle.aimDir = self.mainBodyChunk.pos - player.realizedCreature.mainBodyChunk.pos;
            orig(self, eu);
        }

        /// <summary>
        /// Release requests are ignored for any creature whose top ancestor is a scavenger, so
        /// releases made through this method, such as those in the rock and spear hooks, leave a
        /// scavenger's grasps in place.
        /// </summary>
        private void On_Creature_ReleaseGrasp(On.Creature.orig_ReleaseGrasp orig, Creature self, int grasp)
        {
            if (self.abstractCreature.creatureTemplate.TopAncestor().type == CreatureTemplate.Type.Scavenger) return;
            orig(self, grasp);
        }

        /// <summary>
        /// Scavenger's own override is replaced by an empty body, so it never releases anything
        /// either.
        /// </summary>
        private void On_Scavenger_ReleaseGrasp(On.Scavenger.orig_ReleaseGrasp orig, Scavenger self, int grasp) { }

        private void On_Worm_Reset(On.WormGrass.Worm.orig_Reset orig, Worm self, WormGrassPatch patch, Vector2 newBasePos, float iFac, float reachHeight, float lengthFac)
        {
            // Only the length factor is changed; for example 0.5 becomes 1.5.
            orig(self, patch, newBasePos, iFac, reachHeight, lengthFac * 3);
        }

        private void On_AbstractPhysicalObject_Realize(On.AbstractPhysicalObject.orig_Realize orig, AbstractPhysicalObject self)
        {
            orig(self);
            // After the original realize, a JokeRifle abstract object gets a new JokeRifle as its
            // realized object, replacing whatever the original set.
            if (self.type == MoreSlugcatsEnums.AbstractObjectType.JokeRifle)
            {
                self.realizedObject = new JokeRifle(self, self.world);
            }
        }

        /// <summary>
        /// Performs a scavenger pickup: the grasp index must fall in the checked range, the two
        /// objects must share a ripple layer unless either is on both sides, and the target must
        /// not be slated for deletion or be a creature that refuses the grab.
        /// </summary>
        private bool ScavvyGrab(Scavenger self, PhysicalObject obj, int graspUsed, int chunkGrabbed, Creature.Grasp.Shareability shareability, float dominance, bool overrideEquallyDominant, bool pacifying)
        {
            if (self.grasps != null && graspUsed >= 0 && graspUsed <= self.grasps.Length)
            {
                if (obj.abstractPhysicalObject.rippleLayer != self.abstractCreature.rippleLayer && !obj.abstractPhysicalObject.rippleBothSides && !self.abstractCreature.rippleBothSides)
                {
                    return false;
                }
                if (obj.slatedForDeletetion || (obj is Creature && !(obj as Creature).CanBeGrabbed(self)))
                {
                    return false;
                }
                // Hand 0 is used for grasp 0 and hand 1 for any other grasp; it is placed on the
                // grabbed chunk and left dangling.
                if (self.graphicsModule != null)
                {
                    (self.graphicsModule as ScavengerGraphics).hands[graspUsed == 0 ? 0 : 1].pos = obj.bodyChunks[chunkGrabbed].pos;
                    (self.graphicsModule as ScavengerGraphics).hands[graspUsed == 0 ? 0 : 1].mode = Limb.Mode.Dangle;
                }
                self.room.PlaySound(SoundID.Slugcat_Pick_Up_Spear, self.mainBodyChunk);
                (self.abstractCreature.abstractAI as ScavengerAbstractAI).UpdateMissionAppropriateGear();
                // The result of the actual Grab call is returned only after the sound and gear
                // update have run.
                return self.Grab(obj, graspUsed, chunkGrabbed, shareability, dominance, overrideEquallyDominant, pacifying);
            }
            return false;
        }

        private void On_AbstractCreature_RealizeInRoom(On.AbstractCreature.orig_RealizeInRoom orig, AbstractCreature self)
        {
            orig(self);
            // Every realized scavenger gets a fresh rifle loaded with Bees ammo at its own
            // position.
            if (self.creatureTemplate.TopAncestor().type == CreatureTemplate.Type.Scavenger)
            {
                var rifle = new JokeRifle.AbstractRifle(self.Room.world, null, self.pos, self.world.game.GetNewID(), JokeRifle.AbstractRifle.AmmoType.Bees);
                // Setting the type to JokeRifle lets the realize hook above build a JokeRifle when
                // RealizeInRoom runs.
                rifle.type = MoreSlugcatsEnums.AbstractObjectType.JokeRifle;
                self.Room.entities.Add(rifle);
                rifle.RealizeInRoom();
                // The rifle goes into grasp 0 with dominance 100, the slot the scavenger update
                // hook reads.
                ScavvyGrab((Scavenger)self.realizedCreature, rifle.realizedObject, 0, 0, Creature.Grasp.Shareability.CanOnlyShareWithNonExclusive, 100f, true, true);
            }
        }

        private bool On_Rock_HitSomething(On.Rock.orig_HitSomething orig, Rock self, SharedPhysics.CollisionResult result, bool eu)
        {
            // A hit without an object, or across ripple layers when neither side is on both,
            // reports no hit and leaves the rock untouched.
            if (result.obj == null) return false;
            if (result.obj.abstractPhysicalObject.rippleLayer != self.abstractPhysicalObject.rippleLayer && !result.obj.abstractPhysicalObject.rippleBothSides && !self.abstractPhysicalObject.rippleBothSides) return false;
            // Iterates a copy so grabbedBy may change while grasps are released.
            foreach (Creature.Grasp grasp in self.grabbedBy.ToArray())
            {
                grasp.grabber.ReleaseGrasp(grasp.graspUsed);
            }
            self.Destroy();

            // The red lizard is placed at the rock's abstract position, and true is returned so
            // the hit counts as handled.
            var wawa = new AbstractCreature(self.room.world, StaticWorld.GetCreatureTemplate(CreatureTemplate.Type.RedLizard), null, self.abstractPhysicalObject.pos, self.room.game.GetNewID());
            self.room.abstractRoom.AddEntity(wawa);
            wawa.RealizeInRoom();
            return true;
        }

        /// <summary>
        /// The original lodge logic is never called: the spear is freed from its holders, destroyed
        /// and replaced by a snail at its abstract position.
        /// </summary>
        private void On_Spear_LodgeInCreature(On.Spear.orig_LodgeInCreature_CollisionResult_bool orig, Spear self, SharedPhysics.CollisionResult result, bool eu)
        {
            foreach (Creature.Grasp grasp in self.grabbedBy.ToArray())
            {
                grasp.grabber.ReleaseGrasp(grasp.graspUsed);
            }
            self.Destroy();

            var wawa = new AbstractCreature(self.room.world, StaticWorld.GetCreatureTemplate(CreatureTemplate.Type.Snail), null, self.abstractSpear.pos, self.room.game.GetNewID());
            self.room.abstractRoom.AddEntity(wawa);
            wawa.RealizeInRoom();
        }

        private void On_PlayerGraphics_DrawSprites(On.PlayerGraphics.orig_DrawSprites orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            // The palette is reapplied before every original draw, not only when the palette
            // changes.
            self.ApplyPalette(sLeaser, rCam, rCam.currentPalette);
            orig(self, sLeaser, rCam, timeStacker, camPos);
        }

        private void On_RainWorld_Update(On.RainWorld.orig_Update orig, RainWorld self)
        {
            orig(self);
            // Hue advances by 0.01 per update and wraps at 1, so the colour cycles every 100
            // updates; for example time 0.25 gives hue 0.25, a yellow-green at full saturation and
            // value.
            time += 0.01f;
            slugcatColor = Color.HSVToRGB(time % 1, 1, 1);
        }

        /// <summary>
        /// Ignores the slugcat name and the original, returning the shared rainbow colour for every
        /// slugcat.
        /// </summary>
        Color On_PlayerGraphics_SlugcatColor(On.PlayerGraphics.orig_SlugcatColor orig, SlugcatStats.Name i)
        {
            return slugcatColor;
        }

        private void On_RoomCamera_UpdateRippleData(On.RoomCamera.orig_UpdateRippleData orig, RoomCamera self, Room updateRoom, int camPos)
        {
            // Runs once after each camera move: the level graphic gets the default shader and is
            // removed from both Foreground and Background before being added back to Background,
            // so it ends up there exactly once.
            if (apply)
            {


                self.levelGraphic.shader = FShader.defaultShader;
                self.ReturnFContainer("Foreground").RemoveChild(self.levelGraphic);
                self.ReturnFContainer("Background").RemoveChild(self.levelGraphic);
                self.ReturnFContainer("Background").AddChild(self.levelGraphic);

                apply = false;
            }
            orig(self, updateRoom, camPos);
        }

        private void On_RoomCamera_MoveCamera(On.RoomCamera.orig_MoveCamera_Room_int orig, RoomCamera self, Room newRoom, int camPos)
        {
            // The flag is static, so a move on any camera makes the next ripple update on any
            // camera apply the change.
            apply = true;
            orig(self, newRoom, camPos);
        }

        private void On_RoomCamera_WarpMoveCameraActual(On.RoomCamera.orig_WarpMoveCameraActual orig, RoomCamera self, Room newRoom, int camPos)
        {
            // Unlike the flagged path, a warp applies the same shader and container change right
            // after the original warp returns.
            orig(self, newRoom, camPos);
            self.levelGraphic.shader = FShader.defaultShader;
            self.ReturnFContainer("Foreground").RemoveChild(self.levelGraphic);
            self.ReturnFContainer("Background").RemoveChild(self.levelGraphic);
            self.ReturnFContainer("Background").AddChild(self.levelGraphic);
        }

        public void OnDisable()
        {
        }

        /// <summary>
        /// Set by camera moves and cleared by the ripple-data hook once applied.
        /// </summary>
        private static bool apply = false;
        /// <summary>
        /// Red is shown until the first RainWorld update replaces it.
        /// </summary>
        private static Color slugcatColor = Color.red;
        private static float time = 0;
    }
}
