// Stand-in for SFML.Net 1.6 (namespace SFML): see Graphics.cs.
namespace SFML
{
    /// <summary>Thrown when a resource file can't be loaded, as the real library does.</summary>
    public class LoadingFailedException : System.Exception
    {
        public LoadingFailedException(string resource, string filename)
            : base("Failed to load " + resource + " from file " + filename)
        {
        }
    }
}
