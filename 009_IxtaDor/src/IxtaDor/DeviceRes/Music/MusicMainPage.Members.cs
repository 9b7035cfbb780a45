namespace IxtaDor.DeviceRes.Music
{
    public partial class MusicMainPage
    {
        /// <summary>The song list's sync version when a song was last renamed or a playlist added.</summary>
        private int gk;
    }
}
