// A replacement for SdlDotNet, on Tao.Sdl: sounds and music through SDL_mixer.
using System;
using System.Collections.Generic;
using SdlDotNet.Graphics;
using Tao.Sdl;

namespace SdlDotNet.Audio
{
    internal static class Mixer
    {
        private static readonly object opening = new object();
        private static bool open;

        /// <summary>
        /// Opens the audio device on the first sound or music loaded.
        /// </summary>
        internal static void Open()
        {
            lock (opening)
            {
                if (!open)
                {
                    Sdl.SDL_InitSubSystem(Sdl.SDL_INIT_AUDIO);
                    if (SdlMixer.Mix_OpenAudio(SdlMixer.MIX_DEFAULT_FREQUENCY, (short)SdlMixer.MIX_DEFAULT_FORMAT, SdlMixer.MIX_DEFAULT_CHANNELS, 1024) != 0)
                    {
                        throw new InvalidOperationException(Sdl.SDL_GetError());
                    }
                    open = true;
                }
            }
        }
    }

    public class Channel
    {
        private readonly int index;

        internal Channel(int index)
        {
            this.index = index;
        }

        public bool IsPlaying()
        {
            return SdlMixer.Mix_Playing(index) != 0;
        }
    }

    public class Sound
    {
        private readonly IntPtr handle;

        public Sound(string file)
        {
            Mixer.Open();
            handle = Video.Check(SdlMixer.Mix_LoadWAV(file));
        }

        /// <summary>
        /// Plays once on a free channel.
        /// </summary>
        public Channel Play()
        {
            return new Channel(SdlMixer.Mix_PlayChannel(-1, handle, 0));
        }
    }

    public class Music
    {
        private readonly IntPtr handle;

        public Music(string file)
        {
            Mixer.Open();
            handle = Video.Check(SdlMixer.Mix_LoadMUS(file));
        }

        /// <summary>
        /// Plays when this track ends, once MusicPlayer.EnableMusicFinishedCallback was called.
        /// </summary>
        public Music QueuedMusic { get; set; }

        public void Play()
        {
            MusicPlayer.Current = this;
            SdlMixer.Mix_PlayMusic(handle, 1);
        }
    }

    public class MusicDictionary : Dictionary<string, Music>
    {
        /// <summary>
        /// Queues each track after the one added before it.
        /// </summary>
        public void CreateQueueList()
        {
            Music previous = null;
            foreach (Music music in Values)
            {
                if (previous != null)
                {
                    previous.QueuedMusic = music;
                }
                previous = music;
            }
        }
    }

    public static class MusicPlayer
    {
        internal static Music Current;
        private static bool enabled;

        /// <summary>
        /// From now on, Events.Run starts a track's QueuedMusic when the track has ended. It
        /// looks each frame rather than have SDL_mixer call back from its audio thread.
        /// </summary>
        public static void EnableMusicFinishedCallback()
        {
            enabled = true;
        }

        internal static void PlayQueued()
        {
            if (enabled && Current != null && Current.QueuedMusic != null && SdlMixer.Mix_PlayingMusic() == 0)
            {
                Current.QueuedMusic.Play();
            }
        }
    }
}
