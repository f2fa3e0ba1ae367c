// Stand-in for the generated hook assembly: for each hooked method, orig_Y is its own body and the field Y
// holds what is subscribed with +=; the stand-in method runs that, handing it orig, or its own body alone.
using System;
using UnityEngine;

namespace On
{
    /// <summary>
    /// Plain static fields stand in for HookGen's events. A second += makes a multicast delegate
    /// whose subscribers each get the own body as orig, and a Func returns only the last result,
    /// where HookGen chains each hook into the next.
    /// </summary>
    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void orig_OnModsDisabled(global::RainWorld self, ModManager.Mod[] newlyDisabledMods);
        public delegate void orig_Update(global::RainWorld self);
        public static Action<orig_OnModsInit, global::RainWorld> OnModsInit;
        public static Action<orig_OnModsDisabled, global::RainWorld, ModManager.Mod[]> OnModsDisabled;
        public static Action<orig_Update, global::RainWorld> Update;
    }

    public static class RoomCamera
    {
        public delegate void orig_WarpMoveCameraActual(global::RoomCamera self, Room newRoom, int camPos);
        public delegate void orig_MoveCamera_Room_int(global::RoomCamera self, Room newRoom, int camPos);
        public delegate void orig_UpdateRippleData(global::RoomCamera self, Room updateRoom, int camPos);
        public static Action<orig_WarpMoveCameraActual, global::RoomCamera, Room, int> WarpMoveCameraActual;
        public static Action<orig_MoveCamera_Room_int, global::RoomCamera, Room, int> MoveCamera_Room_int;
        public static Action<orig_UpdateRippleData, global::RoomCamera, Room, int> UpdateRippleData;
    }

    public static class PlayerGraphics
    {
        public delegate Color orig_SlugcatColor(SlugcatStats.Name i);
        public delegate void orig_DrawSprites(global::PlayerGraphics self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, Vector2 camPos);
        public static Func<orig_SlugcatColor, SlugcatStats.Name, Color> SlugcatColor;
        public static Action<orig_DrawSprites, global::PlayerGraphics, global::RoomCamera.SpriteLeaser, global::RoomCamera, float, Vector2> DrawSprites;
    }

    public static class Spear
    {
        public delegate void orig_LodgeInCreature_CollisionResult_bool(global::Spear self, SharedPhysics.CollisionResult result, bool eu);
        public static Action<orig_LodgeInCreature_CollisionResult_bool, global::Spear, SharedPhysics.CollisionResult, bool> LodgeInCreature_CollisionResult_bool;
    }

    public static class Rock
    {
        public delegate bool orig_HitSomething(global::Rock self, SharedPhysics.CollisionResult result, bool eu);
        public static Func<orig_HitSomething, global::Rock, SharedPhysics.CollisionResult, bool, bool> HitSomething;
    }

    public static class AbstractCreature
    {
        public delegate void orig_RealizeInRoom(global::AbstractCreature self);
        public static Action<orig_RealizeInRoom, global::AbstractCreature> RealizeInRoom;
    }

    public static class AbstractPhysicalObject
    {
        public delegate void orig_Realize(global::AbstractPhysicalObject self);
        public static Action<orig_Realize, global::AbstractPhysicalObject> Realize;
    }

    public static class WormGrass
    {
        public static class Worm
        {
            public delegate void orig_Reset(global::WormGrass.Worm self, WormGrassPatch patch, Vector2 newBasePos, float iFac, float reachHeight, float lengthFac);
            public static Action<orig_Reset, global::WormGrass.Worm, WormGrassPatch, Vector2, float, float, float> Reset;
        }
    }

    public static class Scavenger
    {
        public delegate void orig_ReleaseGrasp(global::Scavenger self, int grasp);
        public delegate void orig_Update(global::Scavenger self, bool eu);
        public static Action<orig_ReleaseGrasp, global::Scavenger, int> ReleaseGrasp;
        public static Action<orig_Update, global::Scavenger, bool> Update;
    }

    public static class Creature
    {
        public delegate void orig_ReleaseGrasp(global::Creature self, int grasp);
        public static Action<orig_ReleaseGrasp, global::Creature, int> ReleaseGrasp;
    }

    public static class JokeRifle
    {
        public delegate void orig_Update(MoreSlugcats.JokeRifle self, bool eu);
        public delegate bool orig_ShouldUse(MoreSlugcats.JokeRifle self);
        public static Action<orig_Update, MoreSlugcats.JokeRifle, bool> Update;
        public static Func<orig_ShouldUse, MoreSlugcats.JokeRifle, bool> ShouldUse;
    }
}
