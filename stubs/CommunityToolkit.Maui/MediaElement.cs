// Stand-in for CommunityToolkit.Maui's MediaElement, a video renderer that isn't rebuilt here:
// it keeps the source, the state and the position for the host to show, and plays nothing.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Core
{
    public enum MediaElementState { None, Playing, Paused, Stopped }
}

namespace CommunityToolkit.Maui.Views
{
    using CommunityToolkit.Maui.Core;

    public class MediaElement : View
    {
        public string Source { get; set; }
        public MediaElementState CurrentState { get; private set; }
        public System.TimeSpan Position { get; private set; }

        public void Play() => CurrentState = MediaElementState.Playing;
        public void Pause() => CurrentState = MediaElementState.Paused;
        public void Stop()
        {
            CurrentState = MediaElementState.Stopped;
            Position = System.TimeSpan.Zero;
        }
        public void SeekTo(System.TimeSpan position) => Position = position;
    }
}
