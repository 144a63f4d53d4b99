namespace TalbeLia.Models;

public class Video
{
    public string Title { get; set; }
    public string ThumbnailUrl { get; set; }
    public string PlayUrl { get; set; }
    public string Channel { get; set; }

    // The featured section's label binds to the video itself, so it shows this.
    public override string ToString() => Title;
}
