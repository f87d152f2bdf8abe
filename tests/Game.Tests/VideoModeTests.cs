// J16: video mode plays the downloaded videos in order from the chosen one, wrapping, with their names.
using System.Linq;
using Xunit;

public class VideoModeTests : GameTest
{
    [Fact]
    public void J16_VideosPlayInOrderFromTheChosenOneAndWrap()
    {
        Start();
        Run("tap UICanvas/MainScreen/VideoMode", "wait 1");
        // Videos 1 to 4 are playable, and Range(5, 5) gives 5 to 9, which are only offered for
        // download.
        Assert.True(Enumerable.Range(1, 4).All(i => Shows("Select Video/Videos/Btn_" + i)));
        Assert.False(Shows("Select Video/Videos/Btn_5"));
        Assert.True(Enumerable.Range(5, 5).All(i => Shows("Select Video/Download/Btn_" + i)));
        int from = LogCount;
        Run("tap UICanvas/Select Video/Videos/Btn_3");
        var names = WatchVideoNames(120);
        // Substring(13) strips the 13-character prefix "[video] play " to leave the video name.
        string[] played = LogSince(from).Where(l => l.StartsWith("[video] play ")).Select(l => l.Substring(13)).ToArray();
        // Starting at video 3 the order runs 3, 4, then wraps to 1, 2, and 3 again.
        Assert.Equal(new[] { "local_video_3", "local_video_4", "local_video_1", "local_video_2", "local_video_3" }, played.Take(5));
        Assert.Equal(new[] { "Dog", "Goat", "Cat", "Cow", "Dog" }, names.Take(5));
        // A one-shot TV signal sound is played at least four times over this run.
        Assert.True(LogSince(from).Count(l => l == "[sound] one-shot TvSignal on GamePlaySounds") >= 4);
        AssertNoExceptions();
    }
}
