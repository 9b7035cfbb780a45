// Stands for WUL.Multimedia.MultimediaConstants, the UI library's media constants; the program only names it in an alias.
namespace WUL.Multimedia
{
    public static class MultimediaConstants
    {
    }
}
