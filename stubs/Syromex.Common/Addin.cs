// Stand-in for the maker's Syromex.Common.Addin library (not in the repo): a program that can also
// run as an add-in of the maker's toolkit. Here every program runs on its own.
namespace Syromex.Common.Addin
{
    public enum AddinRunMode
    {
        Standalone,
        Addin,
        Both,
    }

    /// <summary>The main window a program gives its host.</summary>
    public interface IAddinForm
    {
    }

    /// <summary>The main control a program gives its host.</summary>
    public interface IAddinContainerControl
    {
    }

    /// <summary>The add-in entry of a program (registered at start with ZALRELIN.Common.AddinClient.InitClient).</summary>
    public abstract class AddinClient
    {
        protected AddinClient(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }

        public abstract AddinRunMode RunMode { get; }

        public abstract IAddinForm GetMainForm();

        public abstract IAddinContainerControl GetMainControl();
    }
}
