using System;
using System.IO;
using System.Reflection;
using Exiled.API.Features;
using Exiled.Events.EventArgs.Player;
using MEC;
using PlayerRoles;
using Xunit;

namespace EasyRespawnTimer.Tests
{
    /// <summary>
    /// One class, since the stand-ins hold static state: its tests run one after another.
    /// </summary>
    public class EasyRespawnTimerTests : IDisposable
    {
        private const string MtfText = "<size=90%><color=#317ef7><b>The helicopter lands in:</size></color></b>\n<color=#317ef7>01:05</color>";
        private const string CiText = "<size=90%><color=#127a00><b>Road to the facility will take:</size></color></b>\n<color=#127a00>01:05</color>";

        private readonly EasyRespawnTimer plugin = new EasyRespawnTimer();

        /// <summary>
        /// Timing.Now never goes back and keeps growing across tests, so every test takes its times
        /// from it. The next wave is set 125 seconds ahead, and two seconds after a role change the
        /// display reads 123 seconds as 02:03.
        /// </summary>
        public EasyRespawnTimerTests()
        {
            // Loops left by an earlier test end in the lobby.
            Round.IsLobby = true;
            Timing.Advance(3);
            Round.IsLobby = false;
            Round.IsEnded = false;
            Respawn.IsSpawning = false;
            Respawn.NtfTickets = 55.4f;
            Respawn.ChaosTickets = 44.6f;
            Respawn.NextWaveTime = Timing.Now + 125;
        }

        public void Dispose()
        {
            plugin.OnDisabled();
        }

        private static Player ChangeRole(Player player, RoleTypeId role)
        {
            Exiled.Events.Handlers.Player.OnChangingRole(new ChangingRoleEventArgs(player));
            player.Role.Type = role;
            return player;
        }

        [Fact]
        public void SpectatorSeesRespawnDisplayUntilLastFrameAtRoundEnd()
        {
            plugin.OnEnabled();
            Player player = ChangeRole(new Player("Alice"), RoleTypeId.Spectator);
            // The hint is still empty 1.5 seconds after turning spectator and shows by 2 seconds;
            // tickets of 55.4 and 44.6 read as 55% and 45%.
            Timing.Advance(1.5f);
            Assert.Equal("", player.Hint);
            Timing.Advance(0.5f);
            Assert.Contains("<color=white>02:03</color>", player.Hint);
            Assert.Contains("🚁  |  55%", player.Hint);
            Assert.Contains("<color=#317ef7><b>▅▅▅▅▅▅</b>", player.Hint);
            Assert.Contains("<color=#127a00><b>▅▅▅▅▅</b>", player.Hint);
            Assert.Contains("45%  |  🚗", player.Hint);
            Assert.EndsWith("<color=#317ef7>Mobile Task Force</color></b></color></size>", player.Hint);
            Timing.Advance(1);
            Assert.Contains("<color=white>02:02</color>", player.Hint);

            // After the round ends the display takes one more frame, showing 30%, and then stops
            // updating. The later change to 20 never shows, and that last hint lapses within the
            // next 4 seconds.
            Round.IsEnded = true;
            Respawn.NtfTickets = 30;
            Timing.Advance(0.5f);
            Assert.Contains("|  30%", player.Hint);
            Respawn.NtfTickets = 20;
            Timing.Advance(1);
            Assert.Contains("|  30%", player.Hint);
            Timing.Advance(4);
            Assert.Equal("", player.Hint);
        }

        [Fact]
        public void LeavingSpectatorClearsHint()
        {
            plugin.OnEnabled();
            Player player = ChangeRole(new Player("Bob"), RoleTypeId.Spectator);
            Timing.Advance(2);
            Assert.NotEqual("", player.Hint);
            ChangeRole(player, RoleTypeId.ClassD);
            Timing.Advance(2);
            Assert.Equal("", player.Hint);
        }

        [Fact]
        public void DisabledPluginShowsNoHint()
        {
            plugin.OnEnabled();
            plugin.OnDisabled();
            Player player = ChangeRole(new Player("Carol"), RoleTypeId.Spectator);
            Timing.Advance(3);
            Assert.Equal("", player.Hint);
        }

        [Fact]
        public void ConfigFileReachesDisplayThroughServer()
        {
            string file = Path.GetTempFileName();
            // Keys follow the underscored naming convention the server deserializes with. Values
            // that start with # are quoted, since YAML reads an unquoted # as a comment.
            File.WriteAllText(file, "m_t_f_color: '#0000ff'\nm_t_f_display_name: Blue\nm_t_f_spawn_description: Heli\nm_t_f_icon: H\nc_i_color: red\nc_i_icon: C\nbar_icon: '#'\n");
            var output = new StringWriter();
            Console.SetIn(new StringReader("round start\nrespawn 20 10 65 NineTailedFox\nrole Dave Spectator\nwait 2\n"));
            Console.SetOut(output);
            // Runs the server's top-level statements with the temporary file as their only
            // argument; the call returns once the StringReader runs out of lines.
            Assembly.Load("Server").EntryPoint.Invoke(null, new object[] { new[] { file } });
            // 01:03 is the 65 seconds given by the respawn command less the 2 seconds waited.
            Assert.Contains("<color=#0000ff><b>Heli</size></color></b>\n<color=#0000ff>01:03</color>", output.ToString());
            Assert.Contains("<color=#0000ff><b>H  |  20%  </b></color></size> <size=100%><color=#0000ff><b>##</b></color></size><size=100%><color=red><b>#</b></color></size> <size=100%><color=red><b>  10%  |  C</b>", output.ToString());
            Assert.Contains("<color=#0000ff>Blue</color>", output.ToString());
        }

        [Theory]
        [InlineData(true, 60, 40, "ChaosInsurgency", MtfText)]
        [InlineData(true, 40, 60, "NineTailedFox", CiText)]
        [InlineData(true, 50, 50, "NineTailedFox", MtfText)]
        [InlineData(true, 50, 50, "ChaosInsurgency", CiText)]
        [InlineData(false, 60, 40, "NineTailedFox", "\n<color=white>01:05</color>")]
        public void SpawnTextFollowsTicketsThenNextTeam(bool spawning, float ntfTickets, float chaosTickets, string nextTeam, string expected)
        {
            // With spawning on, the larger ticket count picks the text and the next team only
            // breaks a tie; with spawning off, only the white timer comes back.
            Respawn.IsSpawning = spawning;
            Respawn.NtfTickets = ntfTickets;
            Respawn.ChaosTickets = chaosTickets;
            Respawn.NextWaveTime = Timing.Now + 65;
            Assert.Equal(expected, plugin.ShowSpawnText(nextTeam));
        }

        [Fact]
        public void TieNamesBothSidesAndBarsCountIcons()
        {
            Assert.Equal("<color=#317ef7>Mobile Task Force</color>/<color=#127a00>Chaos Insurgency</color>", plugin.CalculateLeadingFaction(50, 50));
            Assert.Equal("▅▅▅▅▅", plugin.CalculateBoxes(6));
            Assert.Equal("", plugin.CalculateBoxes(1));
        }
    }
}
