namespace Lantedor.Mobile.Interfaces.Services
{
    /// <summary>
    ///     Service used to play a sound
    /// </summary>
    public interface IAudioService
    {
        /// <summary>
        ///     Initialize audio file from uri
        /// </summary>
        void Init(string url);

        /// <summary>
        ///     Initialize audio file from raw binary
        /// </summary>
        void Init(byte[] raw);

        /// <summary>
        ///     Play audio
        /// </summary>
        void Play();
    }
}
