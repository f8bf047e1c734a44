/*
 * Holds the user's list and window preferences and saves them as XML with XmlSerializer in
 * settings.xml under App.Instance.DataPath. Read gives defaults when loading fails, and Write
 * replaces the file. ReadPosition and WritePosition move MainForm's bounds to and from the
 * property that matches the current TrackerMode, so each mode keeps its own window place;
 * WritePosition then saves all settings.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using TtcCommon;

namespace Gui
{
    /// <summary>
    /// The user's choices, kept in settings.xml in App's data folder.
    /// </summary>
    public class UserSettings
    {
        public ReputationCategory DisplayFilter { get; set; } = ReputationCategory.Low | ReputationCategory.Medium |
            ReputationCategory.High | ReputationCategory.Reset | ReputationCategory.Unknown;
        public bool TrackerMode { get; set; }
        public bool AlwaysOnTop { get; set; }
        public double Opacity { get; set; } = 1;
        public bool ShowExe { get; set; }
        public AutoResearchOption AutoResearchOption1 { get; set; } = AutoResearchOption.Organization |
            AutoResearchOption.CityStateProvince | AutoResearchOption.Country;
        /// <summary>
        /// This property has only a getter, so XmlSerializer does not write it and it stays 24
        /// hours whatever the file holds.
        /// </summary>
        public TimeSpan ReputationUpdateInterval { get { return TimeSpan.FromHours(24); } }

        /// <summary>
        /// The main window's place and size in Control and in Monitor mode.
        /// </summary>
        public Rectangle ControlBounds { get; set; }
        public Rectangle MonitorBounds { get; set; }

        private static string FilePath
        {
            get { return Path.Combine(App.Instance.DataPath, "settings.xml"); }
        }

        public static UserSettings Read()
        {
            // FilePath is read inside the try, so any failure here gives a fresh object with the
            // defaults set by the initializers above: no App instance, a missing file or bad XML.
            try
            {
                using (var fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
                    return (UserSettings)new XmlSerializer(typeof(UserSettings)).Deserialize(fs);
            }
            catch
            {
                return new UserSettings();
            }
        }

        public void Write()
        {
            // FileMode.Create empties an existing file first. Errors reach the caller.
            using (var fs = new FileStream(FilePath, FileMode.Create))
                new XmlSerializer(typeof(UserSettings)).Serialize(fs, this);
        }

        public void ReadPosition()
        {
            // This finds the open form by its Name and gives null when no such form is open.
            var form = Application.OpenForms["MainForm"];
            var bounds = TrackerMode ? MonitorBounds : ControlBounds;
            // An empty rectangle means no place was saved for this mode, so the form keeps its
            // default start position.
            if (form != null && !bounds.IsEmpty)
            {
                // Manual makes the form open at the bounds set next.
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = bounds;
            }
        }

        public void WritePosition()
        {
            var form = Application.OpenForms["MainForm"];
            if (form == null)
                return;
            if (TrackerMode)
                MonitorBounds = form.Bounds;
            else
                ControlBounds = form.Bounds;
            // Write errors are swallowed, so saving the position never throws.
            try
            {
                Write();
            }
            catch
            {
            }
        }
    }
}
