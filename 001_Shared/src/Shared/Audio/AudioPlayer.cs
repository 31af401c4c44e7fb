/*
 * Plays sound files from the app's file-system directory through a platform audio service. Each
 * time an instance is created, the constructor copies three embedded MP3 resources into
 * fileSystem.Path. It then picks the camera and rescan file names in order: the built-in defaults,
 * then non-empty settings values, then non-empty parameter values, so parameters take precedence.
 * Play(AudioPlayerSound) maps an enum value to one of those names, and Play(string) resolves any
 * name against the same directory.
 */
using Xamarin.Forms;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers;
using Shared.ServiceInterfaces;
using Shared.Setup;
using System.Xml.Serialization;

namespace Shared.Audio
{
    public class AudioPlayer
    {
        private Settings settings = null;
        private SettingsReader settingsReader = null;

        private IAudio audioService;
        private IFileSystem fileSystem;

        private string cameraFileName = "camera.mp3";
        private string rescanFileName = "double_beep.mp3";
        /// <summary>
        /// The alert name has no settings or parameter override.
        /// </summary>
        private string alertFileName = "alert_beep.mp3";

        public AudioPlayer(Settings settings, ParameterReader parameterReader)
        {
            this.settings = settings;
            this.settingsReader = new SettingsReader(settings);
            this.audioService = DependencyService.Get<IAudio>();
            this.fileSystem = DependencyService.Get<IFileSystem>();

            // These copies run on every construction, including each time a caller creates a
            // throwaway player just to play one sound.
            fileSystem.CopyResourceToFile("Shared.Resources.Audio.alert_beep.mp3", $"{fileSystem.Path}/alert_beep.mp3", true);
            fileSystem.CopyResourceToFile("Shared.Resources.Audio.camera.mp3", $"{fileSystem.Path}/camera.mp3", true);
            fileSystem.CopyResourceToFile("Shared.Resources.Audio.double_beep.mp3", $"{fileSystem.Path}/double_beep.mp3", true);

            string audio = settingsReader.CameraSound;
            if (!string.IsNullOrEmpty(audio))
            {
                cameraFileName = audio;
            }

            audio = settingsReader.RescanSound;
            if (!string.IsNullOrEmpty(audio))
            {
                rescanFileName = audio;
            }

            // When parameterReader is null, only the defaults and settings apply.
            if (parameterReader != null)
            {
                audio = parameterReader.CameraSound;
                if (!string.IsNullOrEmpty(audio))
                {
                    cameraFileName = audio;
                }

                audio = parameterReader.RescanSound;
                if (!string.IsNullOrEmpty(audio))
                {
                    rescanFileName = audio;
                }
            }
        }

        public void Play(AudioPlayerSound sound)
        {
            // A sound value not listed here plays nothing.
            switch (sound)
            {
                case AudioPlayerSound.Camera:
                    Play(cameraFileName);
                    break;
                case AudioPlayerSound.Rescan:
                    Play(rescanFileName);
                    break;
                case AudioPlayerSound.Alert:
                    Play(alertFileName);
                    break;
            }
        }

        public void Play(string file)
        {
            // file is a bare name joined to fileSystem.Path. Only the three copied resources are
            // placed there by this class, so any other name from settings, parameters or a caller
            // is only looked up in that directory.
            audioService.Play($"{fileSystem.Path}/{file}");
        }
    }
}
