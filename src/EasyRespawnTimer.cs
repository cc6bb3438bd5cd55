/*
 * Shows spectators a live hint with the time to the next respawn wave, each faction's tickets with
 * a bar, and the leading faction. A role change schedules a check two seconds later that starts
 * the RefreshTimer coroutine. The coroutine redraws the hint every half second while the player is
 * a spectator, and stops when they take another role, the round ends or the server is in the
 * lobby. ShowSpawnText, CalculateBoxes and CalculateLeadingFaction each build one part of the hint
 * from Respawn state and Config values.
 */
using Exiled.API.Features;
using MEC;
using System.Collections.Generic;
using System;
using Exiled.Events.EventArgs.Player;
using Exiled.API.Enums;
using PlayerRoles;

namespace EasyRespawnTimer
{
    public class EasyRespawnTimer : Plugin<Config>
    {
        public override PluginPriority Priority { get; } = PluginPriority.Last;

        public override void OnEnabled()
        {
            Log.Info($"EasyRespawnTimer plugin up and running! | Version " + Config.Version);
            // OnDisabled removes this same handler, so a disable and re-enable does not attach it
            // twice.
            Exiled.Events.Handlers.Player.ChangingRole += OnRoleChange;
        }

        public override void OnDisabled()
        {
            Log.Info($"EasyRespawnTimer plugin shuts down! | Version " + Config.Version);
            Exiled.Events.Handlers.Player.ChangingRole -= OnRoleChange;
        }

        public void OnRoleChange(ChangingRoleEventArgs ev)
        {
            // The delay lets the role change take effect before the player's current role is read.
            // Both branches start a coroutine, which itself decides whether to draw or clear the
            // hint.
            Timing.CallDelayed(2f, () => 
            {
                if(ev.Player.Role.Type != RoleTypeId.Spectator)
                {
                    Timing.RunCoroutine(RefreshTimer(ev));
                    Log.Info($"The time display has been successfully removed from the player: " + ev.Player.DisplayNickname);
                }
                else if(ev.Player.Role.Type == RoleTypeId.Spectator)
                {
                    Timing.RunCoroutine(RefreshTimer(ev));
                    Log.Info($"Time display has been successfully added for the player: " + ev.Player.DisplayNickname);
                } 
            });
        }

        /// <summary>
        /// Appends the icon for i from 1 up to but not including Tickets. RefreshTimer passes
        /// ceil(tickets/10)+1, so 45 tickets gives 6 and five icons, and 0 tickets gives 1 and an
        /// empty bar.
        /// </summary>
        public string CalculateBoxes(double Tickets)
        {
            string Boxes = "";
            for (int i = 1; i < Tickets; i++)
            {
                Boxes += Config.BarIcon;
                Timing.WaitForSeconds(0.5f);
            }
            return Boxes;
        }
        /// <summary>
        /// Takes already rounded ticket values. The larger side's name is returned in its colour,
        /// and a tie returns both coloured names joined by a slash.
        /// </summary>
        public string CalculateLeadingFaction(double MTFTickets, double CITickets)
        {
            string Faction = "";
            if(MTFTickets > CITickets)
            {
                Faction = $"<color=" + Config.MTFColor + ">" + Config.MTFDisplayName + "</color>";
            }
            else if(CITickets > MTFTickets) {
                Faction = $"<color=" + Config.CIColor + ">" + Config.CIDisplayName + "</color>";
            }else if(MTFTickets == CITickets)
            {
                Faction = $"<color=" + Config.MTFColor + ">" + Config.MTFDisplayName + "</color>" + "/" + $"<color=" + Config.CIColor + ">" + Config.CIDisplayName + "</color>";
            }
            
            return Faction;
        }
        /// <summary>
        /// While a wave is spawning, the caption and colour follow the faction with more tickets.
        /// Only a tie falls back to NextTeam, which is compared against enum names as strings; a
        /// tie with any other name returns an empty string. Otherwise the time is shown in white
        /// with no caption.
        /// </summary>
        public string ShowSpawnText(string NextTeam)
        {
            string SpawnText = "";
            if(Respawn.IsSpawning)
            {
                if(Respawn.NtfTickets > Respawn.ChaosTickets)
                {
                    // {0:00} pads each part to two digits, so 1 minute 5 seconds shows as 01:05.
                    // The closing color tag is part of the seconds format string.
                    SpawnText = $"<size=90%><color="+ Config.MTFColor + "><b>" + Config.MTFSpawnDescription + "</size></color></b>\n" + $"<color=" + Config.MTFColor + ">" + string.Format("{0:00}", Respawn.TimeUntilSpawnWave.Minutes) + ":" + string.Format("{0:00}" + $"</color>", Respawn.TimeUntilSpawnWave.Seconds);
                }
                else if(Respawn.ChaosTickets > Respawn.NtfTickets)
                {
                    SpawnText = $"<size=90%><color=" + Config.CIColor + "><b>" + Config.CISpawnDescription + "</size></color></b>\n" + $"<color=" + Config.CIColor + ">" + string.Format("{0:00}", Respawn.TimeUntilSpawnWave.Minutes) + ":" + string.Format("{0:00}" + $"</color>", Respawn.TimeUntilSpawnWave.Seconds);
                }
                else if(NextTeam == "NineTailedFox")
                {
                    SpawnText = $"<size=90%><color=" + Config.MTFColor + "><b>" + Config.MTFSpawnDescription + "</size></color></b>\n" + $"<color=" + Config.MTFColor + ">" + string.Format("{0:00}", Respawn.TimeUntilSpawnWave.Minutes) + ":" + string.Format("{0:00}" + $"</color>", Respawn.TimeUntilSpawnWave.Seconds);

                }else if(NextTeam == "ChaosInsurgency")
                {
                    SpawnText = $"<size=90%><color=" + Config.CIColor + "><b>" + Config.CISpawnDescription + "</size></color></b>\n" + $"<color=" + Config.CIColor + ">" + string.Format("{0:00}", Respawn.TimeUntilSpawnWave.Minutes) + ":" + string.Format("{0:00}" + $"</color>", Respawn.TimeUntilSpawnWave.Seconds);
                }
            }
            else
            {
                if(!Respawn.IsSpawning)
                {
                    SpawnText = "\n" + $"<color=white>" + string.Format("{0:00}", Respawn.TimeUntilSpawnWave.Minutes) + ":" + string.Format("{0:00}" + $"</color>", Respawn.TimeUntilSpawnWave.Seconds);
                }
            }
            return SpawnText;
        }
        /// <summary>
        /// Each started call runs its own loop and reads the live role through the player held in
        /// its event args.
        /// </summary>
        public IEnumerator<float> RefreshTimer(ChangingRoleEventArgs ev)
        {
            while(true)
            {
                if(Round.IsLobby)
                {
                    break;
                }
                else
                {
                    if(ev.Player.Role.Type != RoleTypeId.Spectator)
                    {
                        // An empty hint with zero duration replaces the timer for a player who is
                        // no longer spectating.
                        ev.Player.ShowHint("", 0f);
                        break;
                    }
                    else if(ev.Player.Role.Type == RoleTypeId.Spectator)
                    {
                        // The leading blank lines push the hint down the screen. It lasts 5
                        // seconds but is redrawn every 0.5 seconds, so it stays up until the loop
                        // stops and then expires on its own.
                        ev.Player.ShowHint($"\n\n\n\n\n\n\n\n\n\n\n\n\n\n<size=130%><color=white><b>"+ ShowSpawnText(Respawn.NextKnownTeam.ToString()) + "</b></color></size>" 
                            + "\n" 
                            + $"<size=100%><color="+ Config.MTFColor + "><b>" + Config.MTFIcon + "  |  " + (Math.Round(Respawn.NtfTickets).ToString()) + $"%  </b></color></size> <size=100%><color=" + Config.MTFColor + "><b>" + CalculateBoxes(Math.Ceiling(Respawn.NtfTickets / 10) + 1) + $"</b></color></size>" + $"<size=100%><color=" + Config.CIColor + "><b>" + CalculateBoxes(Math.Ceiling(Respawn.ChaosTickets / 10) + 1) + "</b></color></size>" + $" <size=100%><color=" + Config.CIColor + "><b>  " + (Math.Round(Respawn.ChaosTickets).ToString()) + $"%  |  " + Config.CIIcon + $"</b></color></size>" 
                            + "\n" 
                            + $"<size=100%><color=white><b>" + CalculateLeadingFaction(Math.Round(Respawn.NtfTickets), Math.Round(Respawn.ChaosTickets)) + "</b></color></size>",5f);
                    }
                    // This check runs after drawing, so the last hint shown is left to expire.
                    if(Round.IsEnded)
                    {
                        Log.Warn($"The round is over, I am removing the time display for the player: " + ev.Player.DisplayNickname);
                        break;
                    }
                }
                // This wait sets the refresh rate of the hint.
                yield return Timing.WaitForSeconds(0.5f);
               
            }
        }
    }

}
