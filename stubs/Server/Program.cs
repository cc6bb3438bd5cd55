// Stand-in game server: does the host's part for the plugin and no more. It reads the plugin's
// config file, enables the plugin, then plays commands from standard input on the stand-in
// framework (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Exiled.API.Features;
using Exiled.Events.EventArgs.Player;
using MEC;
using PlayerRoles;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

// The config file path is the only argument; without it the plugin keeps its default config.
var plugin = new EasyRespawnTimer.EasyRespawnTimer();
if (args.Length > 0)
{
    // Keys are matched in underscored form, such as m_t_f_color and c_i_icon.
    plugin.Config = new DeserializerBuilder().WithNamingConvention(UnderscoredNamingConvention.Instance).Build()
        .Deserialize<EasyRespawnTimer.Config>(File.ReadAllText(args[0]));
}
if (plugin.Config.IsEnabled)
{
    plugin.OnEnabled();
}
else
{
    Console.WriteLine("The plugin is disabled.");
}
Round.IsLobby = true;
Round.IsEnded = false;
var players = new Dictionary<string, Player>();
string line;
while ((line = Console.ReadLine()) != null)
{
    // A blank line leaves words empty, so words[0] throws IndexOutOfRangeException and is reported
    // as a bad value.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        switch (words[0])
        {
            // A round word other than start, end or lobby falls through to the unknown-command
            // branch.
            case "round" when words[1] == "start" || words[1] == "end" || words[1] == "lobby":
                Round.IsLobby = words[1] == "lobby";
                Round.IsEnded = words[1] == "end";
                break;
            case "role":
                RoleTypeId role = Enum.Parse<RoleTypeId>(words[2], true);
                if (!players.TryGetValue(words[1], out Player player))
                {
                    players[words[1]] = player = new Player(words[1]);
                }
                // The event fires before the role is set, so handlers see the player's old role,
                // as with the framework's changing event.
                Exiled.Events.Handlers.Player.OnChangingRole(new ChangingRoleEventArgs(player));
                player.Role.Type = role;
                break;
            case "respawn":
                Respawn.NtfTickets = float.Parse(words[1], CultureInfo.InvariantCulture);
                Respawn.ChaosTickets = float.Parse(words[2], CultureInfo.InvariantCulture);
                // The third number is seconds from now, not a clock time.
                Respawn.NextWaveTime = Timing.Now + float.Parse(words[3], CultureInfo.InvariantCulture);
                // Any fifth word marks a wave as spawning and must name a SpawnableTeamType.
                Respawn.IsSpawning = words.Length > 4;
                Respawn.NextKnownTeam = Respawn.IsSpawning ? Enum.Parse<SpawnableTeamType>(words[4]) : SpawnableTeamType.None;
                break;
            case "wait":
                Timing.Advance(float.Parse(words[1], CultureInfo.InvariantCulture));
                foreach (Player each in players.Values)
                {
                    Console.WriteLine(each.DisplayNickname + " (" + each.Role.Type + "): " + each.Hint);
                }
                break;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
    }
    catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
    {
        Console.WriteLine("Bad value in: " + line);
    }
}
// Matches the check before OnEnabled, so a disabled plugin is never disabled.
if (plugin.Config.IsEnabled)
{
    plugin.OnDisabled();
}
