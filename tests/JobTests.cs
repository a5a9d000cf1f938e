using AntWar;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>One test a job of the game, driven from the start as a player would.</summary>
    public class JobTests
    {
        [Fact]
        public void LaunchShowsTheSplashThenTheMainMenuWithMusicAndTheBiller()
        {
            using Play play = new Play();
            Assert.StartsWith("scene: splash\nscene: mainmenu\n", play.Output.ToString());
            Assert.True(Play.Active("Menu/New Game"));
            AudioSource music = GameObject.Find("Audio").GetComponent<AudioSource>();
            Assert.Equal("music", music.clip.name);
            Assert.True(music.isPlaying);
            Assert.True(Unibiller.Initialised);
            Assert.True(UnibillInitializer.IsReady);
        }
    }
}
