// Stand-in for the activity's resources (android.content.res.Resources): the current configuration.
namespace android.content.res
{
    public class Resources
    {
        public Configuration getConfiguration() { return new Configuration(); }
    }
}
