// Stand-in for the server framework (Exiled), its coroutine library (MEC) and the game's types:
// only the members the plugin calls, plus what a host needs to drive them. A real server build
// uses the framework's own assemblies instead.
using System;
using System.Collections.Generic;
using Exiled.API.Enums;
using Exiled.API.Interfaces;
using MEC;
using PlayerRoles;

namespace Exiled.API.Interfaces
{
    public interface IConfig
    {
        bool IsEnabled { get; set; }
        bool Debug { get; set; }
    }
}

namespace Exiled.API.Enums
{
    public enum PluginPriority
    {
        Medium,
        Last,
    }
}

namespace Exiled.API.Features
{
    public abstract class Plugin<TConfig> where TConfig : IConfig, new()
    {
        public TConfig Config { get; set; } = new TConfig();

        public virtual PluginPriority Priority { get; } = PluginPriority.Medium;

        public virtual void OnEnabled()
        {
        }

        public virtual void OnDisabled()
        {
        }
    }

    public static class Log
    {
        public static void Info(string message)
        {
            Console.WriteLine("[INFO] " + message);
        }

        public static void Warn(string message)
        {
            Console.WriteLine("[WARN] " + message);
        }
    }

    public class Role
    {
        public RoleTypeId Type { get; set; }
    }

    public class Player
    {
        private string hint = "";
        private float hintEnd;

        public Player(string name)
        {
            DisplayNickname = name;
        }

        public string DisplayNickname { get; }

        public Role Role { get; } = new Role();

        /// <summary>
        /// The hint the player sees now: the last one shown, until its duration runs out.
        /// </summary>
        public string Hint => Timing.Now < hintEnd ? hint : "";

        public void ShowHint(string message, float duration)
        {
            hint = message;
            hintEnd = Timing.Now + duration;
        }
    }

    public static class Round
    {
        public static bool IsLobby { get; set; }
        public static bool IsEnded { get; set; }
    }

    public enum SpawnableTeamType
    {
        None,
        NineTailedFox,
        ChaosInsurgency,
    }

    public static class Respawn
    {
        public static bool IsSpawning { get; set; }
        public static float NtfTickets { get; set; }
        public static float ChaosTickets { get; set; }
        public static SpawnableTeamType NextKnownTeam { get; set; }

        /// <summary>
        /// The clock time of the next wave.
        /// </summary>
        public static float NextWaveTime { get; set; }

        public static TimeSpan TimeUntilSpawnWave => TimeSpan.FromSeconds(Math.Max(0, NextWaveTime - Timing.Now));
    }
}

namespace Exiled.Events.EventArgs.Player
{
    public class ChangingRoleEventArgs
    {
        public ChangingRoleEventArgs(global::Exiled.API.Features.Player player)
        {
            Player = player;
        }

        public global::Exiled.API.Features.Player Player { get; }
    }
}

namespace Exiled.Events.Handlers
{
    public static class Player
    {
        public static event Action<EventArgs.Player.ChangingRoleEventArgs> ChangingRole;

        public static void OnChangingRole(EventArgs.Player.ChangingRoleEventArgs ev)
        {
            ChangingRole?.Invoke(ev);
        }
    }
}

namespace MEC
{
    /// <summary>
    /// A clock that only the host moves. A coroutine yields the clock time at which it goes on.
    /// </summary>
    public static class Timing
    {
        private static readonly List<KeyValuePair<float, Action>> Pending = new List<KeyValuePair<float, Action>>();

        public static float Now { get; private set; }

        public static float WaitForSeconds(float seconds)
        {
            return Now + seconds;
        }

        public static void CallDelayed(float delay, Action action)
        {
            Pending.Add(new KeyValuePair<float, Action>(Now + delay, action));
        }

        public static void RunCoroutine(IEnumerator<float> coroutine)
        {
            if (coroutine.MoveNext())
            {
                Pending.Add(new KeyValuePair<float, Action>(coroutine.Current, () => RunCoroutine(coroutine)));
            }
        }

        /// <summary>
        /// Moves the clock on, running in time order whatever falls due, including what is
        /// scheduled meanwhile.
        /// </summary>
        public static void Advance(float seconds)
        {
            float end = Now + seconds;
            while (true)
            {
                int next = -1;
                for (int i = 0; i < Pending.Count; i++)
                {
                    if (Pending[i].Key <= end && (next < 0 || Pending[i].Key < Pending[next].Key))
                    {
                        next = i;
                    }
                }
                if (next < 0)
                {
                    break;
                }
                Action action = Pending[next].Value;
                Now = Pending[next].Key;
                Pending.RemoveAt(next);
                action();
            }
            Now = end;
        }
    }
}

namespace PlayerRoles
{
    public enum RoleTypeId
    {
        None,
        ClassD,
        Scientist,
        Spectator,
    }
}
