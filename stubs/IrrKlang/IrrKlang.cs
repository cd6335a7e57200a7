// Stand-in for the IrrKlang sound engine, which no package registry serves and for which this
// machine has no sound device. It plays no audio: it keeps the state the game reads (what is
// playing, paused, its volume, finished once stopped) and tells the stop receiver when a sound stops.
using System.Collections.Generic;

namespace IrrKlang
{
    public enum StopEventCause
    {
        SoundStoppedByUser,
        SoundFinishedPlaying
    }

    public interface ISoundStopEventReceiver
    {
        void OnSoundStopped(ISound sound, StopEventCause reason, object userData);
    }

    public class ISoundSource
    {
        public ISoundSource(string name) { Name = name; }
        public string Name { get; private set; }
        public float DefaultVolume = 1.0f;
    }

    public class ISound
    {
        private ISoundStopEventReceiver m_Receiver;
        private object m_UserData;

        public ISound(ISoundSource source, bool paused)
        {
            Source = source;
            Paused = paused;
            Volume = source.DefaultVolume;
        }

        public ISoundSource Source { get; private set; }
        public bool Paused { get; set; }
        public bool Finished { get; private set; }
        public float Volume { get; set; }

        public void setSoundStopEventReceiver(ISoundStopEventReceiver receiver, object userData)
        {
            m_Receiver = receiver;
            m_UserData = userData;
        }

        public void Stop()
        {
            if (Finished)
                return;
            Finished = true;
            if (m_Receiver != null)
                m_Receiver.OnSoundStopped(this, StopEventCause.SoundStoppedByUser, m_UserData);
        }
    }

    public class ISoundEngine
    {
        private readonly Dictionary<string, ISoundSource> m_Sources = new Dictionary<string, ISoundSource>();
        private readonly List<ISound> m_Sounds = new List<ISound>();

        public string Name { get { return "Silent stand-in (no sound device)"; } }

        public ISoundSource GetSoundSource(string path, bool preload)
        {
            ISoundSource source;
            if (!m_Sources.TryGetValue(path, out source))
            {
                source = new ISoundSource(path);
                m_Sources[path] = source;
            }
            return source;
        }

        /// <summary>
        /// Plays no audio and ignores playLooped, unlike IrrKlang, which plays the source; a sound
        /// made here never finishes on its own and never reports SoundFinishedPlaying, and only
        /// Stop ends it.
        /// </summary>
        public ISound Play2D(ISoundSource source, bool playLooped, bool startPaused, bool enableSoundEffects)
        {
            m_Sounds.RemoveAll(s => s.Finished);
            ISound sound = new ISound(source, startPaused);
            m_Sounds.Add(sound);
            return sound;
        }

        public bool IsCurrentlyPlaying(string path)
        {
            return m_Sounds.Exists(s => !s.Finished && !s.Paused && s.Source.Name == path);
        }
    }
}
