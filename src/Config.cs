/*
 * Holds the server-editable settings that the timer hint reads: an enable switch, a debug flag and
 * a version label, plus per-faction colours, display names, spawn captions and icons, and the bar
 * glyph. Exiled loads it as the plugin's configuration through the IConfig interface.
 */
using Exiled.API.Interfaces;
using System.ComponentModel;

namespace EasyRespawnTimer
{
    public class Config : IConfig
    {
        [Description("Whether or not the plugin is enabled.")]
        public bool IsEnabled { get; set; } = true;
        [Description("By setting the value to true you enable debug mode")]
        public bool Debug { get; set; } = false;
        [Description("Current version of the plugin (only used for debugging).")]
        public string Version { get; set; } = "1.0.0";

        /// <summary>
        /// Both colours are inserted unchanged into rich-text color tags, so they must be values
        /// the client's tag parser accepts, such as the hex form of the defaults.
        /// </summary>
        [Description("Set the colour you wish, it will be displayed when the wave is spawned. HEX - (Pick form here: https://g.co/kgs/MVh8TLg)")]
        public string MTFColor { get; set; } = "#317ef7";
        public string CIColor { get; set; } = "#127a00";

        [Description("Change the name of the MTF and CI that is displayed under the timer.")]
        public string MTFDisplayName { get; set; } = "Mobile Task Force";
        public string CIDisplayName { get; set; } = "Chaos Insurgency";

        [Description("What you write below will be displayed during the spawn.")]
        public string MTFSpawnDescription { get; set; } = "The helicopter lands in:";
        public string CISpawnDescription { get; set; } = "Road to the facility will take:";
        [Description("You can choose whatever you want from this website: https://piliapp.com/symbol/!")]
        public string BarIcon { get; set; } = "▅";

        [Description("You can choose whatever you want from this website: https://getemoji.com!")]
        public string MTFIcon { get; set; } = "🚁";
        public string CIIcon { get; set; } = "🚗";
    }
}
