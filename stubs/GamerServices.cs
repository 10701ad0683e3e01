// Stand-in for Microsoft.Xna.Framework.GamerServices, the Xbox 360 guide, sign-in and marketplace.
// It is a sign-in and billing service, so it is not rebuilt here: nobody is signed in, the game is
// always in trial (unpaid) unless a test's own call sets it, and the guide shows nothing.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        // Only a test's own call may set it; nothing in the game does.
        public static bool IsTrialMode { get; internal set; } = true;

        // There is no system guide here to cover the game.
        public static bool IsVisible { get { return false; } }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Guide: the Xbox marketplace is not here (" + player + ").");
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Console.WriteLine("Guide: the Xbox sign-in is not here.");
        }
    }

    public static class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    public class SignedInGamerCollection
    {
        // Nobody is signed in on any pad.
        public SignedInGamer this[PlayerIndex index] { get { return null; } }
    }

    public class SignedInGamer
    {
        public bool IsSignedInToLive { get { return false; } }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get { return false; } }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }
}
