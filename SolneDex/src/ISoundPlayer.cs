/*
 * Declares a playable sound with adjustable volume, and a factory that builds one from a path.
 */
namespace SolneDex
{
    public interface ISoundPlayer
    {
        void Play();
        void SetVolume(double volume);
    }

    interface ISoundPlayerFactory
    {
        ISoundPlayer Create(string path);
    }
}
